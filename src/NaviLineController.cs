/*
 * Abstract base for a guide line toward a monster or gate; Awake and Update forward to subclass
 * hooks.
 */
using UnityEngine;

public abstract class NaviLineController : MonoBehaviour
{
	
	public enum LineType
	{
		Monster,
		Gate,
	}
	
	public abstract void ShowLine (LineType type, GameObject go);

	public abstract void HideLine();

	protected abstract void AwakeInternal();
	protected abstract void UpdateInternal();

	void Awake()
	{
		AwakeInternal ();
	}

	void Update()
	{
		UpdateInternal ();
	}
}
