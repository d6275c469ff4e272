using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;

/// <summary>
/// 길드전 상태 (대전 정보, 로비 정보) 를 씬 사이에 들고 다니고, 길드전 결투의 시작과 끝, 공격 요청 푸시를
/// 서버에 보낸다. 결투 상대 (방어자) 는 시작 응답으로 받아 스테이지의 GuildWarOpponentController 가 읽는다.
/// </summary>
public class GuildWarManager : SingletonMonoBehaviour<GuildWarManager>
{
	public GuildWarInfoModel guildWarInfo = new GuildWarInfoModel();
	public GuildWarLobbyInfoModel guildWarLobbyInfo = new GuildWarLobbyInfoModel();

	/// <summary>
	/// 지금 결투하는 방어자와 그가 지키는 탑.
	/// </summary>
	public GuildWarPlayerModel opponentModel;
	public GameObject opponentObject;
	public string towerId;
	public int towerFloor;

	private int defenderNumber;

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// 오늘 이 종류의 푸시를 아직 보내지 않았으면 true (pushFlag 의 해당 비트가 꺼져 있음).
	/// </summary>
	public bool isPushable(Guild.PushType type)
	{
		return GuildTowerInfo.EnablePush(guildWarInfo.pushFlag, type);
	}

	/// <summary>
	/// 길드원에게 공격 요청 푸시를 보낸다. 문구는 길드 타워 푸시와 같은 키 (UI.GuildTower.PushTitle0 + 종류).
	/// </summary>
	public void RequestGuildWarAttackPush(Guild.PushType type)
	{
		Guild myGuild = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild;
		string guildName = myGuild != null ? myGuild.guildName : string.Empty;

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/SendPushAttack",
			MessageData.Data(
				"Type", (int)type,
				"Title", string.Format(Locale.Locale.Localize("UI.GuildTower.PushTitle0" + (int)type), guildName),
				"Message", string.Format(Locale.Locale.Localize("UI.GuildTower.PushMessage0" + (int)type), guildName)),
			OnRequestGuildWarAttackPush);
	}

	private void OnRequestGuildWarAttackPush(string response)
	{
		GuildWarFlagModel model = JsonMapper.ToObject<GuildWarFlagModel>(response);
		if (model != null)
		{
			guildWarInfo.pushFlag = model.pushFlag;
		}
	}

	/// <summary>
	/// number 번 방어자에게 결투를 건다. 응답의 방어자와 탑으로 길드전 스테이지를 연다.
	/// </summary>
	public void RequestStartBattle(int number)
	{
		defenderNumber = number;
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/Lobby/StartBattle",
			MessageData.Data(
				"Number", number,
				"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo()),
			OnStartBattle);
	}

	private void OnStartBattle(string response)
	{
		GuildWarStartResponseModel model = JsonMapper.ToObject<GuildWarStartResponseModel>(response);
		if (model == null || model.enemy == null)
		{
			return;
		}

		opponentModel = model.enemy;
		towerId = model.towerId;
		towerFloor = model.towerFloor;
		if (guildWarLobbyInfo.remainBattleCount > 0)
		{
			guildWarLobbyInfo.remainBattleCount--;
		}

		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.GUILD_WAR;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;
		SingletonMonoBehaviour<PlayerManager>.Instance.ClearUseBuffList();
		SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

		// 방어자가 지키는 탑의 길드전 씬으로 간다. 길드전 탑 데이터는 그 씬 이름으로 찾는다 (GuildWarStageController).
		StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
		string scene = (towerId != null && data.guildTowerData.ContainKey(towerId) && !string.IsNullOrEmpty(data.guildTowerData[towerId].GuildWarSceneName))
			? data.guildTowerData[towerId].GuildWarSceneName : towerId;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = scene;
		SceneLoader.Load(scene);
	}

	/// <summary>
	/// 결투 결과를 보낸다: 이겼는지, 얻은 점수, 상대의 남은 체력.
	/// </summary>
	public void RequestFinishBattle(bool isClear, int point, int opponentRemainHp)
	{
		PlayerManager playerManager = SingletonMonoBehaviour<PlayerManager>.Instance;
		PlayerManager.PowerInfo powerInfo = playerManager.GetPowerInfo(PetEquipType.GUILDWAR_ATTACK);

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/Lobby/FinishBattle",
			MessageData.Data(
				"Clear", isClear,
				"Point", point,
				"RemainHp", opponentRemainHp,
				"Number", defenderNumber,
				"TowerId", towerId,
				"Power", powerInfo.Power,
				"PowerInfo", powerInfo,
				"MainWeaponInfo", playerManager.MainWeaponInfo(),
				"Level", playerManager.level),
			response => OnFinishBattle(isClear, response));
	}

	private void OnFinishBattle(bool isClear, string response)
	{
		GuildWarFinishResponseModel model = JsonMapper.ToObject<GuildWarFinishResponseModel>(response);
		if (model == null)
		{
			return;
		}
		if (model.updateItemList == null)
		{
			model.updateItemList = new System.Collections.Generic.List<InventoryModel>();
		}

		if (model.accountModel != null)
		{
			SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(model.accountModel);
		}
		if (model.updatedCharacterInfo != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(model.updatedCharacterInfo);
			SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, model.updatedCharacterInfo.inventory, false);
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();

		SingletonMonoBehaviour<UIGuildWarInGameManager>.Instance.SetResult(isClear, model);
	}
}
