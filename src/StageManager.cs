/*
 * StageLicense records, per stage, the highest difficulty the player holds a license for and which
 * of the four difficulties have been cleared. StageManager is a singleton that lives across scenes
 * and tracks the running stage: its id, type and difficulty, a play state, a per-frame delta time
 * scaled separately for player and enemies, and a helper "Striker" object found by tag. StartStage
 * resets the state at the start of a run. SetClear and SetFail each run their side effects only on
 * the first call. ExitStage picks a server endpoint by stage type and sends a not-cleared result.
 * OnExitStage applies the reply to account, character and inventory, clears buffs and items, logs
 * an analytics page view and loads the next scene.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

using Hall.Friend.UIStruct;
using Lobby.Inventory;

using StaticData;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;

using KritikaMobile.Network.Model;

/// <summary>
/// Plain data with public fields; it can be built empty for a new stage or copied from a server
/// StageLicenseModel.
/// </summary>
[Serializable]
public class StageLicense
{
	public string stageId;
	public int stageType;

	/// <summary>
	/// The highest licensed difficulty. HasStageLicense compares requested difficulties against
	/// this value by their enum ordinals.
	/// </summary>
	public StageData.StageDifficultyType diffcult;
	public bool clearEasy;
	public bool clearNormal;
	public bool clearHard;
	public bool clearHell;

	/// <summary>
	/// A fresh license starts at difficulty NULL with no difficulty cleared.
	/// </summary>
	public StageLicense( string stageId , int stageType )
	{
		this.stageId = stageId;
		this.stageType = stageType;

		this.diffcult = StageData.StageDifficultyType.NULL;
		this.clearEasy = false;
		this.clearNormal = false;
		this.clearHard = false;
		this.clearHell = false;
	}

	/// <summary>
	/// Copies every field from the model one to one, so the model must not be null.
	/// </summary>
	public StageLicense( StageLicenseModel model )
	{
		this.stageId = model.stageId;
		this.stageType = model.stageType;

		this.diffcult = model.diffcult;
		this.clearEasy = model.clearEasy;
		this.clearNormal = model.clearNormal;
		this.clearHard = model.clearHard;
		this.clearHell = model.clearHell;
	}

	/// <summary>
	/// 해당 스테이지의 난이도 클리어 여부를 반환!
	/// </summary>
	public bool IsClear( StageData.StageDifficultyType difficulty )
	{
		// Only the four named difficulties map to a flag; NULL or any other value falls through to
		// the final false.
		switch ( difficulty )
		{
			case StageData.StageDifficultyType.EASY:
				return this.clearEasy;
			
			case StageData.StageDifficultyType.NORMAL:
				return this.clearNormal;

			case StageData.StageDifficultyType.HARD:
				return this.clearHard;

			case StageData.StageDifficultyType.HELL:
				return this.clearHell;
		}
		return false;
	}
}

/// <summary>
/// Holds the current stage and state for the whole session; other systems read it through
/// SingletonMonoBehaviour&lt;StageManager&gt;.Instance.
/// </summary>
public class StageManager : SingletonMonoBehaviour<StageManager>
{
	[HideInInspector]
	public StageBase CurrentStage;

	[HideInInspector]
	public Striker currentStriker;
	GameObject strikerObject;

	public enum StageState
	{
		NORMAL,
		BOSS,
		PAUSE,
		CLEAR,
		FAIL,
	}
	/// <summary>
	/// Written only by StartStage, SetState, SetClear, SetFail, SetBoss and SetNormal, and read by
	/// the query methods and the two guards.
	/// </summary>
	StageState currentState;

	/// <summary>
	/// Cached once per frame in Update; playerDeltaTime and enemyDeltaTime scale this cached value.
	/// </summary>
	float deltaTime;

    #region property
    public static readonly string FIRST_HELL_STAGE_ID = "RG01_St06";
    public static readonly int HELl_NECESSARY_LEVEL = 70;

    public StageData.StageDifficultyType CurrentDifficulty { get; set; }
    public StageData.StageType CurrentStageType { get; set; }

    public string CurrentStageID { get; set; }

    public int CurrentWorldRaidSeason { get; set; }
    public int SelectWorldRaidSeason { get; set; }
    
    public bool firstDeathTutorial { get; set; }
    
    /// <summary>
    /// Starts at int.MaxValue in Init.
    /// </summary>
    public int maxFloorIndex { get; set; }
    public List<bool> towerFloorFlag { get; set; }

    public int guildTowerFloor { get; set; }

    public bool isUsingMaoSupport { get; set; }

    public WorldBossInfo WorldBoss { get { return worldBossInfo; } set { worldBossInfo = value; } }
    #endregion

    #region member
    /// <summary>
    /// Prefix for the per-episode PlayerPrefs key; epId "EP1" is stored under "LMKF_EP1".
    /// </summary>
    const string LastNormalKeyFactorPrefix = "LMKF_";
    WorldBossInfo worldBossInfo;
    bool isSelectEliteStage = false;

    [HideInInspector]
    public int lastMonsterWaveKeyFactor = 1;
    [HideInInspector]
    public int lastArenaKeyFactor = 1;
    #endregion

    #region method    
    /// <summary>
    /// DontDestroyOnLoad keeps this object and its stage id, type and difficulty alive when
    /// SceneLoader switches scenes.
    /// </summary>
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
        maxFloorIndex = int.MaxValue;
    }

	/// <summary>
	/// Sets the time scale back to 1 before play begins, so a slowdown or pause left over from an
	/// earlier scene does not carry into the new run.
	/// </summary>
	public void StartStage()
	{
        TimeUtil.ChangeTimeScale(1.0f);
		
        currentState = StageState.NORMAL;
	    firstDeathTutorial = false;

		SingletonMonoBehaviour< ScoreManager >.Instance.OnStartStage();

        // If no object has the tag, strikerObject stays null and InitStriker searches again later;
        // otherwise the striker stays hidden until CallStriker activates it.
        strikerObject = GameObject.FindGameObjectWithTag("Striker");
        if ( strikerObject != null )
		{
			strikerObject.SetActive(false);
		}

        canCameraAnimationBeTurnedOff = true;
    }

	/// <summary>
	/// Runs every frame so the delta time properties read the current frame's Time.deltaTime.
	/// </summary>
	void Update()
	{
		deltaTime = Time.deltaTime;
	}
    #endregion

    #region LastNormalKeyFactor
    /// <summary>
    /// Stores the value under the prefixed key; GetLastNormalKeyFactor reads it back.
    /// </summary>
    public void SetLastNormalKeyFactor( string epId, int value )
    {
        PlayerPrefsManager.Instance.SetInt( LastNormalKeyFactorPrefix + epId, value );
    }

    /// <summary>
    /// Returns 1 when nothing has been stored for this episode, matching the field defaults of 1
    /// above.
    /// </summary>
    public int GetLastNormalKeyFactor( string epId )
    {
        return PlayerPrefsManager.Instance.GetInt( LastNormalKeyFactorPrefix + epId, 1 );
    }
    #endregion

    #region stage state control
    public void SetState( StageManager.StageState state )
	{
        currentState = state;
    }

	/// <summary>
	/// The guard means a second call while already CLEAR does not notify ScoreManager again, show
	/// the clear UI twice or reset buffs twice.
	/// </summary>
	public void SetClear()
	{
		if( currentState != StageManager.StageState.CLEAR ) 
		{
			currentState = StageManager.StageState.CLEAR;

			SingletonMonoBehaviour< ScoreManager >.Instance.OnClear( CurrentStageID );

			SingletonMonoBehaviour< UIInGameManager >.Instance.UI_OnShowStageClear();

			// Drops the stored "BuffTab" entry, then clears used buffs and reinitialises stage
			// buffs so they do not carry into the next run.
			SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove( "BuffTab" );
			SingletonMonoBehaviour<PlayerManager>.Instance.ClearUseBuffList();
			SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
		}
	}

	/// <summary>
	/// Shows the fail UI once per failure; repeated calls while FAIL do nothing.
	/// </summary>
	public void SetFail()
	{
		if( currentState != StageManager.StageState.FAIL ) 
		{
			currentState = StageManager.StageState.FAIL;
			
			SingletonMonoBehaviour< UIInGameManager >.Instance.UI_OnShowStageFail( CurrentStageType );
		}
	}

	/// <summary>
	/// Looks the striker up again if StartStage ran before it existed. With a named striker the
	/// object is switched on only long enough to receive INIT, then hidden again; with no striker
	/// it is simply kept hidden.
	/// </summary>
	public void InitStriker()
	{
		if ( strikerObject == null ) 
		{
			strikerObject = GameObject.FindGameObjectWithTag( "Striker" );
		}

		if ( strikerObject == null )
		{
			return;
		}

		if( currentStriker != null && string.IsNullOrEmpty( currentStriker.Name ) == false )
		{
			strikerObject.SetActive(true);
			strikerObject.QuietSendMessage( MessageConstants.INIT );
			strikerObject.SetActive(false);
		}
		else 
		{
			strikerObject.SetActive(false);
		}
	}

	/// <summary>
	/// Activation goes through StrikerController. If that component is missing, the method also
	/// returns null.
	/// </summary>
	public GameObject CallStriker()
	{
		// A striker without a name, or a scene without the striker object, counts as no striker,
		// and null is returned.
		if( strikerObject != null && currentStriker != null && string.IsNullOrEmpty( currentStriker.Name ) == false )
		{
			var controller = strikerObject.GetComponent<StrikerController>();
			if ( controller != null )
			{
				controller.ActivateStriker();
				return strikerObject;
			}
		}

		return null;
	}
	public void SetBoss()
	{
		currentState = StageManager.StageState.BOSS;
	}

	public void SetNormal()
	{
		currentState = StageManager.StageState.NORMAL;
	}
	#endregion

	#region stage state query
    /// <summary>
    /// PAUSE, CLEAR and FAIL all count as not playing.
    /// </summary>
    public bool IsPlaying()
    {
		return currentState == StageState.NORMAL || currentState == StageState.BOSS;
    }

	public bool IsBoss()
	{
		return currentState == StageState.BOSS;
	}

	public bool IsCleared()
	{
		return currentState == StageState.CLEAR ;
	}

	public bool IsFailed()
	{
		return currentState == StageState.FAIL ;
	}
	#endregion

	/// <summary>
	/// A stage with no entry in StageLicenseDic is never licensed. Otherwise the check depends on
	/// the enum's declared order: a requested difficulty passes when its ordinal is at or below the
	/// stored diffcult.
	/// </summary>
	public bool HasStageLicense( string stageId, StageData.StageDifficultyType difficulty )
	{
		if( SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic.ContainsKey( stageId ) )
		{
			return ( int )difficulty <= ( int )SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic[ stageId ].diffcult;
		}
		return false;
	}

    /// <summary>
    /// Chooses between the two scaled delta properties below.
    /// </summary>
    public float GetDeltaTime( bool isPlayer )
    {
		return isPlayer ? playerDeltaTime : enemyDeltaTime;
    }

    /// <summary>
    /// Without a current stage the raw frame delta is returned. Worked example: deltaTime 0.02 with
    /// playerTimeScale 0.5 gives 0.01.
    /// </summary>
    public float playerDeltaTime
    {
        get { return CurrentStage ? deltaTime * CurrentStage.playerTimeScale : deltaTime; }
    }

    /// <summary>
    /// Same as playerDeltaTime, but the factor comes from GetEnemyTimeScale, so enemies can run at
    /// a different speed from the player.
    /// </summary>
    public float enemyDeltaTime
    {
        get { return CurrentStage ? deltaTime * CurrentStage.GetEnemyTimeScale() : deltaTime; }
    }
    /// <summary>
    /// Returns a neutral factor of 1 when no stage is set, matching the unscaled fallback of the
    /// delta properties.
    /// </summary>
    public float GetTimeScale( bool isPlayer )
    {
		if ( CurrentStage ) 
		{
        	return isPlayer ? CurrentStage.playerTimeScale : CurrentStage.GetEnemyTimeScale();
		}
		else
		{
			return 1.0f;
		}
    }

    /// <summary>
    /// True for tower trial, arena, world raid and guild war.
    /// </summary>
    public bool IsSpecialTypePetStage
    {
        get
        {
            return CurrentStageType == StageData.StageType.TOWER_TRIAL ||
                   CurrentStageType == StageData.StageType.ARENA ||
                   CurrentStageType == StageData.StageType.WORLD_RAID ||
                   CurrentStageType == StageData.StageType.GUILD_WAR;
        }
    }

    #region ExitStage
    /// <summary>
    /// Written by ExitStage and read only later in OnExitStage, after the server reply, so it must
    /// be set before any request is sent.
    /// </summary>
    string returnToScene = StaticdataConstants.SCENE_LOBBY;

    /// <summary>
    /// For each handled stage type the payload carries Clear false and OnExitStage is the callback,
    /// so the scene changes only after the server replies. Any other type loads returnToScene
    /// straight away and skips OnExitStage's state cleanup.
    /// </summary>
    public void ExitStage( string nextScene )
	{
        returnToScene = nextScene;

		SingletonMonoBehaviour<SoundManager>.Instance.StopBgm();

		SingletonMonoBehaviour<TutorialManager>.Instance.TutorialDoneByEscapeButton();

		// Read once before branching and shared by every payload that includes it; the world raid
		// branch calls GetInStagePowerInfo again itself.
		PlayerManager.PowerInfo inStagePowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();

		if ( CurrentStageType == StageData.StageType.NORMAL ) 
		{
			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo( PetEquipType.NORMAL );

			// In a NORMAL stage CurrentStage must be a StageController; any other subtype or a
			// null stage makes the "as" cast yield null and this access throw.
			if ( ( CurrentStage as StageController ).IsEliteStage ) 
			{
				// The elite and normal payloads carry identical fields and differ only in the
				// endpoint they are sent to.
				MessageData msgData = MessageData.Data( new object[] { 
					"Clear" 				, false,
					"Exp" 					, SingletonMonoBehaviour<ScoreManager>.Instance.primitiveExp,
					"Gold" 					, SingletonMonoBehaviour<ScoreManager>.Instance.rawGold,
					"Power" 				, powerInfo.Power,
					"StageId" 				, CurrentStageID,
					"StageDifficulty" 		, (int)CurrentDifficulty,
					"ItemList" 				, SingletonMonoBehaviour<ItemManager>.Instance.GetAcquiredItemsToServer(),
					"UsedItemList" 			, SingletonMonoBehaviour<ItemManager>.Instance.GetComsumedItemsToServer(),
					"PowerInfo"				, powerInfo,
					"InStagePowerInfo"		, inStagePowerInfo,
					"MainWeaponInfo" 		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
					"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level,
				} );

				SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto( "Stage/Elite/Finish" , msgData , OnExitStage );
			}
			else 
			{
				MessageData msgData = MessageData.Data( new object[] { 
					"Clear" 				, false,
					"Exp" 					, SingletonMonoBehaviour<ScoreManager>.Instance.primitiveExp,
					"Gold" 					, SingletonMonoBehaviour<ScoreManager>.Instance.rawGold,
					"Power" 				, powerInfo.Power,
					"StageId" 				, CurrentStageID,
					"StageDifficulty" 		, (int)CurrentDifficulty,
					"ItemList" 				, SingletonMonoBehaviour<ItemManager>.Instance.GetAcquiredItemsToServer(),
					"UsedItemList" 			, SingletonMonoBehaviour<ItemManager>.Instance.GetComsumedItemsToServer(),
					"PowerInfo"				, powerInfo,
					"InStagePowerInfo"		, inStagePowerInfo,
					"MainWeaponInfo" 		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
					"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level,
				} );

				SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto( "Player/Character/Update" , msgData , OnExitStage );
			}
		}
		else if ( CurrentStageType == StageData.StageType.MONSTER_WAVE )
		{
			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo( PetEquipType.NORMAL );

			// Unlike the normal stage payload, this one sends zero point and kill counts and no
			// acquired item list.
			MessageData msgData = MessageData.Data( new object[] { 
				"Clear" 				, false,
				"StageId" 				, CurrentStageID,
				"Point" 				, 0,
				"KillCount"				, 0,
				"Gold" 					, SingletonMonoBehaviour<ScoreManager>.Instance.rawGold,
				"Power" 				, powerInfo.Power,
				"UsedItemList" 			, SingletonMonoBehaviour<ItemManager>.Instance.GetComsumedItemsToServer(),
				"PowerInfo"				, powerInfo,
				"InStagePowerInfo"		, inStagePowerInfo,
				"MainWeaponInfo" 		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
				"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level,
			} );

			SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto( "MonsterWave/CharacterUpdate" , msgData , OnExitStage );
		}
		else if ( SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA ) 
		{
			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo( PetEquipType.ARENA );

            // Stays -1 unless the arena match is a revenge match, in which case the revenge
            // opponent's id is sent.
            long revengeId = -1;
            if ( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge ) {
                revengeId = SingletonMonoBehaviour<ArenaManager>.Instance.revengeOpponent.revengeId;
            }
			MessageData msgData = MessageData.Data( new object[] {
				"Clear"					, false,
				"StageId"				, "Arena",
				"OpponentCharacterId"	, SingletonMonoBehaviour<ArenaManager>.Instance.opponent.id,
				"OpponentDifficulty"	, (int)SingletonMonoBehaviour<ArenaManager>.Instance.OpponentRank,
				"Power" 				, powerInfo.Power,
				"PointBuff"				, 0d,
				"PowerInfo"				, powerInfo,
				"InStagePowerInfo"		, inStagePowerInfo,
				"MainWeaponInfo" 		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
				"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level,
                "RevengeId"             , revengeId,
			} );

			SingletonMonoBehaviour< KritikaMobile.Network.NetworkManager >.Instance.RequestAuto( "Exstage/Arena/Finish" , msgData , OnExitStage );
		}
		else if ( SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE ) 
		{
			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo( PetEquipType.NORMAL );

			MessageData msgData = MessageData.Data( new object[] {
				"Clear"					, false,
				"StageId"				, "RivalBattle",
				"OpponentCharacterId"	, SingletonMonoBehaviour<ArenaManager>.Instance.opponent.id,
				"Power" 				, powerInfo.Power,
				"PowerInfo"				, powerInfo,
				"InStagePowerInfo"		, inStagePowerInfo,
				"MainWeaponInfo" 		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
				"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level,
			} );

			SingletonMonoBehaviour< KritikaMobile.Network.NetworkManager >.Instance.RequestAuto( "Exstage/RivalBattle/Finish" , msgData , OnExitStage );
		}
		else if ( CurrentStageType == StageData.StageType.TEAM_ARENA )
		{

			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo( PetEquipType.TEAMARENA );

			MessageData msgData = MessageData.Data( new object[] { 
				"Clear"					, false,
				"StageId"				, "TeamArena",
				"MainWeaponInfo"		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo() ,
				"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level ,
				"WarLogId"				, SingletonMonoBehaviour<ArenaManager>.Instance.warLogId ,
				"OpponentWarLogId"		, SingletonMonoBehaviour<ArenaManager>.Instance.opponentWarLogId ,
				"OpponentAccountId"		, SingletonMonoBehaviour<ArenaManager>.Instance.opponentAccountId ,
				"Season"				, SingletonMonoBehaviour<ArenaManager>.Instance.season ,
			} );

			SingletonMonoBehaviour< KritikaMobile.Network.NetworkManager >.Instance.RequestAuto( "TeamArena/Finish" , msgData , OnExitStage );
		}
		else if ( CurrentStageType == StageData.StageType.TOWER_TRIAL ) 
		{
			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo( PetEquipType.TOWER_TRIAL );

			// LastClearFloor and Duration are sent as zero, and the item drop model comes from
			// TowerStageManager.
			MessageData msgData = MessageData.Data( new object[]{ 
				"Clear"					, false,
				"StageId"				, CurrentStageID,
				"Power" 				, powerInfo.Power,
				"PowerInfo"				, powerInfo,
				"InStagePowerInfo"		, inStagePowerInfo,
				"MainWeaponInfo" 		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
				"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level,
				"LastClearFloor"		, 0,
				"Duration"				, 0,
				"ItemDrop"              , SingletonMonoBehaviour<TowerStageManager>.Instance.itemDropModel
			} );

			SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto( "Exstage/Tower/Finish" , msgData , OnExitStage );
		}
		else if ( CurrentStageType == StageData.StageType.WORLD_RAID ) 
		{
			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo( PetEquipType.WORLDRAID );

			MessageData msgData = MessageData.Data( new object[] { 
				"Clear"					, false,
				"StageId"				, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
				"Damage"	            , 0,
				"BattleReport"			, SingletonMonoBehaviour<BattleManager>.Instance.GetBattleReport(),
				"Power" 				, powerInfo.Power,
				"PowerInfo"				, powerInfo,
				"InStagePowerInfo"		, SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo(),
				"MainWeaponInfo" 		, SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
				"Level"					, SingletonMonoBehaviour<PlayerManager>.Instance.level,
			} );

			SingletonMonoBehaviour< KritikaMobile.Network.NetworkManager >.Instance.RequestAuto( "WorldRaid/Finish" , msgData , OnExitStage );
		}
		else 
		{
            SceneLoader.Load( returnToScene, CurrentStageID );
		}
	}
	/// <summary>
	/// The account block is optional in the reply, but updatedCharacterInfo is used without a null
	/// check, so every reply routed here must include it.
	/// </summary>
	void OnExitStage( string response )
	{
		StageResultModel model = JsonMapper.ToObject<StageResultModel>( response );

		if ( model.accountModel != null ) 
		{
			SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.accountModel.cash;

			SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel( model.accountModel );
		}

		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll( model.updatedCharacterInfo ); 

		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory( 
			model.updatedCharacterInfo.inventorySlotSize,
			model.updatedCharacterInfo.socketCount,
			model.updatedCharacterInfo.inventorySocketSlotSize,
			model.updatedCharacterInfo.inventory, 
			model.updatedCharacterInfo.itemSlots,
			false );

		// The same inventory list is applied a second time to fill the stage buff tab.
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory( ItemData.InventoryTabType.STAGE_BUFF_TAB, model.updatedCharacterInfo.inventory, false );

		// Pet slots, tickets, pets and meteors are reinitialised only when all three lists are
		// present; a partial account model leaves them as they were.
		if ( model.accountModel != null && model.accountModel.petList != null && model.accountModel.petTicketList != null && model.accountModel.meteorList != null )
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.InitInventoryAccount( 
				model.accountModel.petSlotSize,
				model.accountModel.petTicketList, 
				model.accountModel.petList, 
				model.accountModel.meteorList );
		}

		// Buffs and item containers are reset here as well, so the next stage starts without this
		// run's buffs or acquired and consumed items.
		SingletonMonoBehaviour<PlayerManager>.Instance.ClearUseBuffList();
		SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();

		SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

		// Clears the stored "InGameLevelup" entry and the in-memory flag together so they stay
		// consistent.
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete( "InGameLevelup" );
		SingletonMonoBehaviour<PlayerManager>.Instance.levelUpOnUpdate = false;

		SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
		// The page path is built from type, stage id and difficulty; a NORMAL stage on HARD logs
		// "/Stage/" + CurrentStageID + "_HARD/Fail". World raid has no case and logs nothing.
		switch( CurrentStageType )
		{
			case StageData.StageType.ARENA:
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView( "/Arena/Arena/Lose" );
				break;
			
			case StageData.StageType.MONSTER_WAVE:
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView( "/MonsterWave/" + CurrentStageID + "/Fail" );
				break;
			
			case StageData.StageType.NORMAL:
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView( "/Stage/" + CurrentStageID + "_" + CurrentDifficulty.ToString() + "/Fail" );
				break;
			
			case StageData.StageType.RIVAL_BATTLE:
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView( "/Arena/RivalBattle/Lose" );
				break;
			
			case StageData.StageType.TEAM_ARENA:
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView( "/Arena/TeamArena/Lose" );
				break;
			
			case StageData.StageType.TOWER_TRIAL:
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView( "/TowerTrial/" + CurrentStageID + "/Fail" );
				break;
			
			default:
				break;
		}

		// The scene stack is cleared first. A shop return then seeds it with a shop entry whose
		// tab is None and opens the Avatar tab; any other scene loads with the current stage id.
		SingletonMonoBehaviour< PlayerManager >.Instance.ClearAllSceneStack();

        if ( returnToScene == StaticdataConstants.SCENE_SHOP )
        {
			SingletonMonoBehaviour<PlayerManager>.Instance.SetPrevSceneStack( StaticdataConstants.SCENE_SHOP, UIShopManager.TabMenuType.None.ToString() );
			SceneLoader.Load( StaticdataConstants.SCENE_SHOP, UIShopManager.TabMenuType.Avatar.ToString() );
		}
		else
        {
			SceneLoader.Load( returnToScene, CurrentStageID ) ;
		}
	}
	#endregion

	#region Pvp Standard

	/// <summary>
	/// True for arena, rival battle and team arena, the three opponent-based stage types.
	/// </summary>
	public bool isPvpMode { get { return CurrentStageType == StageData.StageType.ARENA || CurrentStageType == StageData.StageType.RIVAL_BATTLE || CurrentStageType == StageData.StageType.TEAM_ARENA ; } }

	#endregion

	#region stage type control
	public bool IsSelectEliteStage 
	{
		set 
		{
			this.isSelectEliteStage = value;
		}
		get 
		{
			return this.isSelectEliteStage;
		}
	}

	/// <summary>
	/// The answer depends on the player's level alone: level 70 or higher returns true, level 69
	/// returns false.
	/// </summary>
	public bool IsSelectableHellStage( string id )
	{
		StageLicense license = SingletonMonoBehaviour<PlayerManager>.Instance.GetStageLicense( id );

		if( SingletonMonoBehaviour<PlayerManager>.Instance.level >= HELl_NECESSARY_LEVEL ) 
		{
			return true;
		}

		return false;
	}
	#endregion

	#region darkSpot stage
	/// <summary>
	/// Reset to true in StartStage at the start of every run.
	/// </summary>
	[HideInInspector]
	public bool canCameraAnimationBeTurnedOff = true;

	#endregion
}
