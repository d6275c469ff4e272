/*
 * Combines, upgrades and promotes items, linking three tabs, grade or menu buttons and a slot
 * popup to InventoryManager requests. A tab change flows through OnSelectTab and OnSetPage to
 * relabel the buttons; a click picks a grade or ex-superior menu, a candidate list is fetched and
 * sorted, and UI_OnResultCombineItems sizes the popup and sets its costs. Confirming sends a
 * request, and UI_OnResultCombine shows one result or, for several, reloads the lists and plays a
 * multi-result animation. The chosen tab, grade, menu, superior part state and costs live in
 * fields all these steps share, and popupType tells SendPopupOk which confirmation was accepted.
 */
using Lobby.GambleBox;
using Lobby.GambleBox.UIStruct;
using Lobby.Inventory;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using KritikaMobile.Network.Model;
using static Chatting;

public class UICombineManager : SingletonMonoBehaviour<UICombineManager>, IBackKeyResponse
{
    #region ENUM

    /// <summary>
    /// Each member name must equal a button GameObject name, because OnClickButtonEvent parses the
    /// clicked object's name into this enum and an unmatched name throws. For Button_0 to Button_4
    /// the digit after the underscore is also read as a grade index on the upgrade and change-part
    /// tabs.
    /// </summary>
    public enum ButtonType
    {
		Button_GoLobby,
		Button_Help,
        Button_0,
        Button_1,
        Button_2,
        Button_3,
        Button_4,
        Button_NotEnoughLevel,
    }
    /// <summary>
    /// Names must equal the Type strings set on the tab controllers in Init, since OnSetPage parses
    /// them back, and UPGRADE and CHANGE_PART are also parsed by name into
    /// InventoryManager.CombineType when requests are built.
    /// </summary>
    public enum TabMenuType
    {
        UPGRADE,
        CHANGE_PART,
        EXSUPERIOR,
    }

    /// <summary>
    /// Ordinals follow declaration order from 0, matching Button_0 to Button_3 in
    /// OnClickButtonEvent and the button index used for labels in OnSetCombineExSuperiorButtons, so
    /// the four members light up the first four buttons.
    /// </summary>
    public enum ExSuperiorMenuType
    {
        COMBINE_EXSUPERIOR,
        ABSORB_SOCKET,
        EXSUPERIOR_PROMOTE,
        EXSUPERIOR_ENCHANT_MANUFACTURE,
    }

    /// <summary>
    /// Records which popup is open so the shared OK and cancel handlers know what to do;
    /// SendPopupOk switches on it and resets it to None, except when an absorb confirmation must
    /// stay pending.
    /// </summary>
    public enum PopupType
    {
        None,
        Error,
        NotEnoughRequestGold,
        NotEnoughRequestCash,
        NotEnoughItemCount,
        NotEnoughLevel,
        NotEnoughLapis,
        NotEnoughCombineTargetEnhanceLevel,
        NotEnoughSuccessionMaterial,
        RequestExUpgradeItem,
        RequestExAbsorbItem,
        RequestExAbsorbItemRetryConfirm,
        RequestCash
    }
    #endregion

    #region SERIALIZE FIELD
    [SerializeField]
	public PopupCombineSelectGrade PopupCombineSelectGrade;
	[SerializeField]
	public PopupCombineResult PopupCombineResult;
    [SerializeField]
    public GambleRandomBoxAniController PopupCombineAllResult;
    [SerializeField]
    public PopupCombineMaxLevel PopupCombineMaxLevel;
    [SerializeField]
	public EnhancePageListController itemList;
	[SerializeField]
	public UILabel labelItemCnt;
	[SerializeField]
	public UILabel labelPopupHelpTitle;
	[SerializeField]
	public UILabel labelPopupHelpDesc;
    [SerializeField]
    public GameObject lockUpgradeLegendary;

    [SerializeField]
    public GameObject PopupCombineSelectSuperiorPart;
    [SerializeField]
    public UIScrollView panelButtons;
    [SerializeField]
    public GameObject buttonExsuperiorLock;
    [SerializeField]
	public GameObject helpPopup;
	#endregion

	#region HideInInspector field
	/// <summary>
	/// Init reads indices 0, 1 and 2 and assigns them UPGRADE, CHANGE_PART and EXSUPERIOR in that
	/// order, so at least three toggles must be set here.
	/// </summary>
	public List<UIToggle> tabs = new List<UIToggle>();
	/// <summary>
	/// Button i is paired by name with the scene objects LabelButton_i and IconNew_i, which the
	/// button setup methods look up with GameObject.Find.
	/// </summary>
	public List<UIButton> buttons = new List<UIButton>();

	[HideInInspector]
	public int maxSlotNum = 4;

    [HideInInspector]
    public PopupType popupType = PopupType.None;

    [HideInInspector]
    public StaticData.ItemData.ItemGrade SelectedGrade
    {
        get
        {
            return selectedGrade;
        }
    }
    /// <summary>
    /// Grade picked with a grade button; it is also the grade GetCombineMaterialList queries and
    /// the grade costs are computed for.
    /// </summary>
    private StaticData.ItemData.ItemGrade selectedGrade = StaticData.ItemData.ItemGrade.Low;
    [HideInInspector]
	public TabMenuType selectedType = TabMenuType.UPGRADE;
    [HideInInspector]
    public ExSuperiorMenuType exSuperiorMenuType;

    [HideInInspector]
    public List<SlotData> selectedCombineItemList = new List<SlotData>();

	private List<SlotData> itemCombineResult = new List<SlotData>();

	[HideInInspector]
	public bool isCombineResultOpen = false;

	private StringBuilder builder = new StringBuilder();

    [HideInInspector]
    public bool isSuperiorRandom = false;

    private bool isSuperiorMaxLevel = false;
    [HideInInspector]
    public int superiorPartType = -2;
    /// <summary>
    /// Level key passed to the upgrade table when the max-level superior option is chosen.
    /// </summary>
    private readonly int SUPERIOR_UPGRADE_LEVEL = 65;

    [HideInInspector]
    public string selectedTabType;

    /// <summary>
    /// Costs computed for the current setup and handed to the popup's Init; the ex-superior paths
    /// reset them to 0.
    /// </summary>
    private int goldValue = 0;
    private int lapisValue = 0;

    /// <summary>
    /// Set after the first warning that the item at index 0 already holds absorb data, so the next
    /// call of OnPopupRequestExAbsorbItem shows the before-and-after comparison instead; cleared on
    /// cancel or when the absorb is sent.
    /// </summary>
    private bool isRequestExAbsorbItemRetryConfirm;
    #endregion

    #region UNITY METHODS

    /// <summary>
    /// Each tab's change event is routed to OnSelectTab. The buttons are labelled for UPGRADE, the
    /// starting value of selectedType, before any tab event arrives, and the inventory is sorted
    /// before the enhance list is requested.
    /// </summary>
    public override void Init()
	{        
        foreach (UIToggle tab in this.tabs)
        {
            if (tab != null)
            {
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }
        // These Type strings are what OnSetPage later parses back into TabMenuType, and the titles
        // come from the localization key UI.Combine followed by the same name.
        this.tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.UPGRADE.ToString();
        this.tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.CHANGE_PART.ToString();
        this.tabs[2].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.EXSUPERIOR.ToString();

        this.tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Combine." + TabMenuType.UPGRADE);
        this.tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Combine." + TabMenuType.CHANGE_PART);
        this.tabs[2].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Combine." + TabMenuType.EXSUPERIOR);
        OnSetCombineButtons();

        SingletonMonoBehaviour<InventoryManager>.Instance.Sort();
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemList();
    }

    /// <summary>
    /// Consumes a one-shot Combine flag left in PlayerManager's scene values: when it reads "true"
    /// and an inventory item was preselected, the matching tab is marked to start active and the
    /// item's grade is opened after a frame. The key is removed whatever its value, so returning to
    /// this scene later does not repeat the preselection.
    /// </summary>
    private void Start()
    {
        bool isStartOn = false;
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("Combine"))
        {
            string key = SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["Combine"];
            if (key == "true")
            {
                isStartOn = true;
            }
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("Combine");
        }

        //디폴트 강화
        tabs[2].startsActive = false;
        // Enchant-group items belong to the change-part tab; every other item opens on the upgrade
        // tab. invenSelectedItem is cleared so the preselection is used only once.
        if (isStartOn && SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem != null)
        {
            SlotData slotData = SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem;
            SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = null;

            if (slotData.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
            {
                tabs[1].startsActive = true;
                tabs[0].startsActive = false;
            }
            else
            {
                tabs[0].startsActive = true;
            }

            StartCoroutine(StartSelectGrade(slotData));           
        }

        //초월 아이템 강화 잠금
        buttonExsuperiorLock.SetActive((int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < StaticData.Constants.OPEN_COMBINE_EXSUPERIOR_LEVEL);
        if (buttonExsuperiorLock.activeSelf)
        {
            UILabel label = buttonExsuperiorLock.GetComponentInChildren<UILabel>();
            label.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), StaticData.Constants.OPEN_COMBINE_EXSUPERIOR_LEVEL.ToString());
        }
    }

    /// <summary>
    /// Waits one frame so the toggles marked with startsActive apply and OnSelectTab sets
    /// selectedType before the grade is chosen. The item is then passed to OnClickItemSlot with an
    /// empty name, which splits into a single element and therefore adds the item to a slot instead
    /// of removing one.
    /// </summary>
    private IEnumerator StartSelectGrade(SlotData slotData)
    {
        yield return null;
        SelectGrade(slotData.itemData.Grade);
        OnClickItemSlot(slotData, string.Empty);
    }

    private void Update()
	{

	}
	#endregion

	#region CLICK EVENTS PUBLIC
	/// <summary>
	/// Handles every screen button: a click sound component is attached on first use and played,
	/// then the object's name selects the action.
	/// </summary>
	public void OnClickButtonEvent(GameObject _go)
	{
		if (!_go.GetComponent<UISoundController>())
		{
			_go.AddComponent<UISoundController>();
		}
		_go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		_go.GetComponent<UISoundController>().Play();

		ButtonType _type = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);

        switch (_type)
        {
            // Acts as a back button: with the grade popup open, a superior change-part combine
            // whose part picker is hidden returns to that picker with its part reset and its list
            // reloaded, and any other open popup is hidden with the superior state cleared. With
            // no popup open the scene is left.
            case ButtonType.Button_GoLobby:
                if (PopupCombineSelectGrade.gameObject.activeSelf)
                {
                    if (selectedType == TabMenuType.CHANGE_PART && selectedGrade == StaticData.ItemData.ItemGrade.Superior && !PopupCombineSelectSuperiorPart.activeSelf)
                    {
                        superiorPartType = -2;
                        GetCombineMaterialList(InventoryManager.CombineType.CHANGE_PART, StaticData.ItemData.ItemGrade.Superior);
                        OnShowPopupCombineSelectSuperiorPart();
                    }
                    else
                    {
                        PopupCombineSelectGrade.OnHide();
                        OnResetSuperiorCombine();
                    }
                }
                else
                {
                    SceneLoader.LoadBack();
                }
                break;
            case ButtonType.Button_Help:
                labelPopupHelpTitle.text = Locale.Locale.Localize("UI.Help.Combine.Title");
                labelPopupHelpDesc.text = Locale.Locale.Localize("UI.Help.Combine.Desc");
                helpPopup.GetComponent<PopupWindow>().Show();
                break;
            case ButtonType.Button_0:
            case ButtonType.Button_1:
            case ButtonType.Button_2:
            case ButtonType.Button_3:
            case ButtonType.Button_4:
                {
                    // -1 marks a fresh selection, which lets UI_OnResultCombineItems reinitialise
                    // the ex-superior popup through OnSelectExSuperior.
                    PopupCombineSelectGrade.slotIndex = -1;
                    if (selectedType == TabMenuType.CHANGE_PART || selectedType == TabMenuType.UPGRADE)
                    {
                        // The digit after the underscore is the grade index, shifted by one on the
                        // change-part tab to match the labels from OnSetCombineButtons; for
                        // example Button_2 selects grade value 2 on the upgrade tab and 3 on the
                        // change-part tab.
                        string[] split = _go.name.Split(new char[] { '_' });
                        if (split.Count() < 2)
                        {
                            return;
                        }
                        if (selectedType == TabMenuType.UPGRADE)
                        {
                            SelectGrade((StaticData.ItemData.ItemGrade)System.Convert.ToInt32(split[1]));
                        }
                        else
                        {
                            SelectGrade((StaticData.ItemData.ItemGrade)System.Convert.ToInt32(split[1]) + 1);
                        }
                    }
                    else
                    {
                        // On the ex-superior tab the button picks a menu; Button_4 matches no case
                        // and keeps the previous menu.
                        if (_type == ButtonType.Button_0)
                        {
                            exSuperiorMenuType = ExSuperiorMenuType.COMBINE_EXSUPERIOR;
                        }
                        else if (_type == ButtonType.Button_1)
                        {
                            exSuperiorMenuType = ExSuperiorMenuType.ABSORB_SOCKET;
                        }
                        else if (_type == ButtonType.Button_2)
                        {
                            exSuperiorMenuType = ExSuperiorMenuType.EXSUPERIOR_PROMOTE;
                        }
                        else if (_type == ButtonType.Button_3)
                        {
                            exSuperiorMenuType = ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE;
                        }

                        // The gold shown for ex-superior menus starts at zero before the target
                        // list is loaded.
                        goldValue = 0;
                        GetExSuperiorTargetList();
                    }
                }
                break;
            case ButtonType.Button_NotEnoughLevel:
                popupType = PopupType.NotEnoughLevel;
                UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Skill.ErrorMessage.NotEnoughCash"));
                break;
        }
	}

    /// <summary>
    /// Ignored while the grade popup is already open, so a second button click cannot replace a
    /// selection in progress. On the change-part tab the superior part is reset first, and Superior
    /// opens the part picker while other grades clear any superior state; the candidate list is
    /// then requested for the new grade.
    /// </summary>
    private void SelectGrade(StaticData.ItemData.ItemGrade grade)
    {
        if (PopupCombineSelectGrade.gameObject.activeSelf)
        {
            return;
        }

        selectedGrade = grade;

        if (selectedType == TabMenuType.CHANGE_PART)
        {
            superiorPartType = -2;
            if (selectedGrade == StaticData.ItemData.ItemGrade.Superior)
            {
                OnShowPopupCombineSelectSuperiorPart();
            }
            else
            {
                OnResetSuperiorCombine();
            }
        }
        UI_OnRequestCombineItems();
    }

    /// <summary>
    /// Shows the superior part picker over the grade popup, hiding the popup's empty-list panel and
    /// turning on its lapis count display.
    /// </summary>
    private void OnShowPopupCombineSelectSuperiorPart()
    {
        PopupCombineSelectSuperiorPart.SetActive(true);
        PopupCombineSelectGrade.panelNotEnoughTagetList.gameObject.SetActive(false);
        PopupCombineSelectGrade.OnActiveLapisCountInfo(true);
    }

    private void LoadScene(string sceneName)
	{
		SceneLoader.Load(sceneName, null, true, false, null);
	}

	/// <summary>
	/// UIToggle fires onChange both for the tab being switched off and the one switched on, so only
	/// the newly active toggle is handled. Open popups are closed first so no selection from the
	/// previous tab survives into the new page.
	/// </summary>
	private void OnSelectTab()
	{
		if (UIToggle.current.value == true)
		{
			if (PopupCombineSelectGrade.gameObject.activeSelf == true)
			{
				PopupCombineSelectGrade.OnHide();
            }

            if (PopupCombineSelectSuperiorPart.activeSelf == true)
            {
                PopupCombineSelectSuperiorPart.SetActive(false);
            }

            selectedTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
            OnSetPage(selectedTabType);
        }
	}

	/// <summary>
	/// The tab string is parsed into TabMenuType, so it must be one of its member names. Superior
	/// state is cleared on every tab change before the buttons are rebuilt for the new tab, and the
	/// button panel scrolls back to its start.
	/// </summary>
	public void OnSetPage(string _selectedTabType)
	{
        panelButtons.ResetPosition();
        selectedType = (TabMenuType)System.Enum.Parse(typeof(TabMenuType), _selectedTabType);

        OnResetSuperiorCombine();
       
        switch (selectedType)
        {
            case TabMenuType.UPGRADE:
            case TabMenuType.CHANGE_PART:
                OnSetCombineButtons();
                break;
            case TabMenuType.EXSUPERIOR:
                OnSetCombineExSuperiorButtons();
                break;
        }
    }

	/// <summary>
	/// Labels each button with a grade-coloured "[Grade] Tab" text; button i stands for grade i on
	/// the upgrade tab and grade i + 1 on the change-part tab. Buttons hidden by the ex-superior
	/// page are reactivated here. The legendary upgrade lock shows while the character level is
	/// below OPEN_COMBINE_UPGRADE_LEGENDARY_LEVEL.
	/// </summary>
	private void OnSetCombineButtons()
	{
        lockUpgradeLegendary.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < StaticData.Constants.OPEN_COMBINE_UPGRADE_LEGENDARY_LEVEL);
        if (lockUpgradeLegendary.activeSelf)
        {
            UILabel label = GameObject.Find("Label_Lock_UPGRADE_Legendary").GetComponent<UILabel>();
            if (label != null)
            {
                label.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), StaticData.Constants.OPEN_COMBINE_UPGRADE_LEGENDARY_LEVEL.ToString());
            }
        }

        for (int i = 0; i < buttons.Count; i++)
		{
			buttons[i].gameObject.SetActive(true);
            UILabel label2 = GameObject.Find("LabelButton_" + i).GetComponent<UILabel>();
            StaticData.ItemData.ItemGrade grade =  StaticData.ItemData.ItemGrade.Low;
			if (selectedType == TabMenuType.UPGRADE)
			{
                grade = (StaticData.ItemData.ItemGrade)i;
                builder.Length = 0;
                builder.Append(StaticFunctions.GetColorItemGrade(grade));
                builder.Append("[");
                builder.Append(Locale.Locale.Localize("UI.ItemGrade." + grade));
                builder.Append("] ");
                builder.Append(Locale.Locale.Localize("UI.Combine." + selectedType));
                label2.text = builder.ToString();
            }
			else if (selectedType == TabMenuType.CHANGE_PART)
			{
                grade = (StaticData.ItemData.ItemGrade)(i + 1);
                builder.Length = 0;
                builder.Append(StaticFunctions.GetColorItemGrade(grade));
                builder.Append("[");
                builder.Append(Locale.Locale.Localize("UI.ItemGrade." + grade));
                builder.Append("] ");
                builder.Append(Locale.Locale.Localize("UI.Combine." + selectedType));
                label2.text = builder.ToString();
            }
			
			UISprite IconNew = GameObject.Find("IconNew_" + i).GetComponent<UISprite>();
            // The new-item icon shows when the inventory holds enough materials for at least one
            // full combine of that grade; on the change-part tab only enchant-group items count.
            // For example, 13 materials with 6 slots give 13 / 6 = 2 and the icon shows, while 5
            // materials give 0 and it hides.
            if (selectedType != TabMenuType.EXSUPERIOR)
            {
                List<SlotData> combineMaterialList = new List<SlotData>();
                InventoryManager.CombineType combineType = InventoryManager.CombineType.CHANGE_PART;

                switch (selectedType)
                {
                    case TabMenuType.UPGRADE:
                        combineType = InventoryManager.CombineType.UPGRADE;
                        break;
                    case TabMenuType.CHANGE_PART:
                        combineType = InventoryManager.CombineType.CHANGE_PART;
                        break;
                }

                if (selectedType == TabMenuType.CHANGE_PART)
                {
                    List<SlotData> list = InventoryManager.Instance.GetCombineMaterialList(combineType, grade, true, StaticData.ItemData.Equip.PartType.NONE);
                    for (int j = 0; j < list.Count; j++)
                    {
                        SlotData combineItem = list[j];
                        if (combineItem.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
                        {
                            combineMaterialList.Add(combineItem);
                        }
                    }
                }
                else
                {
                    combineMaterialList.AddRange(InventoryManager.Instance.GetCombineMaterialList(combineType, grade, false, StaticData.ItemData.Equip.PartType.NONE));
                }

                int IconNewActive = combineMaterialList.Count / getMaxSlotNum(selectedType, grade);
                if (IconNewActive > 0)
                {
                    IconNew.enabled = true;
                }
                else
                {
                    IconNew.enabled = false;
                }
            }
            else
            {
                IconNew.enabled = false;
            }

		}
	}

	/// <summary>
	/// Shows one button per ExSuperiorMenuType member, four in all, each labelled in the Superior
	/// grade colour with the localized menu name, and hides the rest; new-item icons are always off
	/// on this page.
	/// </summary>
	private void OnSetCombineExSuperiorButtons()
	{
        for (int i = 0; i < buttons.Count; i++)
        {
            if (i < (int)ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE + 1)
            {
                buttons[i].gameObject.SetActive(true);
                UILabel label2 = GameObject.Find("LabelButton_" + i).GetComponent<UILabel>();
                builder.Length = 0;
                builder.Append(StaticFunctions.GetColorItemGrade(StaticData.ItemData.ItemGrade.Superior));
                builder.Append(Locale.Locale.Localize("UI.Combine." + (ExSuperiorMenuType)i));
                label2.text = builder.ToString();

                UISprite IconNew = GameObject.Find("IconNew_" + i).GetComponent<UISprite>();
                if (IconNew)
                {
                    IconNew.enabled = false;
                }
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Only reacts while the grade popup is open and the superior part picker is closed. A name
	/// with an underscore removes the item from the slot given by the text after the first
	/// underscore; a name without one, including an empty name, adds it. A move sound plays either
	/// way.
	/// </summary>
	public void OnClickItemSlot(SlotData _itemInfo, string _name)
	{
		if (PopupCombineSelectGrade != null && PopupCombineSelectGrade.gameObject.activeSelf == true)
		{
            if (PopupCombineSelectSuperiorPart.activeSelf == true)
            {
                return;
            }
			string[] split = _name.Split(new char[] { '_' });
			if (split.Length > 1)
			{ 
				PopupCombineSelectGrade.OnRemoveSlotBox(split[1], _itemInfo);
			}
			else
			{
				PopupCombineSelectGrade.OnAddSlotBox(_itemInfo);
			}

			if (!PopupCombineSelectGrade.gameObject.GetComponent<UISoundController>())
			{
				PopupCombineSelectGrade.gameObject.AddComponent<UISoundController>();
			}
			PopupCombineSelectGrade.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Armor";
			PopupCombineSelectGrade.gameObject.GetComponent<UISoundController>().Play();
		}
	}

	/// <summary>
	/// Fills the inventory list and shows its size; for example 37 items display as the localized
	/// count label followed by " : 37".
	/// </summary>
	public void UI_OnResultEnhanceItemList(List<SlotData> list)
	{
		itemList.InitItemList(list);
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(list.Count);
		labelItemCnt.text = builder.ToString();
	}

	/// <summary>
	/// Marks the slots holding freshly combined items as new. For each result the list is scanned
	/// from the top: every slot before the match, and every empty slot, gets SetNew(false), the
	/// match gets SetNew(true), and slots after it keep their state. Does nothing when there are no
	/// results.
	/// </summary>
	public void OnSetNewItemList()
	{
		if (itemCombineResult.IsNullOrEmpty()) { return; }

		foreach (SlotData item in itemCombineResult)
		{
			for (int i = 0, j = itemList.itemList.Count; i < j; i++)
			{
				SlotData itemSlotData = itemList.itemList[i].GetComponent<ItemSlot>().itemSlotInfo;
				if (itemSlotData != null)
				{
					itemList.itemList[i].GetComponent<ItemSlot>().SetNew(itemSlotData.UniqueId == item.UniqueId);
					if (itemSlotData.UniqueId == item.UniqueId)
					{
						break;
					}
				}
				else
				{
					itemList.itemList[i].GetComponent<ItemSlot>().SetNew(false);
				}
			}
		}
	}
    #endregion

    #region CLICK EVENTS PRIVATE

    /// <summary>
    /// Maps the current tab to the InventoryManager.CombineType of the same name and requests its
    /// candidates for the selected grade.
    /// </summary>
    public void UI_OnRequestCombineItems()
    {
        InventoryManager.CombineType combineType = (InventoryManager.CombineType)System.Enum.Parse(typeof(InventoryManager.CombineType), selectedType.ToString());
        GetCombineMaterialList(combineType, selectedGrade);
    }

    public void GetCombineMaterialList(InventoryManager.CombineType combineType, StaticData.ItemData.ItemGrade grade)
    {
        bool useTotalSlot = false;
        
        // useTotalSlot is set for upgrades below Superior, for CHOOSE_PART and LEVEL_UPGRADE, and
        // for a random-part Superior upgrade; because && binds tighter than ||, the first test
        // reads as UPGRADE and grade below Superior.
        if (combineType == InventoryManager.CombineType.UPGRADE && (int)grade < (int)StaticData.ItemData.ItemGrade.Superior || 
                combineType == InventoryManager.CombineType.CHOOSE_PART || 
                combineType == InventoryManager.CombineType.LEVEL_UPGRADE || 
                (combineType == InventoryManager.CombineType.UPGRADE && grade == StaticData.ItemData.ItemGrade.Superior && isSuperiorRandom))
        {
            useTotalSlot = true;
        }

        // The query uses the field selectedGrade and the stored superior part; the grade argument
        // only affects the useTotalSlot test. A null list leaves the popup untouched.
        var list = InventoryManager.Instance.GetCombineMaterialList(combineType, selectedGrade, useTotalSlot, (StaticData.ItemData.Equip.PartType)superiorPartType);
        if (list != null)
        {
            // Order: enchant-group items first, then higher Probability of the enhance target,
            // then lower grade, then lower part. For example, two non-enchant items with
            // probabilities 0.8 and 0.5 sort as 0.8 then 0.5; with equal probability the lower
            // grade comes first.
            list.Sort(delegate (SlotData x, SlotData y)
            {
                if (x.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT && y.itemData.EquipInfo.Group != StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
                {
                    return -1;
                }
                else if (x.itemData.EquipInfo.Group != StaticData.ItemData.Equip.EquipmentGroup.ENCHANT && y.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
                {
                    return 1;
                }
                else
                {
                    if (x.EnhanceTargetItemData.Probability > y.EnhanceTargetItemData.Probability)
                    {
                        return -1;
                    }
                    else if(x.EnhanceTargetItemData.Probability < y.EnhanceTargetItemData.Probability)
                    {
                        return 1;
                    }
                    else
                    {
                        if (x.itemData.Grade < y.itemData.Grade)
                        {
                            return -1;
                        }
                        else if (x.itemData.Grade > y.itemData.Grade)
                        {
                            return 1;
                        }
                        else
                        {
                            if (x.itemData.EquipInfo.Part < y.itemData.EquipInfo.Part)
                            {
                                return -1;
                            }
                            else if (x.itemData.EquipInfo.Part > y.itemData.EquipInfo.Part)
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                }
            });
            UI_OnResultCombineItems(list);
        }
    }

    /// <summary>
    /// Picks the candidate source by menu: combining reads Superior items limited by
    /// COMBINE_EXSUPERIOR_MAXLEVEL, absorbing and promoting read ExSuperior items limited by
    /// COMBINE_EXSUPERIOR_ABSORB_LEVEL, and enchant manufacture reads the enchant ring materials.
    /// The sorted list goes to UI_OnResultCombineItems; a null list shows nothing.
    /// </summary>
    public void GetExSuperiorTargetList()
    {
        List<SlotData> list = null;

        if (exSuperiorMenuType == ExSuperiorMenuType.COMBINE_EXSUPERIOR)
        {
            list = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineExSuperialTargetList(StaticData.ItemData.ItemGrade.Superior, StaticData.Constants.COMBINE_EXSUPERIOR_MAXLEVEL);
        }
        else if (exSuperiorMenuType == ExSuperiorMenuType.ABSORB_SOCKET || exSuperiorMenuType == ExSuperiorMenuType.EXSUPERIOR_PROMOTE)
        {
            list = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineExSuperialTargetList(StaticData.ItemData.ItemGrade.ExSuperior, StaticData.Constants.COMBINE_EXSUPERIOR_ABSORB_LEVEL);
        }
        else if (exSuperiorMenuType == ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE)
        {
            list = SingletonMonoBehaviour<InventoryManager>.Instance.GetExEnchantRingMaterialList();
        }

        if (list != null)
        {
            if (exSuperiorMenuType == ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE)
            {
                // Negating the bool comparison puts equipped items first, since false sorts before
                // true; then lower enhance level, part, higher ex level and higher limit level.
                list.Sort(delegate (SlotData x, SlotData y)
                {
                    var compare = -x.IsEquipped.CompareTo(y.IsEquipped);
                    if (compare == 0)
                    {
                        compare = x.enhanceLevel.CompareTo(y.enhanceLevel);
                    }
                    if (compare == 0)
                    {
                        compare = x.itemData.EquipInfo.Part.CompareTo(y.itemData.EquipInfo.Part);
                    }
                    if (compare == 0)
                    {
                        compare = -x.exLevel.CompareTo(y.exLevel);
                    }
                    if (compare == 0)
                    {
                        compare = -x.itemData.EquipInfo.LimitLevel.CompareTo(y.itemData.EquipInfo.LimitLevel);
                    }

                    return compare;
                });
            }
            else
            {
                // Equipped first, then part, then higher ex level, higher enhance level and higher
                // limit level.
                list.Sort(delegate (SlotData x, SlotData y)
                {
                    var compare = -x.IsEquipped.CompareTo(y.IsEquipped);
                    if (compare == 0)
                    {
                        compare = x.itemData.EquipInfo.Part.CompareTo(y.itemData.EquipInfo.Part);
                    }
                    if (compare == 0)
                    {
                        compare = -x.exLevel.CompareTo(y.exLevel);
                    }
                    if (compare == 0)
                    {
                        compare = -x.enhanceLevel.CompareTo(y.enhanceLevel);
                    }
                    if (compare == 0)
                    {
                        compare = -x.itemData.EquipInfo.LimitLevel.CompareTo(y.itemData.EquipInfo.LimitLevel);
                    }

                    return compare;
                });
            }
            UI_OnResultCombineItems(list);
        }
    }

    /// <summary>
    /// Lists Superior materials of one part, sorted by part, then ascending enhance level, then
    /// ascending limit level.
    /// </summary>
    public void GetExSuperiorMaterials(StaticData.ItemData.Equip.PartType _partType)
    {
        var list = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineExSuperialMaterialList(StaticData.ItemData.ItemGrade.Superior, _partType);

        if (list != null)
        {
            list.Sort(delegate (SlotData x, SlotData y)
            {
                var compare = x.itemData.EquipInfo.Part.CompareTo(y.itemData.EquipInfo.Part);
                if (compare == 0)
                {
                    compare = x.enhanceLevel.CompareTo(y.enhanceLevel);
                }
                if (compare == 0)
                {
                    compare = x.itemData.EquipInfo.LimitLevel.CompareTo(y.itemData.EquipInfo.LimitLevel);
                }
                return compare;

            });
            UI_OnResultCombineItems(list);
        }
    }

    /// <summary>
    /// Lists sockets at COMBINE_EXSUPERIOR_SOCKETLEVEL, lower enhance level first and, at equal
    /// level, higher category first.
    /// </summary>
    public void GetExSuperiorSocketList()
    {
        var list = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineSocketList(StaticData.Constants.COMBINE_EXSUPERIOR_SOCKETLEVEL);

        if (list != null)
        {
            list.Sort(delegate (SlotData x, SlotData y)
            {
                var compare = x.enhanceLevel.CompareTo(y.enhanceLevel);
                if (compare == 0)
                {
                    compare = -x.itemData.EquipInfo.Category.CompareTo(y.itemData.EquipInfo.Category);
                }
                return compare;

            });
            UI_OnResultCombineItems(list);
        }
    }

    /// <summary>
    /// Lists opals at COMBINE_EXSUPERIOR_OPALLEVEL with higher enhance level first; at equal level,
    /// items whose id contains "bonus" in any letter case go after the others, and two bonus or two
    /// plain items compare equal.
    /// </summary>
    public void GetExSuperiorOpalList()
    {
        var list = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineOpalList(StaticData.Constants.COMBINE_EXSUPERIOR_OPALLEVEL);

        if (list != null)
        {
            list.Sort(delegate (SlotData x, SlotData y)
            {
                var compare = -x.enhanceLevel.CompareTo(y.enhanceLevel);
                if (compare == 0)
                {
                    if (x.itemData.Id.ToLower().Contains("bonus") && !y.itemData.Id.ToLower().Contains("bonus"))
                    {
                        compare = 1;
                    }
                    else if (!x.itemData.Id.ToLower().Contains("bonus") && y.itemData.Id.ToLower().Contains("bonus"))
                    {
                        compare = -1;
                    }
                }

                return compare;

            });
            UI_OnResultCombineItems(list);
        }
    }

    /// <summary>
    /// Lists ExSuperior materials of one part, lower ex level first, then lower enhance level.
    /// </summary>
    public void GetExPromoteList(StaticData.ItemData.Equip.PartType party)
    {
        var list = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineExSuperialMaterialList(StaticData.ItemData.ItemGrade.ExSuperior, party);

        if (list != null)
        {
            list.Sort(delegate (SlotData x, SlotData y)
            {
                if (x.exLevel > y.exLevel)
                {
                    return 1;
                }
                else if (x.exLevel < y.exLevel)
                {
                    return -1;
                }
                else
                {
                    return x.enhanceLevel.CompareTo(y.enhanceLevel);
                }
            });
        }

        // Unlike the other list getters, this one passes the list on even when it is null, so the
        // popup's CombineDataList can be set to null.
        UI_OnResultCombineItems(list);
    }
    /// <summary>
    /// Passes the enchant ring materials on unsorted.
    /// </summary>
    public void GetExEnchantRingMaterialList()
    {
        var list = SingletonMonoBehaviour<InventoryManager>.Instance.GetExEnchantRingMaterialList();
        if (list != null)
        {
            UI_OnResultCombineItems(list);
        }
    }

    /// <summary>
    /// Comparison for List.Sort that orders ascending by the enhance target's Probability.
    /// </summary>
    public static int SortByProbability(SlotData a, SlotData b)
    {
        return a.EnhanceTargetItemData.Probability.CompareTo(b.EnhanceTargetItemData.Probability);
    }

    /// <summary>
    /// Shows the grade popup with the new candidates, then sets it up from the shared mode fields.
    /// Ex-superior enchant manufacture reinitialises with the current costs, while other
    /// ex-superior menus reinitialise only when slotIndex is -1; otherwise just the data list is
    /// replaced. On the other tabs an active superior selection is rebuilt from its stored mode,
    /// and remaining cases size the slots with getMaxSlotNum and price them.
    /// </summary>
    public void UI_OnResultCombineItems(List<SlotData> _list)
    {
        if (this.PopupCombineSelectGrade)
        {
            this.PopupCombineSelectGrade.Show();
            this.PopupCombineSelectGrade.CombineDataList = _list;

            if (selectedType == TabMenuType.EXSUPERIOR)
            {
                if (exSuperiorMenuType == ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE)
                {
                    this.PopupCombineSelectGrade.InitExSuperior(selectedType, exSuperiorMenuType, StaticData.ItemData.ItemGrade.Superior, goldValue, lapisValue);
                }

                else if(this.PopupCombineSelectGrade.slotIndex == -1)
                {
                    OnSelectExSuperior();
                }
            }
            else
            {
                if (superiorPartType >= -1) //고대 탭에서 선택
                {
                    if (isSuperiorMaxLevel)
                    {
                        OnSelectSuperiorMaxLevel();
                    }
                    else
                    {
                        var partType = (StaticData.ItemData.Equip.PartType)superiorPartType;
                        OnSelectSuperiorPart(partType);
                    }
                }
                else
                {
                    // A superior change-part combine with no part chosen yet returns here; the
                    // popup is set up later by OnSelectSuperiorPart or OnSelectSuperiorMaxLevel.
                    if (selectedType == TabMenuType.CHANGE_PART && selectedGrade == StaticData.ItemData.ItemGrade.Superior)
                    {
                        return;
                    }

                    maxSlotNum = getMaxSlotNum(selectedType, selectedGrade);

                    // The cost type follows the tab: the CHANGE_PART tab asks for the
                    // CHANGE_PART cost and the UPGRADE tab for UPGRADE; as written, both still
                    // pass through here.
                    goldValue = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombinationGoldCost(selectedGrade, maxSlotNum, selectedType == TabMenuType.CHANGE_PART ? InventoryManager.CombineType.CHANGE_PART : InventoryManager.CombineType.UPGRADE);
                    this.PopupCombineSelectGrade.Init(maxSlotNum, selectedType, selectedGrade, goldValue);
                }
            }
        }
    }

    /// <summary>
    /// Change-part combines use 4 slots for Middle and High and 6 for every other grade. Upgrades
    /// of Legendary use 12; all remaining cases read the grade table, so an upgrade of Rare gives 8
    /// and of Superior 12. A grade outside the table returns 0.
    /// </summary>
    private int getMaxSlotNum(TabMenuType menuType, StaticData.ItemData.ItemGrade itemGrade)
    {
        if (menuType == TabMenuType.CHANGE_PART)
        {
            if (itemGrade == StaticData.ItemData.ItemGrade.Middle || itemGrade == StaticData.ItemData.ItemGrade.High)
            {
                return 4;
            }
        }

        if (menuType == TabMenuType.CHANGE_PART)
        {
            return 6;
        }
        else if (menuType == TabMenuType.UPGRADE && itemGrade == StaticData.ItemData.ItemGrade.Legendary)
        {
            return 12;
        }
        else
        {
            switch (itemGrade)
            {
                case StaticData.ItemData.ItemGrade.Low:
                    return 6;
                case StaticData.ItemData.ItemGrade.Middle:
                    return 4;
                case StaticData.ItemData.ItemGrade.High:
                    return 6;

                case StaticData.ItemData.ItemGrade.Rare:
                    return 8;
                case StaticData.ItemData.ItemGrade.Legendary:
                    return 8;
                case StaticData.ItemData.ItemGrade.Superior:
                    return 12;
            }
        }
        return 0;
    }


    /// <summary>
    /// NONE means a random part. WEAPON, EAR, NECK and FINGER take 8 slots, a random part 6 and any
    /// other chosen part 4. A random part is priced as UPGRADE and a chosen part as CHOOSE_PART,
    /// and both gold and lapis are passed to the popup together with the part.
    /// </summary>
    public void OnSelectSuperiorPart(StaticData.ItemData.Equip.PartType _partType)
    {
        isSuperiorMaxLevel = false;
        isSuperiorRandom = _partType == StaticData.ItemData.Equip.PartType.NONE;
        superiorPartType = (int)_partType;

        if (_partType == StaticData.ItemData.Equip.PartType.WEAPON || _partType == StaticData.ItemData.Equip.PartType.EAR || _partType == StaticData.ItemData.Equip.PartType.NECK || _partType == StaticData.ItemData.Equip.PartType.FINGER)
        {
            maxSlotNum = 8;
        }
        else if (isSuperiorRandom)
        {
            maxSlotNum = 6;
        }
        else
        {
            maxSlotNum = 4;
        }

        InventoryManager.CombineType combineType = isSuperiorRandom ? InventoryManager.CombineType.UPGRADE : InventoryManager.CombineType.CHOOSE_PART;

        goldValue = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombinationGoldCost(selectedGrade, maxSlotNum, combineType);

        lapisValue = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombinationLapisCost(maxSlotNum, combineType);

        this.PopupCombineSelectGrade.Init(maxSlotNum, selectedType, selectedGrade, goldValue, lapisValue, _partType);
    }

    /// <summary>
    /// Uses the upgrade table row for SUPERIOR_UPGRADE_LEVEL and the selected grade. The slot count
    /// is one more than materialCount, e.g. 3 materials give 4 slots, matching
    /// UI_RequestCombineUpgrade taking the first item as the one upgraded and the rest as
    /// materials. With isSuperiorMaxLevel set, later list refreshes route back here; the lapis cost
    /// is stored but only gold goes to the popup.
    /// </summary>
    public void OnSelectSuperiorMaxLevel()
    {
        isSuperiorRandom = false;
        isSuperiorMaxLevel = true;

        StaticData.ItemUpgradeGradeData data = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemUpgradeData.GetUpgradeData(SUPERIOR_UPGRADE_LEVEL, selectedGrade);

        maxSlotNum = data.materialCount + 1;

        superiorPartType = -1;

        goldValue = data.gold;

        lapisValue = data.lapis;

        this.PopupCombineSelectGrade.Init(maxSlotNum, selectedType, selectedGrade, goldValue);
    }

    /// <summary>
    /// Clears superior state and both costs, then sets the popup up for the current ex-superior
    /// menu at Superior grade.
    /// </summary>
    public void OnSelectExSuperior()
    {
        
        OnResetSuperiorCombine();

        goldValue = 0;
        lapisValue = 0;

        this.PopupCombineSelectGrade.InitExSuperior(selectedType, exSuperiorMenuType, StaticData.ItemData.ItemGrade.Superior, goldValue, lapisValue);
    }

    /// <summary>
    /// Puts the superior sub-flow back to its idle state: no random or max-level mode, part -2,
    /// picker hidden.
    /// </summary>
    private void OnResetSuperiorCombine()
    {
        isSuperiorRandom = false;
        isSuperiorMaxLevel = false;
        superiorPartType = -2;

        PopupCombineSelectSuperiorPart.SetActive(false);
    }

    public void UI_RequestCombineUpgrade(List<SlotData> _combineList, InventoryController.UpgradeType _upgradeType)
    {
        // In the max-level path this sends no combine request: it only hides the open max-level
        // popup and shows the result popup that the upgrade result below fills.
        UI_RequestCombineGold(_combineList);
        // The first item is the one upgraded: its id is removed from the id list and sent
        // separately, and the remaining ids are the materials. list and idList are the same list,
        // and _combineList must hold at least one item.
        List<long> idList = new List<long>();
        foreach (SlotData item in _combineList)
        {
            idList.Add(item.UniqueId);
        }
        List<long> list = idList;
        list.RemoveAt(0);
        SingletonMonoBehaviour<InventoryManager>.Instance.RequestUpgradeItem(_combineList[0].UniqueId, list, _upgradeType);
    }

    /// <summary>
    /// Records the submitted items for the result popup, padded with empty SlotData entries up to
    /// the popup's slot count; for example 3 items in a 6-slot popup add 3 blanks. The ids are
    /// collected before padding so only real items are sent.
    /// </summary>
    public void UI_RequestCombineGold(List<SlotData> _combineList)
    {
        selectedCombineItemList = new List<SlotData>();
        selectedCombineItemList.AddRange(_combineList);
        this.PopupCombineResult.remainReCombineCount = PopupCombineResult.maxRemainReCombineCount;
        List<long> idList = new List<long>();
        foreach (SlotData item in selectedCombineItemList)
        {
            idList.Add(item.UniqueId);
        }

        for (int i = selectedCombineItemList.Count; i < PopupCombineSelectGrade.maxSlotNum; i++)
        {
            selectedCombineItemList.Add(new SlotData());
        }

        // A chosen-part superior change-part combine takes two routes. In max-level mode the first
        // call opens the max-level confirmation and returns, and a call made while it is open
        // hides it and continues to the result popup. Otherwise a CHOOSE_PART combine is sent with
        // the stored part.
        if (selectedType == TabMenuType.CHANGE_PART && selectedGrade == StaticData.ItemData.ItemGrade.Superior && !isSuperiorRandom)
        {
            if (isSuperiorMaxLevel)
            {
                if (PopupCombineMaxLevel.gameObject.activeSelf)
                {
                    PopupCombineMaxLevel.Hide();
                }
                else
                {
                    PopupCombineMaxLevel.Init(goldValue, _combineList);
                    return;
                }

            }
            else
            {
                // The last argument is true when more items were submitted than one combine's
                // slots hold.
                SingletonMonoBehaviour<InventoryManager>.Instance.RequestCombine(InventoryManager.CombineType.CHOOSE_PART, idList, superiorPartType, selectedGrade, _combineList.Count > maxSlotNum);
            }
        }
        else if (selectedType == TabMenuType.EXSUPERIOR)
        {
            // Ex-superior combines are sent as UPGRADE at Superior grade with no part.
            SingletonMonoBehaviour<InventoryManager>.Instance.RequestCombine(InventoryManager.CombineType.UPGRADE, idList, -1, StaticData.ItemData.ItemGrade.Superior, false);
        }
        else
        {
            InventoryManager.CombineType combineType = (InventoryManager.CombineType)System.Enum.Parse(typeof(InventoryManager.CombineType), selectedType.ToString());
            SingletonMonoBehaviour<InventoryManager>.Instance.RequestCombine(combineType, idList, -1, selectedGrade, _combineList.Count > maxSlotNum);
        }

        // The result popup opens only when the items fit a single combine; larger submissions show
        // no popup here.
        if (_combineList.Count <= maxSlotNum)
        {
            ShowCombineResultPopup();
        }
    }

    /// <summary>
    /// Stores the items for SendPopupOk and asks for confirmation; the message key depends on
    /// whether the first item's limit level is 65, any other level using the 70 text. Confirming
    /// runs UI_RequestExUpgradeItem.
    /// </summary>
    public void OnPopupRequestExUpgradeItem(List<SlotData> _combineList)
    {
        selectedCombineItemList = new List<SlotData>();
        selectedCombineItemList.AddRange(_combineList);
        popupType = PopupType.RequestExUpgradeItem;
        string message = selectedCombineItemList[0].itemData.EquipInfo.LimitLevel == 65 ? Locale.Locale.Localize("UI.Combine.RequestExUpgradeItem65") : Locale.Locale.Localize("UI.Combine.RequestExUpgradeItem70");
        UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);
    }

    /// <summary>
    /// The first item is sent as the succession item of the ExSuperior upgrade and the rest as
    /// materials; the list must hold at least one item.
    /// </summary>
    public void UI_RequestExUpgradeItem(List<SlotData> _combineList)
    {
        long successionItemUid = _combineList[0].UniqueId;

        List<SlotData> materialSlot = new List<SlotData>();
        materialSlot.AddRange(_combineList);
        materialSlot.RemoveAt(0);

        List<long> materialUniqueIds = new List<long>();
        foreach (SlotData item in materialSlot)
        {
            materialUniqueIds.Add(item.UniqueId);
        }
        SingletonMonoBehaviour<InventoryManager>.Instance.RequestExUpgrade(successionItemUid, materialUniqueIds, StaticData.ItemData.ItemGrade.ExSuperior);

        ShowCombineResultPopup();
    }

    /// <summary>
    /// Sends a promotion to one ex level above the first item's, e.g. ex level 2 becomes 3, with
    /// the other items as materials. Unlike upgrade and absorb, no confirmation popup is shown
    /// first.
    /// </summary>
    public void OnPopupRequestExPromote(List<SlotData> _combineList)
    {
        int promoteLevel = _combineList[0].exLevel + 1;
        long successionItemUid = _combineList[0].UniqueId;

        List<long> materialUids = new List<long>();
        for (int i = 1; i < _combineList.Count; i++)
        {
            materialUids.Add(_combineList[i].UniqueId);
        }

        selectedCombineItemList = new List<SlotData>();
        selectedCombineItemList.AddRange(_combineList);

        SingletonMonoBehaviour<InventoryManager>.Instance.RequestExPromote(successionItemUid, materialUids, promoteLevel);

        ShowCombineResultPopup();
    }

    /// <summary>
    /// Builds the absorb confirmation from three items: index 1 sets the category and status that
    /// will be absorbed, and index 2's enhance level picks the absorb values. If the item at index
    /// 0 already holds absorb data, the first call only warns and sets the retry flag; confirming
    /// comes back here through SendPopupOk and shows the old and new status side by side.
    /// </summary>
    public void OnPopupRequestExAbsorbItem(List<SlotData> _combineList)
    {
        selectedCombineItemList = new List<SlotData>();
        selectedCombineItemList.AddRange(_combineList);

        string message;

        float absorbModifierValue;
        int absorbMinValue;
        int absorbMaxValue;
        SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo(_combineList[2].enhanceLevel, _combineList[1].itemData.EquipInfo.Category, out absorbModifierValue, out absorbMinValue, out absorbMaxValue);

        string absorbStatusType;
        string absorbValueString;
        StaticFunctions.GetStatusNameAndValue(_combineList[1], out absorbStatusType, out absorbValueString);

        string statusType = StaticData.ItemExAbsorbData.GetStatusType(_combineList[1].itemData.EquipInfo.Category);
        // AttackDamage and ReceivingDamageReduction show as a percentage, e.g. a modifier of 0.05
        // becomes 5 with a % sign; other statuses show the modifier floored to an integer, e.g.
        // 12.7 becomes 12.
        builder.Length = 0;
        if (statusType == "AttackDamage" || statusType == "ReceivingDamageReduction")
        {
            builder.Append(Locale.Locale.GetFormattedNumber(absorbModifierValue * 100f, "N"));
            builder.Append("%");
        }
        else
        {
            builder.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(absorbModifierValue)));
        }

        var absorbValue = builder.ToString();

        string targetStatus = string.Format(Locale.Locale.Localize("UI.Combine.Result.Value"), _combineList[2].enhanceLevel, Locale.Locale.Localize("UI.Status." + absorbStatusType), absorbValue);

        if (_combineList[0].absorbInfo.Count > 0 && !isRequestExAbsorbItemRetryConfirm)
        {
            message = Locale.Locale.Localize("UI.Combine.RequestExAbsorbItemRetryConfirm");
            popupType = PopupType.RequestExAbsorbItemRetryConfirm;
            isRequestExAbsorbItemRetryConfirm = true;
        }
        else if (_combineList[0].absorbInfo.Count > 0 && isRequestExAbsorbItemRetryConfirm)
        {
            // Only the first stored absorb entry is shown; its value is used both as the displayed
            // level and as the level argument for the absorb table.
            List<ItemAbsorbModel> absorbInfo = _combineList[0].absorbInfo;

            string lastAbsorbInfoResultValue = absorbInfo[0].value.ToString();
            StaticData.ItemData.Equip.CategoryType category = StaticData.ItemData.Equip.GetSocketEquipCategoryType(absorbInfo[0].equipmentCategory);
            string lastAbsorbInfoResultStatus = Locale.Locale.Localize("UI.Status." + StaticData.ItemExAbsorbData.GetStatusType(category));

            string lastStatusType = StaticData.ItemExAbsorbData.GetStatusType(category);

            float lastAbsorbModifierValue;
            int lastAbsorbMinValue;
            int lastAbsorbMaxValue;
            SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo(absorbInfo[0].value, category, out lastAbsorbModifierValue, out lastAbsorbMinValue, out lastAbsorbMaxValue);

            builder.Length = 0;
            if (lastStatusType == "AttackDamage" || lastStatusType == "ReceivingDamageReduction")
            {
                builder.Append(Locale.Locale.GetFormattedNumber(lastAbsorbModifierValue * 100f, "N"));
                builder.Append("%");
            }
            else
            {
                builder.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(lastAbsorbModifierValue)));
            }
            var lastAbsorbInfoResult = builder.ToString();
            string lastAbsorbInfoResultStatusValue = string.Format(Locale.Locale.Localize("UI.Combine.Result.Value"), lastAbsorbInfoResultValue, lastAbsorbInfoResultStatus, lastAbsorbInfoResult);

            message = string.Format(Locale.Locale.Localize("UI.Combine.RequestExAbsorbItemRetry"), lastAbsorbInfoResultStatusValue, targetStatus);
            popupType = PopupType.RequestExAbsorbItem;

        }
        else
        {
            message = string.Format(Locale.Locale.Localize("UI.Combine.RequestExAbsorbItem"), targetStatus);
            popupType = PopupType.RequestExAbsorbItem;
        }

        UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);
    }

    /// <summary>
    /// popupType is cleared here, so SendPopupOk does not keep it pending. The three items are sent
    /// by position in the same order used to build the confirmation.
    /// </summary>
    public void UI_RequestExAbsorbItem(List<SlotData> _combineList)
    {
        popupType = PopupType.None;
        SingletonMonoBehaviour<InventoryManager>.Instance.RequestExAbsorb(_combineList[0].UniqueId, _combineList[1].UniqueId, _combineList[2].UniqueId);
        ShowCombineResultPopup();
    }

    /// <summary>
    /// Only opens a result popup that is not already showing, so a repeated call while it is open
    /// does not reinitialise it; it is filled from selectedCombineItemList, which each request
    /// method sets first.
    /// </summary>
    public void ShowCombineResultPopup()
    {
        if (this.PopupCombineResult && !this.PopupCombineResult.gameObject.activeSelf)
        {
            if (!gameObject.GetComponent<UISoundController>())
            {
                gameObject.AddComponent<UISoundController>();
            }
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Combine_Start";
            gameObject.GetComponent<UISoundController>().Play();

            this.PopupCombineResult.Show();
            this.PopupCombineResult.Init(selectedCombineItemList);
        }
    }
    #endregion

    #region CALLBACK
    /// <summary>
    /// Turns every combine result into one gamble-box entry with count 1 and its enhance level, and
    /// hands them to the multi-result animation.
    /// </summary>
    public void UI_OpenMotionEnd_RequestOpen()
    {
        if (PopupCombineAllResult)
        {
            if (!gameObject.GetComponent<UISoundController>())
            {
                gameObject.AddComponent<UISoundController>();
            }
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/GambleBox_OpenMotionStart";
            gameObject.GetComponent<UISoundController>().Play();

            List<ResultOfGambleBox> data = new List<ResultOfGambleBox>();

            foreach(SlotData slot in itemCombineResult)
            {
                data.Add(new ResultOfGambleBox(slot.itemData.Id, 1, (int)slot.enhanceLevel));
            }
            PopupCombineAllResult.OnSetData(GambleBoxController.BoxId.Combine, data);
        }
    }


    /// <summary>
    /// Drops LAPIS entries from the server result. With more than one item left the lists are
    /// refreshed and the multi-result animation opens; otherwise the single result is shown after a
    /// delay, which expects at least one non-LAPIS item since index 0 is read. The coroutine is
    /// started by name so OnShowEnhanceResult can stop it by name.
    /// </summary>
    public void UI_OnResultCombine(List<SlotData> _itemData)
    {
        itemCombineResult = new List<SlotData>();
        foreach (var itemInfo in _itemData)
        {
            if (itemInfo.itemData.Id != "LAPIS")
            {
                itemCombineResult.Add(itemInfo);
            }
        }

        if (itemCombineResult.Count > 1)
        {
            UI_OnRequestCombineItems();
            OnResetCombine();
            SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
            if (PopupCombineAllResult != null)
            {
                PopupCombineAllResult.Show();
                PopupCombineAllResult.Init(GambleBoxController.BoxId.Combine.ToString());
            }


        }
        else
        {
            StartCoroutine("ShowCombineResultItem", itemCombineResult[0]);
        }
    }

    /// <summary>
    /// Ex-superior results other than socket absorb raise a system message and, for grades at or
    /// above MessageFilterLevel.GainItemGrade outside the enchant group, a chat room announcement.
    /// After 0.6 seconds the result is placed in the popup if it is still open and not already
    /// filled; isCombineResultOpen keeps this and OnShowEnhanceResult from both showing it.
    /// </summary>
    IEnumerator ShowCombineResultItem(SlotData _itemData)
    {
        if (selectedType == TabMenuType.EXSUPERIOR && exSuperiorMenuType != ExSuperiorMenuType.ABSORB_SOCKET)
        {
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(_itemData);
            StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage(3));
        }

        if (_itemData.itemData.Grade >= MessageFilterLevel.GainItemGrade &&
            selectedType == TabMenuType.EXSUPERIOR &&
            exSuperiorMenuType != ExSuperiorMenuType.ABSORB_SOCKET &&
            _itemData.itemData.EquipInfo.Group != StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
        {
            ItemMessage itemMessage = new ItemMessage(_itemData.itemData, EventFrom.Combine, 0, _itemData.exLevel);
            SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(itemMessage.GetSendMessage());
        }

        yield return new WaitForSeconds(0.6f);
        if (this.PopupCombineResult && this.PopupCombineResult.gameObject.activeSelf && !isCombineResultOpen)
        {
            isCombineResultOpen = true;
            this.PopupCombineResult.OnSetResult(_itemData);
            SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
        }
    }

    /// <summary>
    /// Skips the 0.6 second wait: the flag is set and the delayed coroutine stopped before the
    /// first result is shown at once. Does nothing if the result is already shown.
    /// </summary>
    public void OnShowEnhanceResult()
    {
        if (isCombineResultOpen == true)
        {
            return;
        }

        isCombineResultOpen = true;
        StopCoroutine("ShowCombineResultItem");

        if (this.PopupCombineResult && this.PopupCombineResult.gameObject.activeSelf)
        {
            this.PopupCombineResult.ShowResultNow(itemCombineResult[0]);
        }
    }

    /// <summary>
    /// Closes the result popup and moves the combine tutorial to its next step; nothing happens
    /// when the popup is not open.
    /// </summary>
    void HideCombineResult()
    {
        if (this.PopupCombineResult && this.PopupCombineResult.gameObject.activeSelf)
        {
            this.PopupCombineResult.OnHide();
            SingletonMonoBehaviour<TutorialManager>.Instance.StartCombineTutorial2();
        }
    }

    /// <summary>
    /// Reloads candidates for the current mode after a combine. On the ex-superior tab slotIndex is
    /// reset so UI_OnResultCombineItems sets the popup up afresh; on other tabs max-level mode
    /// reads LEVEL_UPGRADE materials. Clearing isCombineResultOpen allows the next result to be
    /// shown.
    /// </summary>
    public void OnResetCombine()
    {
        if (selectedType == TabMenuType.EXSUPERIOR)
        {
            PopupCombineSelectGrade.slotIndex = -1;
            GetExSuperiorTargetList();
        }
        else
        {
            InventoryManager.CombineType combineType = (InventoryManager.CombineType)System.Enum.Parse(typeof(InventoryManager.CombineType), selectedType.ToString());
            GetCombineMaterialList(isSuperiorMaxLevel ? InventoryManager.CombineType.LEVEL_UPGRADE : combineType, selectedGrade);
        }

        SingletonMonoBehaviour<InventoryManager>.Instance.Sort();
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemList();
        isCombineResultOpen = false;
    }

    /// <summary>
    /// Maps the error code to a localization key under UI.Error; 10000 and any unlisted code use
    /// the generic Error text. An open result popup is closed before the error popup shows.
    /// </summary>
    public void UI_OnErrorCombine(int errorCode, string message)
    {
        string _key = "UI.Error.";
        switch (errorCode)
		{
			case 10000:  // ERROR_DEFAULT
				_key += "Error";
				break;
			case 20021:
				_key += "NotEnoughGold";
				break;
			case 20022:
				_key += "NotEnoughCash";
				break;
			default:
				_key += "Error";
				break;
		}
		if (this.PopupCombineResult.gameObject.activeSelf)
		{
			this.PopupCombineResult.gameObject.SetActive(false);
		}
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, Locale.Locale.Localize(_key), 100);
	}

	public void OnHidePopupCombineSelectGrade()
	{
		if (this.PopupCombineSelectGrade.gameObject.activeSelf == true)
		{
			this.PopupCombineSelectGrade.OnHide();
		}
	}

	#endregion

	#region Popup 
	/// <summary>
	/// Both overloads open the shared popup on Root Panel; the second lets the caller set depth and
	/// title.
	/// </summary>
	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
	{
		Popup.ShowPopup(_type, "Root Panel", 500, 300, _str, 20);
	}

    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
    {
        Popup.ShowPopup(_type, "Root Panel", 600, 300, _str, _depth, _title);
    }

	/// <summary>
	/// Dispatches a popup's OK on popupType. popupType is then reset to None unless it is
	/// RequestExAbsorbItem: after the retry warning, OnPopupRequestExAbsorbItem sets that type for
	/// the follow-up popup, and keeping it lets that popup's OK send the absorb. Types with no
	/// case, such as NotEnoughLevel, only reset.
	/// </summary>
	private void SendPopupOk()
	{
		switch (popupType)
		{
			case PopupType.Error:
				break;
			case PopupType.NotEnoughRequestGold:
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
				break;
			case PopupType.NotEnoughRequestCash:
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
				break;
            case PopupType.RequestExUpgradeItem:
                UI_RequestExUpgradeItem(selectedCombineItemList);
                break;
            case PopupType.RequestExAbsorbItem:
                isRequestExAbsorbItemRetryConfirm = false;
                UI_RequestExAbsorbItem(selectedCombineItemList);
                break;
            case PopupType.RequestExAbsorbItemRetryConfirm:
                OnPopupRequestExAbsorbItem(selectedCombineItemList);
                break;
            case PopupType.RequestCash:
                PopupCombineSelectGrade.StartCombineCash();
                break;
            default:
				break;
		}
        if (popupType != PopupType.RequestExAbsorbItem)
        {
            popupType = PopupType.None;
        }
	}

	/// <summary>
	/// The index argument is ignored; only the pending popup type is cleared.
	/// </summary>
	private void SendPopupTitleOk(string index)
	{
		popupType = PopupType.None;
	}

	/// <summary>
	/// Cancelling any popup also clears the absorb retry flag, so the next absorb attempt on an
	/// item with earlier absorb data warns again.
	/// </summary>
	private void SendPopupNo()
	{
        isRequestExAbsorbItemRetryConfirm = false;
        popupType = PopupType.None;
	}
	#endregion

	#region Function
	/// <summary>
	/// An open grade popup is reloaded before the inventory list is sorted and rebuilt; the passed
	/// items are not read.
	/// </summary>
	public void UpdateByMail(List<InventoryModel> items)
	{
		if (PopupCombineSelectGrade.gameObject.activeSelf == true)
		{
			OnResetCombine();
		}

		SingletonMonoBehaviour<InventoryManager>.Instance.Sort();
		SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemList();
	}

	#endregion
    #region BackKey Control

    /// <summary>
    /// The screen is registered as a back key responder while enabled and removed again when
    /// disabled.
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

    /// <summary>
    /// Removal is skipped when BackKeyManager.IsInit is false.
    /// </summary>
    public void RemoveStack()
    {
        if (BackKeyManager.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    /// <summary>
    /// The back key behaves like the on-screen lobby button, closing open popups before leaving the
    /// scene; it relies on an object named Button_GoLobby existing.
    /// </summary>
    public void BackKeyResponse()
    {
        GameObject lobbyButton = GameObject.Find(ButtonType.Button_GoLobby.ToString());
        OnClickButtonEvent(lobbyButton);
    }

    #endregion
}
