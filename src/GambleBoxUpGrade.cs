/*
 * Fills the upgrade panel from a box's type, experience, level and gold figures, and turns the two
 * button clicks into level-up or experience-up requests. The overload with parameters builds the
 * localized title and description and stores the figures in fields. It then calls the
 * parameterless OnSetDataItem, which paints the labels, gauge and buttons. When both gold figures
 * are negative, the max-level layout is shown instead. The stored level is compared with the next
 * incoming level to decide whether to play a level-up effect. Clicks first pass a character-level
 * check, then go to Manager if it is set, or else to whichever screen singleton is initialised.
 */
using System;
using System.Text;
using Lobby;
using UnityEngine;

/// <summary>
/// Upgrade panel shared by the gamble box screen and the manufacture screen; which one is active
/// decides titles, level limits and, unless Manager is set, which manager gets requests.
/// </summary>
public class GambleBoxUpGrade : MonoBehaviour
{
	public UILabel labelTitle;
	public UILabel labelDesc;
	public UILabel labelUpgrade;
	public UILabel labelLevelup;
	public UILabel labelLevel;
	public UISlider gaugeExp;
	public UIButton button_levelup;
	public UIButton button_upgrade;

	[SerializeField]
	private GameObject levelupPrefab;

	private string title = string.Empty;
	private string desc = string.Empty;
	private int currentExp;
	private int totalExp;
	private int level;
	private int upgradeGold;
	private int levelUpGold;

	private UIGambleManager manager;

	public UIGambleManager Manager
	{
		get { return manager; }
		set { manager = value; }
	}

	private enum ButtonType
	{
		Button_LevelUp,
		Button_Upgrade
	}

	public void OnSetDataItem()
	{
		// Both costs below zero mean the box is at its highest level: the buttons are shown again,
		// and OnSetEndData then disables them and writes the max-level labels.
		if (levelUpGold < 0 && upgradeGold < 0) {
			button_levelup.gameObject.SetActive (true);
			button_upgrade.gameObject.SetActive (true);
			OnSetEndData ();
			return;
		}

		// A cost of zero or below is shown as "0" rather than as a formatted number.
		labelUpgrade.text = upgradeGold <= 0 ? "0" : Locale.Locale.GetFormattedNumber (upgradeGold);
		labelLevelup.text = levelUpGold <= 0 ? "0" : Locale.Locale.GetFormattedNumber (levelUpGold);
		// The panel shows the enhance level that GambleBoxController derives from the raw level,
		// not the stored level itself.
		labelLevel.text = string.Format (Locale.Locale.Localize ("UI.Common.Level"), GambleBoxController.GetBoxEnhanceLevel (level).ToString ());
		labelTitle.text = title;
		labelDesc.text = desc;

		// Experience-up is disabled once current equals total, so only level-up remains; for
		// example, 30 of 100 gives a gauge of 0.3 and an enabled button.
		button_upgrade.isEnabled = currentExp == totalExp ? false : true;
		gaugeExp.value = (float)currentExp / (float)totalExp;
	}

	public void OnSetDataItem(StaticData.GambleBox.GambleBoxType _type, int _currentExp, int _totalExp, int _level, int _expUpGold, int _levelUpGold)
	{
		// Runs before level is overwritten below, so it compares the incoming level with the one
		// shown last.
		OnShowLevelUp (_level);
		if(_expUpGold < 0 && _levelUpGold < 0)
		{
			OnSetEndData ();
			return;
		}


		// Keys take the form UI.GambleBox.LevelType.{type}.{level type}; the same builder is
		// cleared and reused for the description key.
		StringBuilder builder = new StringBuilder ();
		builder.Append("UI.GambleBox.LevelType.");
		builder.Append (_type);
		builder.Append (".");
		builder.Append (GambleBoxController.GetBoxLevelType(_level));
		string GambleBoxType = Locale.Locale.Localize (builder.ToString());
		// If neither screen singleton is initialised, title keeps its previous value.
		if (SingletonMonoBehaviour<UIGambleBoxManager>.IsInit) {
			title = string.Format (Locale.Locale.Localize ("UI.GambleBox.EnhanceTitle"), GambleBoxType);
		} else if (SingletonMonoBehaviour<UIManufactureManager>.IsInit) {
			title = string.Format (Locale.Locale.Localize ("UI.Manufacture.EnhanceTitle"), GambleBoxType);
		}
			
		builder.Length = 0;

		builder.Append("UI.GambleBox.LevelType.Desc.");
		builder.Append (_type);
		builder.Append (".");
		builder.Append (GambleBoxController.GetBoxLevelType(_level));
		desc = Locale.Locale.Localize (builder.ToString());

		currentExp = _currentExp;
		totalExp = _totalExp;
		level = _level;
		upgradeGold = _expUpGold;
		// The passed level-up gold only decides the max-level branch above; the displayed level-up
		// cost is recomputed from the level table.
		levelUpGold = getTotalLevelUpGold (_type, _level, _currentExp);
		OnSetDataItem ();
	}

	/// <summary>
	/// The socket box tab has no box level: the panel shows no level and both buttons are off.
	/// </summary>
	public void OnSetDataSocket()
	{
		labelTitle.text = Locale.Locale.Localize ("UI.GambleBox.SocketBox");
		labelDesc.text = string.Empty;
		labelUpgrade.text = "0";
		labelLevelup.text = "0";
		labelLevel.text = string.Empty;
		button_upgrade.isEnabled = false;
		button_levelup.isEnabled = false;
		gaugeExp.value = 0;
	}

	public void OnSetEndData()
	{
		labelTitle.text = title;
		labelDesc.text = Locale.Locale.Localize ("UI.GambleBox.Desc.MaxLevel");
		labelUpgrade.text = "0";
		labelLevelup.text = "0";
		button_upgrade.isEnabled = false;
		button_levelup.isEnabled = false;
		gaugeExp.value = 0;
		labelLevel.text = Locale.Locale.Localize ("UI.Common.Max");
	}

	private void OnShowLevelUp(int _level)
	{
		// level still holds the previous value, and zero means nothing has been shown yet, so the
		// first fill plays no effect.
		if(level > 0 && _level > level)
		{
			if(levelupPrefab == null)
			{
				// Loaded from Resources only while the field is empty, then kept in it for later
				// level-ups.
				levelupPrefab = Resources.Load("UI/SmallLevelup") as GameObject;
			}
			GameObject objEffect = Instantiate(levelupPrefab) as GameObject;
			objEffect.GetComponent<SmallLevelupDirect>().StartDirect(labelLevel.transform, 0f, 0f, 100, null);
			if(!objEffect.GetComponent<UISoundController>())
			{
				objEffect.AddComponent<UISoundController>();
			}
			objEffect.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/PetLevel";
			objEffect.GetComponent<UISoundController>().Play();
		}
	}

	/// <summary>
	/// Gives the cost to reach the next level: remaining experience divided by the experience per
	/// step, times that step's gold, plus the level-up fee. Table rows start at level 1. Example:
	/// RequireExp 100, currentExp 30, Exp 20, Gold 50 and LevelUpGold 200 give 70/20 = 3 steps by
	/// integer division, so 150 + 200 = 350.
	/// </summary>
	private int getTotalLevelUpGold(StaticData.GambleBox.GambleBoxType type,int level,int currentExp)
	{
		int totalCost = 0;
		StaticData.GambleLevel data = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleLevelData.GambleLevelTables.Find(obj => obj.Id == type.ToString()).GambleLevelList[level - 1];
		int curExp = data.RequireExp - currentExp;
		totalCost = (curExp / data.Exp * data.Gold) + data.LevelUpGold;
		return totalCost;
	}

	/// <summary>
	/// Returns true when the request may go ahead, and false after showing a limit popup. On the
	/// manufacture screen, a box level above 20 needs character level 25 and above 40 needs 70. On
	/// the gamble box screen, above 10 needs 35 and above 20 needs 50. For example, box level 21
	/// with character level 40 passes the first check and fails the second.
	/// </summary>
	private bool isCharacterLevelOverLimit()
	{
		if(SingletonMonoBehaviour<UIManufactureManager>.IsInit)
		{
			if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < 25)
			{
				if(level > 20)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Manufacture.SpecialUpgrade.LevelLimit"), 16);
					return false;
				}
			}
			else if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < 70)
			{
				if(level > 40)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Manufacture.HeroUpgrade.LevelLimit"), 16);
					return false;
				}
			}
		}

		if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
		{
			if(level > 10)
			{
				if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < 35)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GambleBox.UpgradeSilver.LevelLimit"), 16);
					return false;
				}
			}
			if(level > 20)
			{
				if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < 50)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GambleBox.UpgradeGold.LevelLimit"), 16);
					return false;
				}
			}
		}

		return true;
	}

	public void OnClickEvent(GameObject _go)
	{
		// The click sound plays even when the level check below blocks the request.
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		
		if(isCharacterLevelOverLimit())
		{
			// The clicked object's name must match a ButtonType member exactly, or Enum.Parse
			// throws.
			switch ((ButtonType)Enum.Parse (typeof(ButtonType), _go.name)) 
			{
			case ButtonType.Button_LevelUp:
				if(manager != null)
				{
					manager.UI_RequestLevelUp();
				}
				else if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
				{
					SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_RequestLevelUp();
				}
				else if(SingletonMonoBehaviour<UIManufactureManager>.IsInit)
				{
					SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_RequestLevelUp();
				}
				break;
			case ButtonType.Button_Upgrade:
				if(manager != null)
				{
					manager.UI_RequestExpUp();
				}
				else if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
				{
					SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_RequestExpUp();
				}
				else if(SingletonMonoBehaviour<UIManufactureManager>.IsInit)
				{
					SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_RequestExpUp();
				}
				break;
			}
		}
	}
}
