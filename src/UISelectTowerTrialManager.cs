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

	// 지금까지 도달한 가장 높은 층 (0 이면 아직 도전하지 않았다)
	[HideInInspector] public int challengeFloor;

	private SelectMonsterWaveController selectMonsterWaveController;

	public override void Init()
	{
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		if (gameController)
			selectMonsterWaveController = gameController.GetComponentInChildren<SelectMonsterWaveController>();
		if (selectMonsterWaveController == null)
			selectMonsterWaveController = gameObject.AddComponent<SelectMonsterWaveController>();

		// The last tower visited is opened again.
		string lastTower = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("LastSelectedOrdealTower", TowerStageManager.TowerType.PHYSICAL.ToString());
		SingletonMonoBehaviour<TowerStageManager>.Instance.currentTowerType = lastTower == TowerStageManager.TowerType.MAGICAL.ToString()
			? TowerStageManager.TowerType.MAGICAL : TowerStageManager.TowerType.PHYSICAL;

		UI_UpdateArenaTicket();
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
		challengeFloor = model.rankingInfo != null ? model.rankingInfo.floor : 0;

		if (labelBestFloor != null)
			labelBestFloor.text = challengeFloor.ToString();

		if (TowerTrialListController != null)
			TowerTrialListController.OnSetData();
	}

	public void OnSetSelectedTowerTial(OrdealTowerFloorData info)
	{
		if (info == null)
			return;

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

	public void UI_OnShowPopup(Popup.PopupSetType _buttonType, string _type)
	{
		Popup.ShowPopup(_buttonType, "Root Panel", 450, 300, _type, 15);
	}
}
