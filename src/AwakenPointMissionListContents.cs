/*
 * Renders one awakening-point mission row on top of AwakenQuestContentBase, adding a
 * cash-completion button, one reward slot and a check mark. OnSetData keeps the quest's reward
 * list and fills the slot before handing the quest to the base class. OnSetButton lets the base
 * set its buttons first. It then picks the cash buttons and check mark from the quest state, and
 * disables every shown button while the matching AwakeningManager cooldown is above zero.
 * OnClickCashButton compares the account's cash with the instant-completion price before asking
 * for confirmation.
 */
using Lobby.Inventory;
using System.Collections.Generic;
using Locale;
using StaticData;
using UnityEngine;

public class AwakenPointMissionListContents : AwakenQuestContentBase 
{	
	public GameObject Button_CASH_COMPLETABLE;
	
	public GameObject Button_CASH_COMPLETED;
	
	public UILabel cashLabel;
	
	public ItemSlot itemSlot;

    public GameObject check;

	/// <summary>
	/// Kept as a field so OnSetButton can read its count; OnSetData replaces the reference with the
	/// quest's own list.
	/// </summary>
	private List<SlotData> rewardItemInfo = new List<SlotData>();

	public override void OnSetData( AwakenQuest questInfo )
	{
		rewardItemInfo = questInfo.rewardItemList;
		OnSetRewardItem(rewardItemInfo);
		
		base.OnSetData( questInfo );
	}
	
	protected override void OnSetButton()
	{
		base.OnSetButton();
		
		Button_CASH_COMPLETABLE.SetActive( false );
		Button_CASH_COMPLETED.SetActive( false );
		
		if( state == StaticData.QuestState.COMPLETABLE )
		{
			Button_CASH_COMPLETED.SetActive( true );
            check.gameObject.SetActive(false);
		}
		else if( state == StaticData.QuestState.COMPLETED )
		{
			Button_CASH_COMPLETED.SetActive( true );

            // The check mark appears only for completed missions that carry at least one reward.
            check.gameObject.SetActive(rewardItemInfo.Count >= 1);
		}
		else if( state == StaticData.QuestState.ACCEPTED )
		{
			Button_CASH_COMPLETABLE.SetActive( true );
			cashLabel.text = info.immediatelyCompleteCash.ToString();
            check.gameObject.SetActive(false);
		}

		// Awakening and awakening-point missions wait on one cooldown, and any other mission type
		// waits on the super-awakening cooldown.
		if(info.missionType == StaticData.AwakenMissionData.MissionType.Awakening
		   || info.missionType == StaticData.AwakenMissionData.MissionType.AwakeningPoint)
		{
			if(SingletonMonoBehaviour<AwakeningManager>.Instance.nextMissionStart > 0)
				setButtonDelayState();
		}
		else
		{
			if(SingletonMonoBehaviour<AwakeningManager>.Instance.superAwakenNextMissionStart > 0)
				setButtonDelayState();
		}
	}

	private void OnSetRewardItem( List<SlotData> itemList)
	{
		// Only the first reward is shown, and only while the slot object is active; the list must
		// then hold at least one entry.
		if(itemSlot.gameObject.activeSelf )
		{
			itemSlot.SetItemSlotInfo(itemList[0] );
			itemSlot.SetCount((int)itemList[0].StackCount);
		}
	}
	
	private void OnClickCashButton()
	{
		// When cash is short, Yes opens the cash shop instead of completing the mission.
		if( SingletonMonoBehaviour<AccountManager>.Instance.Cash < info.immediatelyCompleteCash )
		{
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.SelectStage.NotEnoughRequestCash" ), 20, string.Empty,
			                Locale.Locale.Localize( "UI.Common.Yes" ), Locale.Locale.Localize( "UI.Common.No" ), delegate()
			                {
				PopupFunctionallyList.ShowPopupFunctionallyList( "Root Panel", UIShopManager.ShopListType.Cash, 31);
			}, null );
			return;
		}
		Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format( Locale.Locale.Localize( "UI.Lobby.Awaken.Popup.CashComplete" ), info.immediatelyCompleteCash ), 20, string.Empty,
		                Locale.Locale.Localize( "UI.Common.Yes" ), Locale.Locale.Localize( "UI.Common.No" ), delegate()
		                {
                            SingletonMonoBehaviour<AwakeningManager>.Instance.RequestAwakeningMissionComplete(questId, true);
		}, null );
	}

	/// <summary>
	/// Disables only buttons that are currently active, including the base class's buttons, and
	/// leaves hidden ones as they are.
	/// </summary>
	private void setButtonDelayState()
	{
		
		List<GameObject> buttons = new List<GameObject> ();
		buttons.Add (Button_ACCEPTED);
		buttons.Add (Button_CASH_COMPLETABLE);
		buttons.Add (Button_CASH_COMPLETED);
		buttons.Add (Button_COMPLETABLE);
		buttons.Add (Button_COMPLETED);
		
		foreach (GameObject b in buttons) {
			if( b.activeSelf )
			{
				b.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}
}
