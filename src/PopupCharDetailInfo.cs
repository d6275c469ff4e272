/*
 * Popup showing another character's details from a CharacterInfoModel. OnSetCharacterStatusInfo
 * builds the name and class labels and a table of twelve formatted stats, and places each item
 * into equipment, socket, pet or meteor slots. It then shows the guild section and requests guild
 * details when a guild id is present, wires the two skill tabs and fills the skill list. The guild
 * labels are filled later by the asynchronous Guild/Info response. Enabling and disabling the
 * object pushes it onto and removes it from the BackKeyManager stack. The close button and the
 * back key both just deactivate the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Lobby.Ranking.UIStruct;
using Lobby.Inventory;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using SecureTypeForUnity;

using StaticData;
using Status = StaticData.ClassData.Status;
using static StaticData.ItemData;




public class PopupCharDetailInfo : MonoBehaviour, IBackKeyResponse
{
    #region Variable

    #region Static Variable

    const string statusTag = "UI.Status.";
    /// <summary>
    /// Equipment slots from this index up to the second-to-last one hold gem sockets, numbered in
    /// the order socket items appear. The last slot holds the pet.
    /// </summary>
    const int SOCKET_START_INDEX = 12;

    #endregion

#pragma warning disable 0108
    public UILabel labelCharName;
    public UILabel labelClassType;
    public UISprite bgCharacter;
    public CharacterMasterLevel masterLevelController;
    public GameObject specialMeteor_DefaultLabel;
    public GameObject statusPanel;
    public GameObject etcPanel;

    /// <summary>
    /// Value labels; the parent of each holds the matching stat name. The list needs at least as
    /// many entries as OnSetStatus receives (twelve).
    /// </summary>
    public List<GameObject> statusLabels = new List<GameObject>();
    public List<ItemSlot> equipments = new List<ItemSlot>();
    public List<ItemSlot> meteors = new List<ItemSlot>();

    public GameObject guildInfo;
    public UILabel guildName;
    public UILabel guildMemberCount;
    public UILabel guildLevel;
    public UIButton buttonVisit;

    public List<UIToggle> tabs = new List<UIToggle>();
    public SkillListController skillListController;

    UISkillManager.TabMenuType selectedTabType;

    List<CharInfo.Skill> skillList;
    List<CharInfo.Skill> accountSkillList;
    Guild guild;

    CharacterInfoModel characterInfoModel;
    Status characterStatus;
#pragma warning restore 0108

    /// <summary>
    /// Used only by OnGetInfoGuild. The other methods use the shared UIStringBuilder buffer through
    /// a local variable of the same name.
    /// </summary>
    private System.Text.StringBuilder builder = new System.Text.StringBuilder();

    #endregion

    #region Methods

    #region Monobehaviour

    void Start()
    {
    }

    void Update()
    {
    }

    #endregion

    #region Btn Events

    public void OnClick()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the status and etc panels opposite each other, so exactly one is visible after each
    /// click.
    /// </summary>
    public void OnClickExpandButton() {
        if(statusPanel.activeSelf) {
            statusPanel.SetActive(false);
            etcPanel.SetActive(true);
        } else {
            statusPanel.SetActive(true);
            etcPanel.SetActive(false);
        }
    }

    #endregion

    public void OnSetCharacterStatusInfo(CharacterInfoModel targetRankerModel)
    {
        this.characterInfoModel = targetRankerModel;

        DetailInfo detailInfo = new DetailInfo(targetRankerModel);
        this.characterStatus = detailInfo.Status;

        // The shared buffer is cleared by setting Length to 0 before each label or value is built.
        StringBuilder builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        builder.Length = 0;

        builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), targetRankerModel.level.ToString()));
        builder.Append(" / ");
        builder.Append(targetRankerModel.name);
        this.labelCharName.text = builder.ToString();

        builder.Length = 0;
        builder.Append("UI.Class.");
        builder.Append(targetRankerModel.classType);
        this.labelClassType.text = Locale.Locale.Localize(builder.ToString());

        Dictionary<string, string> checkArry = new Dictionary<string, string>();

        checkArry.Add("Power", Locale.Locale.GetFormattedNumber(Mathf.FloorToInt((float)detailInfo.power)));
        checkArry.Add("AttackPower", Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(detailInfo.Status.AttackPower)));
        checkArry.Add("Armor", Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(detailInfo.Status.Armor)));
        // Health is shown multiplied by BonusHealthPointRate, not as the base HealthPoint.
        checkArry.Add("HealthPoint", Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(detailInfo.Status.HealthPoint * detailInfo.Status.BonusHealthPointRate)));
        checkArry.Add("Mana", Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(detailInfo.Status.Mana)));
        checkArry.Add("CriticalChance", Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(detailInfo.Status.CriticalChance)));

        builder.Length = 0;
        // Ratios are multiplied by 100 and given a "%" suffix. At or above the cap, the text is
        // tinted red and followed by the localized max label in parentheses.
        if(detailInfo.Status.AttackDamage >= StaticData.Constants.STATUS_ATTACKDAMAGE_MAX) {
            builder.Append("[FF0000]");
            builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.AttackDamage * 100), "N"));
            builder.Append("%");
            builder.Append("(");
            builder.Append(Locale.Locale.Localize("UI.Guild.ExpMax"));
            builder.Append(")");
        } else {
            builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.AttackDamage * 100), "N"));
            builder.Append("%");
        }
        checkArry.Add("AttackDamage", builder.ToString());

        builder.Length = 0;
        if(detailInfo.Status.ReceivingDamageReduction >= StaticData.Constants.STATUS_DAMAGEREDUCTION_MAX) {
            builder.Append("[FF0000]");
            builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.ReceivingDamageReduction * 100), "N"));
            builder.Append("%");
            builder.Append("(");
            builder.Append(Locale.Locale.Localize("UI.Guild.ExpMax"));
            builder.Append(")");
        } else {
            builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.ReceivingDamageReduction * 100), "N"));
            builder.Append("%");
        }
        checkArry.Add("ReceivingDamageReduction", builder.ToString());

        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.PTAttackPowerRate * 100), "N"));
        builder.Append("%");
        checkArry.Add("PTAttackPowerRate", builder.ToString());

        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.PTDamageReductionRate * 100), "N"));
        builder.Append("%");
        checkArry.Add("PTDamageReductionRate", builder.ToString());

        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.MTAttackPowerRate * 100), "N"));
        builder.Append("%");
        checkArry.Add("MTAttackPowerRate", builder.ToString());

        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber((detailInfo.Status.MTDamageReductionRate * 100), "N"));
        builder.Append("%");
        checkArry.Add("MTDamageReductionRate", builder.ToString());

        bgCharacter.spriteName = StaticDataManager.Instance.ClassInfo[targetRankerModel.classType.ToString()].bgRankSpriteName;
        this.masterLevelController.OnSetData("Master", targetRankerModel.accountLevel);

        this.OnSetStatus(checkArry);

        // Every slot is cleared. Slots below SOCKET_START_INDEX and the last (pet) slot are hidden
        // until an item activates them, while socket slots stay visible even when empty.
        for(int i = 0; i < equipments.Count; i++) {
            equipments[i].SetItemNull();

            if(i < SOCKET_START_INDEX || i == equipments.Count - 1)
                equipments[i].gameObject.SetActive(false);
        }

        // The special meteor placeholder label is re-shown here. The item loop hides it only when
        // some meteor lands in position 1.
        for(int i = 0; i < meteors.Count; i++) {
            meteors[i].SetItemNull();
            specialMeteor_DefaultLabel.SetActive(true);
        }

        if(detailInfo.itemList != null) {
            int socketNumber = SOCKET_START_INDEX;

            foreach(SlotData slot in detailInfo.itemList) {
                if(slot.itemData == null || slot.itemData.EquipInfo == null)
                    continue;

                int slotIndex = 0;

                // A socket item in a socket part takes the next socket index. With two such items,
                // they land at 12 and 13. A gem set into a socket gets -1, so the range check
                // below skips it; it is only shown through its socket's carving.
                if(slot.itemData.EquipInfo.Part == Equip.PartType.SOCKET) {
                    //젬 소켓 아이템 갯수만큼 인덱스 변경
                    if(slot.Part == Equip.PartType.SOCKET)
                        slotIndex = socketNumber++;
                    else       //젬 소켓에 장착한 젬
                        slotIndex = -1;
                } else if(slot.itemData.EquipInfo.Part == Equip.PartType.PET) {
                    slotIndex = equipments.Count - 1;       // 펫
                    equipments[slotIndex].gameObject.SetActive(true);
                } else if(slot.itemData.EquipInfo.Part == Equip.PartType.METEOR) {      // 운석
                    // GetMeteorSlotCalculated gives a position starting at 1 for the character's
                    // meteorSet, so position 1 maps to meteors[0]. Zero or less places nothing,
                    // and continue skips the equipment handling.
                    if(slot.GetMeteorSlotCalculated(targetRankerModel.meteorSet) > 0) {
                        meteors[slot.GetMeteorSlotCalculated(targetRankerModel.meteorSet) - 1].SetItemSlotInfo(slot);
                        meteors[slot.GetMeteorSlotCalculated(targetRankerModel.meteorSet) - 1].SetEquip(false);
                    }

                    if(slot.GetMeteorSlotCalculated(targetRankerModel.meteorSet) == 1)
                        specialMeteor_DefaultLabel.SetActive(false);

                    continue;
                } else {
                    // Other parts use their PartType number directly as the index into equipments.
                    slotIndex = (int)slot.itemData.EquipInfo.Part;              // 나머지 인덱스
                    equipments[slotIndex].gameObject.SetActive(true);
                }

                SlotData socketslot = null;

                // The socket item is looked up by UniqueId within the same item list, and
                // SetSocketCarving receives null when the item has none.
                if(slot.gemSocketItemId > 0)
                    socketslot = detailInfo.itemList.Find(obj => obj.UniqueId == slot.gemSocketItemId);

                if(slotIndex >= 0 && slotIndex < equipments.Count) {
                    equipments[slotIndex].SetItemSlotInfo(slot);
                    equipments[slotIndex].SetSocketCarving(socketslot);
                    equipments[slotIndex].SetEquip(false);
                }
            }
        }

        // After loading, the etc panel is shown and the status panel hidden.
        statusPanel.SetActive(false);
        etcPanel.SetActive(true);

        // The guild section is enabled only when there is a guild member entry with a positive
        // guildId. Its labels are filled only after the request's response arrives.
        this.OnActiveGuildInfo(targetRankerModel.guildMember != null && targetRankerModel.guildMember.guildId > 0);

        if(targetRankerModel.guildMember != null && targetRankerModel.guildMember.guildId > 0) {
            SearchGuild(targetRankerModel.guildMember.guildId);
        }

        skillList = targetRankerModel.skillList;
        accountSkillList = targetRankerModel.accountSkillList;

        foreach(UIToggle tab in tabs) {
            if(tab != null)
                EventDelegate.Add(tab.onChange, OnSelectTab);
        }

        // These Type strings are parsed back into TabMenuType by OnSelectTab, so they must match
        // the enum member names.
        tabs[0].gameObject.GetComponent<TabButtonController>().Type = UISkillManager.TabMenuType.CharacterSkill.ToString();
        tabs[1].gameObject.GetComponent<TabButtonController>().Type = UISkillManager.TabMenuType.MasterSkill.ToString();

        selectedTabType = UISkillManager.TabMenuType.CharacterSkill;
        // Starts on the character skill tab and fills its list right away, without waiting for a
        // toggle change.
        tabs[0].value = true;

        SetSkillList();
    }

    public void SearchGuild(long guildId)
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Guild/Info", MessageData.Data("guildId", guildId), OnGetInfoGuild);
    }

    /// <summary>
    /// Parses the response as JSON and uses only the first guild. An empty guildList leaves the
    /// labels as they were.
    /// </summary>
    private void OnGetInfoGuild(string response)
    {
        GuildResponseModel guildInfo = LitJson.JsonMapper.ToObject<GuildResponseModel>(response);

        if(guildInfo.guildList.Count == 0)
            return;

        this.guild = guildInfo.guildList[0];

        if(builder.Length > 0)
            builder.Remove(0, builder.Length);

        builder.Append(": [00FF00]");
        builder.Append(guild.guildName);
        builder.Append("[-]");
        this.guildName.text = builder.ToString();

        builder.Remove(0, builder.Length);
        builder.Append(": [00FF00]");
        builder.Append(guild.memberCount);
        builder.Append("[-]");
        this.guildMemberCount.text = builder.ToString();

        builder.Remove(0, builder.Length);
        builder.Append(": [00FF00]");
        builder.Append(guild.level);
        builder.Append("[-]");
        this.guildLevel.text = builder.ToString();
    }

    /// <summary>
    /// Uses one label pair per dictionary entry, in the dictionary's enumeration order: the parent
    /// label gets the localized "UI.Status." name plus " : ", and the child label gets the value.
    /// </summary>
    void OnSetStatus(Dictionary<string, string> _keys)
    {
        StringBuilder builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        int index = 0;

        foreach(KeyValuePair<string, string> element in _keys) {
            builder.Length = 0;
            builder.Append(Locale.Locale.Localize(statusTag + element.Key));
            builder.Append(" : ");
            this.statusLabels[index].transform.parent.gameObject.GetComponent<UILabel>().text = builder.ToString();
            this.statusLabels[index].GetComponent<UILabel>().text = element.Value;
            ++index;
        }
    }

    /// <summary>
    /// Hands the fetched guild to PlayerManager before loading the guild scene. If no guild
    /// response has arrived, guild is null.
    /// </summary>
    public void OnVisitGuild()
    {
        SingletonMonoBehaviour<PlayerManager>.Instance.moveCharacterGuildInfo = this.guild;
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILD, null, true, false);
    }

    void OnActiveGuildInfo(bool _isActive)
    {
        this.buttonVisit.isEnabled = _isActive;
        this.guildInfo.SetActive(_isActive);
    }

    void OnSelectTab()
    {
        // Toggle changes fire for both the tab turning off and the tab turning on, so only the one
        // becoming active rebuilds the list.
        if(UIToggle.current.value) {
            selectedTabType = (UISkillManager.TabMenuType)System.Enum.Parse(typeof(UISkillManager.TabMenuType), UIToggle.current.GetComponent<TabButtonController>().Type);
            SetSkillList();
        }
    }

    void SetSkillList()
    {
        // The temporary CharInfo carries only the class type for the list controller.
        CharInfo temp = new CharInfo();
        temp.classType = characterInfoModel.classType;
        skillListController.SelectedCharInfo = temp;

        Dictionary<string, SkillInfoPerLevel> modSkillInfo = StaticFunctions.SetModSkillList(characterInfoModel.itemSkillList);

        // The character tab uses the character level and skill list. The master tab uses the
        // account level and account skill list, with the final flag set to true.
        switch(selectedTabType) {
            case UISkillManager.TabMenuType.CharacterSkill: {
                    skillListController.OnSetListData(characterInfoModel.level, characterStatus, skillList, characterInfoModel.skillSlotList, modSkillInfo, characterInfoModel.classType, false);
                    break;
                }

            case UISkillManager.TabMenuType.MasterSkill: {
                    skillListController.OnSetListData(characterInfoModel.accountLevel, characterStatus, accountSkillList, characterInfoModel.skillSlotList, modSkillInfo, characterInfoModel.classType, true);
                    break;
                }
        }
    }

    #region Back Button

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
        // Removal is skipped when the BackKeyManager singleton is not initialized.
        if(SingletonMonoBehaviour<BackKeyManager>.IsInit)
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    /// <summary>
    /// Deactivating triggers OnDisable, which removes this popup from the back-key stack.
    /// </summary>
    public void BackKeyResponse()
    {
        gameObject.SetActive(false);
    }

    #endregion

    #endregion Methods
}
