/*
 * Popup listing arena revenge targets, with a counter of remaining revenge attempts and a paid
 * refresh button. Init fills the price label, hands the list to ArenaRevengeListController and
 * refreshes the counter. The refresh itself is delegated to UIArenaOpponentManager. Closing resets
 * the arena type to Arena.
 */
using System.Collections.Generic;

using UnityEngine;

using KritikaMobile.Network.Model;

using StaticData;

public class PopupSelectArenaRevengeList : PopupWindow
{
	public ArenaRevengeListController	ArenaRevengeListController;
	public UILabel						labelRevengeCount;
	public UILabel						labelButtonCash;
	public UIButton						buttonRefreshRevengeCount;

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void Init(List<UIRevengeModel> _list)
	{
		labelButtonCash.text = Constants.ARENA_REVENGECOUNT_CASH.ToString();

		ArenaRevengeListController.RevengeListData = _list;
		OnSetRevengeCount();
	}

	/// <summary>
	/// The counter turns red and the refresh button is enabled only once the count drops below 1.
	/// For example, 0 remaining shows "( 0/max )" in red with the button active.
	/// </summary>
	public void OnSetRevengeCount()
	{
		string _colorValue = ( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaRevengeCount < 1 ) ? "[e60000]" : "[ffea03]";
		labelRevengeCount.text = _colorValue + string.Format("( {0}/{1} ) ", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaRevengeCount.ToString(), Constants.ARENA_REVENGECOUNT_MAX.ToString());
		buttonRefreshRevengeCount.isEnabled = ( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaRevengeCount < 1 ) ? true : false;
	}

	public void OnPressButtonRefreshRevengePoint()
	{
		SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.OnRefreshArenaRevengeCount();
	}

	public void OnPressedButtonClosed()
	{
		// Resets the arena type to Arena before hiding.
		SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.Arena;
		Hide();
	}
}
