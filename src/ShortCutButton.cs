/*
 * Drives a shortcut button whose behaviour is chosen by its GameObject name. isActivated decides
 * availability from a fixed list of names, per-feature level thresholds, any account character's
 * level for Pet, and the super-awaken flag. OnEnable sets the new, event and free badges each time
 * the object is enabled. Subclasses reuse CheckEvent and SetNewMark and may override
 * SetGuildTowerTimer, which does nothing here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShortCutButton : MonoBehaviour
{
	/// <summary>
	/// These badges are optional and are only touched when assigned; in this class OnEnable only
	/// ever turns objectEvent and objectFree on, never off.
	/// </summary>
	public GameObject objectNew;
	public GameObject objectEvent;
	public GameObject objectFree;

	public bool isActivated
	{
		get
		{
			// These names are always available; any name that matches no branch falls through to
			// the final false.
			if( gameObject.name == "Mail" ||
				gameObject.name == "Guild" ||
				gameObject.name == "Inventory" ||
			    gameObject.name == "Lobby" ||
			    gameObject.name == "Skill" ||
			    gameObject.name == "Shop" ||
			    gameObject.name == "Hall")
				return true;
			else if( gameObject.name == "Combine" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_COMBINE_LEVEL;
			else if( gameObject.name == "GambleBox" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_GAMBLE_LEVEL;
			else if( gameObject.name == "Manufacture" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_MANUFACTURE_LEVEL;
			else if( gameObject.name == "Enhance" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_ENHANCE_LEVEL;
			else if( gameObject.name == "DailyQuest" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_GUIDE_MISSION_LEVEL;
			else if( gameObject.name == "Socket" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_SOCKET_LEVEL;
			else if( gameObject.name == "Arena" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_ARENA_LEVEL;
			else if( gameObject.name == "Trade" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_TRADE_LEVEL;
			else if( gameObject.name == "Pet" )
			{
				// Pet is available if any character on the account, not only the current one, has
				// reached the pet level; an empty list gives false.
				foreach(CharInfo charInfo in AccountManager.Instance.characterInfoList )
				{
					if( charInfo.level >= StaticData.Constants.OPEN_PET_LEVEL )
						return true;
				}
				return false;
			}
			else if( gameObject.name == "Meteor" )
				return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_METEOR_LEVEL;
			else if( gameObject.name == "Awaken" )
			{
                // Awaken and SuperAwaken are exclusive: once the super-awaken icon is active,
                // Awaken reports unavailable regardless of level.
                if(PlayerManager.Instance.currentCharacterInfo.isSuperAwakenIconActive)
                    return false;
                
                return PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.OPEN_AWAKEN_LEVEL;
			}
            else if (gameObject.name == "SuperAwaken")
			{
                return PlayerManager.Instance.currentCharacterInfo.isSuperAwakenIconActive;
			}

            return false;
		}
	}

	void OnEnable()
	{
		// Badges are chosen by name; the Mail and Awaken branches only start a refresh and do not
		// set objectNew here.
		if( objectNew != null )
		{
			if( gameObject.name == "Inventory" )
			{
				objectNew.SetActive( InventoryManager.Instance.HaveNewItem( StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB ) );
			}
			else if( gameObject.name == "GambleBox" )
			{
				objectNew.SetActive( InventoryManager.Instance.HaveNewKeyItem() );
			}
			else if( gameObject.name == "Manufacture" )
			{
				// The new mark shows when any one of the three ingredient kinds reaches the
				// required count.
				bool active = InventoryManager.Instance.GetKeyCount( StaticData.Constants.ITEM_WEAPONINGREDIENT_STRING ) >= StaticData.Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT
					|| InventoryManager.Instance.GetKeyCount( StaticData.Constants.ITEM_ARMORINGREDIENT_STRING ) >= StaticData.Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT
					|| InventoryManager.Instance.GetKeyCount( StaticData.Constants.ITEM_ACCESSORYINGREDIENT_STRING ) >= StaticData.Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
				objectNew.SetActive( active );
			}
			else if( gameObject.name == "Skill" )
			{
				objectNew.SetActive( PlayerManager.Instance.HaveNewSkill() || AccountManager.Instance.HaveNewSkill() );
			}
			else if( gameObject.name == "Meteor" )
			{
				objectNew.SetActive( UINewListManager.Instance.GetList( UINewListManager.ItemMeteor ).Count > 0 );
			}
			else if( gameObject.name == "Mail" )
			{
				PlayerManager.Instance.currentCharacterInfo.mailContainer.UpdateMailList();
			}
			else if( gameObject.name == "Awaken" )
			{
				if( PlayerManager.Instance.currentCharacterInfo.level >= 65 )
				{
					AwakeningManager.Instance.RequestAwakeningMissionList( true );
				}
			}
			else if( gameObject.name == "Trade" )
			{
				objectNew.SetActive( UINewListManager.Instance.GetList( UINewListManager.ItemExchange ).Count > 0 );
			}
		}

		if( objectEvent != null )
		{
			if( gameObject.name == "Enhance" )
			{
				if( CheckEvent( GameEvent.GameEventType.EQUIPMENT_ENHANCEMENT_SUCCESS_RATE ) )
				{
					objectEvent.SetActive( true );
				}
			}
			else if( gameObject.name == "Pet" )
			{
				if( CheckEvent( GameEvent.GameEventType.PET_ENHANCEMENT_SUCCESS_RATE ) ||
					CheckEvent( GameEvent.GameEventType.GAMBLE_PET_SUMMON_BOX_MIDDLE_CASH_DISCOUNT_RATE ) ||
					CheckEvent( GameEvent.GameEventType.PET_TICKET_FRAGMENT_DISCOUNT_RATE ) )
				{
					objectEvent.SetActive( true );
				}
			}
		}

		if( objectFree != null )
		{
			if( gameObject.name == "GambleBox" )
			{
				// Free shows when the last free gold box is more than three days old or the last
				// free silver box is more than one day old; for example, a silver use 25 hours ago
				// leaves a negative remainder of about minus one hour.
				if( AccountManager.Instance.lastGoldBoxFree.AddDays( 3 ).Subtract( TimeUtil.NowUtc() ).TotalMilliseconds < 0 ||
				    AccountManager.Instance.lastSilverBoxFree.AddDays( 1 ).Subtract( TimeUtil.NowUtc() ).TotalMilliseconds < 0 )
				{
					objectFree.SetActive( true );
				}
			}
		}
	}

	public void SetNewMark( bool active )
	{
		if( objectNew != null )
		{
			objectNew.SetActive( active );
		}
	}

	/// <summary>
	/// Does nothing in the base class; ShortCutButtonGuild overrides it to start its countdown.
	/// </summary>
	public virtual void SetGuildTowerTimer( TimeSpan remainS )
	{
	}

	/// <summary>
	/// Scans the account's events and returns true at the first one of the given type; an empty
	/// list gives false.
	/// </summary>
	protected bool CheckEvent( GameEvent.GameEventType type )
	{
		List<GameEvent> gameEventList = AccountManager.Instance.gameEventContainer.gameEventList;
		foreach( GameEvent gameEvent in gameEventList )
		{
			if( gameEvent.type == type )
			{
				return true;
			}
		}
		return false;
	}
}
