using System.Collections.Generic;
using KritikaMobile.Network.Model;
using UnityEngine;

/// <summary>
/// 씬이 바뀌어도 남겨야 하는 화면 상태와 진행 중인 이벤트를 들고 있는 관리자.
/// </summary>
public class DontDestroyOnLoadManager : SingletonMonoBehaviour<DontDestroyOnLoadManager>
{
	public delegate void GameEventEnd(string id);

	// 이벤트 종료 알림 (id는 GameEvent.type의 이름)
	public static event GameEventEnd OnGameEventEnded;

	// 로딩 화면이 떠 있는 동안 true
	public bool isLoading = false;

	// 길드전: 보여줄 진영, 페이지, 선택한 방어자
	public bool isShowOurField = false;
	public int showGuildWarPage = 0;
	public GuildWarDefenderModel tempGuildWarDefender;
	public bool isOpponent = false;

	public UISocketManager.TabMenuType socketTabType = UISocketManager.TabMenuType.SOCKET;

	public int TradeShopTabIndex = 0;

	// 채팅 차단 목록 (캐릭터 이름)
	public List<string> ChattingBlockList = new List<string>();

	// 팀 아레나 시작 직전의 전투력 (캐릭터 id → 전투력)
	public Dictionary<string, int> teamArenaPowerDictionary = new Dictionary<string, int>();

	public PlayerManager.PowerInfo inStagePowerInfo;

	// 중국 게스트 안내는 앱 실행마다 한 번
	public bool isShownHiveGuidance = false;

	private List<GameEvent> gameEventList = new List<GameEvent>();
	private HashSet<string> teamArenaRewardShown = new HashSet<string>();

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// 진행 중인 이벤트로 등록한다. endDtDetail(밀리초 unix time)이 지나면 OnGameEventEnded로 알린다.
	/// </summary>
	public void AddGameEvent(GameEvent gameEvent)
	{
		if (gameEvent == null || gameEventList.Contains(gameEvent))
		{
			return;
		}
		gameEventList.Add(gameEvent);
	}

	/// <summary>
	/// 팀 아레나 보상 팝업은 캐릭터마다 앱 실행 중 한 번만 보여준다. 처음 물으면 true.
	/// </summary>
	public bool ShowTeamArenaRewardPopup(string characterName)
	{
		if (characterName == null)
		{
			return false;
		}
		return teamArenaRewardShown.Add(characterName);
	}

	private void Update()
	{
		if (gameEventList.Count == 0)
		{
			return;
		}

		long now = TimeUtil.GetCurrentUnixTime();
		List<GameEvent> ended = gameEventList.FindAll(e => e.endDtDetail <= now);
		if (ended.Count == 0)
		{
			return;
		}

		gameEventList.RemoveAll(e => e.endDtDetail <= now);
		foreach (GameEvent gameEvent in ended)
		{
			if (OnGameEventEnded != null)
			{
				OnGameEventEnded(gameEvent.type.ToString());
			}
		}
	}
}
