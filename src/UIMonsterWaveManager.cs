/*
 * Drives the monster wave battle HUD and its end-of-stage result flow. Each frame, Update formats
 * the remaining wave time into the timer label. Below ten seconds the label flashes on each whole
 * second, and the last seconds are handed to the in-game countdown. A static kill event from
 * ScoreManager refreshes the kill counter. When the stage ends, UI_OnShowStageReward plays a sound
 * once and sends the run's score, gold, power and used items to the server; the reply handler
 * updates player, account and inventory state, computes capped rewards with clear bonuses and
 * passes them to the reward controller. SetResult repeats the reward arithmetic from supplied
 * values without any request. The shared builder is reset before each use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using Lobby;
using Lobby.Inventory;
using LitJson;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System.Text;

/// <summary>
/// 몬스터 웨이브 점수 방식 전투 UI 컨트롤러.
/// </summary>
public class UIMonsterWaveManager : SingletonMonoBehaviour<UIMonsterWaveManager>
{
	public GameObject monsterWaveController;
	public UILabel Label_Timer;
	public UILabel Label_KillCount;
	public UILabel CountDown;
	public MonsterWaveRewardController RewardController;
	/// <summary>
	/// Stage result stored by UI_OnShowStageReward. RequestUpdateCharacter reads it later for the
	/// clear flag, and the response handler passes it on to RewardController.
	/// </summary>
	private StageManager.StageState state;
	/// <summary>
	/// Set by the first UI_OnShowStageReward call, so later calls return at once and the result
	/// request goes out only once per instance.
	/// </summary>
	private bool isRewardInit = false;
	public PopupArenaScoreRewardInfo popupScoreRewardInfo;
	
	// 모바일 최적화를 위해 스트링 문자열 처리
	private StringBuilder builder = new StringBuilder();
	
	/// <summary>
	/// 초기화.
	/// </summary>
	public override void Init() 
	{
		// Shows the wave controller object only when the current stage is a monster wave; any
		// other stage type hides it.
		monsterWaveController.SetActive(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE);
	}
		
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// The kill counter stays hidden until the first kill event reaches updateKillCount.
		Label_KillCount.transform.parent.gameObject.SetActive(false);
		// Subscribes to a static event, so the matching removal in OnDestroy is what stops a
		// destroyed instance from still receiving kills. This subscription is made for every stage
		// type, while the glyph preparation below runs only for monster wave stages.
		ScoreManager.OnKilled += new ScoreManager.KillAction(updateKillCount);
		
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
		{
			// 폰트 문구 미리 로드
			Font keywordsFont = StaticFunctions.GetFont("UI/font/K_DAMAGE_0");
			// Each character set is prepared at a fixed size and style, so the same text needs a
			// separate call for every size and style combination.
			StaticFunctions.PrepareFont(keywordsFont, 24, FontStyle.Normal, "0123456789+GOLDEXP");
			StaticFunctions.PrepareFont(keywordsFont, 33, FontStyle.Italic, "COMBO");
			StaticFunctions.PrepareFont(keywordsFont, 45, FontStyle.Italic, "Encounter");
			StaticFunctions.PrepareFont(keywordsFont, 48, FontStyle.Italic, "KILL");
			StaticFunctions.PrepareFont(keywordsFont, 50, FontStyle.Normal, "0123456789:.");
			StaticFunctions.PrepareFont(keywordsFont, 50, FontStyle.BoldAndItalic, "0123456789");
			StaticFunctions.PrepareFont(keywordsFont, 58, FontStyle.Italic, "Boss");
			StaticFunctions.PrepareFont(keywordsFont, 68, FontStyle.BoldAndItalic, "0123456789");
			
			// 일반 문구
			Font defaultFont = StaticFunctions.GetKritikaFont();
			StaticFunctions.PrepareFont(defaultFont, 16, FontStyle.Normal, "0123456789,EXP%/");
			StaticFunctions.PrepareFont(defaultFont, 30, FontStyle.Normal, "0123456789");
			StaticFunctions.PrepareFont(defaultFont, 30, FontStyle.Normal, Locale.Locale.Localize("UI.UISystemMessage.AcquiredItem"));
			StaticFunctions.PrepareFont(defaultFont, 30, FontStyle.Normal, Locale.Locale.Localize("UI.UISystemMessage.AcquiredItemAndCount"));
			StaticFunctions.PrepareFont(defaultFont, 40, FontStyle.Normal, "0123456789");
			StaticFunctions.PrepareFont(defaultFont, 45, FontStyle.Normal, "0123456789");
			
			// Collects every WaveController under the scene's MonsterWaveController, inactive ones
			// included because of the true argument, so bosses in waves not yet started are
			// covered too.
			WaveController[] waveControllerList = ((MonsterWaveController)FindObjectOfType(typeof(MonsterWaveController))).GetComponentsInChildren<WaveController>(true);
			if(!waveControllerList.IsNullOrEmpty())
			{
				foreach(var wave in waveControllerList)
				{
					foreach(EnemyController enemy in wave.EnemyList)
					{
						// Only boss-rank enemies have their names prepared, at size 20 in the
						// default font.
						if(NpcData.IsBossType(enemy.npcData.Rank))
						{
							StaticFunctions.PrepareFont(defaultFont, 20, FontStyle.Normal, (string)enemy.npcData.NpcName);
						}
					}
				}
			}
		}
	}
			
	/// <summary>
	/// 남은시간 텍스트 설정.
	/// </summary>
	public string UI_GetMonsterWaveRemainTime()
	{
		// Throws when the current stage is not a MonsterWaveController; Update only calls this on
		// monster wave stages.
		MonsterWaveController monsterWaveController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as MonsterWaveController;
		if (monsterWaveController == null) throw new System.NullReferenceException("MonsterWaveController is NULL.");
		// Splits total seconds into minutes and a remainder, e.g. 125.37 gives sec 5.37 and min
		// about 2.09, which floors to 2.
		float sec = monsterWaveController.TotalWaveTime % 60;
		float min = monsterWaveController.TotalWaveTime / 60;
		
		string strMin = Mathf.FloorToInt(min).ToString();
		string strSec;
		// Seconds under ten get a leading zero so the field keeps two integer digits: 5.37 becomes
		// 05.4 and the result reads 2:05.4.
		if(sec < 10)
		{
			builder.Length = 0;
			builder.Append("0");
			builder.Append(sec.ToString("f1"));
			
			strSec = builder.ToString();
		}
		else strSec = sec.ToString("f1");
		
		// The warning runs whenever total time is under ten, before the negative check below, so
		// it also receives negative values.
		if(monsterWaveController.TotalWaveTime < 10)
		{
			lowTimeWarningEffect(monsterWaveController.TotalWaveTime);
		}
		
		// A negative remainder means the time has run out, and a fixed zero string is returned
		// instead of a negative clock.
		if(sec < 0)
        {
			return "0:00.0";
        }
		
		// strSec is already a separate string, so clearing the builder here does not alter it.
		builder.Length = 0;
		builder.Append(strMin);
		builder.Append(":");
		builder.Append(strSec);
		
		return builder.ToString();
	}
	
	/// <summary>
	/// Fires once per whole-second crossing. Time plus this frame's delta approximates the previous
	/// frame's value, so the two truncations differ only right after a second boundary is passed;
	/// time 2.98 with delta 0.03 gives 2 and 3.
	/// </summary>
	void lowTimeWarningEffect(float time)
	{
		GameObject parentObj = Label_Timer.transform.parent.gameObject;
		int timeInt = (int)time;
		int nextInt = (int)(time+ Time.deltaTime);
		if( timeInt != nextInt)
		{
			// Each tick recolours the label and pops its scale from 2 back to 1 over 0.1 seconds.
			Label_Timer.color = new Color(1, 0.09f, 0.23f);
			Label_Timer.transform.localScale = Vector3.one * 2;
			TweenScale.Begin(Label_Timer.gameObject, 0.1f, Vector3.one);
			
			// At two or below, the timer panel is hidden and the in-game countdown shows the
			// second just reached, one above the truncated value: 2.98 shows 3, 1.98 shows 2 and
			// 0.98 shows 1.
			if(timeInt <=2)
			{
				timeInt +=1;
				parentObj.SetActive(false);
				SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(timeInt.ToString());
			}
			else
			{
				// Above two seconds the panel is kept visible, which restores it if it had been
				// hidden.
				parentObj.SetActive(true);
			}
		}
	}
			
	/// <summary>
	/// StartCount .
	/// </summary>
	public void UI_OnGetStartCount(string text)
	{
		StringBuilder sb = new StringBuilder();
		
		// The text selects the style. START! plays the fight sound, READY or any single character
		// plays the countdown sound, and anything else hides the label.
		if(text == "START!")
		{
			// This branch does not activate the label, so the text is seen only if an earlier
			// READY or digit call left it active.
			sb.Append("[E92929]");
			sb.Append(text);
			CountDown.text = sb.ToString();
			
			StartCoroutine(countAnimation(CountDown.gameObject));

			// The sound component is added on first use and then reused, with its prefab path
			// swapped before each Play.
			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDownFight";
			gameObject.GetComponent<UISoundController>().Play();		
		}
		else if( text == "READY" || text.Length == 1)
		{
			// Single characters such as countdown digits get the first colour tag and READY gets
			// the second; the tags are colour markup inside the label text.
			sb.Append( text.Length == 1 ? "[E92929]" : "[FFF010]");
			
			sb.Append(text);
			CountDown.gameObject.SetActive(true);
			CountDown.text = sb.ToString();
			
			// Only single characters are enlarged to font size 200 and animated; READY keeps the
			// current size and appears without the pop.
			if(text.Length == 1)
            {
				CountDown.fontSize = 200;
				StartCoroutine(countAnimation(CountDown.gameObject));
			}			

			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDown";
			gameObject.GetComponent<UISoundController>().Play();
		}
		else
		{
			CountDown.gameObject.SetActive(false);
		}
	}
	
	IEnumerator countAnimation(GameObject go)
	{
		// Starts at five times size and full alpha, shrinks to normal over 0.2 seconds, then after
		// 0.4 seconds fades out over 0.5 seconds. The label ends transparent but stays active.
		go.transform.localScale = Vector3.one * 5;
		go.GetComponent<UILabel>().alpha = 1;
		TweenScale.Begin(go, 0.2f, Vector3.one);
		
		yield return new WaitForSeconds(0.4f);
		TweenAlpha.Begin(go, 0.5f, 0);
	}
		
	/// <summary>
	/// Entry point when the stage ends. Only the first call has any effect, so a later state change
	/// cannot resend the result.
	/// </summary>
	public void UI_OnShowStageReward(StageManager.StageState _state)
	{
		if(isRewardInit)
		{
			return;
		}
		
		isRewardInit = true;
		state = _state;
		
		// Any state other than CLEAR counts as a failure, both for the sound and for the clear
		// flag sent to the server.
		bool isClear = state == StageManager.StageState.CLEAR ? true : false;
		if (isClear)
		{
			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Cleared";
			gameObject.GetComponent<UISoundController>().Play();
		}
		else
		{
			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Failed";
			gameObject.GetComponent<UISoundController>().Play();
		}
		
		RequestUpdateCharacter();
	}
	
	void RequestUpdateCharacter()
	{
		// Reads the stored state, so UI_OnShowStageReward must have run first; the reconnect path
		// calls this again with that same state.
		bool isClear = state == StageManager.StageState.CLEAR ? true : false;
		GameObject stage = GameObject.FindWithTag("STAGE");

		// If there is no STAGE-tagged object or no MonsterWaveController under it, nothing is sent
		// and no result is shown.
		if (stage != null)
		{
			MonsterWaveController stageController = stage.GetComponentInChildren<MonsterWaveController>();
			if (stageController != null)
			{
				// The scene name serves as the wave group id. The lambda below captures it so the
				// response handler can look up the group's reward limits.
				string waveGroupId = stageController.GetSceneName();
				PlayerManager.PowerInfo playerPowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo(PetInventoryController.PetEquipType.NORMAL);
				PlayerManager.PowerInfo inStagePowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();
				
				// Experience is snapshotted before the request so the response handler can derive
				// the amount gained by subtraction.
				SingletonMonoBehaviour<AccountManager>.Instance.prevExp = (int)SingletonMonoBehaviour<AccountManager>.Instance.exp;
				SingletonMonoBehaviour<PlayerManager>.Instance.prevExp = SingletonMonoBehaviour<PlayerManager>.Instance.exp;
				
				SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("MonsterWaveStageId", stageController.GetSceneName());
				
				// Raw point and gold values are sent here, while the result screen later uses the
				// ScoreManager values capped by the group limits.
				MessageData sendMessage = MessageData.Data(
					"Clear", isClear, 
					"StageId", stageController.GetSceneName(), 
					"Point", SingletonMonoBehaviour<ScoreManager>.Instance.rawConquerPoint,
					"KillCount", SingletonMonoBehaviour<ScoreManager>.Instance.killCount,
					"Gold", SingletonMonoBehaviour<ScoreManager>.Instance.rawGold,
					"Power", playerPowerInfo.Power,
					"UsedItemList", SingletonMonoBehaviour<ItemManager>.Instance.GetComsumedItemsToServer(), 
					"PowerInfo", playerPowerInfo,
					"InStagePowerInfo", inStagePowerInfo,
					"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
					"Level", SingletonMonoBehaviour<PlayerManager>.Instance.level, 
					"BattleReport", SingletonMonoBehaviour<BattleManager>.Instance.GetBattleReport()
				);
		
				// The success callback carries the wave group id; the error callback's return
				// value is handed back to the network manager.
				SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("MonsterWave/CharacterUpdate", sendMessage,
					(response) => { OnMonsterWaveCharacterUpdate(response, waveGroupId); },
					(errormodel) => { return OnMonsterWaveCharacterUpdateError(errormodel); });
			}
		}
	}

	public IEnumerator UI_OnShowStageRewardAfterVictory(StageManager.StageState _state)
	{
		// Assumes a Player-tagged object with an ActionController exists.
		GameObject player = GameObject.FindGameObjectWithTag("Player");

		ActionController actionController = player.GetComponent<ActionController>();
		// Waits for the play time of the player's current action before showing results, so the
		// victory action can finish first.
		yield return new WaitForSeconds(actionController.GetActionData(actionController.CurrentActionId).PlayTime);
		UI_OnShowStageReward(_state);
	}

	/// <summary>
	/// Network errors open a reconnect popup that resends the same request; any other error returns
	/// to the lobby. Both paths return true.
	/// </summary>
	bool OnMonsterWaveCharacterUpdateError(GeneralErrorModel errorModel)
	{
		// RECONNECT
		if (errorModel.ErrorCode == WWWNetworkConnector.ERROR_NETWORK)
		{
			PopupNotice.Open(PopupNotice.type.Reconnect, () =>
				{
		            RequestUpdateCharacter();
				});
			
			return true;
		}
		
		SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
		return true;
	}

	void OnMonsterWaveCharacterUpdate(string response, string waveGroupId)
	{
		// The reply carries updated character and account data, reward and overflow lists, and
		// currentPoint, which is used below as the running total for milestone checks.
		MonsterWaveRewardModel resultModel = LitJson.JsonMapper.ToObject<MonsterWaveRewardModel>(response);
		
		// 소탕권 획득 정보 처리
		int prevTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET);

		// 결과 처리
		string result = SingletonMonoBehaviour<StageManager>.Instance.IsCleared() ? "Clear" : "Fail";
	
		// PID(SAC-4125) 몬스터웨이브 트래킹 코드 추가 (Stage 트래킹과 동일. 몬스터웨이브는 StageId가 없는 관계로 대체함)
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
		// Builds the analytics page path from the stage id and the result, e.g. stage 7 cleared
		// gives /MonsterWave/7/Clear.
		builder.Length = 0;
		builder.Append("/MonsterWave/");
		builder.Append(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
		builder.Append("/");
		builder.Append(result);
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView(builder.ToString());
	
		// 기본 보상 정보
		MonsterWaveGroup monsterWaveGroup = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[waveGroupId];
	
		// 캐릭터 정보 업데이트 요청 성공시 정보 저장
		UIMonsterWaveManager.ResultModel resultInfo = new UIMonsterWaveManager.ResultModel();

		// 포인트
		resultInfo.ConquerPoint = SingletonMonoBehaviour<ScoreManager>.Instance.conquerPoint;
	
		// SAC-1635 몬스터 웨이브 결과화면 보상 정보 수정
		if (resultInfo.ConquerPoint > monsterWaveGroup.MaxRewardPoint * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor)
		{
			// Points are capped at the group maximum scaled by keyFactor. With MaxRewardPoint 1000
			// and keyFactor 2, a score of 2500 becomes 2000.
			resultInfo.ConquerPoint = monsterWaveGroup.MaxRewardPoint * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor;
		}

		// 포인트 클리어 보너스
		if (SingletonMonoBehaviour<StageManager>.Instance.IsCleared())
		{
			// The clear bonus is a floored fifth of the capped points, so 2000 gives 400 and the
			// total becomes 2400. Failed runs get no bonus.
			resultInfo.ConquerPointBonus = Mathf.FloorToInt(resultInfo.ConquerPoint * 0.2f);
		}
		else
		{
			resultInfo.ConquerPointBonus = 0;
		}
	
		// 포인트 총합
		resultInfo.ConquerPointTotal = resultInfo.ConquerPoint + resultInfo.ConquerPointBonus;
	
		// 골드
		resultInfo.Gold = SingletonMonoBehaviour<ScoreManager>.Instance.gold;
	
		// SAC-1635 몬스터 웨이브 결과화면 보상 정보 수정
		if (resultInfo.Gold > monsterWaveGroup.MaxRewardGold * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor)
		{
			// Gold gets the same kind of cap. With MaxRewardGold 500 and keyFactor 2, 800 gold
			// stays under the 1000 limit.
			resultInfo.Gold = monsterWaveGroup.MaxRewardGold * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor;
		}

		// 골드 클리어 보너스
		if (SingletonMonoBehaviour<StageManager>.Instance.IsCleared())
		{
			// The clear gold bonus is a flat amount from the group, also scaled by keyFactor:
			// ClearGold 100 gives 200.
			resultInfo.GoldBonus = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[waveGroupId].ClearGold * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor;
		}
		else
		{
			resultInfo.GoldBonus = 0;
		}
	
		
		// 골드 총합
		float gold = resultInfo.Gold + resultInfo.GoldBonus;
		// The player's bonus rate multiplies base plus clear gold, and the cast truncates the
		// result: 800 + 200 = 1000 at a rate of 0.5 gives 1500.
		gold *= 1.0f + SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate;
		resultInfo.GoldTotal = (int)gold;
		
		// 계정 정보 갱신
		SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(resultModel.accountModel);
		
		// 캐릭터 정보 갱신
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(resultModel.updatedCharacterInfo);
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(resultModel.updatedCharacterInfo.inventory);
		
		// 버프 인벤토리 갱신
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB, resultModel.updatedCharacterInfo.inventory, false);
		
		// 계정 인벤토리 갱신
		if (resultModel.accountModel != null && resultModel.accountModel.petList != null && resultModel.accountModel.petTicketList != null && resultModel.accountModel.meteorList != null)
		{
			// Account inventory is rebuilt only when the account model and all three of its lists
			// are present.
			SingletonMonoBehaviour<InventoryManager>.Instance.InitInventoryAccount(resultModel.accountModel.petSlotSize, resultModel.accountModel.petTicketList, resultModel.accountModel.petList, resultModel.accountModel.meteorList);
		}

		// 맵 버프 아이템 정리
		SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
		
		// 획득한 아이템 ItemManager에서 정리
		SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();
		
		// 시스템 메세지 추가
		SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(resultModel);
		
		// 경험치 획득량 갱신 (전설 캐릭터 또는 만렙/전설 캐릭터인 경우)
		int expGain, nextExp, expRatio, accountLevel;
		// Characters at or above maximum level measure the gain from account experience; all
		// others use the character experience in the reply.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level >= StaticData.Constants.MAXIMUM_LEVEL)
		{
			expGain = (int)SingletonMonoBehaviour<AccountManager>.Instance.exp - SingletonMonoBehaviour<AccountManager>.Instance.prevExp; // NOTE: 기존 경험치에서 삭감후 잔여량(?)을 획득량으로 반영했던 것을  SAC-799 이슈로 수정.
			// Adds the experience that was still missing to reach the table entry at MAXIMUM_LEVEL
			// - 2, but only when prevExp was below it and not zero.
			int levelUpExp = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.expTable.ExpTableList[StaticData.Constants.MAXIMUM_LEVEL - 2] -
							 SingletonMonoBehaviour<PlayerManager>.Instance.prevExp;
			if (levelUpExp > 0 && SingletonMonoBehaviour<PlayerManager>.Instance.prevExp != 0)
			{
				expGain += levelUpExp; // NOTE: 만렙/전설 캐릭터가 경험치가 넘칠경우 레벨업 한 효과를 가져서 필요경험치를 만렙 최고경험치로 계산했었던 부분을 SAC-822 이슈로 수정. 레벨업 할 때 마다 최고 경험치를 보태주고 잔여 경험치만 남겨두면 잔여경험치가 남아야 하는 이슈를 수정.
			}
			// The table index is level minus two, clamped at zero: level 1 or 2 reads entry 0, and
			// level 10 reads entry 8.
			accountLevel = (int)SingletonMonoBehaviour<AccountManager>.Instance.level - 2 <= 0 ? 0 : (int)SingletonMonoBehaviour<AccountManager>.Instance.level - 2; 
			nextExp = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.accountExpTable.ExpTableList[accountLevel];
		}
		else
		{
			expGain = resultModel.updatedCharacterInfo.exp - SingletonMonoBehaviour<PlayerManager>.Instance.prevExp;
			accountLevel = SingletonMonoBehaviour<PlayerManager>.Instance.level - 2 <= 0 ? 0 : SingletonMonoBehaviour<PlayerManager>.Instance.level - 2; 
			nextExp = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.expTable.ExpTableList[accountLevel];
		}

		// A negative difference means stored experience restarted at a level-up, and adding
		// nextExp turns it into the gain: prevExp 900, new exp 200 and nextExp 1000 give -700 +
		// 1000 = 300. Clamping nextExp to zero makes such entries add nothing.
		if (nextExp <= 0) //99레벨 102레벨 캐릭터의 경우 (197,245) nextExp 는 0이고, exp는 -가 됨.
			nextExp = 0;
		//스테이지 클리어 보상 경험치 음수 가능성에 대한 조치 (SAC-572)
		if (expGain < 0)
			expGain += nextExp;
		// 업적 정보 갱신
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAwakeningMissionList(StaticData.AwakenMission.Condition.ConditionType.ExpGain, expGain);
		
		// SAC-1045 몬스터웨이브 스테이지 클리어 업적 정보 갱신
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAwakeningMissionList(StaticData.AwakenMission.Condition.ConditionType.MonsterWavePoint, resultInfo.ConquerPointTotal);
		// Clear missions receive the wave group, keyFactor and kill count; the point mission above
		// receives the bonus-inclusive total.
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMonsterWaveClearMission(waveGroupId, SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor, SingletonMonoBehaviour<ScoreManager>.Instance.killCount);
		
		// 일일 임무 정보 갱신
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType.MonsterWave);	
		
		// 몬스터웨이브 소탕권의 획득결과 (누적보상 결과 리워드 출력 기반 구조에 포함하면 코드 복잡도가 급증할 수 있어서, 따로 빼서 처리하였음.) 
		int currentTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET); 
		// prevTicketCount was read before the inventory updates above, so a higher count now means
		// tickets were gained in this run, and the message reports the difference.
		if (currentTicketCount > prevTicketCount) // 소탕권의 갯수가 증가했다는 것은 획득이 된 상황이므로
		{
			StaticData.ItemData ticket = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET];
			string message = StaticFunctions.GetAcquiredItemMessage(ticket, ticket.Grade, 0, prevTicketCount, currentTicketCount - prevTicketCount);
			SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(message);
		}
		else if (currentTicketCount > 0) // 증가가 아닌 경우 만료가 발생하는 경우가 있을 수 있으므로
		{
			// When the count did not rise but tickets are still held, the overflow message is
			// shown for the ticket.
			StaticData.ItemData ticket = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET];
			SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage (string.Format (Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), ticket.Name.Localize()));
		}

		// The null-conditional makes a missing list compare as false, so no messages are shown;
		// null item entries are skipped.
		if (resultModel.overflowItemIdList?.Count > 0)
		{
			foreach (var overflowItem in resultModel.overflowItemIdList)
			{
				var item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[overflowItem];
				if (item != null) SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), item.Name.Localize()));
			}
		}

		// UI 관리자에 전투 결과 전달
		if (resultModel.rewardList != null)
		{
			// A reply without a reward list skips the result screen and returns to the lobby scene
			// with the current stage id.
			RewardController.OnSetData(state,resultInfo,resultModel);
			
			// currentPoint is passed as the running total, and the bonus-inclusive points as this
			// run's share.
			OnSetScoreReward(resultModel.currentPoint, resultInfo.ConquerPointTotal);
		}
		else SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
	}
	
	/// <summary>
	/// Shows a popup for the first milestone in list order that this run crossed, i.e. total
	/// reaches MinPoint while total minus current stays below it. With total 5200, current 400 and
	/// MinPoint 5000, 4800 is below 5000, so the popup opens and later entries are not checked.
	/// </summary>
	public void OnSetScoreReward(int total, int current)
	{
		foreach (var item in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.MonsterWavePointRewardInfo[StaticData.ExstageRewardStaticData.RankingType.MonsterWave.ToString()].ItemList)
		{
			// 누적점수에 마일스톤 도달
			if (total >= item.MinPoint && (total - current) < item.MinPoint)
			{
				builder.Length = 0;
				builder.Append("[f3e374][ ");
				// The milestone's reward description is wrapped in a colour tag, then inserted
				// with MinPoint into the localized template.
				builder.Append(SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[item.DropRuleId].ItemDescription.Localize());
				builder.Append(" ][-]");
				
				string message = string.Format(Locale.Locale.Localize("UI.MonsterWave.ScoreRewardInfo").ToString(), item.MinPoint.ToString(), builder.ToString());
				popupScoreRewardInfo.OnSetScoreRewardInfo(message);
				popupScoreRewardInfo.Show();
				break;
			}	
		}
	}
	
	/// <summary>
	/// Builds the same result view from supplied values, with no server request and no inventory
	/// changes. isClear drives the bonuses, while state is only forwarded to RewardController;
	/// keyFactor and the gold rate are still read from ScoreManager and PlayerManager.
	/// </summary>
	public void SetResult(StageManager.StageState state, bool isClear, string waveGroupId, int conquerPoint, int gold, MonsterWaveRewardModel rewardModel)
	{
		// 기본 보상 정보
		MonsterWaveGroup monsterWaveGroup = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[waveGroupId];
		
		// 결과 표시용 정보 설정
		UIMonsterWaveManager.ResultModel resultInfo = new UIMonsterWaveManager.ResultModel();
		
		// 포인트
		resultInfo.ConquerPoint = conquerPoint;

		// SAC-1635 몬스터 웨이브 결과화면 보상 정보 수정
		if (resultInfo.ConquerPoint > monsterWaveGroup.MaxRewardPoint * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor)
		{
			resultInfo.ConquerPoint = monsterWaveGroup.MaxRewardPoint * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor;
		}

		// 포인트 클리어 보너스
		if (isClear)
		{
			resultInfo.ConquerPointBonus = Mathf.FloorToInt(resultInfo.ConquerPoint * 0.2f);
		}
		else
		{
			resultInfo.ConquerPointBonus = 0;
		}
		
		// 포인트 총합
		resultInfo.ConquerPointTotal = resultInfo.ConquerPoint + resultInfo.ConquerPointBonus;
		
		// 골드
		resultInfo.Gold = gold;

		// SAC-1635 몬스터 웨이브 결과화면 보상 정보 수정
		if (resultInfo.Gold > monsterWaveGroup.MaxRewardGold * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor)
		{
			resultInfo.Gold = monsterWaveGroup.MaxRewardGold * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor;
		}

		// 골드 클리어 보너스
		if (isClear)
		{
			resultInfo.GoldBonus = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[waveGroupId].ClearGold * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor;
		}
		else
		{
			resultInfo.GoldBonus = 0;
		}

		// 골드 총합
		float totalGold = resultInfo.Gold + resultInfo.GoldBonus;
		totalGold *= 1.0f + SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate;
		resultInfo.GoldTotal = (int)totalGold;
	
		// UI 관리자에 전투 결과 전달
		RewardController.OnSetData(state,resultInfo,rewardModel);
		// The milestone check takes conquerPoint as passed in, before the cap and the clear bonus.
		OnSetScoreReward(rewardModel.currentPoint, conquerPoint);
	}
	
	public void OnClickButtonEvent(GameObject go) 
	{
		if (!go.GetComponent<UISoundController>())
		{
			go.AddComponent<UISoundController>();
		}
		
		go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		go.GetComponent<UISoundController>().Play();
		
		// The button's GameObject name must match a ButtonType member exactly; Enum.Parse throws
		// for any other name.
		switch((ButtonType) System.Enum.Parse(typeof(ButtonType), go.name))
		{
			// Loads the monster wave scene with the current stage id and sets the try-again flag
			// to false when it exists; no key is added otherwise.
			case ButtonType.Button_GoLobby:
				// 로비로 씬 변경
			
				SceneLoader.Load(StaticData.StaticdataConstants.SCENE_MONSTERWAVE, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
				
				// 다시하기 정보는 리셋(예전엔 키 삭제했으나, UI로직이 복잡했음.)
				if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey(StaticData.Constants.MONSTERWAVE_TRY_AGAIN)) 
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues[StaticData.Constants.MONSTERWAVE_TRY_AGAIN] = "false";
				}
				break;
				
			// Sets the try-again flag to true, adding it if absent, and then reloads the monster
			// wave scene for the same stage.
			case ButtonType.Button_TryAgain:
				// 다시하기 정보를 통해 다시하기가 활성화되도록 함.
				if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey(StaticData.Constants.MONSTERWAVE_TRY_AGAIN)) 
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues[StaticData.Constants.MONSTERWAVE_TRY_AGAIN] = "true";
				}
				else
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add(StaticData.Constants.MONSTERWAVE_TRY_AGAIN, "true");
				}
				
				SceneLoader.Load(StaticData.StaticdataConstants.SCENE_MONSTERWAVE, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
				break;
		}
	}

	/// <summary>
	/// Shows the counter panel on each kill and pops it from three times size back to normal with a
	/// bounce over 0.2 seconds.
	/// </summary>
	void updateKillCount(int killCount)
    {
		Label_KillCount.transform.parent.gameObject.SetActive(true);
		Label_KillCount.text = (killCount).ToString();
		Label_KillCount.transform.parent.localScale = Vector3.one * 3;
		TweenScale.Begin(Label_KillCount.transform.parent.gameObject, 0.2f, Vector3.one).method = UITweener.Method.BounceIn;
	}
	
	protected override void OnDestroy()
    {
		// Removal works with a new delegate instance because delegates for the same method and
		// target compare equal.
		ScoreManager.OnKilled -= new ScoreManager.KillAction(updateKillCount);
        base.OnDestroy();
	}
	
	/// <summary>
	/// Unitys the update.
	/// </summary>
	void Update()
	{
		// Other stage types leave the timer label untouched, which also keeps the throwing lookup
		// in UI_GetMonsterWaveRemainTime from running.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.MONSTER_WAVE) return;
		Label_Timer.text = UI_GetMonsterWaveRemainTime();
	}

	/// <summary>
	/// Result model 
	/// </summary>
	public class ResultModel
	{
		/// <summary>
		/// Points and gold each carry the capped base, the clear bonus and the total; GoldTotal
		/// also includes the player's gold bonus rate.
		/// </summary>
		public int ConquerPoint = 0;
		public int ConquerPointBonus = 0;
		public int ConquerPointTotal = 0;
		public int Gold = 0;
		public int GoldBonus = 0;
		public int GoldTotal = 0;
	}

	/// <summary>
	/// Member names must equal the button object names parsed in OnClickButtonEvent.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_TryAgain,
	}
}
