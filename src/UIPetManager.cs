/*
 * Drives the pet screen. Tab toggles pick one IPetPage from pageList and make it currentPage.
 * Player actions go to InventoryManager through the UI_Request methods. Replies come back through
 * the matching UI_Result and On methods, which update the shared equip-slot fields and forward the
 * data to currentPage. Methods that use currentPage, or cast pageList[(int)selectedType] to a page
 * type, assume a tab has already been selected. Before a two-button popup opens, popupType and
 * useTicket are set; SendPopupOk and SendPopupNo later act on them and reset popupType. Enhance
 * and combine results run through coroutines that share the isEnhancePopupOn, isEnhanceDirectingOn
 * and bShowCombineResult flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using KritikaMobile.Network.Model;
using Locale;
using Lobby.GambleBox;
using Lobby.Inventory;
using UnityEngine;
using StaticData;

/// <summary>
/// Singleton screen controller; as an IBackKeyResponse it pushes itself onto the back-key stack in
/// OnEnable and removes itself in OnDisable.
/// </summary>
public class UIPetManager : SingletonMonoBehaviour<UIPetManager>, IBackKeyResponse
{
    public GameObject petInfo;
    /// <summary>
    /// Shared pet list panel used by several tabs; OnSetPage hides it first, then shows it again
    /// for every tab except Summons.
    /// </summary>
    public PetListController petList;
    public GameObject modelDragPanel = null;
    public PopupEnhanceResult popupPetEnhanceResult = null;
    public PopupItemInfoManager popupItemInfoManager;
    public PopupGambleBoxSelect PopupGambleBoxSelect = null;
    public ExSuperiorPetManufacture pupupExSuperiorPetManufacture;
    public PetMeshController petMeshController = null;
    /// <summary>
    /// Container for the 3D preview; DestoryPetModel only asks petMeshController to destroy a model
    /// while this reference is non-null.
    /// </summary>
    public GameObject petModelObject = null;
    public GameObject summonsPetModel = null;
    public GameObject helpPopup;

    public GameObject guildWarPetEquip;
    public GameObject guildWarPetUnequip;

    public bool isSetResult;

    /// <summary>
    /// Null until OnSetPage runs, then always pageList[(int)selectedType]; most result callbacks
    /// dereference it.
    /// </summary>
    private IPetPage currentPage = null;

    /// <summary>
    /// Outcome stored by the ShowEnhanceResult coroutine so OnShowEnhanceResult can read it one
    /// frame later.
    /// </summary>
    private bool isSuccess = false;
    /// <summary>
    /// Guard for the result popup: while true, OnShowEnhanceResult and OnShowCombineResult return
    /// at once. Enhance, revive and combine requests or results set it back to false so the next
    /// result can be shown.
    /// </summary>
    public bool isEnhancePopupOn = false;
    /// <summary>
    /// True while a combine result is pending; ShowCombineResult and OnShowCombineResult write the
    /// result into the popup only while it is set, then clear it so the result is written once.
    /// </summary>
    public bool isEnhanceDirectingOn = false;
    /// <summary>
    /// Cached by ShowCombineDirecting together with combineResultNewPet, so Hold1stEffect and
    /// OnShowCombineResult can show the result later without the original arguments.
    /// </summary>
    private bool combineResultSuccess = false;
    private bool isInvenFull = false;
    private SlotData combineResultNewPet = null;
    private GambleBoxController gambleBoxController = null;

    /// <summary>
    /// Set once a combine result has been shown, so the delayed Hold1stEffect does not show it a
    /// second time.
    /// </summary>
    private bool bShowCombineResult = false;
    /// <summary>
    /// Selects the result layout: false for a single combine (OnSetPetCombineResult), true for
    /// combine-all (OnSetPetCombineAllResult); set by the two combine request methods.
    /// </summary>
    private bool bCombineAll = false;
    /// <summary>
    /// This and the following combine-all fields hold the totals from UI_ResultPetCombineAll (plus
    /// the target grade from the request) until the popup displays them.
    /// </summary>
    private int combineAllAcquiredPetCount = 0;
    private int combineAllSpentGold = 0;
    private int combineAllAcquiredGold = 0;
    private string combineAllAcquiredTicket;
    private int combineAllAcquiredTicketCount = 0;
    private ItemData.ItemGrade combineAllTargetGrade;
    private int combineAllTotalTargetPetCount = 0;

    /// <summary>
    /// Package panel created by ShowPetKaratPackage on first use and reused on later calls.
    /// </summary>
    private GameObject petPackage;

    /// <summary>
    /// One row per gamble box of type MAKING_EXSUPERIOR_PET, built by
    /// GetExSuperiorPetCombineInfoList.
    /// </summary>
    public struct ExSuperiorPetCombineInfo
    {
        public string petId;
        public string requiredPetId;
        public string requiredEssence;
        public int requirdEssenceCount;
        public int requiredGold;
    }

    [HideInInspector]
    public SlotData equipmentPet = null;
    [HideInInspector]
    public SlotData guildWarPet = null;
    [HideInInspector]
    public SlotData arenaPet = null;
    [HideInInspector]
    public SlotData worldRaidPet = null;
    [HideInInspector]
    public SlotData guildWarAttackPet = null;
    [HideInInspector]
    public SlotData towerTrialPet = null;
    [HideInInspector]
    public SlotData selectedPet = null;
    [HideInInspector]
    public ClassData.Status originalStatus = new ClassData.Status();
    [HideInInspector]
    public ClassData.Status currentStatus = new ClassData.Status();
    [HideInInspector]
    public ClassData.Status nextStatus = new ClassData.Status();
    [HideInInspector]
    public bool useTicket = false;
    [HideInInspector]
    public float petEnhanceEventRate = 0f;

    /// <summary>
    /// Catalogue of every pet item in static data, built in Start.
    /// </summary>
    public List<SlotData> totalPetList;

    public int SummonCount
    {
        get
        {
            return summonCount;
        }

        set
        {
            summonCount = value;
        }
    }

    /// <summary>
    /// Number of summons per request, set by UI_RequestOpen and sent by SendPopupOk.
    /// </summary>
    private int summonCount = 1;
    /// <summary>
    /// Multiplier on the middle box cash price in SendPopupOk, floored after multiplying: a price
    /// of 301 with ratio 0.5 gives FloorToInt(150.5) = 150.
    /// </summary>
    private float petDiscountRatio = 1f;
    private float _petSummonStoneDiscountRatio = 1f;

    public float PetDiscountRatio
    {
        get
        {
            return petDiscountRatio;
        }
        set
        {
            petDiscountRatio = value;
        }
    }

    public float PetSummonStoneDiscountRatio
    {
        get
        {
            return _petSummonStoneDiscountRatio;
        }
        set
        {
            _petSummonStoneDiscountRatio = value;
        }
    }

    /// <summary>
    /// Rebuilt on every UpdateSaleEvent; holds each sale controller of type
    /// PET_TICKET_FRAGMENT_DISCOUNT_RATE.
    /// </summary>
    private List<IUIGameEvent> petSummonSaleEventList = new List<IUIGameEvent>();

    [HideInInspector]
    public PopupType popupType = PopupType.None;
    public TabMenuType selectedType;
    /// <summary>
    /// Prefix for tab title keys; Init appends the TabMenuType name, for example "UI.Pet.Combine".
    /// </summary>
    private string PetTag = "UI.Pet.";
    /// <summary>
    /// tabs, pageGameObjectList and pageList are all indexed by the integer value of TabMenuType,
    /// so their order must follow that enum.
    /// </summary>
    public List<UIToggle> tabs = new List<UIToggle>();
    public List<GameObject> pageGameObjectList = new List<GameObject>();
    public List<IPetPage> pageList = new List<IPetPage>();

    [HideInInspector]
    public bool isFristEquipmentItem = true;

    public List<SlotData> trainingEquipmentList = new List<SlotData>();

    public List<CaratSaleEventController> SaleEventList = new List<CaratSaleEventController>();
    /// <summary>
    /// Keyed by the event type's string; UpdateSaleEvent keeps only the first controller of each
    /// type.
    /// </summary>
    Dictionary<string, IUIGameEvent> SaleEventDictionary = new Dictionary<string, IUIGameEvent>();

    /// <summary>
    /// Box details from the last UI_ResultShowWindow, handed to the gamble box popup in OnClickBox.
    /// </summary>
    private List<Lobby.GambleBox.UIStruct.GambleBox> BoxInfos = new List<Lobby.GambleBox.UIStruct.GambleBox>();

    public enum PopupType
    {
        None,
        Error,
        Summon_Gold,
        Summon_Cash,
        Summon_Rare,
        Summon_Legendary,
        Summon_Superior,
        Summon_Superior_Attack,
        Summon_Superior_Ability,
        Summon_Superior_Defense,
        Revive,
        EnhanceByCash,
        EnhanceUltra,
        NotEnoughRequestGold,
        NotEnoughRequestCash,
        NotEnoughInvenSlot,
        NotEnoughLapis,
        NotEnoughDarkEssence,
        NotEnoughLightEssence,
        NotEnoughNatureEssence,
        OpenSlot,
        RequestOpenSlot
    }

    /// <summary>
    /// The integer values index tabs and pageList. The names are stored as each
    /// TabButtonController.Type and parsed back in OnSetPage and Init, so renaming a member breaks
    /// those parses.
    /// </summary>
    public enum TabMenuType
    {
        Summons,
        Management,
        Combine,
        ExSuperior,
        PetBook
    }

    /// <summary>
    /// Slots waiting for a "new" mark; UI_SetNewMark pushes the whole list to petList.
    /// </summary>
    private List<SlotData> newItemList = new List<SlotData>();
    /// <summary>
    /// Builds pageList, hooks the tab toggles, sets tab types and titles, loads the current equip
    /// slots and marks the tab that should start active.
    /// </summary>
    public override void Init()
    {
        // pageList follows pageGameObjectList entry for entry, so each page's index equals its
        // TabMenuType value.
        foreach (var p in pageGameObjectList)
        {
            pageList.Add(p.GetComponent<IPetPage>());
        }

        this.gambleBoxController = new GambleBoxController(GambleBox.GambleBoxType.SUMMON_PET);
        // The gamble box controller only gets its window-open call here when a gamble box popup is
        // wired in; UI_RequestPetSummons repeats the call before each summon request.
        if (this.PopupGambleBoxSelect != null)
        {
            this.gambleBoxController.OnPopupWindowOpen();
        }

        foreach (var t in this.tabs)
        {
            if (t != null)
            {
                // Every tab's onChange reaches OnSelectTab, which reacts only to the toggle that
                // turned on.
                EventDelegate.Add(t.onChange, OnSelectTab);
            }
        }

        // The Type strings set here are what OnSelectTab reads back and OnSetPage parses into
        // selectedType.
        tabs[(int)TabMenuType.Summons].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Summons.ToString();
        tabs[(int)TabMenuType.Management].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Management.ToString();
        tabs[(int)TabMenuType.Combine].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Combine.ToString();
        tabs[(int)TabMenuType.ExSuperior].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.ExSuperior.ToString();
        tabs[(int)TabMenuType.PetBook].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.PetBook.ToString();

        tabs[(int)TabMenuType.Summons].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(PetTag + TabMenuType.Summons.ToString());
        tabs[(int)TabMenuType.Management].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(PetTag + TabMenuType.Management.ToString());
        tabs[(int)TabMenuType.Combine].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(PetTag + TabMenuType.Combine.ToString());
        tabs[(int)TabMenuType.ExSuperior].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(PetTag + TabMenuType.ExSuperior.ToString());
        tabs[(int)TabMenuType.PetBook].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(PetTag + TabMenuType.PetBook.ToString());

        UpdatePower();

        newItemList.Clear();

        // Seeds equipmentPet from the first pet found in the equipment list.
        UI_ResultEquipmentList(SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList());

        initSpecialTypePet();

        // Returns to the tab saved for this scene. When the previous scene key differs from the
        // loaded level name, or has no value, Management is used. Otherwise the stored value must
        // be a TabMenuType name, or Enum.Parse throws.
        selectedType =
            (SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Key != Application.loadedLevelName
            || SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value == null)
            ? TabMenuType.Management
            : (TabMenuType)System.Enum.Parse(typeof(TabMenuType), SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value);

        // A player with no pets is sent to Summons whatever tab was chosen. selectedType itself is
        // not changed here; OnSetPage overwrites it when the active tab fires.
        if (selectedType == TabMenuType.Summons || SingletonMonoBehaviour<InventoryManager>.Instance.GetPetCount() < 1)
        {
            this.tabs[(int)TabMenuType.Summons].startsActive = true;
        }
        else
        {
            this.tabs[(int)TabMenuType.Management].startsActive = true;
        }
    }

    /// <summary>
    /// Refreshes the account, builds totalPetList from every static item whose equip part is PET,
    /// then decides which package panel to show.
    /// </summary>
    void Start()
    {
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();

        totalPetList = new List<SlotData>();

        // 모든 펫 리스트 가져오기
        var itemInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo.Keys;
        var enumerator = itemInfo.GetEnumerator();
        var itemModel = new InventoryModel();
        while (enumerator.MoveNext())
        {
            var itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[enumerator.Current];
            if (itemData == null
                || itemData.EquipInfo.Part != ItemData.Equip.PartType.PET)
            {
                continue;
            }

            // The int overload of Random.Range excludes its maximum, so ids fall in 0 to 999999;
            // they are random, not checked for uniqueness.
            itemModel.id = UnityEngine.Random.Range(0, 1000000);
            itemModel.level = 1;
            itemModel.identifyInfo = new List<ItemIdentifyModel>();
            itemModel.itemId = enumerator.Current;
            itemModel.tabIndex = 6; //tabIndex are same with InventoryTabType.PET_TAB
            itemModel.count = 1; // currently always 1

            totalPetList.Add(new SlotData(itemModel));
        }

        // Both timestamps are written by the Show package methods below, so each call to one of
        // those methods changes what the next Start decides.
        var oldAdventurePetPackageDateTime = (System.DateTime)SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<System.DateTime>("KaratPackage_Pet_PopTime");
        var currentAdventurePetPackageDateTime = (System.DateTime)SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<System.DateTime>("SummonsPackage_Pet_PopTime");


        // If the summons timestamp passes IsEqualsUtcNow, the karat package opens only when its
        // own timestamp does not. Otherwise the superior selection opens when available, or the
        // karat package when not. Every branch is skipped during the pet and pet-combine
        // tutorials.
        if (currentAdventurePetPackageDateTime.IsEqualsUtcNow())
        {
            if (!oldAdventurePetPackageDateTime.IsEqualsUtcNow())
            {
                if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetTutorial) &&
                    !SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetCombineTutorial))
                {
                    ShowPetKaratPackage();
                }
            }
        }
        else
        {
            if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetTutorial) &&
                !SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetCombineTutorial))
            {
                if (PopupExSuperiorPetSelection.IsSuperiorPetSelectionAvailable()) {
                    ShowSummonsPetPackage();
                } else {
                    ShowPetKaratPackage();
                }
            }
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// For each box of type MAKING_EXSUPERIOR_PET, the produced pet is the first drop item of the
    /// box's first drop rule. Such a box needs at least one drop rule id, and that rule at least
    /// one drop item.
    /// </summary>
    public List<ExSuperiorPetCombineInfo> GetExSuperiorPetCombineInfoList()
    {
        List<ExSuperiorPetCombineInfo> result = new List<ExSuperiorPetCombineInfo>();
        foreach (GambleBox box in SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList)
        {
            if (box.GambleType == GambleBox.GambleBoxType.MAKING_EXSUPERIOR_PET)
            {
                ItemDropRule rule = SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[box.ItemDropRuleIdList[0]];
                ExSuperiorPetCombineInfo info;
                info = new ExSuperiorPetCombineInfo();
                info.petId = rule.RandomDropInfo.DropItemList[0].Id;
                info.requiredPetId = box.RequiredPet;
                info.requiredEssence = box.RequiredItemId;
                info.requirdEssenceCount = box.RequiredItemCount;
                info.requiredGold = box.RequiredGold;
                result.Add(info);
            }
        }
        return result;
    }

    /// <summary>
    /// Setting the toggle's value raises its onChange, which reaches OnSelectTab and then
    /// OnSetPage.
    /// </summary>
    public void ChangeTab(TabMenuType type)
    {
        tabs[(int)type].value = true;
    }

    public void UI_AddNewItem(SlotData newItemSlot)
    {
        newItemList.Add(newItemSlot);
    }

    public void UI_SetNewMark()
    {
        petList.SetNewMark(newItemList);
    }

    public void UI_RemoveNewMark(SlotData slotData)
    {
        // Matches on UniqueId, so every queued entry for that pet is dropped, not only the passed
        // instance.
        newItemList.RemoveAll(obj => obj.UniqueId == slotData.UniqueId);
    }

    public void UI_ClearNewMark()
    {
        petList.ClearNewMark();
    }    

    public void UI_RequestPetGoldTraining(long petUniqueId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.PetTraining(petUniqueId, 0, PetInventoryController.PetTrainingType.GOLD);
    }

    public void UI_RequestPetEquipmentTraining(long petUniqueId, long equipmentUniqueId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.PetTraining(petUniqueId, equipmentUniqueId, PetInventoryController.PetTrainingType.ITEM);
    }

    /// <summary>
    /// Picks material of the requested grade from trainingEquipmentList, which
    /// UI_ResultTrainingByItem sorts by exp from highest to lowest, until the exp needed for max
    /// level is covered. Example: 1000 needed and items worth 600 and 500 leave 400, then -100, so
    /// both are sent. With 0 needed, the first matching item is still added before the check ends
    /// the loop.
    /// </summary>
    public void UI_RequestPetSameEquipmentTraining(long petUniqueId, ItemData.ItemGrade materialGrade)
    {
        var targetList = new List<SlotData>();

        // Max Level 까지 필요 교육 경험치 계산
        int totalRequiredExp = getMaxTrainingExp(petUniqueId);

        // 필요한 경험치만큼 들어가도록 재료 리스트 생성
        foreach (var info in this.trainingEquipmentList)
        {
            if (info.itemData.Grade == materialGrade)
            {
                targetList.Add(info);
                // GetExpEquipment returns a float; the cast truncates toward zero, so 911.25
                // counts as 911.
                totalRequiredExp -= (int)GetExpEquipment(info);

                if (totalRequiredExp <= 0)
                {
                    break;
                }
            }
        }
        SingletonMonoBehaviour<InventoryManager>.Instance.PetTraining(petUniqueId, targetList);
    }

    /// <summary>
    /// Max Level 까지 필요 교육 경험치 계산 함수
    /// </summary>
    private int getMaxTrainingExp(long petUniqueId)
    {
        // 첫번째 선택된 펫 가져오기
        var targetPet = SingletonMonoBehaviour<InventoryManager>.Instance.GetPet(petUniqueId);
        int totalRequiredExp = 0;

        // target pet 의 레벨이 계정의 최대 레벨보다 작으면 목표레벨로 설정해서 필요 경험치 계산. (펫의 레벨은 계정 최대 레벨을 넘어갈 수 없음)
        if (targetPet.level < SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel){
            // 현재 펫의 레벨에 필요한 경험치 셋팅
            totalRequiredExp -= (int)targetPet.exp;
            // 펫은 0레벨이 없으므로 반복문 1 부터 실행
            for (int i = targetPet.level; i < SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel; i++)
            {
                totalRequiredExp += SingletonMonoBehaviour<StaticDataManager>.Instance.petStatusData[targetPet.itemData.Grade.ToString()].petLevelDataList[i - 1].petExpData.nextLevelExp;
            }
        }
        return totalRequiredExp;
    }

    /// <summary>
    /// The cast assumes the Management tab is selected; on any other tab "as" yields null and the
    /// call fails.
    /// </summary>
    public void UI_ResultPetTraining(SlotData slotData)
    {
        (pageList[(int)selectedType] as PetManagementController).popupPetmanagement.OnResultTraining(slotData);
        // Power is recalculated and PlayerInfoController is flagged, as after equip, unequip and
        // hiding the result popup.
        UpdatePower();
        SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
    }

    /// <summary>
    /// 펫 대량 교육(동급 장비)를 위해 인벤토리에서 동급 장비의 인벤토리 아이템 리스트을 가져와달라는 요청
    /// </summary>
    public void UI_RequestPetTrainingSameEquipmentList(ItemData.ItemGrade equipmentGrade)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.GetPetTraningListByGrade(equipmentGrade);
    }

    /// <summary>
    /// 인벤토리로 부터 펫 대량 교육(동급장비)의 재료 리스트를 받아 필요 경험치 계산 결과를 출력해달라고 펫 관리창에 요청
    /// </summary>
    public void UI_ResultPetrainingSameEquipmentList(List<SlotData> equipmentList)
    {
        (pageList[(int)selectedType] as PetManagementController).popupPetmanagement.OnSetPetLevelAndExp(equipmentList);
    }

    /// <summary>
    /// Opens and resets the result popup, then clears isEnhancePopupOn so OnShowEnhanceResult is
    /// allowed to fill it. The coroutine is started by name so it can be stopped by name.
    /// </summary>
    public void UI_ResultPetEnhance(bool isSuccess, SlotData slotData)
    {
        popupPetEnhanceResult.Show();
        popupPetEnhanceResult.Init();
        isEnhancePopupOn = false;

        popupPetEnhanceResult.SelectedItemData = selectedPet;

        StartCoroutine("ShowEnhanceResult", isSuccess);

        currentPage.PetEnhanceResult(slotData, isSuccess);

        UI_RequestCombineList();

        // Chat broadcast only for a success whose enhance level and grade both reach the chat
        // filter thresholds.
        if (isSuccess && slotData.enhanceLevel >= global::Chatting.MessageFilterLevel.PetEnhanceLevel
            && slotData.itemData.Grade >= (StaticData.ItemData.ItemGrade)global::Chatting.MessageFilterLevel.EnhancePetGrade)
        {
            global::ItemMessage message = new global::ItemMessage(slotData.itemData, global::Chatting.EventFrom.Enhance, slotData.enhanceLevel, 0);
            SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(message.GetSendMessage());
        }

        // On success, the system message is queued and shown for 4 seconds, and the 3D model shows
        // the new enhance level.
        if (isSuccess)
        {
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(slotData, false);
            StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage(4f));
            petMeshController.UpdateEnhanceLevel(slotData.enhanceLevel);
        }
    }

    public void UI_RequestPetMaterialItemList(long _id, int _level)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceMaterialItemList(ItemData.InventoryTabType.PET_TAB, _id, _level);
    }

    public void UI_ResultPetMaterialItemList(List<SlotData> materialItemList)
    {
        currentPage.SetMaterialList(materialItemList);
    }

    public void UI_RequestPetEnhanceData(long _id)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemData(ItemData.InventoryTabType.PET_TAB, _id);
    }

    public void UI_ResultPetEnhanceData(ClassData.Status _originalStatus, ClassData.Status _currentStatus, ClassData.Status _nextStatus)
    {
        // Cached because OnShowEnhanceResult later passes currentStatus and nextStatus to the
        // popup.
        originalStatus = _originalStatus;
        currentStatus = _currentStatus;
        nextStatus = _nextStatus;
        currentPage.ResultPetEnhanceData(originalStatus, currentStatus, nextStatus);
    }

    /// <summary>
    /// Shows the info panel, tells it whether this is an enhance through the "SelectedEnable"
    /// message, then requests the list that UI_ResultEnhancablePetList forwards to currentPage.
    /// </summary>
    public void UI_PetEnhance(bool isEnhance)
    {
        petInfo.SetActive(true);
        petInfo.QuietSendMessage("SelectedEnable", MessageData.Data("isEnhance", isEnhance));
        UI_RequestEnhancablePetList();
    }

    public void UI_ClosePetEnhace()
    {
        petInfo.SetActive(false);
    }

    public void UI_RequestPetList()
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.GetPetList();
    }

    public void UI_RequestCombineList()
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.GetCombinePetList();
    }

    /// <summary>
    /// Plain and enhancable pet lists are both forwarded to currentPage.SetPetList.
    /// </summary>
    public void UI_ResultPetList(List<SlotData> itemList)
    {
        currentPage.SetPetList(itemList);
    }

    public void UI_RequestEnhancablePetList()
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhancablePetList();
    }

    public void UI_ResultEnhancablePetList(List<SlotData> petList)
    {
        currentPage.SetPetList(petList);
    }

    public void UI_ResultOpenSlot()
    {
        petList.UpdateLock();
    }

    public void UI_RequestTrainingItemList()
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemList();
    }

    /// <summary>
    /// Sorting by exp, highest first, lets UI_RequestPetSameEquipmentTraining reach the required
    /// exp with as few items as possible.
    /// </summary>
    public void UI_ResultTrainingByItem(List<SlotData> itemList_)
    {
        trainingEquipmentList = itemList_.OrderByDescending(slotData => GetExpEquipment(slotData)).ToList();
        petList.SetTrainingItemList(trainingEquipmentList);
    }

    /// <summary>
    /// Exp value of an equipment item used as training material: the price-table row for ItemLevel
    /// - 1 (clamped to the last row), the price for the item's price category (0 if none matches),
    /// times 5, times 1.35 to the power of the enhance level. Example: price 100 at enhance 2 gives
    /// 100 * 5 * 1.8225 = 911.25. ItemLevel is expected to be at least 1, since level 1 reads row
    /// 0.
    /// </summary>
    public float GetExpEquipment(SlotData slotData)
    {
        int cost = 0;

        int tempitemLevel = slotData.itemData.ItemLevel - 1;
        if (tempitemLevel >= SingletonMonoBehaviour<StaticDataManager>.Instance.ItemPriceTable.ItemLevelPriceList.Count)
        {
            tempitemLevel = SingletonMonoBehaviour<StaticDataManager>.Instance.ItemPriceTable.ItemLevelPriceList.Count - 1;
        }

        ItemPriceTableData.ItemPriceTable.PriceTable temp = SingletonMonoBehaviour<StaticDataManager>.Instance.ItemPriceTable.ItemLevelPriceList[tempitemLevel].CategoryPriceList.Find(obj => obj.PriceCategory == slotData.itemData.PriceCategory);

        if (temp != null)
        {
            cost = temp.Price;
        }

        float expEquipment = cost * 5f * Mathf.Pow(1.35f, slotData.enhanceLevel);
        return expEquipment;
    }

    /// <summary>
    /// Notifies the gamble box controller before each summon request; the pets come back through
    /// UI_ResultPetSummons.
    /// </summary>
    public void UI_RequestPetSummons(PopupType popupType, bool useTicket, int summonCount)
    {
        this.gambleBoxController.OnPopupWindowOpen();
        SingletonMonoBehaviour<InventoryManager>.Instance.RequestSummonPet(popupType, useTicket, summonCount);
    }

    /// <summary>
    /// Assumes the Summons tab is selected, since the page is cast to PetSummonsController.
    /// </summary>
    public void UI_ResultPetSummons(List<SlotData> petList, string summonBoxId)
    {
        (pageList[(int)selectedType] as PetSummonsController).OnResultSummons(petList, summonBoxId);
    }

    public void UI_RequestPetRevive(long uniqueId)
    {
        isEnhancePopupOn = false;
        SingletonMonoBehaviour<InventoryManager>.Instance.RequestRebornPet(uniqueId);
    }

    /// <summary>
    /// Shows the revived pet as a successful result and refreshes the pet list.
    /// </summary>
    public void UI_ResultPetRevive(SlotData slot)
    {
        isEnhancePopupOn = false;
        popupPetEnhanceResult.Show();
        popupPetEnhanceResult.Init();
        SingletonMonoBehaviour<UIPetManager>.Instance.popupPetEnhanceResult.SelectedItemData = slot;
        SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet = slot;
        StartCoroutine("ShowEnhanceResult", true);

        UI_RequestPetList();

        // If the revived pet is the equipped one, equipmentPet takes the new slot, so later
        // UniqueId checks and model displays use fresh data.
        if (equipmentPet != null && slot.UniqueId == equipmentPet.UniqueId)
        {
            equipmentPet = slot;
        }

        (currentPage as PetManagementController).SetPetInfo(slot);
    }

    /// <summary>
    /// Clears both popup flags so the coming result can show, and marks a single combine for
    /// ShowCombineResult.
    /// </summary>
    public void UI_RequestPetCombine(long petId, long materialId)
    {
        isEnhancePopupOn = false;
        isEnhanceDirectingOn = false;

        bCombineAll = false;

        SingletonMonoBehaviour<InventoryManager>.Instance.RequestCombinePet(petId, materialId);
    }

    /// <summary>
    /// The target grade is stored only for the combine-all summary; the request itself sends just
    /// the pet id.
    /// </summary>
    public void UI_RequestPetCombineAll(long petId, ItemData.ItemGrade _targetGrade)
    {
        isEnhancePopupOn = false;
        isEnhanceDirectingOn = false;

        bCombineAll = true;
        combineAllTargetGrade = _targetGrade;

        SingletonMonoBehaviour<InventoryManager>.Instance.RequestCombineAllPet(petId);
    }

    /// <summary>
    /// Stores the combine-all totals and starts ShowCombineResult at once, with no effect delay.
    /// SelectedItemData is null because the summary covers many pets rather than one.
    /// </summary>
    public void UI_ResultPetCombineAll(int acquiredPet, 
                                       int spentGold, 
                                       int acquiredGold, 
                                       string ticketId, 
                                       int acquiredTicketCount, 
                                       int removedPetCount)
    {
        currentPage.PetCombineResult(true);

        popupPetEnhanceResult.Show();
        popupPetEnhanceResult.Init();
        SingletonMonoBehaviour<UIPetManager>.Instance.popupPetEnhanceResult.SelectedItemData = null;

        combineAllAcquiredPetCount = acquiredPet;
        combineAllSpentGold = spentGold;
        combineAllAcquiredGold = acquiredGold;
        combineAllAcquiredTicket = ticketId;
        combineAllAcquiredTicketCount = acquiredTicketCount;
        combineAllTotalTargetPetCount = removedPetCount;

        isEnhanceDirectingOn = true;

        StartCoroutine(ShowCombineResult(true, null));
    }

    public void UI_ResultPetCombineSuccess(SlotData oldPet, SlotData newPet)
    {
        // Sequence for a single successful combine: page update, system message, optional chat
        // broadcast when the new grade reaches the gain filter, then the popup with the old pet,
        // which ShowCombineResult fills with the new one.
        currentPage.PetCombineResult(true);

        SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(newPet);

        if (newPet.itemData.Grade >= (StaticData.ItemData.ItemGrade)global::Chatting.MessageFilterLevel.GainItemGrade)
        {
            global::ItemMessage message = new global::ItemMessage(newPet.itemData, global::Chatting.EventFrom.PetCombine, 0, 0);
            SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(message.GetSendMessage());
        }
        popupPetEnhanceResult.Show();
        popupPetEnhanceResult.Init();
        SingletonMonoBehaviour<UIPetManager>.Instance.popupPetEnhanceResult.SelectedItemData = oldPet;
        isEnhanceDirectingOn = true;

        StartCoroutine(ShowCombineResult(true, newPet));
    }

    /// <summary>
    /// Broadcasts the new pet to chat when its grade reaches the gain filter, then shows it on the
    /// current page, which must be the ExSuperiorPetController.
    /// </summary>
    public void OnExSuperiorManufacture(SlotData exSuperiorPet) {
        if (exSuperiorPet.itemData.Grade >= (ItemData.ItemGrade)Chatting.MessageFilterLevel.GainItemGrade)
        {
            ItemMessage message = new ItemMessage(exSuperiorPet.itemData, Chatting.EventFrom.PetSummons_ExSuperior, 0, 0);
            SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(message.GetSendMessage());
        }
        ExSuperiorPetController exSuperiorPetController = currentPage as ExSuperiorPetController;
        exSuperiorPetController.ShowExSuperiorPetResult(exSuperiorPet);
        currentPage.UpdateEssenceAndLapis();
    }

    /// <summary>
    /// For a failed combine, a SlotData is built from the returned id with StackCount set to count,
    /// and passed as the result item.
    /// </summary>
    public void UI_ResultPetCombineFail(SlotData basePet, string id, int count)
    {
        currentPage.PetCombineResult(false);

        popupPetEnhanceResult.Show();
        popupPetEnhanceResult.Init();
        SingletonMonoBehaviour<UIPetManager>.Instance.popupPetEnhanceResult.SelectedItemData = basePet;

        SlotData failPet = new SlotData(id);
        failPet.StackCount = count;

        isEnhanceDirectingOn = true;
        StartCoroutine(ShowCombineResult(false, failPet));
    }

    /// <summary>
    /// Each known error code picks its own localized message; any other code falls back to the
    /// generic error text.
    /// </summary>
    public void OnCombineError(int code, string message)
    {
        switch (code)
        {
            case 10000:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.PopupNotice.Message.NetworkConnectionFail"));
                break;
            case 20075:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Pet.Combine.Error.InvalidItemCount"));
                break;
            default:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Error.Error"));
                break;
        }
    }

    public void UI_RequestPetEquip(long uniqueId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.Equip(uniqueId, ItemData.InventoryTabType.PET_TAB);
    }

    /// <summary>
    /// Records the new equipped pet, refreshes list and page, closes any open item info popup and
    /// recalculates power.
    /// </summary>
    public void UI_ResultPetEquip(SlotData slotData)
    {
        equipmentPet = slotData;
        UI_RequestPetList();
        currentPage.PetEquiped(slotData, true);
        if (popupItemInfoManager.gameObject.activeSelf)
        {
            popupItemInfoManager.gameObject.SetActive(false);
        }

        UpdatePower();
        SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
    }

    public void UI_ResultItemEquip()
    {

    }

    public void UI_RequestPetUnequip(long uniqueId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.Unequip(uniqueId, ItemData.InventoryTabType.PET_TAB);
    }

    /// <summary>
    /// Clears equipmentPet and un-marks the pet in the shared list as well as on the page, then
    /// does the same refresh steps as an equip.
    /// </summary>
    public void UI_ResultPetUnequip(SlotData slotData)
    {
        equipmentPet = null;
        UI_RequestPetList();
        petList.PetEquiped(slotData, false);
        currentPage.PetEquiped(slotData, false);
        if (popupItemInfoManager.gameObject.activeSelf)
        {
            popupItemInfoManager.gameObject.SetActive(false);
        }

        UpdatePower();
        SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
    }

    public void UI_ResultPetUnequip()
    {

    }

    /// <summary>
    /// Marks at most one pet: the normal equipped pet if any, otherwise the guild war pet.
    /// </summary>
    public void UI_PetEquiped()
    {
        if (equipmentPet != null)
        {
            petList.PetEquiped(equipmentPet, true);
        }
        else if (guildWarPet != null)
        {
            petList.PetEquippedSpecialType(guildWarPet, PetInventoryController.PetEquipType.GUILDWAR);
        }
    }

    /// <summary>
    /// Stores the pet in the slot for its equip type; any other type changes no field but still
    /// refreshes the list and page. An open item info popup is refreshed to compare the normal pet
    /// with this one.
    /// </summary>
    public void OnEquipSpecialTypePet(SlotData pet, PetInventoryController.PetEquipType type)
    {
        if (type == PetInventoryController.PetEquipType.ARENA)
        {
            arenaPet = pet;
        }
        else if (type == PetInventoryController.PetEquipType.GUILDWAR)
        {
            guildWarPet = pet;
        }
        else if (type == PetInventoryController.PetEquipType.GUILDWAR_ATTACK)
        {
            guildWarAttackPet = pet;
        }
        else if (type == PetInventoryController.PetEquipType.WORLDRAID)
        {
            worldRaidPet = pet;
        }
        else if (type == PetInventoryController.PetEquipType.TOWER_TRIAL)
        {
            towerTrialPet = pet;
        }

        UI_RequestPetList();
        petList.PetEquippedSpecialType(pet, type);
        currentPage.SpecialTypePetEquipped(type);

        if (popupItemInfoManager.gameObject.activeSelf)
        {
            popupItemInfoManager.Set(equipmentPet, pet);
        }
    }

    /// <summary>
    /// Mirror of OnEquipSpecialTypePet: clears the slot for the type and refreshes the same views.
    /// </summary>
    public void OnUnequipSpecialTypePet(SlotData pet, PetInventoryController.PetEquipType type)
    {
        if (type == PetInventoryController.PetEquipType.ARENA)
        {
            arenaPet = null;
        }
        else if (type == PetInventoryController.PetEquipType.GUILDWAR)
        {
            guildWarPet = null;
        }
        else if (type == PetInventoryController.PetEquipType.GUILDWAR_ATTACK)
        {
            guildWarAttackPet = null;
        }
        else if (type == PetInventoryController.PetEquipType.WORLDRAID)
        {
            worldRaidPet = null;
        }
        else if (type == PetInventoryController.PetEquipType.TOWER_TRIAL)
        {
            towerTrialPet = null;
        }

        UI_RequestPetList();
        petList.PetUnequippedSpecialType(pet, type);

        currentPage.SpecialTypePetUnequipped(type);

        if (popupItemInfoManager.gameObject.activeSelf)
        {
            popupItemInfoManager.Set(equipmentPet, pet);
        }
    }

    /// <summary>
    /// onChange fires for toggles turning off as well as on; only the one turning on switches
    /// pages.
    /// </summary>
    void OnSelectTab()
    {
        if (UIToggle.current.value)
        {
            var type = UIToggle.current.GetComponent<TabButtonController>().Type;
            OnSetPage(type);
        }
    }

    public void DestoryPetModel(GameObject obj)
    {
        if (petModelObject != null)
        {
            petMeshController.DestroyPetModel(obj);
        }
    }

    /// <summary>
    /// Parses the tab's Type string into selectedType, hides the shared panels and destroys the
    /// preview model, then shows the panels each tab needs. ExSuperior and PetBook leave petInfo
    /// hidden from the first step. All pages are then deactivated, and the one at selectedType
    /// becomes currentPage and is told it was activated.
    /// </summary>
    void OnSetPage(string _selectedTabType)
    {
        selectedType = (TabMenuType)System.Enum.Parse(typeof(TabMenuType), _selectedTabType);
        petInfo.SetActive(false);
        petList.gameObject.SetActive(false);
        DestoryPetModel(petModelObject);

        switch (selectedType)
        {
            case TabMenuType.Summons:
                SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();
                petInfo.SetActive(false);
                petList.gameObject.SetActive(false);
                break;
            case TabMenuType.Management:
                petInfo.SetActive(false);
                petList.gameObject.SetActive(true);
                break;
            case TabMenuType.Combine:
                petInfo.SetActive(true);
                petList.gameObject.SetActive(true);
                break;
            case TabMenuType.ExSuperior:
                petList.gameObject.SetActive(true);
                break;
            case TabMenuType.PetBook:
                petList.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        foreach (var p in pageList)
        {
            p.SetActive(false);
        }

        currentPage = pageList[(int)selectedType];
        currentPage.SetActive(true);
        currentPage.Activated();
    }

    /// <summary>
    /// Click handlers from the list act only on the Management tab, and do nothing if the page cast
    /// fails.
    /// </summary>
    public void OnClickPetTraining(SlotData itemSlot, GameObject go)
    {
        if (selectedType != TabMenuType.Management) {
            return;
        }
        var petManagementController = currentPage as PetManagementController;
        if (petManagementController != null)
        {
            petManagementController.SetTooltip(false);
            PetSelected(itemSlot);
            petManagementController.OnClickButtonEvent(go);
            popupItemInfoManager.gameObject.SetActive(false);
        }
    }

    public void OnClickPetRevive(SlotData itemSlot)
    {
        if (selectedType != TabMenuType.Management) {
            return;
        }
        var petManagementController = currentPage as PetManagementController;
        if (petManagementController != null)
        {
            petManagementController.SetTooltip(false);
            PetSelected(itemSlot);
            petManagementController.ReviveMode();
            popupItemInfoManager.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// PetSelected skips the model while the material selector is open, so the model is shown
    /// explicitly at the end.
    /// </summary>
    public void OnClickPetEnhance(SlotData itemSlot)
    {
        if (selectedType != TabMenuType.Management) {
            return;
        }

        PetManagementController petManagementController = currentPage as PetManagementController;
        if (petManagementController != null)
        {
            popupItemInfoManager.gameObject.SetActive(false);
            petManagementController.ChangeEnhanceMode();
            PetSelected(itemSlot);
            petManagementController.SetPetInfo(itemSlot);
            petMeshController.ShowPetModel(itemSlot, petModelObject, modelDragPanel);
        }
    }

    public enum ButtonType
    {
        Button_GoLobby,
        Button_Help,
        Button_package
    }

    /// <summary>
    /// Adds a UISoundController if missing, plays the click, then dispatches on the GameObject's
    /// name, which must equal a ButtonType member or Enum.Parse throws.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        if (!_go.GetComponent<UISoundController>())
        {
            _go.AddComponent<UISoundController>();
        }
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_GoLobby:
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_Help:
                helpPopup.SetActive(true);
                break;
            case ButtonType.Button_package:
                ShowSummonsPetPackage();
                break;
        }
    }

    /// <summary>
    /// Loads the package panel under "Root Panel" once and caches it. Each call shows it and stores
    /// the current UTC time under the key Start compares.
    /// </summary>
    public void ShowPetKaratPackage()
    {
        if (petPackage == null)
        {
            var RootPanel = GameObject.Find("Root Panel");

            if (RootPanel != null)
            {
                petPackage = Instantiate(Resources.Load("UI/Panel_Package_Pet")) as GameObject;
                petPackage.name = "Panel_Package_Pet";

                if (petPackage == null)
                {
                    return;
                }

                petPackage.transform.parent = RootPanel.transform;
                petPackage.transform.localScale = Vector3.one;
                petPackage.transform.localPosition = Vector3.zero;
            }
        }
        petPackage.SetActive(true);
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount("KaratPackage_Pet_PopTime", System.DateTime.UtcNow);
    }

    /// <summary>
    /// Unlike the karat package, a new panel is loaded on every call. The timestamp is written even
    /// when "Root Panel" is not found.
    /// </summary>
    public void ShowSummonsPetPackage()
    {
        var RootPanel = GameObject.Find("Root Panel");

        if (RootPanel != null)
        {
            GameObject temp = Instantiate(Resources.Load("UI/12.Panel_ExSuperiorPetSelection")) as GameObject;
            temp.name = "Panel_Superior_Selection";

            if (temp == null)
            {
                return;
            }

            temp.transform.parent = RootPanel.transform;
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
        }
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount("SummonsPackage_Pet_PopTime", System.DateTime.UtcNow);
    }

    /// <summary>
    /// Caches the outcome, starts the popup's effect, waits 0.2 s, then hands off to Hold1stEffect.
    /// The result thus appears about 3 s later unless OnShowCombineResult shows it first.
    /// </summary>
    private IEnumerator ShowCombineDirecting(bool _success, SlotData newPet)
    {
        bShowCombineResult = false;
        combineResultSuccess = _success;
        combineResultNewPet = newPet;

        if (popupPetEnhanceResult)
        {
            popupPetEnhanceResult.EnhanceEffect.gameObject.SetActive(true);
            popupPetEnhanceResult.EnhanceEffect.StartEffect();
            isEnhanceDirectingOn = true;
        }

        yield return new WaitForSeconds(0.2f);

        StartCoroutine("Hold1stEffect");
    }

    /// <summary>
    /// After 2.8 s, shows the cached result unless bShowCombineResult says it was already shown.
    /// </summary>
    private IEnumerator Hold1stEffect()
    {
        yield return new WaitForSeconds(2.8f);

        if (!bShowCombineResult)
        {
            StartCoroutine(ShowCombineResult(combineResultSuccess, combineResultNewPet));
        }
    }

    /// <summary>
    /// Fills the popup only while it is active and isEnhanceDirectingOn is set, then clears that
    /// flag. One second later, isEnhancePopupOn is set, which blocks further OnShow calls until a
    /// new request resets it. The combine list is refreshed in every case.
    /// </summary>
    private IEnumerator ShowCombineResult(bool _success, SlotData newPet)
    {
        bShowCombineResult = true;

        if (popupPetEnhanceResult && popupPetEnhanceResult.gameObject.activeSelf &&
            isEnhanceDirectingOn)
        {
            StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());

            if (!bCombineAll)
            {
                popupPetEnhanceResult.OnSetPetCombineResult(_success, newPet);
            }
            else
            {
                popupPetEnhanceResult.OnSetPetCombineAllResult(combineAllTotalTargetPetCount,
                                                               combineAllTargetGrade,
                                                               combineAllAcquiredPetCount,
                                                               combineAllSpentGold,
                                                               combineAllAcquiredGold,
                                                               combineAllAcquiredTicket,
                                                               combineAllAcquiredTicketCount);
            }

            isEnhanceDirectingOn = false;

            yield return new WaitForSeconds(1f);

            isEnhancePopupOn = true;
        }

        UI_RequestCombineList();
    }

    /// <summary>
    /// Shows the combine result on demand. It returns if the popup is already marked on, stops the
    /// pending delay coroutines by name, and fills the popup from the cached combineResultSuccess
    /// and combineResultNewPet rather than from arguments.
    /// </summary>
    public void OnShowCombineResult()
    {
        if (isEnhancePopupOn)
            return;

        isEnhancePopupOn = true;
        StopCoroutine("Hold1Sec");
        StopCoroutine("Hold1stEffect");
        StopCoroutine("ShowCombineResult");

        bShowCombineResult = true;

        if (popupPetEnhanceResult && popupPetEnhanceResult.gameObject.activeSelf &&
            isEnhanceDirectingOn)
        {
            StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());

            if (!bCombineAll)
            {
                popupPetEnhanceResult.OnSetPetCombineResult(combineResultSuccess, combineResultNewPet);
            }
            else
            {
                popupPetEnhanceResult.OnSetPetCombineAllResult(combineAllTotalTargetPetCount,
                                                               combineAllTargetGrade,
                                                               combineAllAcquiredPetCount,
                                                               combineAllSpentGold,
                                                               combineAllAcquiredGold,
                                                               combineAllAcquiredTicket,
                                                               combineAllAcquiredTicketCount);
            }

            isEnhanceDirectingOn = false;
        }

        UI_RequestCombineList();
    }

    /// <summary>
    /// Stores the outcome and waits for the end of the frame before OnShowEnhanceResult runs.
    /// </summary>
    private IEnumerator ShowEnhanceResult(bool _success)
    {
        isSuccess = _success;
        yield return new WaitForEndOfFrame();
        OnShowEnhanceResult();
    }

    /// <summary>
    /// Runs once per result, since isEnhancePopupOn is set immediately. The popup is marked as a
    /// pet enhance only on the Management tab in Enhance training mode; it then receives the
    /// outcome and the cached current and next statuses.
    /// </summary>
    public void OnShowEnhanceResult()
    {
        if (isEnhancePopupOn)
            return;

        isEnhancePopupOn = true;
        StopCoroutine("Hold1Sec");
        StopCoroutine("Hold1stEffect");
        StopCoroutine("ShowEnhanceResult");

        if (popupPetEnhanceResult.gameObject.activeSelf)
        {
            popupPetEnhanceResult.SelectedItemData = selectedPet;
            bool isPetEnhance = false;
            if (selectedType == TabMenuType.Management &&
                (currentPage as PetManagementController).GetCurrentTrainingType() == PetManagementController.TrainingType.Enhance)
            {
                isPetEnhance = true;
            }
            popupPetEnhanceResult.SetPetEnhance(isPetEnhance);
            popupPetEnhanceResult.OnSetResult(isSuccess, currentStatus, nextStatus);

            currentPage.ShowEnhanceResult(isSuccess);
        }
    }

    /// <summary>
    /// Short form with a fixed 490x300 size and depth 20; the overload below uses 600x300 with a
    /// caller-given depth and title.
    /// </summary>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        Popup.ShowPopup(_type, "Root Panel", 490, 300, _str, 20);
    }

    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
    {
        Popup.ShowPopup(_type, "Root Panel", 600, 300, _str, _depth, _title);
    }

    /// <summary>
    /// OK handler for the shared popup, acting on popupType. A gold or cash shortfall swaps
    /// popupType to NotEnoughRequestGold or NotEnoughRequestCash and opens a second popup,
    /// returning before the reset, so that popup's OK opens the matching shop list.
    /// </summary>
    public void SendPopupOk()
    {
        GambleBox goldBox = null;

        switch (popupType)
        {
            case PopupType.Summon_Gold:
                // Ticket summons skip the currency check; gold summons compare against the
                // PetSummonBox_Low price in static data.
                if (!useTicket)
                {
                    goldBox =
                    SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Low");

                    if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < goldBox.RequiredGold)
                    {
                        popupType = PopupType.NotEnoughRequestGold;
                        UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
                        return;
                    }
                }
                UI_RequestPetSummons(popupType, useTicket, summonCount);
                break;
            case PopupType.Summon_Cash:
                if (!useTicket)
                {
                    goldBox =
                    SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Middle");

                    // The cash check uses the discounted price from petDiscountRatio.
                    if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < Mathf.FloorToInt(goldBox.RequiredCash * petDiscountRatio))
                    {
                        popupType = PopupType.NotEnoughRequestCash;
                        UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
                        return;
                    }
                }
                UI_RequestPetSummons(popupType, useTicket, summonCount);
                break;
            // These summon types go straight to the request with no client-side cost check.
            case PopupType.Summon_Rare:
            case PopupType.Summon_Legendary:
            case PopupType.Summon_Superior:
            case PopupType.Summon_Superior_Attack:
            case PopupType.Summon_Superior_Ability:
            case PopupType.Summon_Superior_Defense:
                UI_RequestPetSummons(popupType, useTicket, summonCount);
                break;
            case PopupType.Revive:
                // The revive cash cost comes from petRebornCashList, indexed by the selected pet's
                // grade as an integer.
                if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < SingletonMonoBehaviour<StaticDataManager>.Instance.constants.petRebornCashList.cashList[(int)selectedPet.itemData.Grade])
                {
                    popupType = PopupType.NotEnoughRequestCash;
                    UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
                    return;
                }

                if (!gameObject.GetComponent<UISoundController>())
                {
                    gameObject.AddComponent<UISoundController>();
                }
                gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
                gameObject.GetComponent<UISoundController>().Play();
                // Revives the pet currently set in the result popup, not selectedPet.
                UI_RequestPetRevive(popupPetEnhanceResult.SelectedItemData.UniqueId);
                break;
            case PopupType.EnhanceByCash:
                (currentPage as PetManagementController).currentEnhanceController.EnhanceByCash();
                break;
            case PopupType.EnhanceUltra:
                PetManagementController controller = currentPage as PetManagementController;
                controller.currentEnhanceController.EnhanceByLapis(controller.selectMaterialController.enhanceRequiredLapis, controller.selectMaterialController.IsEssenceEnough);
                break;
            case PopupType.NotEnoughRequestGold:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
                break;
            case PopupType.NotEnoughRequestCash:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
                break;
            case PopupType.OpenSlot:
                SingletonMonoBehaviour<InventoryManager>.Instance.PetOpenSlot();
                break;
            case PopupType.NotEnoughInvenSlot:
                ChangeTab(TabMenuType.Combine);
                break;
            case PopupType.RequestOpenSlot:
                LoadScence(StaticdataConstants.SCENE_INVENTORY);
                break;
        }
        popupType = PopupType.None;
    }

    void SendPopupTitleOk(string index)
    {
        popupType = PopupType.None;
    }

    /// <summary>
    /// Cancel handler; only RequestOpenSlot has a cancel action. Below the pet unlock level it
    /// shows a level requirement notice and leaves popupType at Error; otherwise it loads the pet
    /// scene.
    /// </summary>
    void SendPopupNo()
    {
        switch (popupType)
        {
            case PopupType.RequestOpenSlot:
                if (SingletonMonoBehaviour<PlayerManager>.Instance.accountMaxLevel < Constants.OPEN_PET_LEVEL)
                {
                    popupType = PopupType.Error;

                    StringBuilder desc = new StringBuilder();
                    desc.Append("[e10702]");
                    desc.Append(Locale.Locale.Localize("UI.Status.Level"));
                    desc.Append(" ");
                    desc.Append(Constants.OPEN_PET_LEVEL);
                    desc.Append("[-]");

                    string str = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", desc.ToString());

                    UI_OnShowPopup(Popup.PopupSetType.OneButton, str);
                    return;
                }
                else
                {
                    LoadScence(StaticdataConstants.SCENE_PET);
                }
                break;
        }
        popupType = PopupType.None;
    }

    void LoadScence(string _scene)
    {
        SceneLoader.Load(_scene, null);
    }

    public void OnCancel()
    {
        currentPage.Canceled();
    }

    /// <summary>
    /// The current page always gets the selection. The 3D model is skipped while the management
    /// page's material selector is open, and shown only for items whose equip part is PET.
    /// </summary>
    public void PetSelected(SlotData pet)
    {
        currentPage.PetSelected(pet);

        if (selectedType == TabMenuType.Management &&
            (currentPage as PetManagementController) != null &&
            (currentPage as PetManagementController).selectMaterialController.gameObject.activeSelf) {
            return;
        }

        if (pet.itemData.EquipInfo.Part == ItemData.Equip.PartType.PET)
        {
            petMeshController.ShowPetModel(pet, petModelObject, modelDragPanel);
        }
    }

    /// <summary>
    /// Takes the first non-null pet slot; with no pet in the list, equipmentPet keeps its previous
    /// value.
    /// </summary>
    public void UI_ResultEquipmentList(List<SlotData> list)
    {
        foreach (var pet in list)
        {
            if (pet != null && pet.Part == ItemData.Equip.PartType.PET)
            {
                equipmentPet = pet;
                break;
            }
        }
    }

    /// <summary>
    /// Checks every pet against each special type on its own, so one pet can fill several slots.
    /// When several pets share a type, the last one in the list wins.
    /// </summary>
    public void initSpecialTypePet(){
        foreach (SlotData pet in SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList())
        {
            if (pet.IsPetType(PetInventoryController.PetEquipType.GUILDWAR))
            {
                guildWarPet = pet;
            }

            if (pet.IsPetType(PetInventoryController.PetEquipType.ARENA))
            {
                arenaPet = pet;
            }

            if (pet.IsPetType(PetInventoryController.PetEquipType.GUILDWAR_ATTACK))
            {
                guildWarAttackPet = pet;
            }

            if (pet.IsPetType(PetInventoryController.PetEquipType.WORLDRAID))
            {
                worldRaidPet = pet;
            }

            if (pet.IsPetType(PetInventoryController.PetEquipType.TOWER_TRIAL))
            {
                towerTrialPet = pet;
            }
        }
    }

    public void UI_ShowEquipedPetModel()
    {
        if (equipmentPet != null)
        {
            UI_ShowPetModel(equipmentPet);
        }
    }

    public void UI_ShowPetModel(SlotData petData)
    {
        petMeshController.ShowPetModel(petData, petModelObject, modelDragPanel);
    }

    void UpdatePower()
    {
        var totalStatus = SingletonMonoBehaviour<PlayerManager>.Instance.PlayerStatus;
        var totalPower = SingletonMonoBehaviour<PlayerManager>.Instance.CalculateCurrentCharacterPower(totalStatus);
    }

    /// <summary>
    /// Hides the popup only while isEnhancePopupOn is set, advancing the pet-combine tutorial if it
    /// is running. Power is recalculated either way.
    /// </summary>
    void HideEnhanceResult()
    {
        if (popupPetEnhanceResult && popupPetEnhanceResult.gameObject.activeSelf && isEnhancePopupOn)
        {
            popupPetEnhanceResult.SelectedItemData = null;
            popupPetEnhanceResult.Hide();
            isEnhanceDirectingOn = false;

            if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.PetCombineTutorial))
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
            }
        }
        UpdatePower();
        SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
    }

    /// <summary>
    /// Waits one second through Hold1Sec before hiding. It is started by name, so the OnShow
    /// methods can cancel it with StopCoroutine("Hold1Sec").
    /// </summary>
    public void HideEnhanceResultNow()
    {
        StartCoroutine("Hold1Sec");
    }

    private IEnumerator Hold1Sec()
    {
        yield return new WaitForSeconds(1f);
        HideEnhanceResult();
    }

    /// <summary>
    /// Refreshes the full-inventory flag first. When the inventory is full, a popup opens whose OK
    /// switches to the Combine tab. Otherwise only the low and middle boxes open the selection
    /// popup. _info.Id must be a BoxId name, or Enum.Parse throws.
    /// </summary>
    public void OnClickBox(Lobby.GambleBox.UIStruct.GambleBox _info, Vector3 position, float discountRatio)
    {
        UI_ResultInventoryInfo();

        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();


        GambleBoxController.BoxId currentId = (GambleBoxController.BoxId)System.Enum.Parse(typeof(GambleBoxController.BoxId), _info.Id);
        if (this.isInvenFull)
        {
            popupType = PopupType.NotEnoughInvenSlot;
            UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.Pet.PetInvenFull");
            return;
        }
        this.PopupGambleBoxSelect.IsFree = false;
        switch (currentId)
        {
            case GambleBoxController.BoxId.PetSummonBox_Low:
            case GambleBoxController.BoxId.PetSummonBox_Middle:
                this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, null, discountRatio);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Uses the first PET_TAB inventory found: with 50 of 50 slots used, isInvenFull is true. If
    /// none is found, the flag keeps its previous value.
    /// </summary>
    public void UI_ResultInventoryInfo()
    {
        List<AbstractInventoryController> tempController = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();
        foreach (AbstractInventoryController controller in tempController)
        {
            if (controller.InvenType == ItemData.InventoryTabType.PET_TAB)
            {
                // The inventory counts as full once the item count reaches the size.
                isInvenFull = controller.ItemCount >= controller.Size;
                break;
            }
        }
    }

    /// <summary>
    /// Copies each box's data to whichever of the first two summons buttons has the same Id.
    /// Assumes the Summons tab is selected and its page has at least two buttons.
    /// </summary>
    public void UI_ResultShowWindow(Lobby.GambleBox.UIStruct.GambleInfo _gambleInfo)
    {
        BoxInfos = _gambleInfo.BoxInfos;
        foreach (var info in BoxInfos)
        {
            for (int i = 0; i < 2; i++)
            {
                var controller = pageList[(int)selectedType] as PetSummonsController;
                if (controller.buttonList[i].GetComponent<SummonsButton>().Id == info.Id)
                {
                    controller.buttonList[i].GetComponent<SummonsButton>().OnSetData(info);
                }
            }
        }
    }

    /// <summary>
    /// Undoes exactly what OnEnable does, so the back-key entry and the event handler exist only
    /// while this object is enabled.
    /// </summary>
    void OnDisable()
    {
        RemoveStack();
        SingletonMonoBehaviour<AccountManager>.Instance.GameEventUpdated -= updatePetSaleEvent;
    }

    void OnEnable()
    {
        PushStack();
        SingletonMonoBehaviour<AccountManager>.Instance.GameEventUpdated += updatePetSaleEvent;
    }

    /// <summary>
    /// Prepares the summon confirmation: sets summonCount, popupType and useTicket for SendPopupOk,
    /// sets the summons type on the page, and builds the message text. The ticket path takes
    /// priority over isCash and picks low or middle by box id. A count below 1, or a ticket box id
    /// that is neither, leaves the text empty.
    /// </summary>
    public void UI_RequestOpen(string boxId, int count, bool isCash, bool isTicket, int requiredItemCount)
    {
        string str = string.Empty;
        SummonCount = count;
        if (isTicket)
        {
            if (boxId == "PetSummonBox_Low")
            {
                popupType = PopupType.Summon_Gold;
                (pageList[(int)selectedType] as PetSummonsController).SetSummonsType(PetSummonsController.SummonsType.Low);
                if (count == 1)
                {
                    str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Low.Ticket.Once"), count);
                }
                else if (count > 1)
                {
                    str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Low.Ticket.Many"), count, count);
                }
            }
            else if (boxId == "PetSummonBox_Middle")
            {
                popupType = PopupType.Summon_Cash;
                (pageList[(int)selectedType] as PetSummonsController).SetSummonsType(PetSummonsController.SummonsType.Middle);
                if (count == 1)
                {
                    str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Middle.Ticket.Once"), count);
                }
                else if (count > 1)
                {
                    str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Middle.Ticket.Many"), count, count);
                }
            }
        }
        else if (isCash)
        {
            popupType = PopupType.Summon_Cash;
            (pageList[(int)selectedType] as PetSummonsController).SetSummonsType(PetSummonsController.SummonsType.Middle);
            if (count == 1)
            {
                str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Middle.Once"), requiredItemCount);
            }
            else if (count > 1)
            {
                str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Middle.Many"), count, requiredItemCount);
            }
        }
        else
        {
            popupType = PopupType.Summon_Gold;
            (pageList[(int)selectedType] as PetSummonsController).SetSummonsType(PetSummonsController.SummonsType.Low);
            if (count == 1)
            {
                str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Low.Once"), requiredItemCount);
            }
            else if (count > 1)
            {
                str = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Low.Many"), count, requiredItemCount);
            }
        }

        useTicket = isTicket;
        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, str, 16);
    }

    void updatePetSaleEvent()
    {
        UpdateSaleEvent();
    }

    /// <summary>
    /// Rebuilds the type-to-controller map and the ticket-fragment list from SaleEventList, then
    /// pushes each matching account game event to them. A middle cash discount event needs a
    /// controller of that type in SaleEventList, or the dictionary lookup throws.
    /// </summary>
    public void UpdateSaleEvent()
    {
        this.SaleEventDictionary.Clear();
        this.petSummonSaleEventList = new List<IUIGameEvent>();
        foreach (CaratSaleEventController caratSaleEventController in this.SaleEventList)
        {
            if (!this.SaleEventDictionary.ContainsKey(caratSaleEventController.type.ToString()))
            {
                this.SaleEventDictionary.Add(caratSaleEventController.type.ToString(), caratSaleEventController);
            }
            if (caratSaleEventController.type == GameEvent.GameEventType.PET_TICKET_FRAGMENT_DISCOUNT_RATE)
            {
                this.petSummonSaleEventList.Add(caratSaleEventController);
            }
        }
        List<GameEvent> gameEventList = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
        foreach (GameEvent gameEvent in gameEventList)
        {
            if (gameEvent.type == GameEvent.GameEventType.GAMBLE_PET_SUMMON_BOX_MIDDLE_CASH_DISCOUNT_RATE)
            {
                this.SaleEventDictionary[gameEvent.type.ToString()].SetGameEvent(gameEvent);
            }
            else if (gameEvent.type == GameEvent.GameEventType.PET_TICKET_FRAGMENT_DISCOUNT_RATE)
            {
                foreach (IUIGameEvent saleEvent in this.petSummonSaleEventList)
                {
                    saleEvent.SetGameEvent(gameEvent);
                }
            }
        }
    }

    /// <summary>
    /// Only the Summons page reacts to mail updates.
    /// </summary>
    public void UpdateByMail()
    {
        if (selectedType == TabMenuType.Summons)
        {
            var PetSummonController = pageList[(int)selectedType] as PetSummonsController;
            PetSummonController.UpdateByMail();
        }
    }

    /// <summary>
    /// A pet-tab item among the bought items, or a pet-tab result while on Management, re-activates
    /// the Management or Combine page so it reloads. On Summons, a result from the one-time product
    /// tab refreshes the summons page instead.
    /// </summary>
    public void UpdateByTrade(ItemExchangeResultModel result)
    {
        bool isUpdatePet = false;
        foreach (InventoryModel model in result.buyItemList)
        {
            var itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[model.itemId];

            if (itemData.InventoryTab == ItemData.InventoryTabType.PET_TAB)
            {
                isUpdatePet = true;
                break;
            }
        }

        var itemData2 = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[result.resultItem.itemId];
        if (selectedType == TabMenuType.Management && itemData2.InventoryTab == ItemData.InventoryTabType.PET_TAB)
        {
            isUpdatePet = true;
        }
        else if (selectedType == TabMenuType.Summons && itemData2.InventorySubTab == ItemData.AccountTicketType.ONE_TIME_PRODUCT_TAB)
        {
            var PetSummonController = pageList[(int)selectedType] as PetSummonsController;
            PetSummonController.UpdateByMail();
        }

        if (isUpdatePet)
        {
            if (selectedType == TabMenuType.Management || selectedType == TabMenuType.Combine)
            {
                currentPage.Activated();
            }
        }
    }

    public void UpdateEssenceAndLapis()
    {
        currentPage.UpdateEssenceAndLapis();
    }

    #region IBackKeyResponse implementation

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    /// <summary>
    /// Touches BackKeyManager only when it reports IsInit.
    /// </summary>
    public void RemoveStack()
    {
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }


    /// <summary>
    /// Finds the GameObject named after Button_GoLobby and sends it through OnClickButtonEvent, so
    /// the back key plays the click sound and calls SceneLoader.LoadBack.
    /// </summary>
    public void BackKeyResponse()
    {
        GameObject backBtn = GameObject.Find(ButtonType.Button_GoLobby.ToString());
        OnClickButtonEvent(backBtn);
    }
    #endregion
}
