/*
 * Runs the meteor screen, where four tab toggles switch one shared list view between managing,
 * combining, evolving and reidentifying meteors, and inventory or server callbacks then refresh
 * the list, the slot view and the ticket count. Init must run before any tab is chosen, because it
 * writes the tab Type strings that OnSetPage parses back into TabMenuType. newMeteorList holds the
 * ids shown as new: it starts as a copy of UINewListManager's list and grows as results arrive.
 * Before a two-button popup opens, popupType and sellSlotData are set, and SendPopupOk reads them
 * to pick the action to run. The component registers with BackKeyManager while enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Lobby.Inventory;
using StaticData;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

/// <summary>
/// Implements IBackKeyResponse so the back key lands in BackKeyResponse, which replays the lobby
/// button click.
/// </summary>
public class UIMeteorManager : SingletonMonoBehaviour<UIMeteorManager>, IBackKeyResponse
{
	// 창
	public GameObject helpPopup;
	public MeteorSlotController meteorSlot;
	public MeteorCombineController meteorCombine;
	public MeteorReidentifyController meteorReidentify;
	public MeteorListManagerController meteorListManager;
	public PopupMeteorCombineResult popupCombineResult;
	/// <summary>
	/// Hidden on the REIDENTIFY tab and shown on all others; enhanceSuccession below is toggled the
	/// opposite way.
	/// </summary>
	public GameObject btnPackage;
	public PlayerInfoEnhanceMaterial enhanceSuccession;
	/// <summary>
	/// Shows the revaluation ticket count; OnSetPage, OnResponseIdentify and UpdateByMail each
	/// rewrite it.
	/// </summary>
	public UILabel enhanceSuccessionLabel;
	public GameObject meteorSetVipTooltip;
	public UILabel meteorSetVipLabel;

	/// <summary>
	/// Member names must equal the clicked GameObject names exactly, because OnClickButtonEvent
	/// parses _go.name with Enum.Parse; the Set buttons also need their set number as the final
	/// character.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_Help,
		Button_package,
		Button_Set1,
		Button_Set2,
		Button_Set3
	}
	/// <summary>
	/// Init and the callbacks index this list directly as 0 MANAGE, 1 COMBINE, 2 EVOLUTION, 3
	/// REIDENTIFY, so it needs at least four entries in that order.
	/// </summary>
	public List<UIToggle> tabs = new List<UIToggle>();
	/// <summary>
	/// Indexed by meteorSet - 1, so set 1 maps to element 0 and set 3 to element 2.
	/// </summary>
	public List<UIToggle> meteorSetButtons = new List<UIToggle>();

	public PopupRequestSell popupRequestSell;

	public enum TabMenuType
	{
		MANAGE,
		COMBINE,
		EVOLUTION,
		REIDENTIFY
	}
	/// <summary>
	/// Last page set by OnSetPage; UpdateByMail reads it to decide whether the ticket label needs
	/// refreshing.
	/// </summary>
	private TabMenuType selectedType = TabMenuType.MANAGE;

	private UISoundController soundController;				// 사운드 

	/// <summary>
	/// Ids stored as decimal strings. Add does not check for duplicates and Remove drops only one
	/// occurrence, so an id added twice still counts as new after one RemoveMeteorFromNewList call.
	/// </summary>
	private List<string> newMeteorList;
	/// <summary>
	/// Built on the first ShowPackage call and reused after that.
	/// </summary>
	private GameObject meteorPackage;

	#region INIT
	public override void Init()
	{
		// Null entries are skipped here, but the lines below index tabs[0] to tabs[3] with no null
		// check.
		foreach (UIToggle tab in tabs)
		{
			if (tab != null)
			{
				EventDelegate.Add(tab.onChange, OnSelectTab);
			}
		}

		SingletonMonoBehaviour<InventoryManager>.Instance.ClearNewMeteorList();

		// These strings are later parsed with Enum.Parse in OnSetPage, so they must stay the exact
		// TabMenuType names.
		tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.MANAGE.ToString();
		tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.COMBINE.ToString();
		tabs[2].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.EVOLUTION.ToString();
		tabs[3].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.REIDENTIFY.ToString();

		// Builds keys such as "UI.Meteor.Tab.COMBINE" for tab 1 from the enum name.
		tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Meteor.Tab." + TabMenuType.MANAGE.ToString());
		tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Meteor.Tab." + TabMenuType.COMBINE.ToString());
		tabs[2].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Meteor.Tab." + TabMenuType.EVOLUTION.ToString());
		tabs[3].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Meteor.Tab." + TabMenuType.REIDENTIFY.ToString());

		// Reuses an existing UISoundController or adds one; later handlers change its prefabName,
		// which is why the click sound path is set again before each play.
		soundController = gameObject.GetComponent<UISoundController>();
		if (soundController == null)
		{
			soundController = gameObject.AddComponent<UISoundController>();
		}
		soundController.prefabName = "Sound/Prefab/UI/Button_Click";

		// The list constructor copies the ids because the source list is cleared on the next line;
		// this copy is what IsNewMeteor checks afterwards.
		newMeteorList = new List<string>(SingletonMonoBehaviour<UINewListManager>.Instance.GetList(UINewListManager.ItemMeteor));

		SingletonMonoBehaviour<UINewListManager>.Instance.ClearNewList(UINewListManager.ItemMeteor);
	}
	private void OnSelectTab()
	{
		// onChange also fires for the toggle that switches off, so only the one turning on loads a
		// page; a tab switch therefore sets up one page, not two.
		if (UIToggle.current.value)
		{
			string selectedTab = UIToggle.current.GetComponent<TabButtonController>().Type;
			OnSetPage(selectedTab);
		}
	}
	#endregion
		
	private void OnSetPage(string _selectedTabType)
	{
		// Enum.Parse throws ArgumentException if the Type string is not a TabMenuType name.
		selectedType = (TabMenuType)Enum.Parse(typeof(TabMenuType), _selectedTabType);

		bool isReidentify = selectedType == TabMenuType.REIDENTIFY;
		btnPackage.SetActive(!isReidentify);
		enhanceSuccession.gameObject.SetActive(isReidentify);
		if (isReidentify)
		{
			// Read only when entering REIDENTIFY, so the label shows the count at the moment the
			// tab opened.
			enhanceSuccessionLabel.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET).ToString();
		}

		// The combine tooltip is hidden on every tab change, whatever the target page.
		meteorCombine.CombineToolTip.SetActive( false );

		switch (selectedType)
		{
			case TabMenuType.MANAGE:
				meteorSlot.gameObject.SetActive(true);

				// Turns on the toggle for the character's current set; a meteorSet of 0 or above
				// the list size makes the index go out of range.
				meteorSetButtons[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.meteorSet - 1].value = true;

				meteorListManager.mode = MeteorListManagerController.InvenMode.Manage;

				meteorSlot.Init();
				meteorCombine.gameObject.SetActive(false);
				meteorReidentify.gameObject.SetActive(false);
				break;

			case TabMenuType.COMBINE:
				meteorSlot.gameObject.SetActive(false);
				meteorCombine.gameObject.SetActive(true);
				meteorReidentify.gameObject.SetActive(false);

				meteorListManager.mode = MeteorListManagerController.InvenMode.Combine;

				meteorCombine.Init(MeteorCombineController.Type.Combine);
				break;

			// Evolution reuses the combine panel and the Combine list mode, and differs only in
			// the Type passed to Init.
			case TabMenuType.EVOLUTION:
				meteorSlot.gameObject.SetActive(false);
				meteorCombine.gameObject.SetActive(true);
				meteorReidentify.gameObject.SetActive(false);

				meteorListManager.mode = MeteorListManagerController.InvenMode.Combine;

				meteorCombine.Init(MeteorCombineController.Type.Evolution);
				break;

			case TabMenuType.REIDENTIFY:
				meteorSlot.gameObject.SetActive(false);
				meteorCombine.gameObject.SetActive(false);
				meteorReidentify.gameObject.SetActive(true);

				meteorListManager.mode = MeteorListManagerController.InvenMode.Reidentify;

				meteorReidentify.Init();
				break;
		}
    }

	#region CALL_BACK_BUTTON
	public void OnClickButtonEvent(GameObject _go)
	{
        // Resets the click sound because OnResponseIdentify and UI_ResultItemSell leave other
        // prefab paths on the same component.
        soundController.prefabName = "Sound/Prefab/UI/Button_Click";
        soundController.Play();

		// Any GameObject whose name is not a ButtonType member makes Enum.Parse throw before any
		// case runs.
		switch ( (ButtonType)Enum.Parse(typeof(ButtonType), _go.name) )
		{
			case ButtonType.Button_GoLobby:
				SceneLoader.LoadBack();
				break;
			case ButtonType.Button_Help:
				helpPopup.GetComponent<PopupWindow>().Show();
				break;
			case ButtonType.Button_package:
		        ShowPackage();
				break;
			case ButtonType.Button_Set1:
			case ButtonType.Button_Set2:
			case ButtonType.Button_Set3:
				// VIP 레벨별로 분기
				if (isMeteorSetAvailable(((int)_go.name[_go.name.Length - 1]) - '0')) {	// 마지막 글자만 따옴!
					requestMeteorSet(((int)_go.name[_go.name.Length - 1]) - '0');
				}
				else {
					// A locked set shows the VIP tooltip instead of sending a request.
					showVipTooltip(((int)_go.name[_go.name.Length - 1]) - '0');
				}				
				break;
		}
	}
	#endregion

	private void ShowPackage()
	{
		if (meteorPackage == null)
		{
			GameObject parent = GameObject.Find("Root Panel");
			if (parent != null)
			{
				// Parented under "Root Panel" with unit scale and zero local position, so it sits
				// at the panel origin at its prefab size.
				meteorPackage = Instantiate(Resources.Load("UI/Panel_Package_Meteor")) as GameObject;
				meteorPackage.name = "Panel_Package_Pet";

				if (meteorPackage == null) return;

				meteorPackage.transform.parent = parent.transform;
				meteorPackage.transform.localScale = Vector3.one;
				meteorPackage.transform.localPosition = Vector3.zero;
			}
		}
		meteorPackage.SetActive(true);

		// Stores the current UTC time under the key that Start reads to decide whether to open the
		// package automatically.
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount("KaratPackage_Meteor_PopTime", DateTime.UtcNow);
	}

	void Update()
	{
		// Forwards input polling to the combine result popup, but only on frames when that popup
		// is active.
		if( popupCombineResult.gameObject.activeSelf )
		{
			popupCombineResult.CheckInput();
		}
	}

	// MeteorSet 사용 가능 자격이 있는지 체크
	private bool isMeteorSetAvailable(int setNum) {
		// 2세트: 2VIP부터
		if (setNum == 2) { 
			// Set 2 needs vipLevel 2 or more and set 3 needs 6 or more; at vipLevel 4, set 2 is
			// allowed and set 3 shows the tooltip.
			return (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel >= 2;
		}
		// 3세트: 6VIP부터
		else if (setNum == 3) {
			return (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel >= 6;
		}
		// Set 1, or any number other than 2 and 3, is always allowed.
		return true;    // setNum이 2나 3이 아니라면 가능한 상황인 듯?!
	}

	// 메테오 세팅 바꾸라고 요청
	private void requestMeteorSet(int num) {
		// Sends the chosen set number as "MeteorSet"; onRequestMeteorSet handles the reply.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Meteor/SetGroup", MessageData.Data(
			"MeteorSet", num
		), onRequestMeteorSet);
	}
	// 메테오 세팅 바꿨다고 서버가 응답
	private void onRequestMeteorSet(string response) {
		// The reply is parsed as a CharacterModel. The character info is updated before the list
		// and slots refresh, so those views read the new set.
		CharacterModel characterModel = LitJson.JsonMapper.ToObject<CharacterModel>(response);

		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(characterModel);
		meteorListManager.Refresh(MeteorListManagerController.RefreshType.FIRST_PAGE);
		meteorSlot.Refresh();

		// 메테오 세팅 바꿨으니 InventoryTab의 SkillLevelModifierGroup 갱신이 필요함
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateSkillModifier();
	}
	/// <summary>
	/// For a setNum other than 2 or 3, the label keeps its previous text.
	/// </summary>
	private void showVipTooltip(int setNum) {
		meteorSetVipTooltip.SetActive(true);

		// 해당 VIP 툴팁에 맞는걸 보여줌!
		if (setNum == 2) {
			meteorSetVipLabel.text = Locale.Locale.Localize("UI.Meteor.Vip.Set2");
		}
		else if (setNum == 3) {
			meteorSetVipLabel.text = Locale.Locale.Localize("UI.Meteor.Vip.Set3");
		}

		// All toggles are cleared and then the current set is switched back on, so the locked set
		// just tapped does not stay shown as selected.
		foreach (var element in meteorSetButtons) {
			element.value = false;
		}
		meteorSetButtons[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.meteorSet - 1].value = true;
	}

	public void HideVipTooltip() {
		meteorSetVipTooltip.SetActive(false);
	}

	public List<SlotData> GetEquipedItems() {
		return SingletonMonoBehaviour<InventoryManager>.Instance.GetEquippedItems(ItemData.InventoryTabType.EQUIPMENT_TAB);
	}

	public List<SlotData> GetAllList() {
		return SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(ItemData.InventoryTabType.EQUIPMENT_TAB);
	}

	/// <summary>
	/// Returns true for any Superior item, or for a Legendary item in the METEOR_EVOLUTION
	/// category; every other case is false.
	/// </summary>
	public bool isMaxGrade(SlotData slotData) {
		// 초진화는 제외
		if (slotData.itemData.Grade == ItemData.ItemGrade.Superior) {
			return true;
		}
		// 초진화 메테오도 제외
		if (slotData.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_EVOLUTION && slotData.itemData.Grade == ItemData.ItemGrade.Legendary) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks run in order (equipped, not fully enhanced, max grade, locked), and the first failure
	/// shows its popup and stops. Only a meteor passing all four switches to the COMBINE tab and
	/// becomes the combine target.
	/// </summary>
	public void RequestCombineFromPopupMeteorInfo()
	{
		//-- 장착된 메테우라면 조합 불가능
		if( meteorSlot.target.IsEquipped )
		{
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToCombineEquipped"), 20 );
			return;
		}

		//-- 강화를 최대로 해야 조합 가능
		if (meteorSlot.target.isMaxEnhanced() == false) {
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToCombineNotMaxLevel"), 20 );
			return;
		}

		if (isMaxGrade(meteorSlot.target) == true) {
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToCombineLegendary"), 20 );
			return;
		}
		
		if (meteorSlot.target.isLock == true)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize ("UI.Meteor.Enhance.PopupDisableMessage2"), 20);
			return;
		}

		// Turning tabs[1] on selects the COMBINE tab before the target is handed over on the next
		// line.
		tabs[1].value = true;
		meteorCombine.SetTarget(meteorSlot.target);
	}

	/// <summary>
	/// Normal meteors take a free socket index from meteorSlot, special meteors always use index 1,
	/// and every other category is refused. Index 0 is what RequestUnequipMeteor sends to unequip.
	/// </summary>
	public void RequestEquipMeteor(SlotData slotData) {
		int emptySlotIndex;

		if (slotData.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_NORMAL) {
			emptySlotIndex = meteorSlot.GetEmptySlotIndex();
			
			// An index of 0 or less means no free socket, so the equip request is never sent.
			if (emptySlotIndex <= 0)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Socket.Error.NotEnoughSocketCount"), 20);
				return;
			}
			
			// A normal meteor whose type is already socketed is refused.
			if (meteorSlot.CheckSameType(slotData)) {
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.SameType"), 20);
				return;
			}
		}
		else if (slotData.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_SPECIAL) {
			emptySlotIndex = 1;
		}
		else {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToEquipEvolutionMeteor"), 20);
			return;
		}

		SingletonMonoBehaviour<InventoryManager>.Instance.EquipMeteor(slotData.UniqueId, emptySlotIndex);
	}

    /// <summary>
    /// Chosen before a two-button popup opens; SendPopupOk acts only on RequestSell,
    /// RequestGradeSell, the three Reidentify types and NotEnoughCash.
    /// </summary>
    public enum PopupType
    {
        None,
		Error,
		OpenSlot,
        RequestSell,
        RequestGradeSell,
		NotEnoughCash,
		NotEnoughMaoCoin,
		NotEnoughTicket,
        ReidentifyWithCash,
        ReidentifyValuationTicket,
        ReidentifyWithMaoCoin
    }
    [HideInInspector]
    public PopupType popupType = PopupType.None;
    /// <summary>
    /// The item waiting for sale confirmation; SendPopupOk reads it.
    /// </summary>
    private SlotData sellSlotData;

    #region RECEIVE_CALLBACK_EQUIP
    /// <summary>
    /// Stores popupType so that confirming runs the matching identify call. The MaoCoin message is
    /// formatted with the localized base class name and useValue, and the cash and ticket messages
    /// pick their key by normal or special category.
    /// </summary>
    public void ShowReidentifyPop(PopupType popupType, int useValue, StaticData.ItemData.Equip.CategoryType category)
    {
        this.popupType = popupType;
        if (popupType == PopupType.ReidentifyWithMaoCoin)
        {
            string str = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.Enhance.ReidentifyWithMaoCoinCheck"), str, useValue), 100);

        }
        else
        {
            string key = string.Empty;
            switch (popupType)
            {
                case PopupType.ReidentifyWithCash:
                    if (category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
                    {
                        key = "UI.Enhance.ReidentifyWithCashCheck_Normal";
                    }
                    else if (category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
                    {
                        key = "UI.Enhance.ReidentifyWithCashCheck_Special";
                    }
                    break;
                case PopupType.ReidentifyValuationTicket:
                    if (category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
                    {
                        key = "UI.Meteor.Reidentify.TicketConfirm_Normal";
                    }
                    else if (category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
                    {
                        key = "UI.Meteor.Reidentify.TicketConfirm_Special";
                    }
                    break;
            }
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize(key), useValue), 100);
        }
    }

    public void RequestUnequipMeteor(long uniqueId) {
		// Sending socket index 0 through EquipMeteor unequips the meteor.
		SingletonMonoBehaviour<InventoryManager>.Instance.EquipMeteor(uniqueId, 0);
	}
    #endregion

    // REIDENTIFY CALLBACK
    public void OnResponseIdentify(SlotData slot)
	{
		// Plays the enhance sound, updates the reidentify panel, jumps the list to its last page,
		// keeps tab 3 selected, marks the result as new and re-reads the ticket count that was
		// just spent.
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
		gameObject.GetComponent<UISoundController>().Play();

		meteorReidentify.OnResponseCombine( slot );
		meteorListManager.Refresh(MeteorListManagerController.RefreshType.LAST_PAGE);
		tabs[3].value = true;
	
        newMeteorList.Add(slot.UniqueId.ToString());
		enhanceSuccessionLabel.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET).ToString();
	}

	public void RequestEvolveMeteor(SlotData slotData) {
		// Meteors below level 5 cannot evolve; a level 4 meteor stops here with the not-max-level
		// popup.
		if ((int)slotData.level < 5) {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToEvolveNotMaxLevel"), 20 );
			return;
		}
		if (slotData.itemData.Grade == ItemData.ItemGrade.Superior) {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToCombineLegendary"), 20 );
			return;
		}
		// Relies on ItemGrade ordering, so Legendary and any grade above it are refused for
		// evolution meteors.
		if (slotData.itemData.Grade >= ItemData.ItemGrade.Legendary && slotData.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_EVOLUTION) {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToEvolveRareEvolution"), 20 );
			return;
		}
		if (slotData.IsEquipped) {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToCombineEquipped"), 20 );
			return;
		}

		// Sends "OnClick" to the tab object, which simulates a tap, instead of setting its value;
		// findSelectedMeteor then taps the matching list item.
		tabs[2].SendMessage("OnClick");
		findSelectedMeteor(slotData);
	}

    public void RequestReidentifyMeteor(SlotData slotData)
    {
        tabs[3].SendMessage("OnClick");
		findSelectedMeteor(slotData);
	}

	private void findSelectedMeteor(SlotData slotData) {
		// GetComponentsInChildren skips inactive children by default, so only slots active in the
		// list are searched. The first slot with a matching UniqueId is clicked, and if none
		// matches, nothing is selected.
		ItemSlot[] itemSlotArray = meteorListManager.listController.gameObject.GetComponentsInChildren<ItemSlot>();
		for (int i = 0; i < itemSlotArray.Length; i++)
		{
			if (itemSlotArray[i].itemSlotInfo != null && itemSlotArray[i].itemSlotInfo.UniqueId == slotData.UniqueId)
			{
				itemSlotArray[i].gameObject.SendMessage("OnClick");
				break;
			}
		}
	}

	#region EQUIP
	public void OnResponseEquip( SlotData slot )
	{
		// Flags PlayerManager so the player status is recalculated after the equipment change.
		SingletonMonoBehaviour<PlayerManager>.Instance.updatePlayerStatus = true;

		if (soundController != null)
		{
			soundController.prefabName = "Sound/Prefab/UI/Button_Click";
			soundController.Play();
		}
		meteorListManager.Refresh( MeteorListManagerController.RefreshType.FIRST_PAGE );
		meteorSlot.Refresh();
	}
	#endregion

	#region CALLBACK_ENHANCE
	public void OnResponseEnhance( SlotData slot )
	{
		// Stays on the current page so the enhanced meteor keeps its place, and the slot view
		// shows the returned data.
		meteorListManager.Refresh( MeteorListManagerController.RefreshType.CURRENT_PAGE );
		meteorSlot.UpdateMeteorInfo( slot );
		newMeteorList.Add(slot.UniqueId.ToString());
	}
    #endregion

    #region CALLBACK_COMBINE
    public void OnResponseCombine( SlotData slot )
	{	
		// The combine panel shows the result, the list keeps its page, and the combined meteor is
		// marked new.
		meteorCombine.OnResponseCombine( slot );
		meteorListManager.Refresh( MeteorListManagerController.RefreshType.CURRENT_PAGE );
		tabs[1].value = true;
		newMeteorList.Add(slot.UniqueId.ToString());
	}

	void Start()
	{
		// The package opens at most once per call to Start, and only when the stored time fails
		// IsEqualsUtcNow and neither meteor tutorial is active.
		DateTime tryTime = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<DateTime>("KaratPackage_Meteor_PopTime");
		if (!tryTime.IsEqualsUtcNow())
		{
			if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.MeteorTutorial) && !SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.MeteorCombineTutorial))
			{
				ShowPackage();
			}
		}
	}

	public void OnErrorCombine(int errorCode)
	{
		// No error code has its own case, so every code shows the same popup with the number
		// appended.
		switch (errorCode)
		{
		default:
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, "Unhandled error. Code : " + errorCode, 20);
			break;
		}
	}
	#endregion

	#region CALLBACK_EVOLUTION
	public void OnResponseEvolution( SlotData slot )
	{
		// Evolution results go through the combine panel's handler because both tabs share that
		// panel; unlike combine, the result is not added to newMeteorList.
		meteorCombine.OnResponseCombine( slot );
		meteorListManager.Refresh( MeteorListManagerController.RefreshType.LAST_PAGE );
		tabs[2].value = true;
	}

	#endregion



	#region UI_CALLBACK
	public void RequestSell(SlotData _item)
	{
		// The popup is shown first and then given the item.
		popupRequestSell.Show();
		popupRequestSell.Init(_item);
	}

	public void UI_RequestItemSell( SlotData _item )
	{
		sellSlotData = _item;

		StringBuilder sb = new StringBuilder();

		// Rare grade or higher asks for confirmation first, while lower grades are sold at once.
		// The message wraps the localized grade name in its colour code plus "[" "]" and ends the
		// colour with "[-]".
		if ( _item.itemData.Grade >= ItemData.ItemGrade.Rare )
		{
			popupType = PopupType.RequestSell;

			sb.Length = 0;
			sb.Append( StaticFunctions.GetColorItemGradeDark((ItemData.ItemGrade)_item.itemData.Grade) );
			sb.Append("[" );
			sb.Append( Locale.Locale.Localize("UI.ItemGrade." + _item.itemData.Grade ) );
			sb.Append("]" );
			sb.Append("[-]" );

			string strPopup = string.Format( Locale.Locale.Localize("UI.Inven.RequestSellGradeInfo"), sb.ToString() );
			UI_OnShowPopup(Popup.PopupSetType.TwoButton, strPopup );
			return;
		}

		SingletonMonoBehaviour<InventoryManager>.Instance.SellMeteor(_item.UniqueId);
	}

	/// <summary>
	/// Works like UI_RequestItemSell, but confirming sells through SellMeteorByGrade with the whole
	/// SlotData.
	/// </summary>
	public void UI_RequestGradeSell( SlotData _item )
	{
		sellSlotData = _item;

		StringBuilder sb = new StringBuilder();
		if ( _item.itemData.Grade >= ItemData.ItemGrade.Rare )
		{
			popupType = PopupType.RequestGradeSell;

			sb.Length = 0;
			sb.Append( StaticFunctions.GetColorItemGradeDark((ItemData.ItemGrade)_item.itemData.Grade) );
			sb.Append("[" );
			sb.Append( Locale.Locale.Localize("UI.ItemGrade." + _item.itemData.Grade ) );
			sb.Append("]" );
			sb.Append("[-]" );

			string strPopup = string.Format( Locale.Locale.Localize("UI.Inven.RequestSellGradeInfo"), sb.ToString() );
			UI_OnShowPopup(Popup.PopupSetType.TwoButton, strPopup );
			return;
		}

		SingletonMonoBehaviour<InventoryManager>.Instance.SellMeteorByGrade(_item);
	}

	
	public void UI_ResultItemSell()
	{
		// Reloads the list, then plays the coin sound and leaves that path on the shared sound
		// component.
		UI_RequestItemList();

		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Item_Coin";
		gameObject.GetComponent<UISoundController>().Play();
		
	}

	public void UI_RequestItemList()
	{
		// Asks for the page the meteor list is currently showing, so the view stays on the same
		// page.
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPage(ItemData.InventoryTabType.METEOR_TAB, meteorSlot.meteorItemList.currentPage);

		// 아이템 젠 후에 Tape Only popup이 떠 있으면 대비해서 꺼주
		if( meteorCombine.CombineToolTip.gameObject.activeSelf && (this.meteorSlot.meteorItemList.GetTotalDisplayableItem() > 0) )
		{
			meteorCombine.CombineToolTip.gameObject.SetActive(false);
			meteorCombine.HideExampleItem();
		}
	}

	public void UpdateByDailyQuest(List<InventoryModel> itemList)
	{
		// The new ids are appended before UINewListManager clears its list, which keeps them
		// visible as new here.
		newMeteorList.AddRange(new List<string>(SingletonMonoBehaviour<UINewListManager>.Instance.GetList(UINewListManager.ItemMeteor)));
		SingletonMonoBehaviour<UINewListManager>.Instance.ClearNewList(UINewListManager.ItemMeteor);

		UI_RequestItemList();
	}
    public void UpdateByMail(List<InventoryModel> itemList)
    {
        bool isUpdate = false;
        for (int i = 0; i < itemList.Count; ++i)
        {
            // Only items whose static data marks them as METEOR part count; their inventory id,
            // not the item id, is marked new.
            ItemData it = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[itemList[i].itemId];
            if (it != null && it.EquipInfo != null && it.EquipInfo.Part == ItemData.Equip.PartType.METEOR)
            {
                newMeteorList.Add(itemList[i].id.ToString());
                isUpdate = true;
            }
        }
        // The list is reloaded only when at least one mailed item was a meteor, but the inventory
        // is updated for every item.
        if (isUpdate)
        {
            UI_RequestItemList();
        }
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(itemList);

        if (selectedType == TabMenuType.REIDENTIFY)
        {
            enhanceSuccessionLabel.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET).ToString();
        }
    }

	public void UI_ResultItemList( List<SlotData> _list, int fullSize )
	{
		// Both arguments are ignored; the list just redraws its current page.
		meteorSlot.meteorItemList.RefreshCurrentPage();
	}

	public void UI_OnShowPopup( Popup.PopupSetType _type, string _str)
	{
		Popup.ShowPopup( _type, "Root Panel", 550, 300, _str, 10001 );
	}
	
	#endregion

	public SlotData GetCurrentEquippedSpecialMeteor()
	{
		// Slot 0 of equippedMeteorites is treated as the special meteor slot, and null is returned
		// while it is empty.
		if( meteorSlot.equippedMeteorites[0].isEquipped == false )
		{
			return null;
		}

		return meteorSlot.equippedMeteorites[0].slotData;
	}
	
	public void RemoveMeteorFromNewList(long id)
	{
        newMeteorList.Remove(id.ToString());
	}
	
	public bool IsNewMeteor( long id )
	{
        return newMeteorList.Contains(id.ToString());
	}

	private void SendPopupOk()
	{
		switch (popupType)
		{
			case PopupType.RequestSell:
				SingletonMonoBehaviour<InventoryManager>.Instance.SellMeteor(sellSlotData.UniqueId);
				break;
			case PopupType.RequestGradeSell:
				SingletonMonoBehaviour<InventoryManager>.Instance.SellMeteorByGrade(sellSlotData);
				break;
            case PopupType.ReidentifyWithCash:
                SingletonMonoBehaviour<InventoryManager>.Instance.IdentifyMeteorWithCash(meteorReidentify.target.UniqueId);
                break;
            case PopupType.ReidentifyValuationTicket:
                SingletonMonoBehaviour<InventoryManager>.Instance.IdentifyMeteorWithTicket(meteorReidentify.target.UniqueId);
                break;
            case PopupType.ReidentifyWithMaoCoin:
                // MaoCoin reidentify goes straight to the meteor inventory controller and passes
                // the MAO_COIN currency constant.
                MeteorInventoryController inven = (MeteorInventoryController)SingletonMonoBehaviour<InventoryManager>.Instance.GetInventory(ItemData.InventoryTabType.METEOR_TAB);
                inven.IdentifyMeteor(meteorReidentify.target.UniqueId, StaticData.StaticdataConstants.MAO_COIN);
                break;
			case PopupType.NotEnoughCash:
				// Opens the cash shop list instead of retrying the purchase.
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
				break;
        }

        // popupType is reset after any confirmation, so a second confirm does nothing until a new
        // popup sets it again.
        popupType = PopupType.None;
    }
    
	#region BACK_KEY
    public void PushStack()
    {
        // Registers this screen with BackKeyManager; OnEnable calls it so the screen is registered
        // each time it is shown.
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Unregisters only when the BackKeyManager singleton reports it is initialised.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void BackKeyResponse()
    {
        // Finds the lobby button by name and reuses the click path, so the back key plays the same
        // click sound and calls SceneLoader.LoadBack.
        GameObject go = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(go);
    }
    #endregion
}
