/*
 * Runs the guild tower and guild war lobby screen, showing one of two modes chosen in Init from
 * PlayerManager.showGuildWar: tower icons with a stat summary, or the war group with a member list
 * per tower. In tower mode, public result handlers such as OnRequestGuildTowerList,
 * OnRequestGuildTowerInfo and OnRequestGuildTowerOpen fill the icons and open popups. In war mode,
 * GetGuildWarInfo's response handler chains into the lobby request that seats defenders in slots.
 * Clicks route by GameObject name through OnClickButtonEvent. popupType tells the OK and No
 * handlers which dialog is open, and selectedPage and DontDestroyOnLoadManager fields carry state
 * across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using static Guild;
using Lobby.Inventory;
using StaticData;
using System;

/// <summary>
/// Singleton screen controller that also registers itself with the back key stack while enabled, so
/// the hardware back key behaves like the lobby button.
/// </summary>
public class UIGuildTowerManager : SingletonMonoBehaviour<UIGuildTowerManager>, IBackKeyResponse
{

    /// <summary>
    /// Each member name must equal the name of the clicked button GameObject, because
    /// OnClickButtonEvent parses the object name with Enum.Parse; a button whose name matches no
    /// member makes the parse throw.
    /// </summary>
    public enum ButtonType
    {
        Button_GoLobby,
        Button_Inventory,
        Button_Skill,
        Button_Pet,
        Button_Help,
        Button_SendPush,
        Button_CloseSendPush,
        Button_Meteor,
        Button_Prev,
        Button_Next,
        Button_AttackMember,
        Button_ChangeFieldType,
        Button_BattleLog,
        Button_PushGuildWar,
        Button_PushGuildWarClose,
        Button_PushGuildWarOpenPopup,
        Button_LockPushGuildWar
    }
    /// <summary>
    /// Member names double as tower ids from the server and static data, and each member's ordinal
    /// is used as the index into towerIconList, guildWarMemberGroupList and the per-tower arrays,
    /// so reordering members shifts which icon each tower lands on.
    /// </summary>
    public enum TowerType
    {
        Raid_TW_Health,
        Raid_TW_PTAP,
        Raid_TW_MTAP,
        Raid_TW_PTDR,
        Raid_TW_MTDR,
        Raid_TW_ADD,
        Redemption      // 길드 VP 와 보급품으로 짓는 탑 (길드전 점수 전용)
    }

    /// <summary>
    /// Member names are appended to "UI.GuildTower.Error." to build localization keys, and
    /// UI_OnError parses server error strings into these members, so a renamed member breaks both
    /// lookups.
    /// </summary>
    public enum PopupType
    {
        None,
        Error,
        RequestOpenSlot, //초월석 획득 장비 슬롯 열기
        RequestOpenSocketSlot, //프리즘 획득 슬롯 열기
        RequestOpenMeteorSlot, //운석 획득 슬롯 열기
        NotEnoughRequestCash, //캐시가 부족합니다.
        NotEnoughActivityPoints, //공헌도가 부족합니다.
        NotEnoughAuthority, //권한이 없습니다.
        NotEnoughFloor, //이전 층을 클리어하지 않았습니다.
        GuildTowerOpenFail, //현재 건설중인 타워가 있습니다.
        GuildTowerAlreadyOpen, //이미 건설이 완료된 타워입니다.
        GuildTowerBattleClosed, //다른 길드원이 공격을 시작했습니다.
        GuildTowerBattleOverBattleCount, //전투 기회가 소진되었습니다.
        GuildTowerCloseBuild, //건설이 완료되었습니다
        NotEnoughOpenLevel, //열림 레벨이 부족합니다.
        SendPush,
        NotExistGuildWarEnemy, //적이 존재하지 않습니다
        NotEnoughVPSupplies,
        NotExistGuildWarMember,// 현재 공격 가능한 길드원이 존재하지 않습니다.
        LockPushGuildWar,
    }

    [HideInInspector]
    public bool isShowGuildWar = false;
    public class TowerDefenders
    {
        public List<GuildWarDefenderModel> defender = new List<GuildWarDefenderModel>();
    }
    private PopupGuildWarBattleLog battleLog;
    private PopupGuildWarSelectAttacker popupGuildWarSelectAttacker;

    public PopupGuildTowerResult PopupGuildTowerResult;
    public PopupBuildGuildTowerStart PopupBuildGuildTowerStart;
    public PopupSelectGuildTower PopupSelectGuildTower;
    public PopupStartGuildTower PopupStartGuildTower;
    public PopupDamageRankList PopupDamageRankList;

    public GameObject pushPopup;
    public GameObject pushGuildWarPopup;
    public GameObject helpPopup;
    public GameObject closePet;
    public GameObject closeMeteor;
    public UILabel labelPetClose;
    public UILabel labelMeteorClose;

    public UILabel labelGuildActivityPoints;
    public UILabel labelStatusName;
    public UILabel labelStatusValue;
    public GameObject towerList;
    public GameObject buttonPrev;
    public GameObject buttonNext;
    public GameObject guildTowerGroup;
    public GuildWarGroupController guildWarGroup;
    public GameObject guildWarMemberGroup;
    public GameObject buttonLockPushGuildWar;

    [HideInInspector]
    public UIGuildTowerManager.PopupType popupType = UIGuildTowerManager.PopupType.None;

    [HideInInspector]
    public bool isEnemyWarField = false;
    [HideInInspector]
    public bool isInvenFull;
    [HideInInspector]
    public bool isSocketInvenFull;
    [HideInInspector]
    public bool isMeteorInvenFull;
    [HideInInspector]
    public int myGuildActivityPoints;
    [HideInInspector]
    public int myGuildLevel;
    [HideInInspector]
    public int rewardGsp;
    [HideInInspector]
    public bool isSendPush = false;
    /// <summary>
    /// Tower list page, 0 or 1: page 0 tweens the list to the origin and page 1 to nextPos3;
    /// OnMoveTowerList keeps it in that range.
    /// </summary>
    [HideInInspector]
    public int selectedPage = 0;
    public List<GuildTowerListIcon> towerIconList = new List<GuildTowerListIcon>();
    public List<GameObject> guildWarMemberGroupList = new List<GameObject>();

    private GameObject iconNewInven;
    private GameObject iconNewSkill;
    private GameObject iconNewUpgradeItem;
    private GameObject iconNewMeteor;
    /// <summary>
    /// Pending push request stored by SendPush and consumed, then cleared, when the SendPush
    /// confirmation is accepted in SendPopupOk.
    /// </summary>
    private int sendPushType;
    private string sendPushId;
    /// <summary>
    /// Shared scratch buffer; every user resets Length to 0 before appending, so text from an
    /// earlier message never leaks into the next one.
    /// </summary>
    private StringBuilder builder = new StringBuilder();
    private Vector3 nextPos3 = new Vector3(-1200, 0, 0);
    private GuildTowerModel selectedGuildTowerModel;
    /// <summary>
    /// True from the start of a list tween until its onFinished callback; while set,
    /// OnMoveTowerList ignores page changes.
    /// </summary>
    private bool isTweening;

    public override void Init()
    {
        // Mode choice: war mode shows only the war group and member lists, tower mode only the
        // tower group.
        this.isShowGuildWar = SingletonMonoBehaviour<PlayerManager>.Instance.showGuildWar;

        this.guildTowerGroup.SetActive(!this.isShowGuildWar);
        this.guildWarGroup.gameObject.SetActive(this.isShowGuildWar);

        guildWarMemberGroup.SetActive(isShowGuildWar);

        if (this.isShowGuildWar)
        {
            // While warStatus is 0 the field restores the choice remembered across scenes
            // (isShowOurField true means our field); any other status forces our own field and
            // clears the remembered flag.
            if (SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarInfo.warStatus == 0)
            {
                this.isEnemyWarField = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShowOurField ? false : true;
            }
            else
            {
                this.isEnemyWarField = false;
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShowOurField = false;
            }

            // On a Sunday in server time the enemy field is never shown, overriding the branch
            // above, and the remembered choice is set to our field.
            if (TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).DayOfWeek == DayOfWeek.Sunday)
            {
                this.isEnemyWarField = false;
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShowOurField = true;
            }

            this.SetGuildWarFieldType();
        }
        else
        {
            // The new-mark icons are looked up by scene object name only in tower mode, so
            // UpdateNewMarks must only run on this path.
            this.iconNewInven = GameObject.Find("Inventory_NEW");
            this.iconNewSkill = GameObject.Find("Skill_NEW");
            this.iconNewUpgradeItem = GameObject.Find("UpgradeItem_NEW");
            this.iconNewMeteor = GameObject.Find("Meteor_NEW");

            UI_ResultInventoryInfo();

            // The pet lock cover compares against the account's highest character level, while the
            // meteor lock cover uses the current player's level; the cover's activeSelf is later
            // read by the Pet and Meteor buttons to decide between a lock message and a scene
            // load.
            closePet.SetActive(openLevelPet > SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel);
            labelPetClose.text = openLevelPet.ToString();

            closeMeteor.SetActive(openLevelMeteor > SingletonMonoBehaviour<PlayerManager>.Instance.level);
            labelMeteorClose.text = openLevelMeteor.ToString();

            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.GetMyGuildStatus();
            UpdateNewMarks();
        }
        // Restores the page saved by LoadScence when leaving for the war entrance scene, otherwise
        // 0, and tweens the list to that page.
        this.selectedPage = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.showGuildWarPage;
        OnStartTweenTowerList();
    }

    void Start()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.BGMHelper.PlayLobbyBGM();

        StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
    }

    private void UpdateNewMarks()
    {
        // Each mark turns on when any of its sources reports something new: equipment or avatar
        // tabs for inventory and upgrade items, player or account skills, and a non-empty meteor
        // entry in UINewListManager.
        this.iconNewInven.SetActive(SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewItem(ItemData.InventoryTabType.EQUIPMENT_TAB) || SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewItem(ItemData.InventoryTabType.AVATAR_TAB));
        this.iconNewUpgradeItem.SetActive(SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewUpgradeItem(ItemData.InventoryTabType.EQUIPMENT_TAB) || SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewUpgradeItem(ItemData.InventoryTabType.AVATAR_TAB));
        this.iconNewSkill.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.HaveNewSkill() || SingletonMonoBehaviour<AccountManager>.Instance.HaveNewSkill());
        this.iconNewMeteor.SetActive(SingletonMonoBehaviour<UINewListManager>.Instance.GetList(UINewListManager.ItemMeteor).Count > 0);
    }

    private void OnPlaySound()
    {
        // Adds the sound component on first use, then reuses it for every later click.
        if (!this.gameObject.GetComponent<UISoundController>())
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
    }

    public void OnClickButtonEvent(GameObject _go)
    {
        OnPlaySound();

        // The button's GameObject name is parsed straight into ButtonType, so the scene object
        // names are part of the contract; BackKeyResponse also comes through here with the object
        // named Button_GoLobby.
        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_GoLobby:
                // Leaving for the lobby clears the saved war page and field choice so the next
                // visit starts on page 0 of our own field.
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.showGuildWarPage = 0;
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShowOurField = false;
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_Skill:
                LoadScence(StaticdataConstants.SCENE_SKILL);
                break;
            case ButtonType.Button_Inventory:
                LoadScence(StaticdataConstants.SCENE_INVENTORY);
                break;
            case ButtonType.Button_Pet:
                // The lock cover set in Init decides the path: while it is active a level
                // requirement message is shown instead of loading the pet scene.
                if (closePet.activeSelf)
                {
                    popupType = PopupType.NotEnoughOpenLevel;
                    builder.Length = 0;
                    // Builds the second format argument: the localized level word, a space and the
                    // open level, wrapped in an NGUI colour tag closed by [-]; the first argument
                    // is the coloured feature name.
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(openLevelPet);
                    builder.Append("[-]");

                    string msg = String.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", builder.ToString());

                    this.UI_OnShowPopup(Popup.PopupSetType.OneButton, msg, 20, "Pet");
                }
                else
                {
                    LoadScence(StaticdataConstants.SCENE_PET);
                }
                break;
            case ButtonType.Button_Meteor:
                // Same flow as the pet button, using the meteor lock cover and open level.
                if (closeMeteor.activeSelf)
                {
                    popupType = PopupType.NotEnoughOpenLevel;
                    builder.Length = 0;
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(openLevelMeteor);
                    builder.Append("[-]");

                    string msg = String.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Meteor"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Meteor") + "][-]", builder.ToString());

                    this.UI_OnShowPopup(Popup.PopupSetType.OneButton, msg, 20, "Meteor");
                }
                else
                {
                    LoadScence(StaticdataConstants.SCENE_METEOR);
                }
                break;
            case ButtonType.Button_Help:

                helpPopup.GetComponent<PopupWindow>().Show();

                // Fills the help popup's title and description labels by child name, choosing war
                // or tower texts from the current mode.
                UILabel[] tempLabel = helpPopup.GetComponentsInChildren<UILabel>();
                foreach (var t in tempLabel)
                {
                    if (t.name == "Label_Title")
                    {
                        t.text = isShowGuildWar ? Locale.Locale.Localize("UI.Help.Guild.War.Title") : Locale.Locale.Localize("UI.Help.Guild.Tower.Title");
                    }
                    else if (t.name == "Label_Desc")
                    {
                        t.text = isShowGuildWar ? Locale.Locale.Localize("UI.Help.Guild.War.Desc") : Locale.Locale.Localize("UI.Help.Guild.Tower.Desc");
                    }
                }
                break;
            case ButtonType.Button_SendPush:

                // Sends only when a tower has been clicked before; SendPush opens a confirmation
                // dialog, and the push itself goes out from SendPopupOk. The push popup closes in
                // every case.
                if (selectedGuildTowerModel != null)
                {
                    SendPush(selectedGuildTowerModel.strTowerId, PushType.BATTLE_START);
                }

                pushPopup.SetActive(false);
                break;
            case ButtonType.Button_CloseSendPush:
                pushPopup.SetActive(false);
                break;
            case ButtonType.Button_Prev:
                OnMoveTowerList(-1);
                break;
            case ButtonType.Button_Next:
                OnMoveTowerList(1);
                break;
            case ButtonType.Button_AttackMember:
                // The selector panel is instantiated from Resources on first use and cached; later
                // clicks just show it again.
                if (popupGuildWarSelectAttacker == null)
                {
                    GameObject prefab = (GameObject)Instantiate(Resources.Load("UI/Panel_GuildWar_SelectAttacker"));
                    GameObject go = GameObject.Find("Root Panel");
                    if (go != null)
                    {
                        // After reparenting, scale and local position are reset so the panel sits
                        // at the root panel's origin at normal size.
                        prefab.transform.parent = go.transform;
                    }
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = new Vector3(0, 0, 0);

                    this.popupGuildWarSelectAttacker = prefab
                        .GetComponent<PopupGuildWarSelectAttacker>();
                }
                this.popupGuildWarSelectAttacker.Show();

                break;
            case ButtonType.Button_ChangeFieldType:

                // Switching is refused on Sunday, or when warStatus is not 0 and our own field is
                // shown; with a non-zero status the only allowed move is from the enemy field back
                // to ours.
                if (SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarInfo.warStatus != 0 && !this.isEnemyWarField
                    || TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).DayOfWeek == DayOfWeek.Sunday)
                {
                    popupType = PopupType.NotExistGuildWarEnemy;
                    this.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.GuildTower.Error.NotExistGuildWarEnemy"));
                    return;
                }

                // After toggling, the icons are reset and war info is requested again, and the
                // list returns to page 0.
                this.isEnemyWarField = !this.isEnemyWarField;
                this.SetGuildWarFieldType();
                this.selectedPage = 0;
                this.OnStartTweenTowerList();

                break;
            case ButtonType.Button_BattleLog:
                // Lazily created and cached like the attacker selector; Set is called after Show
                // on every open.
                if (this.battleLog == null)
                {
                    GameObject prefab = (GameObject)Instantiate(Resources.Load("UI/Panel_GuildWar_BattleLog"));
                    GameObject go = GameObject.Find("Root Panel");
                    if (go != null)
                    {
                        prefab.transform.parent = go.transform;
                    }
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = new Vector3(0, 0, 0);

                    this.battleLog = prefab.GetComponent<PopupGuildWarBattleLog>();
                }
                this.battleLog.Show();
                this.battleLog.Set();

                break;
            case ButtonType.Button_PushGuildWarOpenPopup:
                pushGuildWarPopup.SetActive(true);
                break;
            case ButtonType.Button_PushGuildWarClose:
                this.pushGuildWarPopup.SetActive(false);
                break;
            case ButtonType.Button_PushGuildWar:
                this.pushGuildWarPopup.SetActive(false);
                // After requesting the attack push, the lock button is shown, so later taps land
                // on Button_LockPushGuildWar and only show the sent message.
                SingletonMonoBehaviour<GuildWarManager>.Instance.RequestGuildWarAttackPush(PushType.REQUEST_ATTACK);
                this.buttonLockPushGuildWar.SetActive(true);
                break;
            case ButtonType.Button_LockPushGuildWar:
                this.popupType = PopupType.LockPushGuildWar;
                this.UI_OnShowPopup(Locale.Locale.Localize("UI.GuildWar.SendPushComplete"));
                break;
        }
    }

    public void UI_ResultMyGuildInfo(GuildMember.StatusType status)
    {
        // Only an accepted membership status refreshes points and requests the tower list; any
        // other status leaves the screen unchanged.
        if (status == GuildMember.StatusType.ACCEPT)
        {
            SetGuildActivityPoints();

            SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestGuildTowerList();
        }
    }

    private void SetGuildActivityPoints()
    {
        // Level and points are stored in both modes, since other code reads them; the label is
        // only written in tower mode.
        this.myGuildLevel = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.level;
        this.myGuildActivityPoints = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.activityPoint;

        if (this.isShowGuildWar)
        {
            return;
        }

        builder.Length = 0;
        builder.Append(Locale.Locale.Localize("UI.Guild.GuildPoint"));
        builder.Append(" : ");
        builder.Append(Locale.Locale.GetFormattedNumber(this.myGuildActivityPoints));
        builder.Append("/");
        // The maximum comes from the guild level table indexed by level minus one, so level 1
        // reads entry 0; the guild level must be at least 1 and within the table.
        builder.Append(Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<StaticDataManager>.Instance.guildLevelTable.guildLevelDataList[this.myGuildLevel - 1].GuildMaxAP));
        builder.Append("\n");
        // The label ends up as three lines: points "current/max", then the score line, then the
        // supplies line, each number passed through the locale formatter.
        builder.Append(string.Format(Locale.Locale.Localize("UI.GuildTower.GuildTowerScore"), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.victoryPoint)));
        builder.Append("\n");
        builder.Append(string.Format(Locale.Locale.Localize("UI.GuildTower.GuildToweSupplies"), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildSupplies)));

        this.labelGuildActivityPoints.text = builder.ToString();
    }

    /// <summary>
    /// Pads values below 10 with a leading zero, for example 5 gives "05" and 12 stays "12".
    /// </summary>
    string GetAddZero(int _num)
    {
        if (_num < 10)
        {
            return "0" + _num.ToString();
        }
        else
        {
            return _num.ToString();
        }
    }

    public void UI_ResultInventoryInfo()
    {
        List<AbstractInventoryController> inventories = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();

        // Each flag is true when that tab's item count has reached or passed its size; a tab not
        // present in the list leaves its flag at the previous value.
        foreach (AbstractInventoryController it in inventories)
        {
            if (it.InvenType == ItemData.InventoryTabType.EQUIPMENT_TAB)
            {
                isInvenFull = it.ItemCount >= it.Size;
            }
            else if (it.InvenType == ItemData.InventoryTabType.SOCKET_TAB)
            {
                isSocketInvenFull = it.ItemCount >= it.Size;
            }
            else if (it.InvenType == ItemData.InventoryTabType.METEOR_TAB)
            {
                isMeteorInvenFull = it.ItemCount >= it.Size;
            }
        }
    }

    public void OnRequestGuildTowerList(GuildTowerListModel model)
    {
        StringBuilder builder = new StringBuilder();
        StringBuilder builder2 = new StringBuilder();
        // Per-icon level text and stat value, indexed by TowerType ordinal and sized to the icon
        // count.
        string[] strTowerLevel = new string[this.towerIconList.Count];
        float[] maxStatusValue = new float[this.towerIconList.Count];

        foreach (var it in model.guildTowerList)
        {
            GuildTowerData data = SingletonMonoBehaviour<StaticDataManager>.Instance.guildTowerData[it.strTowerId];
            int index = GetGuildTowerIndex(it.strTowerId);

            // Only towers with a finished floor of 0 or more update their icon here; negative
            // floors still get a level text of 0.
            if (it.finishFloor >= 0)
            {
                this.towerIconList[index]
                    .OnSetData(it);
            }

            strTowerLevel[index] = string.Format(Locale.Locale.Localize("UI.Common.Level"), it.finishFloor < 0 ? "0" : it.finishFloor.ToString());

            // The stat value of the highest finished floor is taken from FloorList at finishFloor
            // minus one, for example finishFloor 3 reads FloorList[2]; a finished floor of 0 or
            // less gives 0.
            if (it.finishFloor <= 0)
            {
                maxStatusValue[index] = 0;
            }
            else
            {
                maxStatusValue[index] = data.FloorList[it.finishFloor - 1].StatusValue;
            }
        }

        // Icons that never received a tower id are cleared and given level 0 and value 0; the
        // index is parsed from the enum name of i, so it equals i.
        for (int i = 0, cnt = this.towerIconList.Count; i < cnt; ++i)
        {
            if (string.IsNullOrEmpty(this.towerIconList[i].info.strTowerId))
            {
                int index = GetGuildTowerIndex(System.Enum.GetName(typeof(TowerType), i).ToString());
                this.towerIconList[index].OnSetData(null);

                strTowerLevel[index] = string.Format(Locale.Locale.Localize("UI.Common.Level"), 0.ToString());
                maxStatusValue[index] = 0;
            }
        }

        // The summary stops one short of the icon count: the last icon's value is not listed on
        // its own but multiplies every other tower's value.
        for (int i = 0, cnt = this.towerIconList.Count - 1; i < cnt; i++)
        {
            GuildTowerData data = SingletonMonoBehaviour<StaticDataManager>.Instance.guildTowerData[System.Enum.GetName(typeof(TowerType), i).ToString()];
            string status = Locale.Locale.Localize("UI.Status." + data.Status.ToString());
            // Each line is "level text status name", with a newline after every line but the last;
            // a missing level text falls back to level 0.
            builder.Append(string.Format("{0} {1}", strTowerLevel[i] == null ? string.Format(Locale.Locale.Localize("UI.Common.Level"), 0.ToString()) : (strTowerLevel[i].ToString()), status + (i == cnt - 1 ? string.Empty : "\n")));

            string strStatusPower = string.Empty;
            // For example, a tower value of 0.05 with a last-icon value of 2 gives a total of 0.1;
            // a percentage stat multiplies both by 100, so 5 and 10 are formatted with a percent
            // sign.
            float totalValue = maxStatusValue[i] * maxStatusValue[this.towerIconList.Count - 1];
            string strTotalValue = string.Empty;
            if (data.Status == ItemIdentify.StatusType.PTAttackPowerRate || data.Status == ItemIdentify.StatusType.MTAttackPowerRate || data.Status == ItemIdentify.StatusType.PTDamageReductionRate || data.Status == ItemIdentify.StatusType.MTDamageReductionRate)
            {
                strStatusPower = Locale.Locale.GetFormattedNumber((double)(maxStatusValue[i] * 100), "N") + "%";
                strTotalValue = Locale.Locale.GetFormattedNumber((double)(totalValue * 100), "N") + "%";
            }
            else
            {
                // Non-percentage stats are floored to integers before formatting, both for the
                // tower value and the total.
                strStatusPower = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(maxStatusValue[i]));
                strTotalValue = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(totalValue));
            }
            // Each value line is the tower value in one colour followed by "(+total)" in another,
            // mirroring the line order of the name label.
            builder2.Append("[5bff53]");
            builder2.Append(strStatusPower);
            builder2.Append("[-]");

            builder2.Append("[53d4fc]");
            builder2.Append(string.Format("(+{0})", strTotalValue));
            builder2.Append("[-]");
            if (i < cnt - 1)
            {
                builder2.Append("\n");
            }
        }

        // The labels are only filled in tower mode, though the icons above are updated in both
        // modes.
        if (!this.isShowGuildWar)
        {
            this.labelStatusName.text = builder.ToString();
            this.labelStatusValue.text = builder2.ToString();
        }

        OnStartTweenTowerList();
    }

    private int GetGuildTowerIndex(string _id)
    {
        // Converts a tower id to its icon index by enum ordinal, for example Raid_TW_Health gives
        // 0; an id that matches no TowerType name makes Enum.Parse throw.
        UIGuildTowerManager.TowerType type = (UIGuildTowerManager.TowerType)System.Enum.Parse(typeof(UIGuildTowerManager.TowerType), _id);
        int index = (int)type;
        return index;
    }

    void OnStartTweenTowerList()
    {
        // Set before the tween starts and cleared only by OnFinishedTween, which is registered as
        // a one-shot callback so it is removed after it fires once.
        this.isTweening = true;
        if (!towerList.GetComponent<TweenPosition>())
        {
            towerList.AddComponent<TweenPosition>();
        }

        TweenPosition tween = towerList.GetComponent<TweenPosition>();
        // The list slides over 0.4 seconds with ease-in-out, to the origin for page 0 or to
        // nextPos3 for page 1.
        TweenPosition.Begin(this.towerList, 0.4f, this.selectedPage == 0 ? Vector3.zero : this.nextPos3).method = UITweener.Method.EaseInOut;

        EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(OnFinishedTween), true);

        // With two pages, Prev shows only on page 1 and Next only on page 0.
        this.buttonPrev.SetActive(this.selectedPage == 1);
        this.buttonNext.SetActive(this.selectedPage == 0);
    }

    public void OnMoveTowerList(int _dir)
    {
        // Page changes are ignored while a tween is running or while any popup on this screen, or
        // a shortcut popup, is open.
        if ((this.isTweening)
            || this.PopupGuildTowerResult.gameObject.activeSelf
            || this.PopupBuildGuildTowerStart.gameObject.activeSelf
            || this.PopupSelectGuildTower.gameObject.activeSelf
            || this.PopupStartGuildTower.gameObject.activeSelf
            || this.PopupDamageRankList.gameObject.activeSelf
            || this.pushPopup.gameObject.activeSelf
            || this.pushGuildWarPopup.gameObject.activeSelf
            || this.helpPopup.gameObject.activeSelf
            || (this.popupGuildWarSelectAttacker != null && this.popupGuildWarSelectAttacker.gameObject.activeSelf)
            || (this.battleLog != null && this.battleLog.gameObject.activeSelf)
            || (ShortCutController.IsInit && ShortCutController.Instance.IsActivePopup())
            )
        {
            return;
        }

        // Only moves that stay within pages 0 and 1 apply: -1 from page 1 or +1 from page 0; for
        // example, +1 on page 1 is ignored.
        if ((_dir < 0 && this.selectedPage == 1) || (_dir > 0 && this.selectedPage == 0))
        {
            this.selectedPage += _dir;
            OnStartTweenTowerList();
        }
    }

    private void OnFinishedTween()
    {
        this.isTweening = false;
    }

    /// <summary>
    /// Open levels are copied from static constants and used both for the lock covers in Init and
    /// for the lock messages.
    /// </summary>
    private int openLevelPet = StaticData.Constants.OPEN_PET_LEVEL;
    private int openLevelMeteor = StaticData.Constants.OPEN_METEOR_LEVEL;

    public void OnRequestGuildTowerInfo(GuildTowerInfoModel model)
    {
        // The reward type depends on floor progress: a finished floor equal to the current floor
        // selects the repeat reward, and a smaller one selects the extend reward; a larger
        // finished floor keeps the previous rewardGsp.
        if (model.towerInfo.finishFloor == model.towerInfo.floor)
        {
            this.rewardGsp = SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.GetRewardGSP(RankingRewardStaticData.RankingType.GuildTowerBattleRepeat);
        }
        else if (model.towerInfo.finishFloor < model.towerInfo.floor)
        {
            this.rewardGsp = SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.GetRewardGSP(RankingRewardStaticData.RankingType.GuildTowerBattleExtend);
        }

        // Show runs before Init, so the popup is active when its data is filled.
        this.PopupStartGuildTower.Show();
        this.PopupStartGuildTower.Init(model);
    }

    public void OnClickGuildTowerList(GuildTowerModel info)
    {
        // Tower clicks do nothing in war mode.
        if (this.isShowGuildWar)
        {
            return;
        }

        // A null tower or floor -1 opens the selection popup directly.
        if (info == null || info.floor == -1)
        {
            this.PopupSelectGuildTower.Show();
            this.PopupSelectGuildTower.Init(info);
        }
        else if (GuildTowerInfo.RemainTime(info.battleTime, SingletonMonoBehaviour<StaticDataManager>.Instance.guildTowerData[info.strTowerId].FloorList[info.floor - 1].BuildTowerTime).TotalSeconds < 0)
        {
            this.PopupSelectGuildTower.Show();
            this.PopupSelectGuildTower.Init(info);
        }
        else
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestGuildTowerInfo(info.strTowerId);
        }
        // Stored even when null; Button_SendPush sends a push only when this is set.
        this.selectedGuildTowerModel = info;
    }

    public void StartBuildGuildTowerAni(GuildTowerModel info)
    {
        this.PopupBuildGuildTowerStart.Show();
        this.PopupBuildGuildTowerStart.Init(info);
    }

    public void UI_ShowBuildGuildTowerResult(bool _isClear, GuildTowerModel _info)
    {
        this.PopupGuildTowerResult.Show();
        this.PopupGuildTowerResult.Init(_isClear, _info);
    }

    public void OnRequestGuildTowerOpen(GuildTowerOpenModel model)
    {
        for (int i = 0, cnt = this.towerIconList.Count; i < cnt; ++i)
        {
            // Handles only the first icon whose id matches the opened tower; the loop stops after
            // it.
            if (this.towerIconList[i].TowerId == model.guildTowerInfo.strTowerId)
            {
                // The Raid_TW_ADD tower, or any tower whose finished floor differs from its floor,
                // plays the build-start popup after refreshing guild status; the ADD tower also
                // reloads the whole tower list.
                if (model.guildTowerInfo.strTowerId == UIGuildTowerManager.TowerType.Raid_TW_ADD.ToString() || model.guildTowerInfo.finishFloor != model.guildTowerInfo.floor)
                {
                    if (model.guildTowerInfo.strTowerId == UIGuildTowerManager.TowerType.Raid_TW_ADD.ToString())
                    {
                        SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestGuildTowerList();
                    }

                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.GetMyGuildStatus();
                    StartBuildGuildTowerAni(model.guildTowerInfo);
                }
                // The icon and the points label are refreshed for every matched tower, whether or
                // not the build popup played.
                this.towerIconList[i].OnSetData(model.guildTowerInfo);
                SetGuildActivityPoints();

                // For every tower except Raid_TW_ADD, a master, or a commander with admin
                // authority, may be offered the push popup; ShowPushPopup still opens it only if
                // isSendPush is set.
                if (model.guildTowerInfo.strTowerId != UIGuildTowerManager.TowerType.Raid_TW_ADD.ToString())
                {
                    //길드장,길드부장,권한자만 알림 전송
                    if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == (int)GuildMember.GradeType.MASTER ||
                        (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == (int)GuildMember.GradeType.COMMANDER && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == (int)GuildMember.AuthorityType.ADMIN))
                    {
                        ShowPushPopup();
                    }
                }

                break;
            }
        }
    }

    public void AlarmGuildTower(GuildTowerModel tower)
    {
        this.PopupBuildGuildTowerStart.Show();
        this.PopupBuildGuildTowerStart.Init(tower);
    }

    public void ShowPushPopup()
    {
        // isSendPush works as a one-shot gate: the popup opens only if it was true, and it is
        // cleared either way, so a second call shows nothing until it is set again.
        if (this.isSendPush)
        {
            this.pushPopup.SetActive(true);
        }
        this.isSendPush = false;
    }

    public void ShowGuildWarPushPopup()
    {
        // Same one-shot gate as ShowPushPopup, shared through the same isSendPush flag, but for
        // the guild war push popup.
        if (this.isSendPush)
        {
            this.pushGuildWarPopup.SetActive(true);
        }
        this.isSendPush = false;
    }

    public void SendPush(string id, PushType pushType)
    {
        // The id and numeric type are kept so the SendPush case in SendPopupOk can send the
        // request once the two-button dialog is confirmed.
        this.sendPushType = (int)pushType;
        this.sendPushId = id;
        this.popupType = PopupType.SendPush;
        // The message key is built from the numeric push type, so a type with value 1 reads
        // "UI.GuildTower.PushMessage01"; the guild name is formatted into it, followed by the
        // confirmation line.
        string str = string.Format("{0}\n{1}", "[b01414]\"" + string.Format(Locale.Locale.Localize("UI.GuildTower.PushMessage0" + this.sendPushType.ToString()), SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildName) + "\"[-]", Locale.Locale.Localize("UI.GuildTower.RequestSendPush"));

        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, str, 20);
    }


    private void InitGuildWarTower()
    {
        // Resets every icon to its TowerType name at index i with floor -1, the state used when no
        // enemy tower data is known.
        for (int i = 0, cnt = this.towerIconList.Count; i < cnt; ++i)
        {
            TowerType type = (TowerType)i;
            this.towerIconList[i].OnEnemyTowerSetData(type.ToString(), -1);
        }
    }

    private void SetGuildWarFieldType()
    {
        // The page buttons are reset for page 0; selectedPage itself is set by callers such as the
        // field type button.
        this.buttonPrev.SetActive(false);
        this.buttonNext.SetActive(true);

        InitGuildWarTower();
        // Icons are reset before war info is requested, so stale tower data never shows while the
        // responses are pending.
        GetGuildWarInfo();
        this.guildWarGroup.SetIsEnemyField();
    }

    public void GetGuildWarInfo()
    {
        // Requests war info only when a guild member record exists and its guild id is not -1; the
        // id sent comes from myGuild.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember != null
            && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildId != -1)
        {
            string guildId = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildId.ToString();
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/Info", MessageData.Data("GuildId", guildId), OnGetGuildWarInfo, this.OnGuildWarError, new object[] { });
        }
    }

    public void OnGetGuildWarInfo(string response)
    {
        GuildWarInfoModel model = JsonMapper.ToObject<GuildWarInfoModel>(response);

        this.guildWarGroup.OnSet(model);
        // The model is stored on GuildWarManager, whose warStatus is later read by Init, the field
        // switch and member selection.
        SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarInfo = model;

        // A finished war clears the previous scene stack and moves to the guild war scene, so no
        // lobby info is requested.
        if (model.warStatus == (int)GuildWarInfoModel.WarStatusType.FINISHED)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.ClearPrevSceneStack();
            this.LoadScence(StaticdataConstants.SCENE_GUILDWAR);
            return;
        }
            // Lobby info is requested for our side when our own field is shown and for the enemy
            // side otherwise.
            GetGuildWarLobbyInfo(!this.isEnemyWarField);

        // The lock button needs a processed war and a master, or a commander with admin authority.
        this.buttonLockPushGuildWar.SetActive(SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarInfo.warStatus == (int)GuildWarInfoModel.WarStatusType.PROCESSED
            && (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == (int)GuildMember.GradeType.MASTER
                || (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == (int)GuildMember.GradeType.COMMANDER
                    && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == (int)GuildMember.AuthorityType.ADMIN)));

        if (this.buttonLockPushGuildWar.activeSelf)
        {
            
            // If it passed the rank check, it stays visible only while a REQUEST_ATTACK push is
            // not allowed or it is Sunday; otherwise it is hidden and the open-popup button can be
            // used.
            this.buttonLockPushGuildWar.SetActive(!SingletonMonoBehaviour<GuildWarManager>.Instance.isPushable(PushType.REQUEST_ATTACK)
                || TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).DayOfWeek == DayOfWeek.Sunday);
        }
    }

    public void GetGuildWarLobbyInfo(bool isAlly)
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/Lobby/Info", MessageData.Data("IsAlly", isAlly), OnGetGuildWarLobbyInfo, this.OnGuildWarError, new object[] { });
    }


    public void OnGetGuildWarLobbyInfo(string response)
    {
        GuildWarLobbyInfoModel model = JsonMapper.ToObject<GuildWarLobbyInfoModel>(response);
        SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarLobbyInfo = model;
        this.guildWarGroup.OnSet(model);
        // Counts how many defenders each tower has been given so far; it has six entries, so every
        // defender's tower id must map to an ordinal from 0 to 5.
        int[] towerMemberCount = new int[6];
        int alreadyGotEnemyTowerData = 0;

        for (int i = 0, cnt = model.defenders.Count; i < cnt; ++i)
        {
            UIGuildTowerManager.TowerType type = (UIGuildTowerManager.TowerType)Enum.Parse(typeof(UIGuildTowerManager.TowerType), model.defenders[i].towerId);
            int towerNum = (int)type;
            int defenderNum = towerMemberCount[towerNum];
            GuildWarMemberListContents[] content = this.guildWarMemberGroupList[towerNum].GetComponentsInChildren<GuildWarMemberListContents>();
            foreach (var it in content)
            {
                // Slot children are matched by the text after the first underscore in their name,
                // for example the third defender of tower ordinal 1 (count 2) goes to the child
                // whose name part reads "2"; every child name needs an underscore or the index
                // throws.
                string slotNumber = it.name.Split('_')[1];
                bool isFindDefender = slotNumber == defenderNum.ToString() ? true : false;

                if (isFindDefender)
                {
                    // The first defender placed on a tower also sets that tower's icon with the
                    // defender's tower id and floor, and counts it as a tower with data.
                    if (defenderNum == 0)
                    {
                        this.towerIconList[towerNum]
                            .OnEnemyTowerSetData(model.defenders[i].towerId, model.defenders[i].towerFloor);
                        alreadyGotEnemyTowerData++;
                    }

                    // Defender details are shown only while the war is processed; otherwise the
                    // slot is filled with null.
                    if (SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarInfo.warStatus == (int)GuildWarInfoModel.WarStatusType.PROCESSED)
                    {
                        it.OnSetData(model.defenders[i]);
                    }
                    else
                    {
                        it.OnSetData(null);
                    }
                   
                    // The count advances only when a slot was found, so a defender with no
                    // matching slot is not shown and does not use up a slot number.
                    towerMemberCount[towerNum] = defenderNum + 1;
                    break;
                }
            }
        }
        // If fewer than the icon count minus one towers received data, every icon is reset to
        // floor -1, which also clears the ones set in the loop above.
        if (alreadyGotEnemyTowerData < this.towerIconList.Count - 1)
        {
            InitGuildWarTower();
        }

        this.guildWarGroup.OnSetGuildScore(model.ourTowerScore, model.ourScore, model.theirTowerScore, model.theirScore);
    }

    private bool OnGuildWarError(GeneralErrorModel errorModel)
    {
        return true;
    }

    public void OnSelectGuildWarMember(GuildWarDefenderModel _model)
    {
        // Entering a battle needs a defender and a processed war; otherwise an error popup
        // explains that no member can be attacked.
        if (_model == null || SingletonMonoBehaviour<GuildWarManager>.Instance.guildWarInfo.warStatus != (int)GuildWarInfoModel.WarStatusType.PROCESSED)
        {
            this.OnErrorPopup(PopupType.NotExistGuildWarMember, Popup.PopupSetType.OneButton);
            return;
        }

        // Values handed to the entrance scene through DontDestroyOnLoadManager: the chosen
        // defender, whether it belongs to the enemy, and which field Init should restore on
        // return.
        SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender = _model;
        SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isOpponent = this.isEnemyWarField;
        SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShowOurField = !this.isEnemyWarField;
        this.LoadScence(StaticdataConstants.SCENE_GUILDWARENTRANCE);
    }

    public void OnErrorPopup(PopupType _errorType, Popup.PopupSetType _buttonType)
    {
        popupType = _errorType;
        // The message key is "UI.GuildTower.Error." plus the enum name, for example
        // "UI.GuildTower.Error.NotExistGuildWarMember".
        Popup.ShowPopup(_buttonType, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildTower.Error." + _errorType.ToString()), 20);
    }

    public void UI_OnError(string _errorType)
    {
        // The server's permission error is mapped to NotEnoughAuthority; any other string must
        // equal a PopupType name or Enum.Parse throws.
        if (_errorType == "GuildPermissionDenied")
        {
            _errorType = "NotEnoughAuthority";
        }
        popupType = (PopupType)Enum.Parse(typeof(PopupType), _errorType);
        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildTower.Error." + _errorType), 20);
    }

    public void UI_OnShowPopup(string _type)
    {
        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, _type, 20);
    }

    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        Popup.ShowPopup(_type, "Root Panel", 500, 300, _str, 20);
    }

    /// <summary>
    /// Unlike the other overloads, this one passes a title and the caller's depth and uses a width
    /// of 550.
    /// </summary>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
    {
        Popup.ShowPopup(_type, "Root Panel", 550, 300, _str, _depth, _title);
    }

    void SendPopupOk()
    {
        switch (popupType)
        {
            case PopupType.Error:
                popupType = PopupType.None;
                break;
            case PopupType.RequestOpenSlot:
                LoadScence(StaticdataConstants.SCENE_INVENTORY);
                break;
            case PopupType.RequestOpenSocketSlot:
                LoadScence(StaticdataConstants.SCENE_SOCKET);
                break;
            case PopupType.RequestOpenMeteorSlot:
                LoadScence(StaticdataConstants.SCENE_METEOR);
                break;
            case PopupType.NotEnoughRequestCash:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
                break;
            case PopupType.SendPush:
                // The push is sent only when SendPush stored an id and a non-zero type; both are
                // cleared afterwards so a repeated OK does not send twice.
                if (!string.IsNullOrEmpty(sendPushId) && sendPushType != 0)
                {
                    SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestGuildTowerPush(sendPushId, sendPushType);
                }

                sendPushType = 0;
                sendPushId = null;
                popupType = PopupType.None;
                break;
            default:

                popupType = PopupType.None;
                break;
        }
        // Every branch ends with popupType reset to None, whatever case ran.
        popupType = PopupType.None;
    }
    void SendPopupTitleOk(string index)
    {
        // Both branches reset popupType to None.
        switch (popupType)
        {
            case PopupType.Error:
                popupType = PopupType.None;
                break;
            default:

                popupType = PopupType.None;
                break;
        }
    }

    void SendPopupNo()
    {
        switch (popupType)
        {
            case PopupType.RequestOpenSlot:
                // If the account is below the pet open level, the dialog is replaced by a lock
                // message and popupType becomes Error, returning early so Error stays set for the
                // next OK.
                if (SingletonMonoBehaviour<PlayerManager>.Instance.accountMaxLevel < StaticData.Constants.OPEN_PET_LEVEL)
                {
                    popupType = PopupType.Error;
                    builder.Length = 0;
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(StaticData.Constants.OPEN_PET_LEVEL);
                    builder.Append("[-]");

                    string msg = String.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", builder.ToString());

                    this.UI_OnShowPopup(Popup.PopupSetType.OneButton, msg);
                    return;
                }

                LoadScence(StaticdataConstants.SCENE_PET);
                break;
        }
        popupType = PopupType.None;
    }

    private void LoadScence(string _scene)
    {
        // The page is kept only when going to the war entrance scene, so Init returns to the same
        // page afterwards; any other scene stores 0.
        SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.showGuildWarPage =
            _scene == StaticdataConstants.SCENE_GUILDWARENTRANCE ? this.selectedPage : 0;
        SceneLoader.Load(_scene);
    }

    private void OnEnable()
    {
        // Registers with the back key stack whenever enabled and unregisters when disabled,
        // keeping this screen on the stack only while it is active.
        PushStack();
    }

    private void OnDisable()
    {
        RemoveStack();
    }


    #region Back Key Manager

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Skips removal when BackKeyManager is not initialized, so no manager is accessed during
        // teardown.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    public void BackKeyResponse()
    {
        // Uses the scene object named Button_GoLobby, so the back key takes the same path as the
        // lobby button, including clearing the saved page and field.
        var goButton = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(goButton);
    }

    #endregion
}
