using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;

/// <summary>
/// 원정 진행. 대원(최대 4명)을 보내 시작하고, 지역을 하나씩 서버에 요청해서 받은 전투(턴 목록, NPC, 남은 HP)를
/// AreaInfo 로 만들어 화면(onPlayExpedition)에 넘긴다. 원정이 끝나면(서버가 playing=false) 보상과 대원 기록을
/// 남긴다. 원정은 하루(06시 기준)에 한 번이다.
/// </summary>
public class ExpeditionController
{
	public enum ExpeditionStatus
	{
		READY,                  // 오늘 원정을 아직 하지 않음: 대원 선택
		SHOW_REWARD,            // 오늘 원정을 마쳤고 지난 결과가 남아 있음
		CANT_LOAD_LAST_RESULT,  // 오늘 원정을 마쳤지만 이 기기에 결과가 없음
	}

	public enum ErrorCode
	{
		RetryPlayNextExpedition,    // 지역 진행 요청이 네트워크 문제로 실패: 다시 보낸다
		InvalidateAccountInfo,      // 결과 후 계정 정보 갱신 실패
		ExpeditionRetry,            // 서버가 진행을 거절: 처음부터 다시
		AlreadyClear,               // 오늘 원정은 이미 끝남
	}

	public delegate void OnPlayExpedition(Expedition.AreaInfo areaInfo);
	public delegate void OnPopExpeditionErrorDialog(ErrorCode errorCode);

	public static readonly int MaxExpeditionPlayerCount = 4;

	/// <summary>
	/// 서버의 오류 코드: 오늘 원정을 이미 마침.
	/// </summary>
	public const int ERROR_ALREADY_CLEAR = 30900;

	public OnPlayExpedition onPlayExpedition;
	public OnPopExpeditionErrorDialog onPopExpeditionErrorDialog;

	private List<CharInfo> members = new List<CharInfo>();
	private List<Expedition.ExpeditionPlayer> players = new List<Expedition.ExpeditionPlayer>();
	private int currentArea;
	private Expedition.ResultInfo previousResult;

	public Expedition.ResultInfo PreviousExpeditionResult
	{
		get
		{
			if (previousResult == null)
			{
				previousResult = new Expedition.ResultInfo();
			}
			return previousResult;
		}
	}

	public ExpeditionStatus TodaysExpeditionStatus
	{
		get
		{
			if (SingletonMonoBehaviour<AccountManager>.Instance.isEnableExpedition)
			{
				return ExpeditionStatus.READY;
			}

			List<Expedition.ExpeditionPlayer> lastPlayers = PreviousExpeditionResult.ExpeditionPlayers;
			return (lastPlayers != null && lastPlayers.Count > 0) ? ExpeditionStatus.SHOW_REWARD : ExpeditionStatus.CANT_LOAD_LAST_RESULT;
		}
	}

	/// <summary>
	/// 선택 화면으로 돌아갈 때: 진행 정보를 지우고 지난 결과를 다시 읽는다.
	/// </summary>
	public void Reset()
	{
		members = new List<CharInfo>();
		players = new List<Expedition.ExpeditionPlayer>();
		currentArea = 0;
		previousResult = new Expedition.ResultInfo();
	}

	public void StartExpedition(List<CharInfo> battleMembers)
	{
		if (!SingletonMonoBehaviour<AccountManager>.Instance.isEnableExpedition)
		{
			PopError(ErrorCode.AlreadyClear);
			return;
		}

		members = new List<CharInfo>(battleMembers);
		players = new List<Expedition.ExpeditionPlayer>();
		foreach (CharInfo member in members)
		{
			players.Add(new Expedition.ExpeditionPlayer(member));
		}
		currentArea = 0;

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Expedition/Start",
			MessageData.Data(
				"CharacterId1", MemberId(0),
				"CharacterId2", MemberId(1),
				"CharacterId3", MemberId(2),
				"CharacterId4", MemberId(3)),
			OnStartExpedition, OnStartExpeditionError);
	}

	private string MemberId(int index)
	{
		return index < members.Count ? members[index].id : string.Empty;
	}

	private int MemberSkillSlot(int index)
	{
		return index < members.Count ? members[index].skillContainer.useExpeditionSkillSlot : 0;
	}

	private void OnStartExpedition(string response)
	{
		ExpeditionStartResponseModel model = JsonMapper.ToObject<ExpeditionStartResponseModel>(response);

		// 0번 지역은 출발 상태: 대원들의 시작 HP 만 있다.
		currentArea = model.expeditionInfo.area;
		Expedition.AreaInfo areaInfo = new Expedition.AreaInfo(currentArea);
		areaInfo.playerHps = model.expeditionInfo.hpList;
		areaInfo.turnList = new List<ExpeditionTurnModel>();

		if (onPlayExpedition != null)
		{
			onPlayExpedition(areaInfo);
		}
	}

	private bool OnStartExpeditionError(GeneralErrorModel error)
	{
		PopError(error.ErrorCode == ERROR_ALREADY_CLEAR ? ErrorCode.AlreadyClear : ErrorCode.ExpeditionRetry);
		return true;
	}

	/// <summary>
	/// 다음 지역의 전투를 요청한다. 대원마다 원정용 스킬 세트 번호를 함께 보낸다.
	/// </summary>
	public void PlayNextExpedition()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Expedition/Play",
			MessageData.Data(
				"Area", currentArea + 1,
				"SkillSlot1", MemberSkillSlot(0),
				"SkillSlot2", MemberSkillSlot(1),
				"SkillSlot3", MemberSkillSlot(2),
				"SkillSlot4", MemberSkillSlot(3)),
			OnPlayNextExpedition, OnPlayNextExpeditionError);
	}

	/// <summary>
	/// 실패한 지역 요청을 같은 지역으로 다시 보낸다 (실패하면 currentArea 가 그대로다).
	/// </summary>
	public void RetryPlayNextExpedition()
	{
		PlayNextExpedition();
	}

	private void OnPlayNextExpedition(string response)
	{
		ExpeditionPlayResponseModel model = JsonMapper.ToObject<ExpeditionPlayResponseModel>(response);

		currentArea = model.expeditionInfo != null ? model.expeditionInfo.area : currentArea + 1;

		Expedition.AreaInfo areaInfo = new Expedition.AreaInfo(currentArea);
		if (model.npcGroup != null)
		{
			areaInfo.SetNpcs(model.npcGroup);
		}
		areaInfo.turnList = model.turnList ?? new List<ExpeditionTurnModel>();
		areaInfo.playerHps = model.expeditionInfo != null ? model.expeditionInfo.hpList : new List<int>();

		// 대원이 준 피해를 쌓는다 (공격자 번호가 대원 자리보다 작으면 대원).
		foreach (ExpeditionTurnModel turn in areaInfo.turnList)
		{
			if (turn.attackerIndex < players.Count)
			{
				players[turn.attackerIndex].accumedDamage += turn.damage;
			}
		}

		if (!model.playing)
		{
			// 원정 끝: 보상을 보여 주고 오늘의 기록을 남긴다.
			areaInfo.showReward = true;
			areaInfo.clearedArea = model.lastFloor;
			areaInfo.SetRewards(model.rewardList ?? new List<ItemModel>(), model.rewardExpList ?? new List<int>());
			PreviousExpeditionResult.StoreResult(model.lastFloor, players);

			AccountManager accountManager = SingletonMonoBehaviour<AccountManager>.Instance;
			if (model.accountModel != null)
			{
				accountManager.UpdateAccountLevel(model.accountModel);
				accountManager.expeditionMaxArea = model.accountModel.expeditionMaxArea;
				accountManager.expeditionLastClear = DateTime.ParseExact(model.accountModel.expeditionLastClear, "yyyyMMddHHmmss", null);
			}
			if (model.updatedCharacterInfo != null)
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(model.updatedCharacterInfo);
			}
		}

		if (onPlayExpedition != null)
		{
			onPlayExpedition(areaInfo);
		}
	}

	private bool OnPlayNextExpeditionError(GeneralErrorModel error)
	{
		if (error.ErrorCode == WWWNetworkConnector.ERROR_NETWORK)
		{
			PopError(ErrorCode.RetryPlayNextExpedition);
		}
		else
		{
			PopError(error.ErrorCode == ERROR_ALREADY_CLEAR ? ErrorCode.AlreadyClear : ErrorCode.ExpeditionRetry);
		}
		return true;
	}

	/// <summary>
	/// 원정 보상을 받은 뒤 계정과 캐릭터 정보(경험치, 레벨)를 서버에서 다시 읽는다.
	/// </summary>
	public void InvalidateAccountInfo()
	{
		AccountManager accountManager = SingletonMonoBehaviour<AccountManager>.Instance;
		SingletonMonoBehaviour<NetworkManager>.Instance.Request("Player/Account/Get", MessageData.Data(),
			response =>
			{
				AccountModel accountModel = JsonMapper.ToObject<AccountModel>(response);
				if (accountModel != null)
				{
					accountManager.OnGetAccount(accountModel);
				}
			},
			error =>
			{
				PopError(ErrorCode.InvalidateAccountInfo);
				return true;
			},
			accountManager.id);
	}

	private void PopError(ErrorCode errorCode)
	{
		if (onPopExpeditionErrorDialog != null)
		{
			onPopExpeditionErrorDialog(errorCode);
		}
	}
}
