/*
 * Drives one entry in the world-raid boss list. OnSetData fills the name, boss image, day label
 * and level lock from static raid data, and must come first because the season methods read that
 * data. OnSetCurrentSeason or the SeasonIndex setter then sets up the season label and enter
 * button. A click records the stage and season on StageManager and loads the world-raid scene.
 * When the raid uses server settings, the boss name can be replaced by UIChallengeModeManager's
 * cached userBossName or by one fetched from the ranking-info endpoint, which is then cached
 * there.
 */
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Locale;

public class WorldRaidBossListContents : MonoBehaviour {
	
	public UILabel labelBossName;
	public UILabel labelButton;
	public UILabel labelSeason;

	public UILabel labelLock;
	public UILabel labelDay;

	public UISprite iconBoss;
	public GameObject iconLock;
	public GameObject buttonEnter;

	StaticData.WorldRaidData info;
	int index = 0;
	int seasonIndex = 0;

	public int Index
	{
		set
		{
			index = value;
		}
		
		get
		{
			return index;
		}
	}

	public int SeasonIndex
	{
		set
		{
			seasonIndex = value;
			// Unlike Index, setting this also refreshes the season label and may start a network
			// request.
			OnSetPrevSeason(seasonIndex);
		}
		
		get
		{
			return seasonIndex;
		}
	}

	// Use this for initialization
	void Start () {
	}

	void Update ()
	{
		if (info == null)
		{
			return;
		}
	}

	public void OnSetData(StaticData.WorldRaidData _info)
	{
		info = _info;
		
		string bossName = info.Name;
		labelBossName.text = bossName;
		// The zero-based raid index becomes a one-based suffix: Index 0 gives "bossimg_WR_St01".
		iconBoss.spriteName = "bossimg_WR_St0" + (_info.Index + 1);
		labelDay.text = Locale.Locale.Localize("UI."+ info.Id + ".Day");

		// Locked when the required license level is above the current character's level, e.g. 30
		// against 25.
		iconLock.SetActive(_info.MinimumLicenseLevel > PlayerManager.Instance.currentCharacterInfo.level);

		if(iconLock.activeSelf)
			labelLock.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.MinimumLicenseLevel.ToString());
	}

	void OnClick()
	{
		// The sound component is added on the first click and reused; it plays before the lock
		// check, so locked entries still click.
		if (!gameObject.GetComponent<UISoundController>())
			gameObject.AddComponent<UISoundController>();
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		if (iconLock.activeSelf)
			return;
		// A negative season with the enter button hidden means no season is available, so an error
		// popup is shown instead of entering.
		if (!buttonEnter.activeSelf && seasonIndex < 0)
		{
			UIChallengeModeManager.Instance.popupType = UIChallengeModeManager.PopupType.Error;
			UIChallengeModeManager.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, 
			                                               Locale.Locale.Localize("UI.SelectWorldRaid.NoSeasonInfo"));
			return;
		}

		StageManager.Instance.CurrentStageID = info.Id;
		StageManager.Instance.SelectWorldRaidSeason = seasonIndex;

		PlayerManager.Instance.showSelectWorldRaidBoss = true;

		UIChallengeModeManager.Instance.LoadScene(StaticData.StaticdataConstants.SCENE_WORLDRAID);
	}

	public void OnSetCurrentSeason(string _bossName)
	{
		// Assigns the field directly, so the season label and server-name logic of OnSetPrevSeason
		// do not run.
		seasonIndex = StageManager.Instance.CurrentWorldRaidSeason;
		labelButton.effectStyle = UILabel.Effect.Outline;
		labelButton.text = "[f8c8a3]" + Locale.Locale.Localize("UI.Challenge.WorldRaidEnter");
		buttonEnter.SetActive(true);

		// server setting
		if (!string.IsNullOrEmpty(_bossName) && info.useServerSetting)
		{
			labelBossName.text = _bossName;
		}

		// Damage-calculation mode overrides the button text set above.
		if (UIChallengeModeManager.Instance.isDamageCulcalation)
			labelButton.text = Locale.Locale.Localize("UI.SelectWorldRaid.DamageCalculationBossName");

	}

	public void OnSetPrevSeason(int _season)
	{
		// Seasons are shown one-based, so 2 displays as 3, and a negative season shows "-".
		labelSeason.text = string.Format(Locale.Locale.Localize("UI.Challenge.WorldRaidNextSeason"),_season < 0 ? "-" : (_season+1).ToString());

		// ### Server Setting Auto BossName ###
		if (info.useServerSetting && _season != 0)
		{
			// Season 0 never asks for a server name; a cached name is used before any request, and
			// a reply arrives in OnGetUseServerSettingRankingInfo.
			if (string.IsNullOrEmpty(UIChallengeModeManager.Instance.userBossName))
			{
				NetworkManager.Instance.RequestAuto("WorldRaid/RankingInfo",
				                                    MessageData.Data("Season", _season),
				                                    OnGetUseServerSettingRankingInfo);
			}
			else
			{
				SetBossName(UIChallengeModeManager.Instance.userBossName);
			}
			
		}
	}

	void OnGetUseServerSettingRankingInfo(string res)
	{
		WRRankingInfoModel model = LitJson.JsonMapper.ToObject<WRRankingInfoModel>(res);
		SetBossName(model.bossName);
	}

	void SetBossName(string bossName)
	{
		// An empty name leaves both the label and the cache unchanged.
		if (string.IsNullOrEmpty(bossName))
		{
			return;
		}

		labelBossName.text = bossName;
		UIChallengeModeManager.Instance.userBossName = bossName;
	}

	public void OnShowClosePopup()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append("[ff0000]");
		sb.Append(info.Name);
		sb.Append("[-]");
		string name = sb.ToString();
		// Clearing the builder lets it be reused for the level text.
		sb.Length = 0;


		sb.Append("[ff0000]");
		sb.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), info.MinimumLicenseLevel.ToString()));
		sb.Append("[-]");
		string level = sb.ToString();

		// Both the raid name and the level requirement are wrapped in red color tags before going
		// into the popup text.
		string displayStr = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.CloseWorldRaid"), name, level);
		UIChallengeModeManager.Instance.popupType = UIChallengeModeManager.PopupType.Error;
		UIChallengeModeManager.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, displayStr);
	}
}
