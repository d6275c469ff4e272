/*
 * Shows the guild war entrance screen for one stored defender and lets the player start an attack
 * on it. Init reads the defender from DontDestroyOnLoadManager, sends a character-info request,
 * and meanwhile fills the camp, floor buff, HP and reward labels. The response arrives in
 * OnRecvDetailInfo, which fills the portrait, level, status list, pet slot and skill slots. Button
 * clicks are dispatched by GameObject name; game start is only forwarded to GuildWarManager after
 * attacker and remaining-battle checks. While enabled, the component sits on the back-key stack,
 * and the back key replays the lobby button.
 */
using System;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Locale;
using Lobby.Ranking.UIStruct;
using SkillModule;
using StaticData;
using UnityEngine;


public class UIGuildWarEntranceManager : SingletonMonoBehaviour<UIGuildWarEntranceManager>, IBackKeyResponse
{
	/// <summary>
	/// Reused for the flag sprite name; its Length is reset to 0 before each use.
	/// </summary>
	private System.Text.StringBuilder builder = new StringBuilder();
	/// <summary>
	/// Prefix joined with a status field or dictionary key to form a localization key, e.g.
	/// "UI.Status.Armor".
	/// </summary>
	private const string statusTag		= "UI.Status.";
	public GameObject dropdownCharacterDetails;
	public GameObject dropdownArrow;
	public GameObject versus;
	public GameObject buttonGameStart;
	public UISprite iconCharacter;
	public GameObject gameObjAwakeningEffect;
	public GameObject gameObjSuperAwakeningEffect;
	public GameObject helpPopup;
	public UILabel labelDefenderNo;
	public UILabel labelLevel;
	public UILabel labelName;
	public UILabel labelCP;
	public UILabel labelCPValue;
	public UILabel labelNumberUnderAttack;

	public UISprite iconFlag;
	public UILabel labelCampFloor;
	public UILabel labelCampName;
	public UILabel labelCampStatus;
	public UILabel labelCampStatusValue;
	
	public GameObject iconDeath;
	public UILabel labelHp;
	public GameObject gaugeHp;

	public CharacterMasterLevel masterLevelController;
	public ItemSlot petSlot;
	public UILabel labelWinReward;
	[SerializeField] private UILabel participateGSPLabel;

	public List<SkillSlot> skillSlotList;
	public SkillListController skillListController;

	/// <summary>
	/// OnSetStatus writes entry i of the status dictionary to element i and to the UILabel on its
	/// parent, so this list needs at least twelve entries.
	/// </summary>
	public List<GameObject> statusLabels = new List<GameObject>();
	
	bool isOpponent;
	int defenderNo;
	GuildWarDefenderModel defenderModel;

	/// <summary>
	/// Set to Error before an error popup is shown; every popup callback resets it to None.
	/// </summary>
	[HideInInspector] public PopupType popupType = PopupType.None;


	public enum PopupType {
		None,
		Error,
	}

	public enum ButtonType {
		Button_GoLobby,
		Button_Help,
		Button_GameStart,
		Button_DropDown
	}

	/// <summary>
	/// The defender must already be stored in DontDestroyOnLoadManager. The detail request is sent
	/// first, so the labels below are filled while the response is pending. towerId must be a key
	/// of guildTowerData.
	/// </summary>
	public override void Init()
	{
		defenderModel = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender;

		CharacterDetailInfo(defenderModel.name);

		var towerData = SingletonMonoBehaviour<StaticDataManager>.Instance.guildTowerData[defenderModel.towerId];
		
		// Floor 0 has no buff list. Floor n reads FloorList[n - 1], so floor 1 uses index 0.
		if (defenderModel.towerFloor > 0)
		{
			var DefenseBuff = SingletonMonoBehaviour<StaticDataManager>.Instance.guildWarTowerData[towerData.GuildWarSceneName]
				.FloorList[defenderModel.towerFloor - 1].DefenseBuff;
			StringBuilder name = new StringBuilder();
			name.Length = 0;
			StringBuilder value = new StringBuilder();
			value.Length = 0;
			// field.ToString() yields "Type Name", so Split(' ')[1] is the field name. Each field
			// must be a float for the cast, and its name must match a StatusType member, or
			// Enum.Parse throws.
			foreach (var field in typeof(StaticData.ClassData.Status).GetFields())
			{
				var nameParts = field.ToString().Split(' ');
				var buffValue = (float) field.GetValue(DefenseBuff);
				// Only positive buffs are listed. Names and values go to two labels, and both get
				// one newline per entry so the rows line up.
				if (buffValue > 0f)
				{
					name.Append(Locale.Locale.Localize(statusTag + nameParts[1]));
					name.Append(" : ");
					name.Append("\n");
					var type = (ItemIdentify.StatusType)Enum.Parse(typeof(ItemIdentify.StatusType),
						nameParts[1].ToString());
					value.Append(StaticFunctions.GetSkillValueStr(type, buffValue));
					value.Append("\n");
				}
			}

			// If no buff is positive, both labels become empty. On floor 0 they keep whatever text
			// they had.
			labelCampStatus.text = name.ToString();
			labelCampStatusValue.text = value.ToString();
		}

		builder.Length = 0;
		// E.g. towerId 3 gives sprite "icon_3".
		builder.Append("icon_");
		builder.Append(defenderModel.towerId);
		iconFlag.spriteName = builder.ToString();

		// Floor 0 is shown as "--" instead of a number.
		labelCampFloor.text = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"),
			(defenderModel.towerFloor == 0) ? "--" : defenderModel.towerFloor.ToString());
		
		labelCampName.text = towerData.Name;
			
		// A rate of 0.005 shows 1%, so a defender that is barely alive never reads 0%. A rate of
		// 0.457 floors to 45, and exactly 0 shows 0%.
		var retainVal = defenderModel.remainHpRate > 0 && defenderModel.remainHpRate < 0.01f ? 1 : Mathf.FloorToInt(defenderModel.remainHpRate * 100);
		labelHp.text = $"{retainVal.ToString()}%";
		// The gauge is scaled on x by the raw rate, e.g. 0.5 gives half width; the death icon
		// appears at 0 or below.
		gaugeHp.transform.localScale = new Vector3(defenderModel.remainHpRate, 1f, 1f);
		iconDeath.SetActive(defenderModel.remainHpRate <= 0);

		participateGSPLabel.text = Constants.GUILD_WAR_WINGSP.ToString();
		labelWinReward.text = string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), Constants.GUILD_WAR_WINP0INT.ToString());
	}

	private void Start()
	{
	}
	
    /// <summary>
    /// Success goes to OnRecvDetailInfo and errors go to OnDetailInfoError.
    /// </summary>
    void CharacterDetailInfo(string charName)
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Common/CharacterInfo"
            , MessageData.Data("Name", charName
                             , "PetEquipType", (int) StaticData.EquipType.CURRENT)
            , OnRecvDetailInfo
            , OnDetailInfoError);
    }

    /// <summary>
    /// Returns false for every error without inspecting it.
    /// </summary>
    private bool OnDetailInfoError(GeneralErrorModel errorModel)
    {
        return false;
    }

    void OnRecvDetailInfo(string data)
    {
	    // If deserialization yields null, the screen keeps only what Init filled.
	    var model = LitJson.JsonMapper.ToObject<CharacterInfoModel>(data);
	    if (model == null) return;
	    
		// The versus mark and start button appear only when DontDestroyOnLoadManager.isOpponent is
		// set.
		if (!SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isOpponent)
		{
			versus.SetActive(false);
			buttonGameStart.SetActive(false);
		}
		else
		{
			versus.SetActive(true);
			buttonGameStart.SetActive(true);
		}

		// The stored number is zero-based, so number 0 is displayed as 1.
		defenderNo = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender.number + 1;
		labelDefenderNo.text = string.Format(Locale.Locale.Localize("UI.GuildWar.Defender.Number"), defenderNo.ToString());

		iconCharacter.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[model.classType.ToString()].arenaSpriteName;
		// Class type values 100 to 199 enable the awakening effect and 200 and up enable the super
		// awakening effect; below 100 neither is shown.
		gameObjAwakeningEffect.SetActive((int)model.classType >= 100 && (int)model.classType < 200);
		gameObjSuperAwakeningEffect.SetActive((int)model.classType >= 200);
		// The defense-win count is shown only when positive; otherwise its label is hidden.
		if (SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender.defenseWon > 0)
		{
			labelNumberUnderAttack.text = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender.defenseWon.ToString();
		}
		else
		{
			labelNumberUnderAttack.gameObject.SetActive(false);
		}
			
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), model.level);
		labelName.text = model.name;

		// One DetailInfo supplies the status and power for both the status panel and the skill
		// panel.
		DetailInfo info = new DetailInfo(model);
		OnSetCharacterStatusInfo(model, info);
		OnSetCharacterSkill(model, info);
		masterLevelController.OnSetData("Master", model.accountLevel);
    }

	/// <summary>
	/// The parameter shadows the defenderModel field. modInfo maps skill ids to item mods and is
	/// shared with the skill list controller.
	/// </summary>
	void OnSetCharacterSkill(CharacterInfoModel defenderModel, DetailInfo _data)
	{
		var modInfo = StaticFunctions.SetModSkillList(defenderModel.itemSkillList);
		var charInfo = new CharInfo();
		charInfo.classType = defenderModel.classType;
		skillListController.SelectedCharInfo = charInfo;
		skillListController.SetGuildWarOpponentInfo(charInfo.classTypeString, modInfo);
		
		int index = 0;
		// Walks the slotted skill ids in order and looks each one up among the learned skills.
		// Missing or level-0 skills are skipped without consuming a slot, so the shown skills pack
		// into consecutive slots.
		foreach (var val in defenderModel.skillSlotList)
		{
			var find = defenderModel.skillList.Find(item => item.skillId == val);

			if (find != null && find.skillLevel > 0)
			{
				var skillData =
					SingletonMonoBehaviour<StaticDataManager>.Instance.skill[defenderModel.classType.ToString()][find.skillId];
				var skillInfo = SkillModule.StaticFunctions.BuildSkillInfo(defenderModel.level, _data.Status, skillData, find, 0f);
				skillSlotList[index].gameObject.SetActive(true);
				// The bonus level comes from the item mod when this skill id has one; otherwise it
				// is 0.
				skillSlotList[index].OnSetData(index, skillInfo, modInfo.ContainsKey(skillInfo.id) ? modInfo[skillInfo.id].skillModInfo.additionalLevel : 0);
				index++;
				
				// Stops after four slots are filled, so skillSlotList needs at least four entries.
				// Slots that are not reached keep their prior active state.
				if (index > 3) break;
			}
		}
	}
	
	/// <summary>
	/// Adds a UISoundController on first use, then reuses it for every click sound.
	/// </summary>
	private void OnPlaySound()
    {
	    // Add SoundController
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();
    }

    public void OnClickButtonEvent(GameObject _go)
    {
		OnPlaySound();

		// The clicked object's name must exactly match a ButtonType member, or Enum.Parse throws.
		// The sound plays before parsing.
		ButtonType button = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);
        switch (button)
        {
            case ButtonType.Button_GoLobby:
	            SceneLoader.LoadBack();
	            break;
	            
            case ButtonType.Button_Help:
	            // After showing the popup, child labels are identified by name to set the title
	            // and description.
	            helpPopup.GetComponent<PopupWindow>().Show();
	            var labels = helpPopup.GetComponentsInChildren<UILabel>();
	            foreach (var label in labels)
	            {
		            if (label.name == "Label_Title")
		            {
			            label.text = Locale.Locale.Localize("UI.Help.Guild.War.Entrance.Title");
		            }
		            else if (label.name == "Label_Desc")
		            {
			            label.text = Locale.Locale.Localize("UI.Help.Guild.War.Entrance.Desc");
		            }
	            }
	            break;
	            
            case ButtonType.Button_GameStart:
	            // Checks run in order: not an attacker shows an error; zero or fewer remaining
	            // battles shows an error; otherwise the zero-based defender number is sent.
	            if (!SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarInfo.attacker)
	            {
		            popupType = PopupType.Error;
		            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildWar.GuildWarEntrance.Error.NotAttacker"));
	            }
	            else if (SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarLobbyInfo.remainBattleCount <= 0)
	            {
		            popupType = PopupType.Error;
		            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildWar.GuildWarEntrance.Error.NotEnoughTicket"));
	            }
	            else
	            {
		            SingletonMonoBehaviour<GuildWarManager>.Instance.RequestStartBattle(
		            SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender.number);
	            }
	            break;
            
            case ButtonType.Button_DropDown:
	            // Each toggle negates the arrow's scale, so two clicks restore its original
	            // orientation.
	            if (dropdownCharacterDetails.activeSelf)
	            {
		            dropdownCharacterDetails.SetActive(false);
		            dropdownArrow.transform.localScale *= -1;
	            }
	            else
	            {
		            dropdownCharacterDetails.SetActive(true);
		            dropdownArrow.transform.localScale *= -1;
	            }
		            
	            break;
            default:
    			break;
        }
    }
	
    /// <summary>
    /// Each dictionary key doubles as the statusTag suffix for its localized name. OnSetStatus
    /// assigns entries to statusLabels in the dictionary's enumeration order.
    /// </summary>
    void OnSetCharacterStatusInfo(CharacterInfoModel defenderModel, DetailInfo _data)
    {
		labelCP.text = Locale.Locale.Localize("UI.Status.Power") + " : ";
		labelCPValue.text = Mathf.FloorToInt((float)_data.power).ToString();
		// Shared buffer from UIStringBuilder; it is cleared before each value is built.
		StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		Dictionary<string, string> statusInfo = new Dictionary<string, string>();

		statusInfo.Add("Power",									 Mathf.FloorToInt((float)_data.power).ToString());
		statusInfo.Add("AttackPower",							 Mathf.FloorToInt(_data.Status.AttackPower).ToString());
		statusInfo.Add("Armor",									 Mathf.FloorToInt(_data.Status.Armor).ToString());
		// Shown HP is base HP times the bonus rate, e.g. 1000 × 1.2 = 1200.
		statusInfo.Add("HealthPoint",							 Mathf.FloorToInt((_data.Status.HealthPoint * _data.Status.BonusHealthPointRate)).ToString());
		statusInfo.Add("Mana",									 Mathf.FloorToInt(_data.Status.Mana).ToString());
		statusInfo.Add("CriticalChance",						 Mathf.FloorToInt(_data.Status.CriticalChance).ToString());
		buffer.Length = 0;
		// A value at or above the cap is tinted red with the localized max marker appended. Values
		// are fractions times 100, e.g. 0.35 is shown as 35%.
		if (_data.Status.AttackDamage >= Constants.STATUS_ATTACKDAMAGE_MAX)
		{
			buffer.Append("[FF0000]");
			buffer.Append(Locale.Locale.GetFormattedNumber((_data.Status.AttackDamage * 100), "N"));
			buffer.Append("%");
			buffer.Append("(");
			buffer.Append(Locale.Locale.Localize("UI.Guild.ExpMax"));
			buffer.Append(")");
		}
		else
		{
			buffer.Append(Locale.Locale.GetFormattedNumber((_data.Status.AttackDamage * 100), "N"));
			buffer.Append("%");
		}
		statusInfo.Add(ItemIdentify.StatusType.AttackDamage.ToString(), buffer.ToString());
		buffer.Length = 0;
		if (_data.Status.ReceivingDamageReduction >= Constants.STATUS_DAMAGEREDUCTION_MAX)
		{
			buffer.Append("[FF0000]");
			buffer.Append(Locale.Locale.GetFormattedNumber((_data.Status.ReceivingDamageReduction * 100), "N"));
			buffer.Append("%");
			buffer.Append("(");
			buffer.Append(Locale.Locale.Localize("UI.Guild.ExpMax"));
			buffer.Append(")");
		}
		else
		{
			buffer.Append(Locale.Locale.GetFormattedNumber((_data.Status.ReceivingDamageReduction * 100), "N"));
			buffer.Append("%");
		}
		statusInfo.Add(ItemIdentify.StatusType.ReceivingDamageReduction.ToString(), buffer.ToString());
		buffer.Length = 0;

		// The "F" format gives two decimals by default, e.g. 0.125 becomes "12.50%".
		buffer.Append((_data.Status.PTAttackPowerRate * 100).ToString("F"));
		buffer.Append("%");

		statusInfo.Add("PTAttackPowerRate", buffer.ToString());
		buffer.Length = 0;
		buffer.Append((_data.Status.PTDamageReductionRate * 100).ToString("F"));
		buffer.Append("%");

		statusInfo.Add("PTDamageReductionRate", buffer.ToString());
		buffer.Length = 0;
		buffer.Append((_data.Status.MTAttackPowerRate * 100).ToString("F"));
		buffer.Append("%");

		statusInfo.Add("MTAttackPowerRate", buffer.ToString());
		buffer.Length = 0;
		buffer.Append((_data.Status.MTDamageReductionRate * 100).ToString("F"));
		buffer.Append("%");

		statusInfo.Add("MTDamageReductionRate", buffer.ToString());

		OnSetStatus(statusInfo);

		//pet setting
		if (_data.itemList != null)
		{
			foreach (var slot in _data.itemList)
			{
				if (slot.itemData == null || slot.itemData.EquipInfo == null)
				{
				}
				else
				{
					if (slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
					{
						petSlot.gameObject.SetActive(true);
						petSlot.SetItemSlotInfo(slot);
					}
				}
			}
		}
	}

	
    /// <summary>
    /// For each entry, the parent label gets "&lt;localized name&gt; : " and the child label gets
    /// the value.
    /// </summary>
    void OnSetStatus(Dictionary<string, string> _keys)
    {
	    StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
	    var i = 0;
	    foreach(var val in _keys)
	    {
		    buffer.Length = 0;
		    buffer.Append(Locale.Locale.Localize(statusTag + val.Key));
		    buffer.Append(" : ");
		    statusLabels[i].transform.parent.gameObject.GetComponent<UILabel>().text = buffer.ToString();
		    statusLabels[i].GetComponent<UILabel>().text = val.Value;
			i++;
	    }
    }
	
    /// <summary>
    /// No popup type needs follow-up action here; each callback only clears popupType.
    /// </summary>
    void SendPopupOk()
    {
	    switch (popupType)
	    {
		    case PopupType.Error:
				break;
			    
	    }
	    
	    popupType = PopupType.None;
    }

    void SendPopupTitleOk(string index)
    {
	    switch (popupType)
	    {
		    case PopupType.Error:
			    break;
	    }
	    popupType = PopupType.None;
    }

    void SendPopupNo()
    {
	    switch (popupType)
	    {

	    }
	    popupType = PopupType.None;
    }
    
    /// <summary>
    /// Enabling pushes the screen onto the back-key stack, and disabling removes it. Removal is
    /// skipped when BackKeyManager is not initialized.
    /// </summary>
    void OnEnable()
    {
	    PushStack();
    }

    void OnDisable()
    {
	    RemoveStack();
    }

    public void PushStack()
    {
	    SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }
    
    public void RemoveStack()
    {
	    if (SingletonMonoBehaviour<BackKeyManager>.IsInit) 
		{			
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
    }

    /// <summary>
    /// Finds the lobby button by name and reuses the click handler, so the back key plays the click
    /// sound and loads the previous scene.
    /// </summary>
    public void BackKeyResponse()
    {
	    GameObject go = GameObject.Find("Button_GoLobby");
	    OnClickButtonEvent(go);
    }
}
