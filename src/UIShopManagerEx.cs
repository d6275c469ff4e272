/*
 * Runs the shop scene. Init and Start set up the preview model, the pet-tab lock, the avatar slots
 * and the opening tab, and Update sends the first product request. UI_ResultProductList uses
 * requestShopListType as a state machine that chains BODY, WEAPON and ACCESSORY requests, or
 * CONSUME then TICKET. Purchases start in OnBuyProduct and split into gold, in-game cash,
 * real-money and transfer-ticket paths, reporting to UI_ResultBuyItem or purchaseFinished. Avatar
 * try-on and take-off return through UI_ResultWear, UI_ResultTakeOff and UI_ResultEquipmentList,
 * which redraw the slots and the model. popupType is set before each popup and tells SendPopupOk
 * and SendPopupNo what the answer means.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network.Model;
using KritikaMobile.Network;
using StaticData;
using Lobby.Shop.UIStruct;
using Product = Lobby.Shop.UIStruct.Product;

public partial class UIShopManager : SingletonMonoBehaviour<UIShopManager>, IBackKeyResponse
{

    /// <summary>
    /// Latest list passed to UI_ResultEquipmentList, kept by reference. After a take-all-off,
    /// UI_ResultTakeOff replays it so the slots and the model go back to what is really equipped.
    /// </summary>
    [HideInInspector]
    public List<Lobby.Inventory.SlotData> equipedItemList = new List<Lobby.Inventory.SlotData>();
    /// <summary>
    /// Avatar items currently tried on. UI_ResultWear rebuilds it from the server's equipped map.
    /// Button_BuyAll and UpdateBuyAllButtonState pick the purchasable entries from it, and
    /// Button_BackAgain and the hide-setting popup empty it.
    /// </summary>
    List<Lobby.Shop.UIStruct.EquipItemData> avatarWearList = new List<Lobby.Shop.UIStruct.EquipItemData>();
    /// <summary>
    /// True while the first uncategorised product request is still owed. Update sends it when this
    /// is true and isRequest is false, and the result handlers clear it after SetTabIcons. Init
    /// sets it false and Start recomputes it from the opening tab.
    /// </summary>
    bool isInit = true;

    /// <summary>
    /// Panels switched by OnActiveList, which activates the entry whose GameObject name matches the
    /// requested name and deactivates every other entry.
    /// </summary>
    public List<GameObject> activeList = new List<GameObject>();
    /// <summary>
    /// OnSetAvatarHideSetting indexes this list and AvatarHideToggles as 0 for body, 1 for weapon
    /// and 2 for accessory, so both need at least three entries.
    /// </summary>
    public List<UISprite> AvatarHideIcons = new List<UISprite>();
    public List<UIToggle> AvatarHideToggles = new List<UIToggle>();
    public ShopController shopController;
    public PopupShopTooltip PopupShopTooltip;
    public PopupItemBuying PopupItemBuying;
    public PopupCharacterNameChange PopupCharacterNameChange;
    public PopupCharDetailInfo PopupCharDetailInfo;
    public GameObject helpPopup;
    public GameObject avatarHelpPopup;
    public UILabel labelShopTab;
    public UILabel labelSuccess;
    public GameObject resultSuccess;
    public GameObject selectTab;
    public LevelupPackageTitle LevelupPackageTimer;
    public GameObject closeTabPet;
    public ShopListController ShopListController;         // 기존 포션 리스트

    // 아바타 Lists
    public ShopListController AvatarBodyListController;
    public ShopListController AvatarWeaponListController;
    public ShopListController AvatarAccListController;
    /// <summary>
    /// Its onChange filters the three avatar lists to owned items. The first callback after
    /// registration is swallowed by isInitCheckAvatarHaveItem.
    /// </summary>
    public UIToggle checkHaveAvatar;
    public UIToggle checkHideAvatar;
    public ItemSlot avatarBody;
    public ItemSlot avatarWeapon;
    public ItemSlot avatarAcc;
    public GameObject avatarHidePopup;
    public GameObject avatarCollectionHelpPopup;
    public GameObject avatarStatus;
    public GameObject modelPan;
    public GameObject model3D;
    /// <summary>
    /// Lock overlay for the buy-all button; active means locked. UI_ResultEquipmentList always
    /// turns it on, and UI_ResultWear turns it off when any tried-on part is purchasable.
    /// UpdateBuyAllButtonState only ever activates it.
    /// </summary>
    public GameObject lockBuyAll;
    public PetMeshController petMesh;

    // 상인
    public GameObject npcSpeechBalloon;
    public UISprite npcImage;

    PlayerMeshController modelMeshController;

    /// <summary>
    /// False until OnShowAvatarHideSetting has run once. Until then, closing the hide popup keeps
    /// toggleValues as loaded instead of reading them back from the toggles.
    /// </summary>
    bool isShowAvatarHide = false;
    [HideInInspector]
    public TabMenuType selectedType;
    /// <summary>
    /// Resource kind of the last purchase popup, set by SetShopListType or OnShowBuyingPopup. On
    /// the Cash tab, UI_ResultBuyItem plays the coin sound only when this is Gold.
    /// </summary>
    ShopListType functionallyType;
    TabMenuType startType;
    /// <summary>
    /// Product of the latest gold or cash purchase request. UI_ResultBuyItem falls back to its name
    /// when the result list is empty, and the OverFlow error prints its name and count.
    /// ShowResultSuccess sets it back to null.
    /// </summary>
    Product buyingProduct;
    [HideInInspector]
    public StaticData.Shop.CategoryType requestShopListType;
    TweenScale twAvatarStatusShow;
    [HideInInspector]
    public ShopListContents selectedAvatarList;
    [HideInInspector]
    public Lobby.Inventory.SlotData selectedAvatarData;
    [HideInInspector]
    public PopupType popupType;

    // 패키지 Lists
    public PopupTransferItemController transferItemController;
    public PackageListController packageListController;
    /// <summary>
    /// When true, a successful real-money purchase reported to purchaseFinished is handled as the
    /// level-up package: its two saved keys are deleted and the package entry is removed.
    /// </summary>
    [HideInInspector]
    public bool isLevelupPackagePurchasing = false;
    [HideInInspector]
    public int AtkPowerPackageIndex;

    [SerializeField]
    UIGrid mainRecommendedGrid;
    [SerializeField]
    UIGrid categoryRecommendedGrid;
    [SerializeField]
    GameObject shopContentGameObject;
    [SerializeField]
    UILabel npcLabel;
    [SerializeField]
    UILabel mainRecommendedLoadingLabel;
    [SerializeField]
    UILabel categoryRecommendedLoadingLabel;

    List<StaticData.Shop.CategoryType> avatarList;

    /// <summary>
    /// Keeps Update from sending the first product request twice. OnSetTabIcon sets it back to
    /// false once a tab badge is drawn, by which point the handler is about to clear isInit.
    /// </summary>
    bool isRequest;
    /// <summary>
    /// Chooses the state UI_ResultEquipmentList gives the selected avatar. It is true after
    /// UI_RequestItemEquip, giving Equipped, and false after UI_RequestItemUnequip, giving Owned.
    /// </summary>
    bool isRequestItemEquip;
    /// <summary>
    /// True when no character on the account has reached levelClosePet. Computed once in Init and
    /// checked when the Manufacture tab is chosen.
    /// </summary>
    bool isClosePet;
    bool isOpenAvatar;
    /// <summary>
    /// Whether the NONE-type inventory is full, as cached by UI_ResultInventoryInfo. It stops
    /// gamble boxes and most gold or cash purchases before they reach the server.
    /// </summary>
    bool isInvenFull;
    /// <summary>
    /// Starts true so that the first onChange of checkHaveAvatar is ignored; every later change is
    /// applied.
    /// </summary>
    bool isInitCheckAvatarHaveItem = true;
    /// <summary>
    /// Set by UI_RequestTakeAllOff so that UI_ResultTakeOff can tell a take-all-off reply from a
    /// single take-off. Only the former restores real equipment.
    /// </summary>
    bool isTakeAllOff;
    /// <summary>
    /// Last applied hide flags, in body, weapon, accessory order. Saved per character under the
    /// character name plus "HideAvatarSetting".
    /// </summary>
    List<bool> toggleValues;

    /// <summary>
    /// Account level below which the pet tab stays locked. With characters at 12 and 29 the maximum
    /// is 29, and 30 &gt; 29, so the tab is locked; once any character reaches 30 it opens.
    /// </summary>
    int levelClosePet = 30;
    /// <summary>
    /// Shared buffer for built messages. Every user sets Length to 0 first and takes ToString
    /// before using the text, so no text carries over between messages.
    /// </summary>
    StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Sets up the state that Start and the result handlers rely on: toggle callbacks, the preview
    /// model controller, the ShopController, the pet lock, the inventory-full flag, and the
    /// equipment-change subscription.
    /// </summary>
    public override void Init()
    {
        // Outside the shop scene Init returns before touching any state, which leaves
        // shopController and modelMeshController unset.
        if (Application.loadedLevelName != StaticData.StaticdataConstants.SCENE_SHOP) {
            return;
        }

        // Reset here; Start decides from the opening tab whether Update should send the first
        // request.
        this.isInit = false;
        this.isRequest = false;

        this.avatarList = new List<StaticData.Shop.CategoryType>();
        this.avatarList.Add(StaticData.Shop.CategoryType.BODY);
        this.avatarList.Add(StaticData.Shop.CategoryType.WEAPON);
        this.avatarList.Add(StaticData.Shop.CategoryType.ACCESSORY);

        // checkHaveAvatar filters the lists to owned avatars, and checkHideAvatar opens and closes
        // the hide-setting popup. Each hide toggle saves its setting and reloads the model.
        EventDelegate.Add(this.checkHaveAvatar.onChange, OnShowHaveAvatar);
        EventDelegate.Add(this.checkHideAvatar.onChange, OnShowAvatarHideSetting);
        foreach (UIToggle hideToggle in this.AvatarHideToggles)
        {
            EventDelegate.Add(hideToggle.onChange, OnChageAvatarHideCheckBox);
        }

        // The preview model controller is keyed by the current character's class string. A class
        // missing from ClassInfo makes the dictionary indexer throw KeyNotFoundException.
        this.modelMeshController = new PlayerMeshController(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString], true);

        this.shopController = new ShopController();

        // 펫 기능 닫힘확인
        int maxLevel = 0;
        // Takes the highest level over every character on the account. With an empty list,
        // maxLevel stays 0 and the pet tab is locked.
        foreach (CharInfo info in SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList) {
            if (maxLevel < info.level) {
                maxLevel = info.level;
            }
        }
        this.isClosePet = this.levelClosePet > maxLevel;
        this.closeTabPet.SetActive(this.isClosePet);

        // 장비 인벤 리스트 요청
        UI_ResultInventoryInfo();
        // UI_ResultInventoryInfo first caches whether the inventory is full. The current equipment
        // list then fills the avatar slots and loads the worn meshes onto the model.
        UI_ResultEquipmentList(SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList());
        // In the St1_3 tutorial with no tutorial prefab loaded, the prefab is reloaded and then
        // hidden through loadDestroyedTutorial.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.St1_3Tutorial) && SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController == null)
        {
            StartCoroutine(this.loadDestroyedTutorial());
        }

        // Later equipment changes refresh the slots and the model through UpdateEquipments;
        // OnDestroy removes this handler.
        SingletonMonoBehaviour<InventoryManager>.Instance.HandlerEquip += UpdateEquipments;
    }

    protected override void OnDestroy()
    {
        // Also runs when Init returned early outside the shop scene. Removing a handler that was
        // never added leaves the event unchanged.
        SingletonMonoBehaviour<InventoryManager>.Instance.HandlerEquip -= UpdateEquipments;
        base.OnDestroy();
    }

    IEnumerator loadDestroyedTutorial()
    {
        // Waits for the nested load coroutine to finish, so HideAll is called on the controller
        // that the load produced.
        yield return StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.LoadDestroyedPrefab(false));
        SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController.HideAll();
    }

    void Start()
    {
        // Same scene guard as Init; outside the shop scene none of the tab or model setup below
        // runs.
        if (Application.loadedLevelName != StaticData.StaticdataConstants.SCENE_SHOP) {
            return;
        }

        // Reopens the tab stored in the previous-scene stack when its scene key is this scene and
        // a value exists. For example, key = shop scene and value "Avatar" gives startType Avatar;
        // any other case gives None. Enum.Parse throws if the stored value is not a TabMenuType
        // name.
        this.startType = (SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Key == Application.loadedLevelName) && SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value != null ? (TabMenuType)System.Enum.Parse(typeof(TabMenuType), SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value) : TabMenuType.None;
        // Only a fresh entry lets Update send the uncategorised request whose reply sets the tab
        // badges.
        this.isInit = this.startType == TabMenuType.None;
        this.isOpenAvatar = this.startType == TabMenuType.Avatar;

        // Opening straight into Avatar starts the BODY request chain here. isOpenAvatar being true
        // then stops OnSetPage from starting the chain a second time.
        if (this.isOpenAvatar)
        {
            this.isInit = false;
            this.OnRequestAvatarList();
        }
        // The tab button is found through the "Tab_" naming that OnSelectTab splits on '_'.
        // GameObject.Find returns only active objects.
        GameObject go = GameObject.Find("Tab_" + this.startType.ToString());
        // None, SpecialOffers and Manufacture all open on the tab-selection panel rather than on
        // their own page.
        if (this.startType == TabMenuType.None ||
            this.startType == TabMenuType.SpecialOffers ||
            this.startType == TabMenuType.Manufacture)
        {
            OnActiveList("SelectTab");
        }
        else if (this.startType == TabMenuType.Avatar)
        {
            OnActiveList("Avatar");
            OnSelectTab(go);
            SingletonMonoBehaviour<PlayerManager>.Instance.ClearPrevSceneStack();
        }
        else if (this.startType == TabMenuType.Gamble)
        {
            OnActiveList("Gamble");
            OnSelectTab(go);
        }
        else
        {
            OnActiveList("Shop");
            // Equipments, Cash, Tickets and Common go directly through OnSetPage, which shows the
            // Shop panel and requests that tab's product list.
            OnSetPage(this.startType.ToString());
        }

        // 이벤트 리미티드 체크
        if (this.startType == TabMenuType.None)
        {
            // The limited-event popup opens by itself only on a fresh entry, not when returning to
            // a remembered tab.
            SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup();
        }

        // The model is built once here with the current body, weapon, class effect and accessory
        // effect. It is hidden again at the end unless the Avatar tab is showing; OnSetPage
        // toggles it afterwards.
        this.model3D.SetActive(true);
        // Whether the awakening look is hidden comes from the saved setting for this character
        // name. Every model reload in this class reads it again before loading.
        this.modelMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
        this.modelMeshController.LoadPlayerMesh(this.model3D, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentBodyMeshPath(), SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentWeaponMeshPath());
        this.modelMeshController.LoadCurrentPlayerEffect(this.model3D);
        this.modelMeshController.LoadEquipmentEffect(this.model3D, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentAvatarAccessoryPath(), StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
        // Both Lolita class types get a 1.05 scale on the preview model; other classes keep their
        // existing scale.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.Lolita || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType == StaticData.ClassData.ClassType.LolitaAwakening) {
            this.model3D.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        }

        // Registers the new mesh's transform with the model panel's drag controller. Each later
        // reload registers its new mesh again.
        this.modelPan.GetComponent<MouseDragWheelController>().AddTarget(this.modelMeshController.PlayerMesh.PlayerMesh.transform);

        this.petMesh.gameObject.SetActive(true);
        this.petMesh.ShowCurrentPetModel(this.petMesh.gameObject, this.modelPan);

        // For a start on Avatar, OnSelectTab has already set selectedType, so the model and pet
        // stay visible.
        if (this.selectedType != TabMenuType.Avatar) {
            this.model3D.SetActive(false);
            this.petMesh.gameObject.SetActive(false);
        }
    }
  
    void Update()
    {
        // isRequest is set before sending. The reply has cleared isInit by the time Update runs
        // again, so the condition then stays false.
        if (this.isInit && !this.isRequest && Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP)
        {
            this.isRequest = true;
            UI_RequestProductList(StaticData.Shop.CategoryType.NONE);
        }
    }

    /// <summary>
    /// Handles the named buttons: plays the click sound, then acts on the ButtonType parsed from
    /// the clicked object's name.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        // The sound component is added on first use and reused afterwards. Every click and
        // purchase sound in this class follows the same pattern.
        if (!gameObject.GetComponent<UISoundController>()) {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // The clicked object's name must be exactly a ButtonType name; Enum.Parse throws for any
        // other name.
        ButtonType type = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);
        switch (type) {
            case ButtonType.Button_GoLobby:
                // Leaving from the tab-selection screen drops the whole scene stack. Leaving from
                // an opened tab keeps the stack, including any entry OnActiveList pushed.
                if (this.selectedType == TabMenuType.None) {
                    SingletonMonoBehaviour<PlayerManager>.Instance.ClearAllSceneStack();
                }

                // During the St1_3 tutorial, the tutorial advances one step before the scene is
                // left.
                if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.St1_3Tutorial)) {
                    SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
                }

                SceneLoader.LoadBack();
                break;

            case ButtonType.Button_BuyAll:
                // With nothing tried on, the "select none" message is shown instead of a purchase
                // popup.
                if (this.avatarWearList.Count < 1)
                {
                    this.popupType = PopupType.Error;
                    UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Shop.SelectNone"));
                    return;
                }

                List<Lobby.Inventory.SlotData> invenAvatarList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(StaticData.ItemData.InventoryTabType.AVATAR_TAB);
                List<string> purchaseList = new List<string>();
                int priceSum = 0;
                string equipName = string.Empty;
                // Keeps tried-on items that are not already in the avatar inventory and that
                // shopController allows buying, and sums their prices. Example: body already
                // owned, weapon 300, accessory 200 gives purchaseList [weapon, accessory],
                // priceSum 500, and equipName set to the accessory's name.
                foreach (Lobby.Shop.UIStruct.EquipItemData info in this.avatarWearList) {
                    bool isWearing = false;
                    foreach (Lobby.Inventory.SlotData slotInfo in invenAvatarList) {
                        if (slotInfo.itemData.Id == info.ItemId) {
                            isWearing = true;
                            break;
                        }
                    }

                    if (!isWearing && this.shopController.IsAbleToBuy(info.ItemId)) {
                        purchaseList.Add(info.ItemId);
                        priceSum += this.shopController.GetItemsPrice(info.ItemId);
                        // equipName ends as the name of the last item added, which leads the
                        // confirmation text.
                        equipName = info.Name;
                    }
                }

                // The total is wrapped in an NGUI colour tag that [-] closes.
                builder.Length = 0;
                builder.Append("[990a0a]");
                builder.Append(string.Format(Locale.Locale.Localize("UI.Shop.CashValue"), priceSum.ToString()));
                builder.Append("[-]");
                string strCash = builder.ToString();

                string strPopup = string.Empty;
                // With several items the text names the last one plus how many others; three items
                // show one name and 2. A single item uses the one-item format.
                if (purchaseList.Count > 1) {
                    strPopup = string.Format(Locale.Locale.Localize("UI.Shop.RequestAllBuying"), equipName, purchaseList.Count - 1, strCash);
                }
                else {
                    strPopup = string.Format(Locale.Locale.Localize("UI.Shop.RequestAllBuyingJustOne"), equipName, strCash);
                }

                // A purchase is sent only from the Yes callback, with the ids gathered above
                // captured by the closure; No only closes the popup.
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 480, 300, strPopup, 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () =>
                {
                    shopController.BuyWearingItems(purchaseList);
                });
                break;

            case ButtonType.Button_BackAgain:
                // Clears the try-on state locally before asking the server to remove everything.
                // UI_ResultTakeOff then puts the real equipment back on the slots and the model.
                this.avatarWearList = new List<Lobby.Shop.UIStruct.EquipItemData>();
                this.selectedAvatarData = null;
                UI_RequestTakeAllOff();
                break;

            // isOpenAvatar stays true once the Avatar tab has been opened, so afterwards Help
            // shows the avatar help on every tab.
            case ButtonType.Button_Help:
                if (this.isOpenAvatar)
                {
                    this.avatarHelpPopup.GetComponent<PopupWindow>().Show();
                }
                else
                {
                    this.helpPopup.GetComponent<PopupWindow>().Show();
                }
                break;

            case ButtonType.Button_VIP:
                PopupVIPWindow.ShowPopupVIPWindow("Root Panel");
                break;

            case ButtonType.Button_EventPackage:
                SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventLevelup, true);
                break;

            // EventLimit and EventMonthly both open the monthly package popup.
            case ButtonType.Button_EventLimit:
            case ButtonType.Button_EventMonthly:
                SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventMonthly, true);
                break;

            case ButtonType.Button_AvatarStatus:
                this.avatarCollectionHelpPopup.SetActive(true);
                break;

            case ButtonType.Button_Inven:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_INVENTORY);
                break;

            // The three count buttons replay the status panel only while it is hidden; clicks
            // while it is showing do nothing.
            case ButtonType.Button_BodyCount:
            case ButtonType.Button_WeaponCount:
            case ButtonType.Button_AccCount:
                if (!this.avatarStatus.activeSelf)
                {
                    this.StartCoroutine("ShowAvatarStatus");
                }
                break;

            case ButtonType.Button_HideAwaken:
                break;
        }
    }

    public void OnClickBox(Lobby.GambleBox.UIStruct.GambleBox _info, Vector3 position, bool _isFree)
    {
        if (!gameObject.GetComponent<UISoundController>()) {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // 인벤토리 확인
        if (this.isInvenFull)
        {
            // A full general inventory stops here with the inventory-full popup. popupType goes
            // back to None, so the popup's buttons trigger nothing in SendPopupOk or SendPopupNo.
            Popup.ShowPopupInventoryFull("Root Panel");
            this.popupType = PopupType.None;
            return;
        }
    }

    /// <summary>
    /// Shows one panel by name. On a fresh entry it also remembers the selected tab in the
    /// previous-scene stack.
    /// </summary>
    void OnActiveList(string _type)
    {
        // "Shop", for instance, activates the object named Shop and deactivates every other entry
        // of activeList.
        foreach (GameObject go in activeList)
        {
            go.SetActive(go.name == _type);
        }

        if (_type == "SelectTab")
        {
            // Only the tab-selection panel resets the title here; OnSetPage sets the title for
            // every tab.
            this.labelShopTab.text = Locale.Locale.Localize("UI.Shop.Shop");
        }

        if (this.startType == TabMenuType.None)
        {
            // OnSetPage assigns selectedType before calling here, so the pushed value is the tab
            // being opened. When called from Start on the selection panel, the value is None.
            SingletonMonoBehaviour<PlayerManager>.Instance.SetPrevSceneStack(Application.loadedLevelName, this.selectedType.ToString());
        }
    }

    public void OnSelectTab(GameObject _go)
    {
        // The sound component goes on the tab object itself, not on this manager.
        if (!_go.GetComponent<UISoundController>()) {
            _go.AddComponent<UISoundController>();
        }
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        // "Tab_Avatar" splits into ["Tab", "Avatar"]. Element 1 must be a TabMenuType name, or
        // OnSetPage's Enum.Parse throws.
        string[] strSplit = _go.name.Split('_');

        // 펫 기능 닫힘확인
        if (strSplit[1] == TabMenuType.Manufacture.ToString())
        {
            // While the pet tab is locked, a one-button popup names the pet feature and the
            // required level. The Manufacture page, which leaves for the pet scene, is not opened.
            if (this.isClosePet)
            {
                this.popupType = PopupType.CloseTabPet;

                builder.Length = 0;
                builder.Append("[e10702]");
                builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                builder.Append(" ");
                builder.Append(levelClosePet);
                builder.Append("[-]");
                string strLevel = builder.ToString();
                // Fills the locked-feature message with the coloured feature name and the level
                // text built above. A width of 520 is passed instead of the default 500.
                string strClose = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", strLevel);

                UI_OnShowPopup(Popup.PopupSetType.OneButton, strClose, 520);
                return;
            }
        }

        OnSetPage(strSplit[1]);
    }

    /// <summary>
    /// Switches to a tab. It hides the 3D model, model panel and pet, sets selectedType and the
    /// title, then shows the tab's panel and requests its products. Only Avatar turns the 3D
    /// objects back on.
    /// </summary>
    void OnSetPage(string _selectedTabType)
    {
        // 3D 관련 항목 비우기
        if (this.model3D) {
            this.model3D.SetActive(false);
        }

        if (this.modelPan) {
            this.modelPan.SetActive(false);
        }

        if (this.petMesh.gameObject) {
            this.petMesh.gameObject.SetActive(false);
        }

        // Enum.Parse throws for a name that is not a TabMenuType member.
        this.selectedType = (TabMenuType)System.Enum.Parse(typeof(TabMenuType), _selectedTabType);
        int enumNum = (int)this.selectedType;
        // The title key is "UI.Shop.Tab" plus the enum's integer value; Cash is 5, giving
        // "UI.Shop.Tab5".
        this.labelShopTab.text = Locale.Locale.Localize("UI.Shop.Tab" + enumNum.ToString());
        switch (this.selectedType)
        {
            case TabMenuType.Avatar:
                OnActiveList("Avatar");
                // The BODY, WEAPON, ACCESSORY chain is requested only the first time the Avatar
                // tab opens; later visits reuse the filled lists.
                if (!this.isOpenAvatar)
                {
                    this.isInit = false;
                    this.OnRequestAvatarList();
                    this.isOpenAvatar = true;
                }
                // Resets the status panel and any pending hide before a new show, so the scale
                // tween starts from zero width.
                OnResetAvatarStatus();
                this.StartCoroutine("ShowAvatarStatus");

                if (this.model3D) {
                    this.model3D.SetActive(true);
                }

                if (this.modelPan) {
                    this.modelPan.SetActive(true);
                }

                if (this.petMesh.gameObject) {
                    this.petMesh.gameObject.SetActive(true);
                }

                StaticData.ClassData.Status tempstatus = SingletonMonoBehaviour<PlayerManager>.Instance.PlayerStatus;
                int tempPower = SingletonMonoBehaviour<PlayerManager>.Instance.CalculateCurrentCharacterPower(tempstatus);

                // The count labels are looked up by name each time. GameObject.Find sees only
                // active objects, so the labels must be active when this runs.
                UILabel counting_AvatarBody = GameObject.Find("Label_BodyCount").GetComponent<UILabel>();
                counting_AvatarBody.text = SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount.ToString();

                UILabel counting_AvatarWeapon = GameObject.Find("Label_WeaponCount").GetComponent<UILabel>();
                counting_AvatarWeapon.text = SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount.ToString();

                UILabel counting_AvatarAcc = GameObject.Find("Label_AccCount").GetComponent<UILabel>();
                // The accessory count reads avatarWingCount.
                counting_AvatarAcc.text = SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount.ToString();

                List<bool> hideAvatarSetting = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<List<bool>>(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name + "HideAvatarSetting");
                // A missing saved setting, or one without exactly three entries, sets every hide
                // flag to true.
                if (hideAvatarSetting.IsNullOrEmpty() || hideAvatarSetting.Count != 3)
                {
                    UI_OnSetAvatarHideSetting(true, true, true);
                }
                else
                {
                    UI_OnSetAvatarHideSetting(hideAvatarSetting[0], hideAvatarSetting[1], hideAvatarSetting[2]);
                }
                break;

            case TabMenuType.Cash:
                OnActiveList("Shop");
                // Cash requests the GOLD category. UI_ResultProductList recognises the reply by
                // its first item being a gold pack.
                UI_RequestProductList(StaticData.Shop.CategoryType.GOLD);
                break;

            case TabMenuType.Common:
                OnActiveList("Shop");
                npcLabel.text = Locale.Locale.Localize("UI.Shop.Npc.Common");
                // Setting CONSUME here lets UI_ResultProductList chain a TICKET request once the
                // consumables arrive.
                requestShopListType = StaticData.Shop.CategoryType.CONSUME;
                UI_RequestProductList(StaticData.Shop.CategoryType.CONSUME);
                break;

            case TabMenuType.Equipments:
                OnActiveList("Shop");
                npcLabel.text = Locale.Locale.Localize("UI.Shop.Npc.Item");
                // Equipments and Tickets do not change requestShopListType. Once the other chains
                // finish it is NONE or TICKET, and the reply handler chains on neither.
                UI_RequestProductList(StaticData.Shop.CategoryType.ITEM);
                break;

            case TabMenuType.Gamble:
                OnActiveList("Gamble");
                break;

            case TabMenuType.Manufacture:
                // Manufacture leaves for the pet scene and opens its Summons tab.
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_PET, UIPetManager.TabMenuType.Summons.ToString(), true);
                break;

            case TabMenuType.SpecialOffers:
                OnActiveList("Package");
                // The package list already exists; only its grid is laid out again.
                packageListController.grid.Reposition();
                break;

            case TabMenuType.Tickets:
                OnActiveList("Shop");
                UI_RequestProductList(StaticData.Shop.CategoryType.TICKET);
                break;
        }
    }

    public void UI_RequestProductList(StaticData.Shop.CategoryType category)
    {
        // Only forwards the category; ShopController decides which UI_ResultProductList overload
        // answers.
        this.shopController.GetProductList(category, null);
    }

    /// <summary>
    /// Derives New and Sale badges for the Avatar, Common and Equipments tabs from one product
    /// list, and clears both badges on SpecialOffers.
    /// </summary>
    void SetTabIcons(BetterList<Product> productList)
    {
        // One slot per TabMenuType value (nine members), so index 2 is Avatar, 3 is Equipments and
        // 8 is Common; the other slots stay false.
        bool[] isSaleState = new bool[9];
        bool isAvatarNew = false;
        bool isConsumeNew = false;
        bool isItemNew = false;
        foreach (Product product in productList) {
            if (product.IsSale) {
                // Sale badges: avatar parts mark Avatar, consumables mark Common, and items mark
                // Equipments. Ticket sales light no badge.
                switch ((StaticData.Shop.CategoryType)product.productServerData.category) {
                    case StaticData.Shop.CategoryType.WEAPON:
                    case StaticData.Shop.CategoryType.BODY:
                    case StaticData.Shop.CategoryType.ACCESSORY:
                        isSaleState[2] = true;
                        break;
                    case StaticData.Shop.CategoryType.CONSUME:
                        isSaleState[8] = true;
                        break;
                    case StaticData.Shop.CategoryType.ITEM:
                        isSaleState[3] = true;
                        break;
                }
            }
        }

        // A product is new when it is flagged IsNew and its item id is missing from the saved
        // "ShopProductList". With no saved list, every IsNew product is new. Example: IsNew items
        // A and B with [A] saved leaves only B new.
        foreach (Product product in productList) {
            if (product.IsNew) {
                bool isNew = false;
                List<string> productIdList = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<List<string>>("ShopProductList");
                if (productIdList.IsNullOrEmpty()) {
                    isNew = true;
                }
                else {
                    isNew = productIdList.Contains(product.ItemId) ? false : true;
                }

                if (isNew) {
                    switch ((StaticData.Shop.CategoryType)product.productServerData.category) {
                        case StaticData.Shop.CategoryType.WEAPON:
                        case StaticData.Shop.CategoryType.BODY:
                        case StaticData.Shop.CategoryType.ACCESSORY:
                            isAvatarNew = true;
                            break;
                        case StaticData.Shop.CategoryType.CONSUME:
                        // For the New badge, tickets count toward the Common tab together with
                        // consumables.
                        case StaticData.Shop.CategoryType.TICKET:
                            isConsumeNew = true;
                            break;
                        case StaticData.Shop.CategoryType.ITEM:
                            isItemNew = true;
                            break;
                    }
                }
            }
        }

        // OnSetTabIcon skips tabs it cannot find active; each tab it does find also clears
        // isRequest.
        OnSetTabIcon(TabMenuType.Avatar, isAvatarNew, isSaleState[2]);
        OnSetTabIcon(TabMenuType.Common, isConsumeNew, isSaleState[8]);
        OnSetTabIcon(TabMenuType.Equipments, isItemNew, isSaleState[3]);
        OnSetTabIcon(TabMenuType.SpecialOffers, false, false);
    }

    /// <summary>
    /// Handles category list replies; failed replies are ignored. A successful list first gets
    /// owned avatars merged in, then either advances a request chain or is shown according to
    /// selectedType.
    /// </summary>
    public void UI_ResultProductList(ErrorType errorType, BetterList<Product> productList)
    {
        if (errorType == ErrorType.Succeess) {
            // Runs for every successful list; requestShopListType decides which avatar part, if
            // any, is merged.
            UpdateAvatarInfo(productList);
            // Each avatar reply fills its list and requests the next part: BODY, then WEAPON, then
            // ACCESSORY. After ACCESSORY the state returns to NONE.
            if (this.requestShopListType == StaticData.Shop.CategoryType.BODY)
            {
                this.AvatarBodyListController.OnSetPotionListData(productList);
                this.requestShopListType = StaticData.Shop.CategoryType.WEAPON;
                UI_RequestProductList(this.requestShopListType);
            }
            else if (this.requestShopListType == StaticData.Shop.CategoryType.WEAPON)
            {
                this.AvatarWeaponListController.OnSetPotionListData(productList);
                this.requestShopListType = StaticData.Shop.CategoryType.ACCESSORY;
                UI_RequestProductList(this.requestShopListType);
            }
            else if (this.requestShopListType == StaticData.Shop.CategoryType.ACCESSORY)
            {
                this.AvatarAccListController.OnSetPotionListData(productList);
                this.requestShopListType = StaticData.Shop.CategoryType.NONE;
            }
            else if (this.requestShopListType == StaticData.Shop.CategoryType.CONSUME)
            {
                // Consumables fill the shop list and chain to tickets, returning before the badge
                // step. The TICKET reply then falls through to the branches below.
                this.ShopListController.OnSetPotionListData(productList);
                this.requestShopListType = StaticData.Shop.CategoryType.TICKET;
                UI_RequestProductList(this.requestShopListType);
                return;
            }

            // On the Avatar tab no list is shown here; a still-owed first request only sets the
            // tab badges.
            if (this.selectedType == TabMenuType.Avatar)
            {
                if (this.isInit && this.isRequest)
                {
                    SetTabIcons(productList);
                    this.isInit = false;
                }
                return;
            }
            else
            {
                if (this.isInit && this.isRequest)
                {
                    // The first uncategorised reply only sets tab badges and is not shown as a
                    // list.
                    SetTabIcons(productList);
                    this.isInit = false;
                    return;
                }
                else
                {
                    if (this.selectedType == TabMenuType.Cash)
                    {
                        // The gold-pack list is recognised by its first product's item id; other
                        // Cash-tab replies are shown as they are.
                        if (productList[0].ItemId == Constants.ITEM_GOLD_PACK_STRING || productList[0].ItemId == Constants.ITEM_GOLD_PACK_1K_STRING || productList[0].ItemId == Constants.ITEM_GOLD_PACK_1M_STRING)
                        {
                            // Copies into a new list so that the rows appended below leave the
                            // passed-in list unchanged.
                            BetterList<Product> tempGoldProductList = new BetterList<Product>();
                            foreach (Product data in productList)
                            {
                                tempGoldProductList.Add(data);
                            }

                            // The offerwall row has PriceString "0", which is non-empty, so
                            // OnBuyProduct sends it to UI_RequestBuyByCash. There IsRealCash
                            // passes "Offerwall" to RalratiaManager.Buy.
                            Product product = new Product();
                            product.ProductId = "Offerwall";
                            product.ItemId = StaticData.StaticdataConstants.CASH;
                            product.IconPath = "icon_CASH";
                            product.Name = (Locale.Locale)"UI.Shop.OfferWall";
                            product.PriceString = "0";
                            product.SalePrice = -1;
                            product.PaymentType = PayType.Cash;
                            product.PaymentCode = string.Empty;
                            product.IsNew = false;
                            product.IsHot = false;
                            product.IsSale = false;
                            product.IsRealCash = true;
                            tempGoldProductList.Add(product);

                            // Sort reorders the manager's own inAppDescription list in place,
                            // using InAppDescriptionData.SortPrice.
                            List<InAppDescriptionData> sortedInAppDescription = SingletonMonoBehaviour<RalratiaManager>.Instance.inAppDescription;
                            sortedInAppDescription.Sort(InAppDescriptionData.SortPrice);
                            foreach (InAppDescriptionData inappData in sortedInAppDescription)
                            {
                                // Only CARAT and MONTHLY_CARAT store products become rows, and
                                // both are built the same way; every other type is skipped.
                                if (SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.GetTypeOfPid(inappData.pid) == InAppPurchaseProduct.ProductType.CARAT)
                                {
                                    Product newProduct = new Product();
                                    newProduct.ProductId = inappData.pid;
                                    newProduct.ItemId = StaticData.StaticdataConstants.CASH;
                                    newProduct.IconPath = "icon_CASH";
                                    newProduct.Name = inappData.localizedTitle;
                                    // The displayed price is the currency for the payment code
                                    // followed by the store price.
                                    newProduct.PriceString = string.Format("{0}{1}", StaticFunctions.GetCurrency(inappData.paymentCode), inappData.price);
                                    newProduct.SalePrice = -1;
                                    newProduct.PaymentType = PayType.Cash;
                                    newProduct.PaymentCode = inappData.paymentCode;
                                    newProduct.IsNew = false;
                                    newProduct.IsHot = false;
                                    newProduct.IsSale = false;
                                    newProduct.IsRealCash = true;
                                    tempGoldProductList.Add(newProduct);
                                }
                                else if (SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.GetTypeOfPid(inappData.pid) == StaticData.InAppPurchaseProduct.ProductType.MONTHLY_CARAT)
                                {
                                    Product newProduct = new Product();
                                    newProduct.ProductId = inappData.pid;
                                    newProduct.ItemId = StaticData.StaticdataConstants.CASH;
                                    newProduct.IconPath = "icon_CASH";
                                    newProduct.Name = inappData.localizedTitle;
                                    newProduct.PriceString = string.Format("{0}{1}", StaticFunctions.GetCurrency(inappData.paymentCode), inappData.price);
                                    newProduct.SalePrice = -1;
                                    newProduct.PaymentType = PayType.Cash;
                                    newProduct.PaymentCode = inappData.paymentCode;
                                    newProduct.IsNew = false;
                                    newProduct.IsHot = false;
                                    newProduct.IsSale = false;
                                    newProduct.IsRealCash = true;
                                    tempGoldProductList.Add(newProduct);
                                }
                            }

                            this.ShopListController.OnSetPotionListData(tempGoldProductList);
                            return;
                        }

                    }
                    this.ShopListController.OnSetPotionListData(productList);
                }
            }
        }
    }

    public void UI_ResultProductList(ErrorType errorType, BetterList<Lobby.Shop.UIStruct.FunctionallyItem> funcItemsInfo, BetterList<Product> productList)
    {
        if (errorType == ErrorType.Succeess) {
            // The product list is shown only on the Tickets and Common tabs, with true passed to
            // OnSetPotionListData.
            if (this.selectedType == TabMenuType.Tickets || this.selectedType == TabMenuType.Common) {
                this.ShopListController.OnSetPotionListData(productList, true);
            }

            // A still-owed first request sets the tab badges from this reply. Here isInit alone
            // gates it, while the other overload also checks isRequest.
            if (this.isInit) {
                SetTabIcons(productList);
                this.isInit = false;
                return;
            }
        }
    }

    // 판매 요청
    public void UI_RequestItemSell(int uniqueId, int count)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.Sell(uniqueId, count);
    }

    // 구매 팝업에서 필요한 변수
    void SetShopListType(string type)
    {
        // Maps a forced-item or currency id to a resource kind; an unmatched id leaves
        // functionallyType at its previous value.
        if (type == Constants.ITEM_MONSTERWAVE_TICKET_FORCED_STRING)
        {
            this.functionallyType = ShopListType.MONSTER_WAVE_TICKET;
        }
        else if (type == Constants.ITEM_ARENA_TICKET_FORCED_STRING)
        {
            this.functionallyType = ShopListType.ARENA_TICKET;
        }
        else if (type == Constants.ITEM_TEAM_ARENA_TICKET_FORCED_STRING)
        {
            this.functionallyType = ShopListType.TEAM_ARENA_TICKET;
        }
        else if (type == Constants.ITEM_STAMINA_FORCED_STRING)
        {
            this.functionallyType = ShopListType.STAMINA;
        }
        else if (type == Constants.ITEM_GOLD_PACK_STRING || type == Constants.ITEM_GOLD_PACK_1K_STRING || type == Constants.ITEM_GOLD_PACK_1M_STRING)
        {
            this.functionallyType = ShopListType.Gold;
        }
        else if (type == StaticData.StaticdataConstants.CASH)
        {
            this.functionallyType = ShopListType.Cash;
        }
    }

    // 구매창 팝업
    public void OnBuyProduct(Product _info)
    {
        // Any product with a non-empty PriceString goes straight to the cash path and skips
        // SetShopListType. This includes the Cash tab's store and offerwall rows.
        if (!string.IsNullOrEmpty(_info.PriceString))
        {
            UI_RequestBuyByCash(_info);
            return;
        }

        // The name-change ticket opens its own popup, with Show called before Init.
        if (_info.ItemId == "CHARACTER_NAME_CHANGE_TICKET")
        {
            this.PopupCharacterNameChange.Show();
            this.PopupCharacterNameChange.Init(_info);
        }
        else if (_info.ItemId == "EXSUPERIOR_EQUIPMENT_TRANSFER_TICKET" || _info.ItemId == "EQUIPMENT_TRANSFER_TICKET" || _info.ItemId == "SOCKET_TRANSFER_TICKET")
        {
            // Transfer tickets open the transfer controller with the ticket's sub tab, product id
            // and sale price. long.Parse throws if ProductId is not numeric.
            ItemData item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[_info.ItemId];
            SingletonMonoBehaviour<UIShopManager>.Instance.transferItemController.Init(item.InventorySubTab, long.Parse(_info.ProductId), _info.SalePrice);
        }
        else
        {
            // Every other product opens the generic buying popup.
            this.PopupItemBuying.Show();
            this.PopupItemBuying.Init(_info, null);
        }
        SetShopListType(_info.ItemId);
    }

    // 골드구매 요청
    public void UI_RequestBuyByGold(StaticData.Shop.CategoryType category, Product product)
    {
        // The itemInfo indexer throws if the product's item id has no static data.
        ItemData item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[product.ItemId];
        // Blocked only when all of these hold: the inventory is full, the tab is not Avatar, Cash
        // or Tickets, and the item belongs to the NONE inventory that UI_ResultInventoryInfo
        // measures. With isInvenFull true, such an item is stopped on Equipments but goes through
        // on Tickets.
        if (this.isInvenFull && this.selectedType != TabMenuType.Avatar && this.selectedType != TabMenuType.Cash && this.selectedType != TabMenuType.Tickets && item.InventoryTab == StaticData.ItemData.InventoryTabType.NONE)
        {
            Popup.ShowPopupInventoryFull("Root Panel");
            this.popupType = PopupType.None;
            return;
        }
        // Kept for the success banner and the OverFlow error text.
        this.buyingProduct = product;
        shopController.BuyByGold(category, product.ProductId);
    }

    // 캐시구매 요청
    public void UI_RequestBuyByCash(Product product)
    {
        // Applies the same full-inventory gate as UI_RequestBuyByGold.
        ItemData item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[product.ItemId];
        if (this.isInvenFull && this.selectedType != TabMenuType.Avatar && this.selectedType != TabMenuType.Cash && this.selectedType != TabMenuType.Tickets && item.InventoryTab == StaticData.ItemData.InventoryTabType.NONE)
        {
            Popup.ShowPopupInventoryFull("Root Panel");
            this.popupType = PopupType.None;
            return;
        }

        this.buyingProduct = product;
        // Real-money products go to the store manager. The outcome arrives through its OnPurchase
        // event, which OnEnable routes to purchaseFinished.
        if (product.IsRealCash)
        {
            SingletonMonoBehaviour<RalratiaManager>.Instance.Buy(product.ProductId);
        }
        else
        {
            // Transfer tickets bought with in-game cash open the transfer controller instead of
            // buying directly. SendPopupOk's transfer cases later send BuyTransferTicket with the
            // controller's choices.
            if (item.InventorySubTab == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET || item.InventorySubTab == StaticData.ItemData.AccountTicketType.SOCKET_TRANSFER_TICKET)
            {
                this.transferItemController.Init(item.InventorySubTab, long.Parse(product.ProductId), product.SalePrice);
            }
            else
            {
                shopController.BuyByCash(product.ProductId, null, null);
            }
        }
    }

    // 아이템 구매요청 결과
    public void UI_ResultBuyItem(ErrorType errorType, List<Product> list)
    {
        // On success this hides the tooltip, refreshes player info, plays a sound chosen by tab,
        // updates avatar lists and counts if needed, and shows the success banner. Any other code
        // goes to OnErrorUIInventory.
        if (errorType == ErrorType.Succeess) {
            if (this.PopupShopTooltip.gameObject.activeSelf) {
                this.PopupShopTooltip.Hide();
            }

            SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();

            // The sound prefab path is this prefix plus a name chosen by tab. On Cash, the coin
            // sound plays only when functionallyType is Gold.
            string strSound = "Sound/Prefab/UI/";
            switch (this.selectedType) {
                case TabMenuType.Equipments:
                    strSound += "InvenMove_Accessory";
                    break;

                case TabMenuType.Common:
                    strSound += "InvenMove_Potion";
                    break;

                case TabMenuType.Cash:
                    if (this.functionallyType == ShopListType.Gold) {
                        strSound += "Item_Coin";
                    }
                    else {
                        strSound += "InvenMove_Rune";
                    }
                    break;

                case TabMenuType.Tickets:
                    strSound += "InvenMove_Potion";
                    break;

                case TabMenuType.Avatar:
                    strSound += "InvenMove_Rune";

                    // Each bought avatar is marked Owned in the list for its part. The itemInfo
                    // indexer throws for an id with no static data.
                    foreach (Product data in list) {
                        ItemData item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[data.ItemId];
                        if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY) {
                            AvatarBodyListController.OnChangeShopListData(data, Lobby.Shop.UIStruct.AvataStateType.Owned);
                        }
                        else if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON) {
                            AvatarWeaponListController.OnChangeShopListData(data, Lobby.Shop.UIStruct.AvataStateType.Owned);
                        }
                        else if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY) {
                            AvatarAccListController.OnChangeShopListData(data, Lobby.Shop.UIStruct.AvataStateType.Owned);
                        }
                    }

                    // 갯수 갱신
                    UILabel counting_AvatarBody = GameObject.Find("Label_BodyCount").GetComponent<UILabel>();
                    // The counts are reread from AccountManager and written to the labels found by
                    // name.
                    counting_AvatarBody.text = SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount.ToString();

                    UILabel counting_AvatarWeapon = GameObject.Find("Label_WeaponCount").GetComponent<UILabel>();
                    counting_AvatarWeapon.text = SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount.ToString();

                    UILabel counting_AvatarAcc = GameObject.Find("Label_AccCount").GetComponent<UILabel>();
                    counting_AvatarAcc.text = SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount.ToString();

                    // Activates the buy-all lock when no tried-on item is left to buy.
                    UpdateBuyAllButtonState();
                    break;

                default:
                    strSound += "InvenMove_Rune";
                    break;
            }

            if (!gameObject.GetComponent<UISoundController>()) {
                gameObject.AddComponent<UISoundController>();
            }
            gameObject.GetComponent<UISoundController>().prefabName = strSound;
            gameObject.GetComponent<UISoundController>().Play();

            if (list.Count > 0)
            {
                // With results, the banner names the last product and passes the count; three
                // products use the plural "Products" format.
                this.StartCoroutine(this.ShowResultSuccess(list[list.Count - 1].Name.Localize(), list.Count));
            }
            else
            {
                // With an empty result, the banner uses buyingProduct's localized name with its
                // first newline removed. Remove(index, 1) drops only that one character.
                string strName = this.buyingProduct.Name.Localize();
                int index = strName.IndexOf("\n");
                if (index >= 0) {
                    strName = strName.Remove(index, 1);
                }

                this.StartCoroutine(this.ShowResultSuccess(strName, list.Count));
            }
        }
        else {
            OnErrorUIInventory(errorType);
        }
    }

    /// <summary>
    /// Repeats Button_BuyAll's filter without prices: tried-on items that are not in the avatar
    /// inventory and pass IsAbleToBuy. When none remain it activates the lock; otherwise it leaves
    /// the lock as it is.
    /// </summary>
    void UpdateBuyAllButtonState()
    {
        List<Lobby.Inventory.SlotData> invenAvatarList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(StaticData.ItemData.InventoryTabType.AVATAR_TAB);
        List<string> purchaseList = new List<string>();
        foreach (Lobby.Shop.UIStruct.EquipItemData info in this.avatarWearList) {
            bool isWearing = false;
            foreach (Lobby.Inventory.SlotData slotInfo in invenAvatarList) {
                if (slotInfo.itemData.Id == info.ItemId) {
                    isWearing = true;
                    break;
                }
            }

            if (!isWearing && this.shopController.IsAbleToBuy(info.ItemId)) {
                purchaseList.Add(info.ItemId);
            }
        }

        if (purchaseList.Count == 0)
        {
            this.lockBuyAll.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the purchase banner for 1.6 seconds. The name is bracketed, for example "[ Sword ] ",
    /// and wrapped in the "Products" format when cnt is over 1. buyingProduct is cleared before the
    /// wait.
    /// </summary>
    public IEnumerator ShowResultSuccess(string name, int cnt)
    {
        this.resultSuccess.SetActive(true);
        string locale = Locale.Locale.Localize("UI.Shop.BuyResultSuccess");
        string buyingProductName = string.Empty;
        builder.Length = 0;
        builder.Append("[ ");
        builder.Append(name);
        builder.Append(" ] ");
        if (cnt > 1)
        {
            buyingProductName = string.Format(Locale.Locale.Localize("UI.Shop.Products"), builder.ToString());
        }
        else
        {
            buyingProductName = builder.ToString();
        }
        this.buyingProduct = null;
        string successStr = string.Format(locale, buyingProductName);
        this.labelSuccess.text = successStr;
        yield return new WaitForSeconds(1.6f);
        this.resultSuccess.SetActive(false);
    }

    /// <summary>
    /// Uses the same banner and timing as ShowResultSuccess, with the given text shown as is.
    /// </summary>
    public IEnumerator ShowResultFail(string _txt)
    {
        this.resultSuccess.SetActive(true);
        this.labelSuccess.text = _txt;
        yield return new WaitForSeconds(1.6f);
        this.resultSuccess.SetActive(false);
    }

    // shoplist 구입
    public void OnShowBuyingPopup(ShopListType _type)
    {
        // 아바타 화일때는 열수 없음!
        if (this.selectedType != TabMenuType.Avatar)
        {
            // Does nothing on the Avatar tab. Elsewhere it records the resource kind and opens the
            // functional list popup at offset 100.
            this.functionallyType = _type;
            PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", _type, 100);
        }
    }

    // 아바타 착용 리스트
    public void UI_RequestItemEquip(long uniqueId, StaticData.ItemData.InventoryTabType invenType)
    {
        // Marks the next equipment refresh as an equip, so UI_ResultEquipmentList gives the
        // selected avatar the Equipped state.
        this.isRequestItemEquip = true;
        SingletonMonoBehaviour<InventoryManager>.Instance.Equip(uniqueId, invenType);
    }

    // 아바타 착용 벗기
    public void UI_RequestItemUnequip(long uniqueId, StaticData.ItemData.InventoryTabType invenType)
    {
        // Resets the model at once, without waiting for a server reply: the character's base body,
        // no accessory effect, and the current weapon mesh path fetched with true.
        this.isRequestItemEquip = false;
        SingletonMonoBehaviour<InventoryManager>.Instance.Unequip(uniqueId, invenType);

        this.UpdatePlayerMesh(SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCharacterBodyMeshPath());
        this.UpdateAvatarAccesoryEffect(null);
        this.UpdateWeaponMesh(SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentWeaponMeshPath(true));
    }

    // 보유한 아바타 선택시 임시 상태로 자신에게 착용
    public void UI_RequestWear(string productId)
    {
        this.shopController.Wear(productId);
    }

    // avata저장
    public void UI_ResultWear(ErrorType errorType, Dictionary<StaticData.ItemData.Equip.PartType, Lobby.Shop.UIStruct.EquipItemData> equippedItems)
    {
        // A null or empty map returns early, leaving avatarWearList, the slots and the lock as
        // they were.
        if (errorType == ErrorType.Succeess) {
            if (equippedItems == null || equippedItems.Count == 0) {
                return;
            }

            // Rebuilt from scratch on each reply, so it holds exactly the avatar parts in the map.
            this.avatarWearList = new List<Lobby.Shop.UIStruct.EquipItemData>();
            bool checkBodyStatus = false;
            bool checkWeaponStatus = false;
            bool checkAccStatus = false;
            foreach (var item in equippedItems) {
                if (item.Key == StaticData.ItemData.Equip.PartType.AVATAR_BODY) {
                    OnSetAvatarSlot(this.avatarBody, item.Value.itemData);
                    this.avatarWearList.Add(item.Value);
                    // True when that part's list reports the item as buyable; parts missing from
                    // the map keep false.
                    checkBodyStatus = this.AvatarBodyListController.OnCheckBuyingAvaterItem(item.Value.ItemId);
                }
                else if (item.Key == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON) {
                    OnSetAvatarSlot(this.avatarWeapon, item.Value.itemData);
                    this.avatarWearList.Add(item.Value);
                    checkWeaponStatus = this.AvatarWeaponListController.OnCheckBuyingAvaterItem(item.Value.ItemId);
                }
                else if (item.Key == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY) {
                    OnSetAvatarSlot(this.avatarAcc, item.Value.itemData);
                    this.avatarWearList.Add(item.Value);
                    checkAccStatus = this.AvatarAccListController.OnCheckBuyingAvaterItem(item.Value.ItemId);
                }
            }

            // Unlocked when at least one tried-on part can be bought. With the body owned and the
            // weapon buyable, false || true turns the lock off.
            this.lockBuyAll.SetActive(!(checkBodyStatus || checkWeaponStatus || checkAccStatus));
        }
    }

    // 사용자 데이터 한건 벗기
    public void UI_RequestTakeOff(string productId)
    {
        this.shopController.TakeOff(productId);
    }

    // 전체 착장 벗기
    public void UI_RequestTakeAllOff()
    {
        // Flags the request so that UI_ResultTakeOff restores real equipment only after a
        // take-all-off.
        this.isTakeAllOff = true;
        this.shopController.TakeAllOff();
    }

    // 모두 해제 해가지고 서버에서 다시 모두 벗가가지고 왔을때의 콜백
    public void UI_ResultTakeOff(ErrorType errorType, Dictionary<StaticData.ItemData.Equip.PartType, Lobby.Shop.UIStruct.EquipItemData> equippedItems)
    {
        if (errorType == ErrorType.Succeess) {
            // Slots are hidden and list selections cleared before the reply's remaining parts are
            // redrawn.
            OnResetAvatarSlot();

            if (equippedItems == null || equippedItems.Count == 0)
            {
                // After a take-all-off with nothing left worn, selections are cleared, the stored
                // equipment list is replayed to redraw real equipment on the slots and model, and
                // the flag is cleared. An empty reply without the flag leaves every slot hidden.
                if (this.isTakeAllOff)
                {
                    this.AvatarBodyListController.OnSelecShopList(-1);
                    this.AvatarWeaponListController.OnSelecShopList(-1);
                    this.AvatarAccListController.OnSelecShopList(-1);
                    UI_ResultEquipmentList(this.equipedItemList);
                    this.isTakeAllOff = false;
                }
            }
            else
            {
                // Remaining tried-on parts are redrawn on the slots only; the model is not
                // reloaded here.
                foreach (var item in equippedItems)
                {
                    if (item.Key == StaticData.ItemData.Equip.PartType.AVATAR_BODY)
                    {
                        OnSetAvatarSlot(this.avatarBody, item.Value.itemData);
                    }
                    else if (item.Key == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
                    {
                        OnSetAvatarSlot(this.avatarWeapon, item.Value.itemData);
                    }
                    else if (item.Key == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
                    {
                        OnSetAvatarSlot(this.avatarAcc, item.Value.itemData);
                    }
                }
            }
        }
    }

    public void UpdateEquipments(List<KritikaMobile.Network.Model.InventoryModel> list)
    {
        // Ignores the event's list and rereads the current equipment from InventoryManager.
        UI_ResultEquipmentList(SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList());
    }

    // 아바타 착용 리스트 응답
    public void UI_ResultEquipmentList(List<Lobby.Inventory.SlotData> list)
    {
        // Rebuilds the avatar slots and the model from real equipment. Steps: hide the slots,
        // clear ShopController's wearing info, update the selected avatar's list state, redraw
        // each equipped part, lock buy-all, and clear the list selections.
        OnResetAvatarSlot();
        this.shopController.ClearWearingInfo();

        // 장착 된 리스트 체크
        this.equipedItemList = list;
        Lobby.Shop.UIStruct.AvataStateType avatarStatus = this.isRequestItemEquip ? Lobby.Shop.UIStruct.AvataStateType.Equipped : Lobby.Shop.UIStruct.AvataStateType.Owned;
        // For an unequip (Owned), the selected avatar's entry is updated before the loop, whether
        // or not it is still in the list. For an equip, only the matching entry inside the loop is
        // updated.
        if (this.selectedAvatarData != null && avatarStatus == Lobby.Shop.UIStruct.AvataStateType.Owned)
        {
            if (this.selectedAvatarData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY)
            {
                this.AvatarBodyListController.OnChangeShopListData(this.selectedAvatarData.UniqueId, avatarStatus);
            }
            else if (this.selectedAvatarData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
            {
                this.AvatarWeaponListController.OnChangeShopListData(this.selectedAvatarData.UniqueId, avatarStatus);
            }
            else if (this.selectedAvatarData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
            {
                this.AvatarAccListController.OnChangeShopListData(this.selectedAvatarData.UniqueId, avatarStatus);
            }
        }

        // Holds the accessory effect path already applied, because a body entry reloads the player
        // mesh. Order [accessory, body] applies the effect, replaces the body, then applies the
        // effect again. Order [body, accessory] finds null at the body and applies the effect at
        // the accessory.
        string accland = null;
        foreach (Lobby.Inventory.SlotData info in list) {
            if (info.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY)
            {
                OnSetAvatarSlot(this.avatarBody, info.itemData);
                this.UpdatePlayerMesh(info.itemData.EquipInfo.MeshPath);
                if (accland != null)
                {
                    this.UpdateAvatarAccesoryEffect(accland);
                }
            }
            else if (info.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
            {
                OnSetAvatarSlot(this.avatarWeapon, info.itemData);
                this.UpdateWeaponMesh(info.itemData.EquipInfo.MeshPath);
            }
            else if (info.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
            {
                OnSetAvatarSlot(this.avatarAcc, info.itemData);
                this.UpdateAvatarAccesoryEffect(info.itemData.EquipInfo.EffectPath);
                accland = info.itemData.EquipInfo.EffectPath;
            }

            // The selected avatar's list entry gets avatarStatus when the avatar appears in the
            // equipment list.
            if (this.selectedAvatarData != null && this.selectedAvatarData.UniqueId == info.UniqueId)
            {
                if (this.selectedAvatarData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY)
                {
                    this.AvatarBodyListController.OnChangeShopListData(this.selectedAvatarData.UniqueId, avatarStatus);
                }
                else if (this.selectedAvatarData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
                {
                    this.AvatarWeaponListController.OnChangeShopListData(this.selectedAvatarData.UniqueId, avatarStatus);
                }
                else if (this.selectedAvatarData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
                {
                    this.AvatarAccListController.OnChangeShopListData(this.selectedAvatarData.UniqueId, avatarStatus);
                }
            }
        }
        // Buy-all is locked after every refresh; UI_ResultWear unlocks it when something tried on
        // can be bought.
        this.lockBuyAll.SetActive(true);

        // 스테이터스 체크
        StaticData.ClassData.Status tempstatus = SingletonMonoBehaviour<PlayerManager>.Instance.PlayerStatus;
        float tempPower = SingletonMonoBehaviour<PlayerManager>.Instance.CalculateCurrentCharacterPower(tempstatus);

        // 모두 초기화
        this.AvatarBodyListController.OnSelecShopList(-1);
        this.AvatarWeaponListController.OnSelecShopList(-1);
        this.AvatarAccListController.OnSelecShopList(-1);
    }

    void OnSetAvatarSlot(ItemSlot _slot, StaticData.ItemData _data)
    {
        // Builds display-only slot data with a stack count of 1 and shows the slot.
        _slot.gameObject.SetActive(true);
        Lobby.Inventory.SlotData data = new Lobby.Inventory.SlotData();
        data.itemData = _data;
        data.StackCount = 1;
        _slot.SetItemSlotInfo(data);
    }

    /// <summary>
    /// Sets the New and Sale badges on the tab found as "Tab_" plus the name. A missing tab returns
    /// before anything changes, including isRequest.
    /// </summary>
    void OnSetTabIcon(TabMenuType _type, bool _isNew, bool _isSale)
    {
        GameObject tabObj = GameObject.Find("Tab_" + _type.ToString());
        if (tabObj == null)
        {
            return;
        }
        ShopTabItem tab = tabObj.GetComponent<ShopTabItem>();

        tab.IconNew.SetActive(_isNew);
        tab.IconSale.SetActive(_isSale);
        // The reply handler sets isInit false in the same call, before Update runs again, so
        // clearing isRequest here does not trigger a second first request.
        this.isRequest = false;
    }

    public void UI_ResultInventoryInfo()
    {
        // Reads the first inventory whose type is NONE and marks it full when ItemCount is at
        // least Size: 50 of 50 is full, 49 of 50 is not. With no such inventory, the flag keeps
        // its previous value.
        List<Lobby.Inventory.AbstractInventoryController> temp = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();
        foreach (Lobby.Inventory.AbstractInventoryController invenController in temp)
        {
            if (invenController.InvenType == StaticData.ItemData.InventoryTabType.NONE)
            {
                this.isInvenFull = invenController.ItemCount >= invenController.Size;
                break;
            }
        }
    }

    public void OnShowShopTooltip(Product _selectedItem)
    {
        // Show is called before Init.
        this.PopupShopTooltip.Show();
        this.PopupShopTooltip.Init(_selectedItem);
    }

    // 아바타 관리
    void OnRequestAvatarList()
    {
        // Starts the avatar list chain at BODY; UI_ResultProductList then requests WEAPON and
        // ACCESSORY in turn.
        this.requestShopListType = StaticData.Shop.CategoryType.BODY;
        UI_RequestProductList(this.requestShopListType);
    }

    /// <summary>
    /// Merges owned avatars of the requested part into a product list, then sorts the list by
    /// avatar state.
    /// </summary>
    void UpdateAvatarInfo(BetterList<Product> productList)
    {
        // Maps the requested category to an avatar part; any other category leaves NONE.
        StaticData.ItemData.Equip.PartType tempPart = StaticData.ItemData.Equip.PartType.NONE;
        switch (this.requestShopListType)
        {
            case StaticData.Shop.CategoryType.BODY:
                tempPart = StaticData.ItemData.Equip.PartType.AVATAR_BODY;
                break;

            case StaticData.Shop.CategoryType.WEAPON:
                tempPart = StaticData.ItemData.Equip.PartType.AVATAR_WEAPON;
                break;

            case StaticData.Shop.CategoryType.ACCESSORY:
                tempPart = StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY;
                break;
        }

        // For each owned avatar of the part: if the list sells it, that product gets the inventory
        // UniqueId and the Equipped or Owned state. Otherwise a product is built from the slot,
        // appended, given that state and registered with shopController as not on sale.
        List<Lobby.Inventory.SlotData> invenAvatarList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(StaticData.ItemData.InventoryTabType.AVATAR_TAB);
        foreach (Lobby.Inventory.SlotData info in invenAvatarList) {
            if (info.itemData.EquipInfo != null && info.itemData.EquipInfo.Part == tempPart) {
                bool isEquip = false;
                // 상점에 노출
                foreach (Product data in productList) {
                    if (data.ItemId == info.itemData.Id) {
                        data.UniqueId = info.UniqueId;
                        if (info.IsEquipped) {
                            data.avataState = Lobby.Shop.UIStruct.AvataStateType.Equipped;
                        }
                        else {
                            data.avataState = Lobby.Shop.UIStruct.AvataStateType.Owned;
                        }
                        isEquip = true;
                        break;
                    }
                }

                // 보유만한 아바타는 퍼스트에 노출
                if (!isEquip) {
                    Product productInfo = new Product(info);
                    productList.Add(productInfo);
                    if (info.IsEquipped) {
                        productInfo.avataState = Lobby.Shop.UIStruct.AvataStateType.Equipped;
                    }
                    else {
                        productInfo.avataState = Lobby.Shop.UIStruct.AvataStateType.Owned;
                    }
                    this.shopController.AddNotSaledAvatar(productInfo);
                }
            }
        }

        // Sorts ascending by avataState's integer value; equal states compare as 0.
        productList.Sort(delegate (Product l, Product r) { return (int)l.avataState < (int)r.avataState ? -1 : l.avataState == r.avataState ? 0 : 1; });
    }

    // 스테이터스 표시창
    IEnumerator ShowAvatarStatus()
    {
        OnResetAvatarStatus();

        this.avatarStatus.SetActive(true);
        this.avatarStatus.GetComponent<AvatarStatusViewer>().OnSetData();
        this.avatarStatus.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        // HideAvatarStatus destroys the tween component. A destroyed Unity object compares equal
        // to null, so the next show adds a fresh TweenScale.
        if (this.twAvatarStatusShow == null) {
            this.twAvatarStatusShow = avatarStatus.AddComponent<TweenScale>();
        }
        this.twAvatarStatusShow.from = new Vector3(0.0f, 1.0f, 1.0f);
        this.twAvatarStatusShow.to = Vector3.one;
        this.twAvatarStatusShow.duration = 0.2f;
        this.twAvatarStatusShow.method = UITweener.Method.EaseOut;
        this.twAvatarStatusShow.Play(true);

        yield return new WaitForSeconds(4.0f);
        this.StartCoroutine("HideAvatarStatus");
    }

    IEnumerator HideAvatarStatus()
    {
        // Plays the tween backwards and waits 0.4 seconds, twice the 0.2-second tween. It then
        // removes the tween component and resets the panel.
        this.twAvatarStatusShow.PlayReverse();
        yield return new WaitForSeconds(0.4f);

        if (avatarStatus.GetComponent<TweenScale>())
        {
            DestroyImmediate(avatarStatus.GetComponent<TweenScale>());
        }
        this.OnResetAvatarStatus();
    }

    void OnResetAvatarStatus()
    {
        // Stops only a pending HideAvatarStatus, by name. A running ShowAvatarStatus keeps going
        // and starts its own hide later.
        this.StopCoroutine("HideAvatarStatus");

        if (this.twAvatarStatusShow != null)
        {
            this.twAvatarStatusShow.ResetToBeginning();
        }
        // An X scale of 0 matches the tween's start value.
        this.avatarStatus.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        this.avatarStatus.SetActive(false);
    }

    void OnShowHaveAvatar()
    {
        // The first callback after Init is swallowed. Each later one filters all three lists to
        // owned avatars, or shows them all again.
        if (this.isInitCheckAvatarHaveItem)
        {
            this.isInitCheckAvatarHaveItem = false;
            return;
        }

        this.AvatarBodyListController.OnSetOwenedListData(this.checkHaveAvatar.value);
        this.AvatarWeaponListController.OnSetOwenedListData(this.checkHaveAvatar.value);
        this.AvatarAccListController.OnSetOwenedListData(this.checkHaveAvatar.value);
    }

    public void UI_OnSetAvatarHideSetting(bool _isHideBody, bool _isHideWeapon, bool _isHideAcc)
    {
        // A new list replaces toggleValues, in body, weapon, accessory order.
        toggleValues = new List<bool>();
        toggleValues.Add(_isHideBody);
        toggleValues.Add(_isHideWeapon);
        toggleValues.Add(_isHideAcc);

        OnSetAvatarHideSetting(toggleValues);
    }

    void OnSetAvatarHideSetting(List<bool> _values)
    {
        // Icons always follow the flags: true gives "icon_eye" and false gives "icon_eye_dim".
        // Toggles are written only while the hide popup is open.
        for (int i = 0, max = 3; i < max; i++)
        {
            this.AvatarHideIcons[i].spriteName = _values[i] ? "icon_eye" : "icon_eye_dim";

            if (this.avatarHidePopup.activeSelf)
            {
                this.AvatarHideToggles[i].value = _values[i];
            }
        }
    }

    void OnShowAvatarHideSetting()
    {
        // Reads checkHideAvatar through UIToggle.current. Turning it on opens the hide popup and
        // hides the eye icons; turning it off closes the popup and shows them.
        UILabel label = this.checkHideAvatar.gameObject.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = (UIToggle.current.value) ? Locale.Locale.Localize("UI.Shop.AvatarHideComplete") : Locale.Locale.Localize("UI.Shop.AvatarHideButton");
        }

        this.avatarHidePopup.SetActive(UIToggle.current.value);
        foreach (UISprite icon in this.AvatarHideIcons)
        {
            icon.gameObject.SetActive(!UIToggle.current.value);
        }

        // From the second run on, closing the popup reads the flags back from the toggles; before
        // that, the loaded toggleValues stay.
        if (!UIToggle.current.value && this.isShowAvatarHide)
        {
            this.toggleValues = new List<bool>();
            foreach (UIToggle toggle in this.AvatarHideToggles)
            {
                this.toggleValues.Add(toggle.value);
            }
        }

        // Every change, opening or closing, saves the flags under the character's key, drops the
        // try-on state and asks the server to take everything off.
        this.OnSetAvatarHideSetting(this.toggleValues);
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<List<bool>>(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name + "HideAvatarSetting", this.toggleValues);
        this.avatarWearList.Clear();
        this.selectedAvatarData = null;
        this.UI_RequestTakeAllOff();
        this.isShowAvatarHide = true;
    }

    /// <summary>
    /// Runs for each hide toggle. The label shows On or Off, and all three toggle values are saved
    /// before the model is rebuilt.
    /// </summary>
    void OnChageAvatarHideCheckBox()
    {
        UILabel label = UIToggle.current.gameObject.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = (UIToggle.current.value) ? Locale.Locale.Localize("UI.Shop.AvatarHideOn") : Locale.Locale.Localize("UI.Shop.AvatarHideOff");
        }

        List<bool> tempValue = new List<bool>();
        foreach (UIToggle toggle in this.AvatarHideToggles)
        {
            tempValue.Add(toggle.value);
        }

        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<List<bool>>(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name + "HideAvatarSetting", tempValue);
        // Rebuilds the whole model the same way Start does, then registers the new mesh with the
        // drag controller.
        this.modelMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
        this.modelMeshController.LoadPlayerMesh(this.model3D, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentBodyMeshPath(), SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentWeaponMeshPath());
        this.modelMeshController.LoadCurrentPlayerEffect(this.model3D);
        this.modelMeshController.LoadEquipmentEffect(this.model3D, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentAvatarAccessoryPath(), StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
        this.modelPan.GetComponent<MouseDragWheelController>().AddTarget(this.modelMeshController.PlayerMesh.PlayerMesh.transform);
    }

    /// <summary>
    /// Reloads the body, weapon, class effect and accessory effect using the current awakening-look
    /// setting.
    /// </summary>
    public void OnHideAwakening()
    {
        this.modelMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
        this.modelMeshController.LoadPlayerMesh(this.model3D, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentBodyMeshPath(), SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentWeaponMeshPath());
        this.modelMeshController.LoadCurrentPlayerEffect(this.model3D);
        this.modelMeshController.LoadEquipmentEffect(this.model3D, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentAvatarAccessoryPath(), StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
        this.modelPan.GetComponent<MouseDragWheelController>().AddTarget(this.modelMeshController.PlayerMesh.PlayerMesh.transform);
        return;
    }

    void OnResetAvatarSlot()
    {
        // Clears the selection in all three lists and hides all three slots.
        this.AvatarBodyListController.OnSelecShopList(-1);
        this.AvatarWeaponListController.OnSelecShopList(-1);
        this.AvatarAccListController.OnSelecShopList(-1);
        this.avatarBody.gameObject.SetActive(false);
        this.avatarWeapon.gameObject.SetActive(false);
        this.avatarAcc.gameObject.SetActive(false);
    }

    public void UpdateWeaponMesh(string meshPath)
    {
        this.modelMeshController.UpdateWeaponMesh(meshPath);
    }

    /// <summary>
    /// Swaps the body mesh, reloads the class effect and registers the new mesh; the accessory
    /// effect is not loaded here.
    /// </summary>
    public void UpdatePlayerMesh(string meshPath)
    {
        this.modelMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
        this.modelMeshController.UpdatePlayerMesh(this.model3D, meshPath);
        this.modelMeshController.LoadCurrentPlayerEffect(this.model3D);
        this.modelPan.GetComponent<MouseDragWheelController>().AddTarget(this.modelMeshController.PlayerMesh.PlayerMesh.transform);
        return;
    }

    public void UpdateAvatarAccesoryEffect(string effectPath)
    {
        // Loads the effect under the AVATAR_ACCESSORY part name; UI_RequestItemUnequip passes null
        // here.
        this.modelMeshController.LoadEquipmentEffect(this.model3D, effectPath, StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
    }

    public void UI_ResultItemEquip(ErrorType errorType)
    {
        OnErrorUIInventory(errorType);
    }

    /// <summary>
    /// Turns an error code into feedback. popupType starts as Error, and only NotEnoughGold,
    /// NotEnoughCash, NotEnoughSlot and OverFlow replace it.
    /// </summary>
    void OnErrorUIInventory(ErrorType _error)
    {
        this.popupType = PopupType.Error;
        switch (_error)
        {
            case ErrorType.NotEnoughGold:
                this.popupType = PopupType.NotEnoughGold;
                // These two-button popups offer a follow-up; on OK, SendPopupOk opens the gold or
                // cash list for these types.
                UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
                break;

            case ErrorType.NotEnoughCash:
                this.popupType = PopupType.NotEnoughCash;
                UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
                break;

            case ErrorType.NotEnoughSlot:
                this.popupType = PopupType.NotEnoughSlot;
                UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.Inven.NotEquipment");
                break;

            case ErrorType.OverFlow:
                this.popupType = PopupType.OverFlow;

                // The product name may contain "{0}", which is filled with the product's Count:
                // "Potion x{0}" with Count 10 becomes "[ Potion x10 ]". The message shows in the
                // banner, not in a popup.
                string strItem = "[ " + this.buyingProduct.Name + " ]";
                if (strItem.IndexOf("{0}") >= 0) {
                    strItem = string.Format(strItem, this.buyingProduct.Count);
                }
                builder.Length = 0;
                builder.Append("[ef7e00]");
                builder.Append(string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), strItem));
                builder.Append("[-]");
                this.StartCoroutine(this.ShowResultFail(builder.ToString()));
                break;

            case ErrorType.NotSupport:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.NotSupport");
                break;

            case ErrorType.ClassWasNotMatch:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.ClassWasNotMatch");
                break;

            case ErrorType.NotExist:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.NotExist");
                break;

            case ErrorType.NotEquipment:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.NotEquipment");
                break;

            case ErrorType.NotEnoughLevel:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.NotEnoughLevel");
                break;

            case ErrorType.EquippedItemCantSell:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.EquippedItemCantSell");
                break;

            case ErrorType.EquippedItemCantMove:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.EquippedItemCantMove");
                break;

            case ErrorType.WrongPart:
            case ErrorType.NotEnoughStackCount:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.NotSupport");
                break;

            // Page errors show nothing.
            case ErrorType.PageWasNostExist:
                break;

            case ErrorType.PageCannotAccess:
                break;

            case ErrorType.LimitCount:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Shop.Error.CountLimit");
                break;

            case ErrorType.LimitTime:
                // Offset 100 is used when PopupFunctionallyList reports IsInit, matching the
                // offset it is opened with; otherwise the default 20 is used.
                int tempOffset = PopupFunctionallyList.IsInit() ? 100 : 20;
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, "UI.Shop.Error.TimeLimit", tempOffset);
                break;

            case ErrorType.InvalidDate:
                tempOffset = PopupFunctionallyList.IsInit() ? 100 : 20;
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, "UI.Shop.Error.InvalidDate", tempOffset);
                break;

            default:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.NotSupport");
                break;
        }
    }

    /// <summary>
    /// Standard 500 by 300 popup on "Root Panel" at offset 20.
    /// </summary>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        Popup.ShowPopup(_type, "Root Panel", 500, 300, _str, 20);
    }

    /// <summary>
    /// Same popup with a width chosen by the caller, such as 520 for the pet-lock message.
    /// </summary>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _wid)
    {
        Popup.ShowPopup(_type, "Root Panel", _wid, 300, _str, 20);
    }

    public void CharacterDetailInfo(string charName)
    {
        // Requests another character's details by name. The reply goes to OnRecvDetailInfo and
        // errors go to OnDetailInfoError.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data(
            "Name", charName
        ), OnRecvDetailInfo, OnDetailInfoError);
    }

    void OnRecvDetailInfo(string data)
    {
        // A reply that maps to null shows nothing. The detail popup is activated and filled only
        // when it is assigned.
        var model = LitJson.JsonMapper.ToObject<CharacterInfoModel>(data);
        if (model == null)
        {
            return;
        }

        if (this.PopupCharDetailInfo != null)
        {
            this.PopupCharDetailInfo.gameObject.SetActive(true);
            this.PopupCharDetailInfo.OnSetCharacterStatusInfo(model);
        }
    }

    bool OnDetailInfoError(GeneralErrorModel errorModel)
    {
        return false;
    }

    /// <summary>
    /// Acts on the OK answer of the popup that popupType names.
    /// </summary>
    void SendPopupOk()
    {
        switch (this.popupType)
        {
            case PopupType.Error:
                break;

            case PopupType.NotEnoughGold:
                if (this.PopupShopTooltip.gameObject.activeSelf)
                {
                    this.PopupShopTooltip.Hide();
                }

                // For not enough gold, closes the tooltip and opens the gold list at offset 100.
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", ShopListType.Gold, 100);
                break;

            case PopupType.NotEnoughCash:
                if (this.PopupShopTooltip.gameObject.activeSelf)
                {
                    this.PopupShopTooltip.Hide();
                }

                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", ShopListType.Cash, 100);
                break;

            case PopupType.NotEnoughSlot:
                break;

            // The open-slot request leads to the inventory scene; a full socket inventory leads to
            // the socket scene.
            case PopupType.RequestOpenSlot:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_INVENTORY, null, true);
                break;

            case PopupType.SocketInvenFull:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_SOCKET, null, true);
                break;

            case PopupType.ShowMonthlyPackageLastDays:
                SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventMonthly, true);
                break;

            case PopupType.OpenMonthlyPackageLastDays:
                SingletonMonoBehaviour<LimitedPackageManager>.Instance.IsOpenMonthlyPackageLastDayPopup = true;
                SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventMonthly, true);
                break;

            case PopupType.TransferEquipment:
            case PopupType.TransferSocket:
                // Buys the transfer ticket with the ticket, item and target character chosen in
                // the transfer controller.
                this.shopController.BuyTransferTicket(this.transferItemController.TicketId, this.transferItemController.TransferItemId, this.transferItemController.SelectedCharacterId);
                break;

            case PopupType.RenameSuccess:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_HALL, null, true);
                break;

            default:
                break;
        }

        // NotEnoughGold and NotEnoughCash stay set after the top-up list opens; every other type
        // returns to None.
        if (this.popupType != PopupType.NotEnoughCash && this.popupType != PopupType.NotEnoughGold)
        {
            this.popupType = PopupType.None;
        }
    }

    /// <summary>
    /// Acts on the No answer; both not-enough types only close the tooltip.
    /// </summary>
    void SendPopupNo()
    {
        switch (this.popupType)
        {
            case PopupType.Error:
                break;

            case PopupType.NotEnoughGold:
                if (this.PopupShopTooltip.gameObject.activeSelf)
                {
                    this.PopupShopTooltip.Hide();
                }
                    break;

            case PopupType.NotEnoughCash:
                if (this.PopupShopTooltip.gameObject.activeSelf)
                {
                    this.PopupShopTooltip.Hide();
                }
                break;

            case PopupType.NotEnoughSlot:
                break;

            case PopupType.RequestOpenSlot:
                // Below the pet level, No shows a level message, sets popupType to Error and
                // returns before the reset to None. At or above that level, No loads the pet
                // scene.
                if (SingletonMonoBehaviour<PlayerManager>.Instance.accountMaxLevel < StaticData.Constants.OPEN_PET_LEVEL)
                {
                    this.popupType = PopupType.Error;
                    builder.Length = 0;
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(StaticData.Constants.OPEN_PET_LEVEL);
                    builder.Append("[-]");
                    string strLevel = builder.ToString();
                    string strClose = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", strLevel);
                    UI_OnShowPopup(Popup.PopupSetType.OneButton, strClose);
                    return;
                }

                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_PET, null, true);
                break;

            default:
                break;
        }

        this.popupType = PopupType.None;
    }

    void purchaseFinished(bool isSuccess)
    {
        // Only a successful purchase made while the level-up flag is set clears the flag, deletes
        // the two saved keys and removes the package entry. The timer is reinitialised after every
        // purchase result.
        if (isSuccess && isLevelupPackagePurchasing) {
            isLevelupPackagePurchasing = false;

            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("LevelupPackage");
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("InGameLevelup");

            packageListController.DestroyLevelupPackage();
        }

        LevelupPackageTimer.Init();
    }

    public void UpdateByTrade(KritikaMobile.Network.Model.ItemExchangeResultModel result)
    {
        // Only trades that yield an avatar-tab item recheck buy-all. The indexer throws for an
        // item id with no static data.
        ItemData item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[result.resultItem.itemId];
        if (item.InventoryTab == StaticData.ItemData.InventoryTabType.AVATAR_TAB)
        {
            UpdateBuyAllButtonState();
        }
    }
    
    /// <summary>
    /// Adds one entry per product under the main grid, numbered from 0. It then lays out the grid
    /// and hides its loading label.
    /// </summary>
    public void SetMainRecommendedData(List<Product> productList)
    {
        for (int i = 0; i < productList.Count; i++)
        {
            GameObject go = Instantiate(shopContentGameObject) as GameObject;
            go.transform.parent = mainRecommendedGrid.transform;
            // Reparenting through transform.parent keeps the world scale, so the local scale is
            // reset to 1 under the grid.
            go.transform.localScale = Vector3.one;
            go.GetComponent<ShopListContents>().Index = i;
            go.GetComponent<ShopListContents>().OnSetData(productList[i], SingletonMonoBehaviour<PlayerManager>.Instance.GetPower());
        }
        mainRecommendedGrid.Reposition();
        mainRecommendedLoadingLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does the same as SetMainRecommendedData, but for the category grid and its loading label.
    /// </summary>
    public void SetCategoryRecommendedData(List<Product> productList)
    {
        for (int i = 0; i < productList.Count; i++)
        {
            GameObject go = Instantiate(shopContentGameObject) as GameObject;
            go.transform.parent = categoryRecommendedGrid.transform;
            go.transform.localScale = Vector3.one;
            go.GetComponent<ShopListContents>().Index = i;
            go.GetComponent<ShopListContents>().OnSetData(productList[i], SingletonMonoBehaviour<PlayerManager>.Instance.GetPower());
        }
        categoryRecommendedGrid.Reposition();
        categoryRecommendedLoadingLabel.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Purchase results reach purchaseFinished only while this component is enabled. OnEnable
        // also pushes this screen onto the back-key stack.
        SingletonMonoBehaviour<RalratiaManager>.Instance.OnPurchase += purchaseFinished;
        this.PushStack();
    }

    void OnDisable()
    {
        SingletonMonoBehaviour<RalratiaManager>.Instance.OnPurchase -= purchaseFinished;
        this.RemoveStack();
    }

    public void PushStack() {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    /// <summary>
    /// Touches BackKeyManager only when its IsInit reports true.
    /// </summary>
    public void RemoveStack() {
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit) {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    /// <summary>
    /// The back key behaves like Button_GoLobby. GameObject.Find needs that button to be active,
    /// and its name must parse as a ButtonType.
    /// </summary>
    public void BackKeyResponse() {
        GameObject tempGo = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(tempGo);
        return;
    }
}
