/*
 * Reports the end of a guild tower run. For the Raid_TW_ADD tower, Init shows build-tower text
 * with finishFloor; other towers show success text with finishFloor or failure text with floor,
 * with "--" for 0. OnHide closes the popup and, for a cleared tower other than Raid_TW_ADD, opens
 * the damage ranking with the same model.
 */
#define CODE_ANALYSIS

using UnityEngine;
using KritikaMobile.Network.Model;
using LitJson;

public class PopupGuildTowerResult : PopupWindow {
	public UILabel labelResultTitle;
	public UILabel labelResultInfo;
	
	private bool isGuardianKilled;
	private GuildTowerModel info;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}

	public void Init(bool isClear, GuildTowerModel _info)
	{
		StaticData.GuildTowerData data = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildTowerData[_info.strTowerId];
		this.isGuardianKilled = isClear;
		this.info = _info;

		string mapName = (string)data.Name;
		
		if(_info.strTowerId == UIGuildTowerManager.TowerType.Raid_TW_ADD.ToString()) {
			labelResultTitle.text = Locale.Locale.Localize("UI.GuildTower.BuildTower.Title");
			labelResultInfo.text = string.Format(Locale.Locale.Localize("UI.GuildTower.BuildTower.Desc"), mapName, _info.finishFloor.ToString());
		}
		else
		{
			labelResultTitle.text = isClear ? Locale.Locale.Localize("UI.GuildTower.Sucess") : Locale.Locale.Localize("UI.GuildTower.Fail");
			// A clear with finishFloor 0 shows "--" instead of 0; a failure does the same with
			// floor.
			labelResultInfo.text = isClear ? 
				 string.Format(Locale.Locale.Localize("UI.GuildTower.SucessRewardPopup"), mapName, _info.finishFloor == 0 ? "--" : _info.finishFloor.ToString()) :
				 string.Format(Locale.Locale.Localize("UI.GuildTower.FailRewardPopup"), mapName, _info.floor == 0 ? "--" : _info.floor.ToString());	
		}
	}
	
	public void OnHide()
	{
		this.Hide();
		
		if(isGuardianKilled && info.strTowerId != UIGuildTowerManager.TowerType.Raid_TW_ADD.ToString())
		{
			// Show runs before Init, and Init then starts the ranking's server request.
			SingletonMonoBehaviour<UIGuildTowerManager>.Instance.PopupDamageRankList.Show();
			SingletonMonoBehaviour<UIGuildTowerManager>.Instance.PopupDamageRankList.Init(info);
		}
	}
}
