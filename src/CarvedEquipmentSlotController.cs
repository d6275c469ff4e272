/*
 * Builds a grid of item slots inside a UITable from a list of SlotData and marks the slot that
 * matches a chosen item. OnSetListData destroys the previous slots and creates one EquipmentSlot
 * clone per entry, each holding an ItemSlot prefab loaded from Resources. It then copies the data,
 * hands each entry to its ItemSlot, repositions the table and resets the scroll view above it.
 * OnSetSelectItem works on the slots from the latest list.
 */
using System.Collections.Generic;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class CarvedEquipmentSlotController : MonoBehaviour
{
	public GameObject EquipmentSlot;

	private UITable table;

	public GameObject selectedEquipmentInfoBox;

	private string classType;

	public int ColumnCount;

	public int Width;

	public int Height;

	private CharInfo selectedCharInfo;

	private List<GameObject> equipmentSlotList = new List<GameObject>();

	public string selectEquipmentId = string.Empty;

	public string ItemSlotPrefab = "UI/ItemSlot";

	private List<SlotData> slotData = new List<SlotData>();

	public Vector2 startPos = default(Vector2);

	public CharInfo SelectedCharInfo
	{
		get
		{
			return selectedCharInfo;
		}
		set
		{
			selectedCharInfo = value;
		}
	}

	public void OnSetListData(List<SlotData> _list)
	{
		OnSetListDataInternal(_list);
	}

	public void OnSetListDataInternal(List<SlotData> _list)
	{
		// Throws when no UITable sits on this object, before any old slot is destroyed.
		table = base.GetComponent<UITable>();
		if (table == null)
		{
			throw new MissingComponentException("UITable Not Found");
		}
		foreach (GameObject equipmentSlot in equipmentSlotList)
		{
			// The list holds the inner item slots, so each parent EquipmentSlot clone is
			// destroyed, and its item slot goes with it.
			Object.DestroyImmediate(equipmentSlot.transform.parent.gameObject);
		}
		equipmentSlotList.Clear();
		selectEquipmentId = string.Empty;
		for (int i = 0; i < _list.Count; i++)
		{
			Vector3 position = default(Vector3);
			GameObject slot = (GameObject)Object.Instantiate(EquipmentSlot);
			GameObject itemSlot = (GameObject)Object.Instantiate(Resources.Load(ItemSlotPrefab));
			itemSlot.AddComponent<UIDragScrollView>();
			slot.transform.parent = base.transform;
			itemSlot.transform.parent = slot.transform;
			slot.transform.localScale = Vector3.one;
			// Slots are laid out row by row, and ColumnCount must be nonzero. With ColumnCount 4,
			// Width 100 and Height 120, entry 5 lands in column 1 of row 1: x = startPos.x + 100,
			// y = startPos.y - 120.
			position.x = startPos.x + (float)(i % ColumnCount * Width);
			position.y = startPos.y - (float)(Mathf.FloorToInt((float)(i / ColumnCount)) * Height);
			position.z = 0f;
			slot.transform.localPosition = position;
			position.x = 0f;
			position.y = 0f;
			position.z = 0f;
			itemSlot.transform.localPosition = position;
			slot.SetActive(true);
			equipmentSlotList.Add(itemSlot);
		}
		// Copied so that later changes to the caller's list do not alter what the slots were
		// given.
		slotData = new List<SlotData>();
		foreach (SlotData item in _list)
		{
			slotData.Add(item);
		}
		SetCarvedEquipment();
		table.Reposition();
		// Needs a UIScrollView on the parent of the table's object.
		table.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

	private void SetCarvedEquipment()
	{
		for (int i = 0; i < slotData.Count; i++)
		{
			if (i >= slotData.Count)
			{
				equipmentSlotList[i].GetComponent<ItemSlot>().SetItemSlotInfo(null);
			}
			else
			{
				equipmentSlotList[i].GetComponent<ItemSlot>().SetItemSlotInfo(slotData[i]);
			}
		}
	}

	public void OnSetSelectItem(long uniqueId)
	{
		for (int i = 0; i < equipmentSlotList.Count; i++)
		{
			ItemSlot component = equipmentSlotList[i].GetComponent<ItemSlot>();
			// Stops at the first slot without data, so the selection of every later slot stays as
			// it was.
			if (component.itemSlotInfo == null)
			{
				break;
			}
			// A slot matches on its own unique id or on its gem-socket item id.
			if (component.itemSlotInfo.UniqueId == uniqueId || component.itemSlotInfo.gemSocketItemId == uniqueId)
			{
				component.IsSelected = true;
			}
			else
			{
				component.IsSelected = false;
			}
		}
	}
}
