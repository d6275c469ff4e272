/*
 * Holds serializable game event records and a container whose list setter notifies a listener.
 * Assigning gameEventList stores the list, then calls onUpdated only when its target is a
 * MonoBehaviour that still exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GameEvent
{
	public enum GameEventType
	{
		NONE = 0,
		/// <summary>
		/// Members after NONE are numbered implicitly from 1, so inserting or reordering entries
		/// changes the integers that serialized data refers to.
		/// </summary>
		ITEM_DROP_NOTHING_RATE,
		STAGE_CLEAR_GOLD,
		EQUIPMENT_ENHANCEMENT_SUCCESS_RATE,
		GIVE_ITEM_ACCOUNT,
		GIVE_ITEM_CHARACTER,
		GIVE_ITEM_ACCOUNT_ONLYONCE,
		SOCKET_ENHANCEMENT_SUCCESS_RATE,
		PET_ENHANCEMENT_SUCCESS_RATE,
		MW_CLEAR_GOLD,
		EXP_BONUS,
		GAMBLE_GOLDEN_BOX_CASH_DISCOUNT_RATE,
		GAMBLE_SOCKET_GOLDEN_BOX_CASH_DISCOUNT_RATE,
		GAMBLE_SPECIAL_BOX_CASH_DISCOUNT_RATE,
		GAMBLE_PET_SUMMON_BOX_MIDDLE_CASH_DISCOUNT_RATE,
		AWAKENING_SKILL_RESET_CASH_DISCOUNT_RATE,
		RESURRECT_CASH_DISCOUNT_RATE,
		TODAY_STAGE_CASH_DISCOUNT_RATE,
		BLACK_MARKET_REFRESH_CASH_DISCOUNT_RATE,
		GAMBLE_SOCKET_LEGENDARY_BOX_CASH_DISCOUNT_RATE,
		GAMBLE_PLATINUM_BOX_CASH_DISCOUNT_RATE,
		PET_TICKET_FRAGMENT_DISCOUNT_RATE,
	}

	public GameEventType type;
	public Locale.Locale title;
	public string desc;
	public int rate;

	public long endDtDetail;

	public string itemId;
	public int amount;
	public int enhanceLevel = 0;
}



[System.Serializable]
public class GameEventContainer
{
	public delegate void OnUpdated();
	/// <summary>
	/// Writing this public field directly skips the onUpdated call.
	/// </summary>
	public List<GameEvent> _gameEventList;
	public List<GameEvent> gameEventList
	{
		get{ return _gameEventList; }
		set
		{
			_gameEventList = value;
			if (onUpdated != null)
			{
				MonoBehaviour mb = onUpdated.Target as MonoBehaviour;
				// Unity's bool conversion is false for destroyed objects, and callbacks whose
				// target is static or not a MonoBehaviour also never fire.
				if (mb != null && mb)
				{
					onUpdated();
				}
			}
		}
	}
	public OnUpdated onUpdated;
}
