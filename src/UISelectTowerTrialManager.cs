/*
 * Init picks a SelectMonsterWaveController, restores the last tower type, shows the ticket count
 * and asks the server for the player's record in that tower. The reply sets challengeFloor, writes
 * the reached floor and per-floor clear flags into the current character's info for the current
 * tower type, and then refreshes the floor list. Picking a floor stores it in selectedFloor and
 * fills the floor labels. The start button checks that floor's list entry and the ticket count,
 * then passes the floor to the monster-wave controller.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

/// <summary>
/// The ordeal-tower select screen ("SelectTowerTrial"): it asks for the player's tower record,
/// lists the floors of the chosen tower (physical or magical) from the one after the highest
/// floor reached, and starts the chosen floor.
/// </summary>
public class UISelectTowerTrialManager : SingletonMonoBehaviour<UISelectTowerTrialManager>
{
	public TowerTrialListController TowerTrialListController;
	public UILabel labelFloorName;
	public UILabel labelPowerRequired;
	public UILabel labelPower;
	public UILabel labelTicket;
	public UILabel labelBestFloor;

	public enum ButtonType
	{
		Button_GoLobby,
		Button_GameStart,
		Button_Ticket,
	}

	// 지금까지 도달한 가장 높은 층 (0 이면 아직 도전하지 않았다)
	[HideInInspector] public int challengeFloor;

	// 목록에서 고른 층
	[HideInInspector] public OrdealTowerFloorData selectedFloor;

	private SelectMonsterWaveController selectMonsterWaveController;

	public override void Init()
	{
		// The controller under the GameController-tagged object is used if there is one; otherwise
		// one is added to this object, so GameStart always has a controller to call.
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		if (gameController)
			selectMonsterWaveController = gameController.GetComponentInChildren<SelectMonsterWaveController>();
		if (selectMonsterWaveController == null)
			selectMonsterWaveController = gameObject.AddComponent<SelectMonsterWaveController>();

		// The last tower visited is opened again.
		string lastTower = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("LastSelectedOrdealTower", TowerStageManager.TowerType.PHYSICAL.ToString());
		// Any saved value other than the MAGICAL name, including the PHYSICAL default, selects the
		// physical tower.
		SingletonMonoBehaviour<TowerStageManager>.Instance.currentTowerType = lastTower == TowerStageManager.TowerType.MAGICAL.ToString()
			? TowerStageManager.TowerType.MAGICAL : TowerStageManager.TowerType.PHYSICAL;

		UI_UpdateArenaTicket();
		// The ranking request reads currentTowerType, so it has to run after the tower type is
		// restored above.
		UI_GetRankingInfo();
	}

	public void UI_GetRankingInfo()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Ranking/MyRanking/Tower",
			MessageData.Data("RankingType", RankingController.RankType.TowerTrial.ToString(),
				"TowerType", SingletonMonoBehaviour<TowerStageManager>.Instance.currentTowerType.ToString()),
			UI_OnGetRankingInfo);
	}

	private void UI_OnGetRankingInfo(string response)
	{
		RankingInfoModel model = LitJson.JsonMapper.ToObject<RankingInfoModel>(response);
		// A reply without rankingInfo counts as no record, so challengeFloor is 0 and every floor
		// with an index of 1 or more gets a false flag.
		challengeFloor = model.rankingInfo != null ? model.rankingInfo.floor : 0;

		// 이 탑의 최고 층과 층별 첫 클리어 여부 (목록의 잠금과 보상 표시가 읽는다): 도달한 층까지는 깼다.
		CharInfo info = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		List<bool> flags = new List<bool>();
		// Flags follow the enumeration order of towerFloorList.Values. For example, with
		// challengeFloor 3, floors 1 to 3 get true and floor 4 gets false.
		foreach (OrdealTowerFloorData floor in SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorList.Values)
			flags.Add(floor.FloorIndex <= challengeFloor);
		if (SingletonMonoBehaviour<TowerStageManager>.Instance.currentTowerType == TowerStageManager.TowerType.PHYSICAL)
		{
			info.physicalTowerMaxFloor = challengeFloor;
			info.physicalTowerFloorFlags = flags;
		}
		else
		{
			info.magicalTowerMaxFloor = challengeFloor;
			info.magicalTowerFloorFlags = flags;
		}

		if (labelBestFloor != null)
			labelBestFloor.text = challengeFloor.ToString();

		// The list is refreshed last, after challengeFloor and the character's flags have been
		// written.
		if (TowerTrialListController != null)
			TowerTrialListController.OnSetData();
	}

	public void OnSetSelectedTowerTial(OrdealTowerFloorData info)
	{
		// A null pick is ignored, so the earlier selection and labels stay as they were.
		if (info == null)
			return;
		selectedFloor = info;

		if (labelFloorName != null)
			labelFloorName.text = (string)info.Name;
		if (labelPowerRequired != null)
			labelPowerRequired.text = info.PowerRequired.ToString();
		if (labelPower != null)
			labelPower.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetPower().ToString();
	}

	/// <summary>
	/// The tower is entered with the monster-wave tickets.
	/// </summary>
	public void UI_UpdateArenaTicket()
	{
		if (labelTicket != null)
			labelTicket.text = SingletonMonoBehaviour<PlayerManager>.Instance.monsterWaveCount.ToString();
	}

	public void OnClickButtonEvent(GameObject _go)
	{
		// Button object names must match a ButtonType member exactly, because Enum.Parse throws
		// for any other name.
		switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
		{
			case ButtonType.Button_GoLobby:
				SceneLoader.LoadBack();
				break;
			case ButtonType.Button_GameStart:
				GameStart();
				break;
			case ButtonType.Button_Ticket:
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.MONSTER_WAVE_TICKET, 100);
				break;
		}
	}

	/// <summary>
	/// 고른 층이 열려 있고 그 층의 입장권 (몬스터 웨이브 입장권) 이 있으면 시작한다. 탑에는 버프를 쓰지 않는다.
	/// </summary>
	private void GameStart()
	{
		// The entry is matched by reference to selectedFloor. If the list now holds different
		// floor objects, nothing matches and the select-a-floor popup is shown.
		TowerTrialListContents selected = selectedFloor == null ? null
			: System.Array.Find(TowerTrialListController.GetComponentsInChildren<TowerTrialListContents>(), contents => contents.info == selectedFloor);
		if (selected == null || selected.iconLock.activeSelf)
		{
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.SelectStage.NeedToSelectStage");
			return;
		}

		// For example, with 2 tickets and a TicketCount of 3, this shows a Yes/No popup, and Yes
		// opens the monster-wave ticket shop list.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.monsterWaveCount < selectedFloor.TicketCount)
		{
			string ticket = Locale.Locale.Localize("UI.Common.MONSTER_WAVE_TICKET");
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), ticket, "[7c0000][" + ticket + "][-]"), 16,
				string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
				() => PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.MONSTER_WAVE_TICKET, 100));
			return;
		}

		selectMonsterWaveController.OnTowerTrial(selectedFloor, new List<string>(), StageData.StageType.TOWER_TRIAL);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _buttonType, string _type)
	{
		Popup.ShowPopup(_buttonType, "Root Panel", 450, 300, _type, 15);
	}
}
