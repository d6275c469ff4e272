using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using LitJson;
using StaticData;
using UnityEngine;

/// <summary>
/// 아레나 (일반, 복수전, 라이벌전, 팀 아레나) 의 대전 정보를 씬 사이에 들고 다니고, 스테이지 안에서 대전의
/// 진행 상태 (진행, 일시정지, 종료, 승패) 를 관리한다. 승패가 나면 모드별 종료 요청을 보내고 결과를 반영한다.
/// </summary>
public class ArenaManager : SingletonMonoBehaviour<ArenaManager>
{
	/// <summary>
	/// Normal 은 일반 아레나 (Arena) 의 다른 이름이다: 버프 선택 화면은 Normal 로, 나머지 화면은 Arena 로 본다.
	/// </summary>
	public enum ArenaType
	{
		Arena,
		Normal = Arena,
		Revenge,
		RivalBattle,
		TeamArena,
	}

	/// <summary>
	/// 아레나 상대의 난이도. 상대 목록의 grade 와 같은 값이다 (0 쉬움, 1 보통, 2 어려움).
	/// </summary>
	public enum OpponentRankType
	{
		EASY,
		NORMAL,
		HARD,
	}

	#region 선택 화면에서 정해지는 대전 정보
	public ArenaType arenaType = ArenaType.Arena;
	public OpponentRankType OpponentRank = OpponentRankType.EASY;

	public OpponentModel.Opponent opponent;
	public UIRevengeModel revengeOpponent;

	public int season = -1;
	public long seasonFinishTime = -1;

	/// <summary>
	/// 아레나 정보 화면에서 받은 내 점수와 보상 기준 점수.
	/// </summary>
	public int playerWinPoint;
	public int playerWinMaxPoint;
	public int playerLosePoint;
	#endregion

	#region 팀 아레나
	public List<CharInfo> teamMate = new List<CharInfo>();
	public List<TeamArenaOpponentsModel.TeamArenaOpponent> teamMateInfoList = new List<TeamArenaOpponentsModel.TeamArenaOpponent>();
	public TeamArenaOpponentsModel.TeamArenaOpponent teamOpponent;
	public TeamArenaOpponentsModel teamArenaOpponentRawData;
	public List<SlotData> teamArenaOpponentPetList = new List<SlotData>();
	public List<long> TeamArenaPetList = new List<long>();

	public long warLogId;
	public long opponentWarLogId;
	public long opponentAccountId;

	public int winPoint;
	public int losePoint;
	public int opponentWinPoint;
	public int opponentLosePoint;

	/// <summary>
	/// 전투 기록을 남길 라운드. 첫 승리 전까지 지는 라운드마다 하나씩 넘어간다.
	/// </summary>
	public int roundForBattleLog;
	public bool isFirstWin;
	public int lastSkillSlot;
	#endregion

	#region 스테이지 안의 대전 상태
	public ArenaStageController CurrentArenaController;
	public TeamArenaStageController CurrentTeamArenaController;

	/// <summary>
	/// 남은 체력으로 본 현재 우세 여부. 시간이 다 되면 이 값으로 승패를 가른다.
	/// </summary>
	public bool IsPlayerWinning { get; set; }

	public bool isWin { get; private set; }

	private bool isStarted;
	private bool isPaused;
	private bool isFinished;

	public bool IsFinished
	{
		get { return isFinished; }
	}

	public bool IsPlaying
	{
		get { return isStarted && !isPaused && !isFinished; }
	}
	#endregion

	public override void Init()
	{
		// 선택 화면에서 고른 상대와 팀을 스테이지까지 들고 가야 한다.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// 스테이지 로딩이 시작될 때마다 불린다. 지난 대전의 진행 상태를 지운다.
	/// </summary>
	public void StartArena()
	{
		isStarted = true;
		isPaused = false;
		isFinished = false;
		isWin = false;
		IsPlayerWinning = false;
	}

	public void SetArenaPause(bool pause)
	{
		isPaused = pause;
	}

	public void SetBattleFinished()
	{
		isFinished = true;
	}

	/// <summary>
	/// 팀 아레나에서 지금 라운드의 전투를 기록하는지. 첫 승리 전, 기록 라운드와 지금 라운드가 같을 때만 기록한다.
	/// </summary>
	public bool isLogingRound()
	{
		if (isFirstWin || CurrentTeamArenaController == null)
		{
			return false;
		}
		return CurrentTeamArenaController.CurrentRound == roundForBattleLog;
	}

	/// <summary>
	/// 대전 승리: 스테이지를 클리어 상태로 두고, 승리 연출 (팀 아레나는 결과 창) 을 띄운 뒤 종료 요청을 보낸다.
	/// </summary>
	public void ArenaWin()
	{
		isFinished = true;
		isWin = true;

		if (arenaType == ArenaType.TeamArena)
		{
			SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowArenaWin();
		}
		else
		{
			SingletonMonoBehaviour<StageManager>.Instance.SetClear();
			// 승리 연출이 끝나면 터치로 결과 창을 연다 (UIArenaManager.Update).
			if (CurrentArenaController != null)
			{
				CurrentArenaController.StartCoroutine("arenaClearEffect");
			}
		}

		RequestFinish(true);
	}

	/// <summary>
	/// 대전 패배: 스테이지를 실패 상태로 두고 결과 창을 띄운 뒤 종료 요청을 보낸다.
	/// </summary>
	public void ArenaLose()
	{
		isFinished = true;
		isWin = false;

		SingletonMonoBehaviour<StageManager>.Instance.SetFail();
		SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowArenaLose();

		RequestFinish(false);
	}

	/// <summary>
	/// 팀 아레나 도중 포기: 시간을 되돌리고 패배로 끝낸다.
	/// </summary>
	public void OnGiveUpTeamArena()
	{
		if (isFinished)
		{
			return;
		}
		TimeUtil.ChangeTimeScale(1.0f);
		isPaused = false;
		ArenaLose();
	}

	private void RequestFinish(bool clear)
	{
		NetworkManager networkManager = SingletonMonoBehaviour<NetworkManager>.Instance;
		PlayerManager playerManager = SingletonMonoBehaviour<PlayerManager>.Instance;

		if (arenaType == ArenaType.TeamArena)
		{
			networkManager.RequestAuto("TeamArena/Finish", MessageData.Data(new object[] {
				"Clear"					, clear,
				"StageId"				, "TeamArena",
				"MainWeaponInfo"		, playerManager.MainWeaponInfo(),
				"Level"					, playerManager.level,
				"WarLogId"				, warLogId,
				"OpponentWarLogId"		, opponentWarLogId,
				"OpponentAccountId"		, opponentAccountId,
				"Season"				, season,
			}), OnFinish);
		}
		else if (arenaType == ArenaType.RivalBattle)
		{
			PlayerManager.PowerInfo powerInfo = playerManager.GetPowerInfo(PetInventoryController.PetEquipType.NORMAL);
			networkManager.RequestAuto("Exstage/RivalBattle/Finish", MessageData.Data(new object[] {
				"Clear"					, clear,
				"StageId"				, "RivalBattle",
				"OpponentCharacterId"	, opponent.id,
				"Power"					, powerInfo.Power,
				"PowerInfo"				, powerInfo,
				"InStagePowerInfo"		, playerManager.GetInStagePowerInfo(),
				"MainWeaponInfo"		, playerManager.MainWeaponInfo(),
				"Level"					, playerManager.level,
			}), OnFinish);
		}
		else
		{
			PlayerManager.PowerInfo powerInfo = playerManager.GetPowerInfo(PetInventoryController.PetEquipType.ARENA);
			long revengeId = (arenaType == ArenaType.Revenge && revengeOpponent != null) ? revengeOpponent.revengeId : -1;
			double pointBuff = CurrentArenaController != null ? (double)CurrentArenaController.pointBuff : 0d;
			networkManager.RequestAuto("Exstage/Arena/Finish", MessageData.Data(new object[] {
				"Clear"					, clear,
				"StageId"				, "Arena",
				"OpponentCharacterId"	, opponent.id,
				"OpponentDifficulty"	, (int)OpponentRank,
				"Power"					, powerInfo.Power,
				"PointBuff"				, pointBuff,
				"PowerInfo"				, powerInfo,
				"InStagePowerInfo"		, playerManager.GetInStagePowerInfo(),
				"MainWeaponInfo"		, playerManager.MainWeaponInfo(),
				"Level"					, playerManager.level,
				"RevengeId"				, revengeId,
			}), OnFinish);
		}
	}

	/// <summary>
	/// 종료 결과를 계정, 캐릭터, 인벤토리에 반영한다. 씬 이동은 결과 창이 한다.
	/// </summary>
	private void OnFinish(string response)
	{
		ArenaResultModel model = JsonMapper.ToObject<ArenaResultModel>(response);
		if (model == null || model.updatedCharacterInfo == null)
		{
			return;
		}

		if (model.accountModel != null)
		{
			SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.accountModel.cash;
			SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(model.accountModel);
		}

		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(model.updatedCharacterInfo);
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(
			model.updatedCharacterInfo.inventorySlotSize,
			model.updatedCharacterInfo.socketCount,
			model.updatedCharacterInfo.inventorySocketSlotSize,
			model.updatedCharacterInfo.inventory,
			model.updatedCharacterInfo.itemSlots,
			false);
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, model.updatedCharacterInfo.inventory, false);

		if (arenaType == ArenaType.TeamArena)
		{
			// 팀 아레나 결과 창에 얻거나 잃은 점수와 누적 라운드를 보여준다.
			SingletonMonoBehaviour<UITeamArenaManager>.Instance.SetWinPoint(isWin ? winPoint : -losePoint, model.roundCount);
		}
	}
}
