/*
 * Holds the labels, probability display and lock object for one enhance button, tagged by currency
 * type. Init and SetDiscount do nothing here; subclasses override them.
 */
using UnityEngine;

public class EnhanceButtonContents : MonoBehaviour 
{
	public enum EnhanceButtonType : int
	{
		GOLD = 0,
		CASH = 1,
		MAO_COIN = 2,
	}

	public EnhanceButtonType type;

	public UILabel labelValue;
	public UILabel labelProbabilityTitle;
	public UILabel labelProbability;
	public GameObject probability;

	public GameObject buttonLock;

	public virtual void Init() {}
	public virtual void SetDiscount(int enhanceCount, int originalCash) {}
}
