/*
 * One grid cell for a socket. It shows the cash cost and required level to open it, a lock overlay
 * until it is opened, and the item it holds. While the lock is showing, a click asks
 * UISocketManager to open the socket, passing this cell's index and the stored cost.
 */
using UnityEngine;

using StaticData;
using Lobby;

public class SocketSlot : MonoBehaviour
{
	public UILabel requiredLevel;
	public UILabel requiredCash;
	public GameObject Lock;
	public ItemSlot itemSlot;
	
	public int index;
	
	private Lobby.Inventory.SlotData slotData = null;
	private int cost = 0;
	
	#region Events Methods
	/// <summary>
	/// Also keeps the cash cost for a later open request.
	/// </summary>
	public void OnSetData( SocketOpenCondition info )
	{
		requiredCash.text = info.Cash.ToString();
		requiredLevel.text = string.Format( Locale.Locale.Localize( "UI.Common.Level" ), info.Level.ToString());
		cost = info.Cash;
	}
	
	public void OnSetOpenSlot()
	{
		Lock.SetActive(false);
	}
	
	public void OnSetItemData( Lobby.Inventory.SlotData data )
	{
		slotData = data;
		
		itemSlot.gameObject.SetActive(true);
		itemSlot.SetItemSlotInfo(slotData);
		itemSlot.SetEquip(false);
		itemSlot.SetGemcrafting(data.reidentifyCount);
	}
	
	public void OnSetItemData()
	{
		slotData = null;
		
		itemSlot.SetItemNull();
	}
	
	/// <summary>
	/// Marks the slot selected only when its item's UniqueId matches.
	/// </summary>
	public void OnSelectCheck( long uniqueId )
	{
		if( itemSlot.itemSlotInfo.UniqueId == uniqueId )
		{
			itemSlot.IsSelected = true;
		}
		else
		{
			itemSlot.IsSelected = false;
		}
	}
	#endregion

	#region private Methods
	/// <summary>
	/// Does nothing once the lock is hidden, so an opened socket is never requested again.
	/// </summary>
	private void OnButtonClick()
	{

		if( Lock.activeSelf )
		{
			SingletonMonoBehaviour<UISocketManager>.Instance.UI_RequestOpenSocket(index, (int)cost);
		}
	}
	#endregion
}
