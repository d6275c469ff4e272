/*
 * Keeps one carved-equipment slot's scene references, grid index, equipment id and selection flag,
 * and plays a button-click sound whenever OnSelectEquipmentSlot is called.
 */
using System;
using System.Text;
using Lobby.Inventory;
using Locale;
using StaticData;
using UnityEngine;

public class CarvedEquipmentSlot : MonoBehaviour
{
	public GameObject slotCurNum;

	public GameObject slotSelected;

	public GameObject slotLock;

	public UISprite equipmentIcon;

	public UISprite equipmentTip;

	public UISprite equipmentType;

	public int index;

	public string equipmentId;

	private bool selectFlag;

	[HideInInspector]
	public int level = -1;

	private StringBuilder builder = new StringBuilder();

	public bool IsSelected
	{
		get
		{
			return selectFlag;
		}
		set
		{
			selectFlag = value;
		}
	}

	private void Start()
	{
	}

	public void OnSelectEquipmentSlot()
	{
		// The sound component is added and pointed at the click prefab only on the first
		// selection; later selections reuse it as it is.
		if (!((UnityEngine.Object)base.gameObject.GetComponent<UISoundController>()))
		{
			base.gameObject.AddComponent<UISoundController>();
			base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		}
		base.gameObject.GetComponent<UISoundController>().Play();
	}
}
