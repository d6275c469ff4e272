/*
 * Lays out a grid of socket cells from a prefab and fills them with items. OnSetData must run
 * first because it creates itemList, which the other methods index into. OnSetEquipData drops
 * socket carving parts and hands the remaining items to the cells in order. OnSetOpenSocket
 * unlocks the newest opened cell.
 */
using UnityEngine;
using System.Collections.Generic;

using StaticData;
using Lobby;

public class SocketSlotController : MonoBehaviour
{
	public float ColumnCount;
	public float RowCount;
	
	public int Width;
	public int Height;
	
	public string SocketSlotPrefab = "UI/SocketSlot";
	public Vector2 startPos = new Vector2();
	
	public List<GameObject> itemList = new List<GameObject>();
	
	
	List<Lobby.Inventory.SlotData> slotData = new List<Lobby.Inventory.SlotData>();

	#region Events Methods
	public void OnSetData( List<SocketOpenCondition> _list )
	{
		int openCount = SingletonMonoBehaviour<UISocketManager>.Instance.GetOpenSocketCount();
		//모든 버튼 생성
		for( int i =0; i < System.Convert.ToInt32(ColumnCount * RowCount); ++i )
		{
			Vector3 pos = new Vector3();
			
			GameObject obj = Instantiate( Resources.Load(SocketSlotPrefab) ) as GameObject;
			obj.transform.parent = this.transform;
			obj.transform.localScale = Vector3.one;
			pos.x = startPos.x + ( i % ColumnCount * Width );
			pos.y = startPos.y - ( Mathf.FloorToInt( i / ColumnCount) * Height );
			pos.z = 0;
			
			obj.transform.localPosition = pos;
			
			
			obj.GetComponent<SocketSlot>().OnSetData(_list[i]);
			obj.GetComponent<SocketSlot>().index = i;
			
			
			// The first openCount cells start unlocked.
			if( openCount > i )
			{
				obj.GetComponent<SocketSlot>().OnSetOpenSlot();
			}
			
			itemList.Add( obj );
		}
	}
	
	/// <summary>
	/// Unlocks only the cell whose index equals the open count minus one, which is the most
	/// recently opened socket.
	/// </summary>
	public void OnSetOpenSocket()
	{
		SocketSlot[] slotList = this.gameObject.transform.GetComponentsInChildren<SocketSlot>();
		
		foreach( SocketSlot _slot in slotList)
		{
			if( _slot.index == SingletonMonoBehaviour<UISocketManager>.Instance.GetOpenSocketCount() -1)
			{
				_slot.OnSetOpenSlot();
			}
		}
	}
	
	public void OnSetEquipData( List<Lobby.Inventory.SlotData> list )
	{
		// This stores the caller's list itself, so the removals below also change the caller's
		// list.
		slotData = list;
		
		//SocketCarving 아이템 별도로 분리
		
		//socket carving 아이템 인벤토리에서 삭제
		List<Lobby.Inventory.SlotData> removeSlot = new List<Lobby.Inventory.SlotData>();
		
		foreach(Lobby.Inventory.SlotData _data in slotData)
		{
			if(_data.Part == ItemData.Equip.PartType.SOCKET_CARVING)
			{
				removeSlot.Add(_data);
			}
		}
		
		// Removal happens in a second pass because removing from a List while enumerating it
		// throws.
		foreach(Lobby.Inventory.SlotData _data in removeSlot)
		{
			slotData.Remove(_data);
		}
		
		// Cells beyond the item count are cleared.
		for( int i=0, end = itemList.Count; i<end; ++i )
		{
			if( i >= slotData.Count )
			{
				itemList[i].GetComponent<SocketSlot>().OnSetItemData();
			}
			else
			{
				itemList[i].GetComponent<SocketSlot>().OnSetItemData( slotData[i] );
			}
		}
	}
	
	public void OnSelectSocketItem( long uniqueId )
	{
		// Visits only as many cells as there are items; the cleared cells keep their earlier
		// selection state.
		for( int i=0, end = slotData.Count; i<end; ++i )
		{
			itemList[i].GetComponent<SocketSlot>().OnSelectCheck(uniqueId);
		}
	}
	#endregion
}
