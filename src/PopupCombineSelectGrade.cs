/*
 * Runs the combine popup, where the player moves candidate items from a paged list into material
 * slots and then asks the combine manager to combine them. A caller first calls one of the Init
 * overloads or InitExSuperior to set the tab, grade, costs and slot layout, and assigns
 * CombineDataList to fill the candidate list. OnAddSlotBox moves an item from that list into the
 * first empty slot, and OnRemoveSlotBox moves it back. Both refresh the labels, the cost text and
 * the single visible combine button, which getCombineButtonState picks. OnClickEvent sends each
 * button to its action by the clicked GameObject's name, checks gold and lapis, and passes the
 * chosen SlotData list to UICombineManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System;

using Lobby;
using Lobby.Inventory;
using Locale;
using StaticData;

/// <summary>
/// Hide is overridden, so closing the popup also asks the combine manager to show its selected tab
/// page again.
/// </summary>
public class PopupCombineSelectGrade : PopupWindow
{
	#region Members
	/// <summary>
	/// Shown by Button_LapisInfo and hidden again by OnHideLapisInfo.
	/// </summary>
	public GameObject helpLapis;
	/// <summary>
	/// Rebuilt every time CombineDataList is assigned, so callers save currentPage first and
	/// restore it with SetPage afterwards.
	/// </summary>
	public EnhancePageListController combineItemList;

	/// <summary>
	/// OnSetSlotBox splits each group's name on '_' and activates only the group whose second field
	/// equals the slot count. For example, a group whose second field is "4" is shown for four
	/// slots.
	/// </summary>
	public List<GameObject> slotBoxGroupList;

	/// <summary>
	/// This and the next buttons make up combineButtonList. Their GameObject names must equal
	/// ButtonType member names, because both OnClickEvent and setCombineButtonMode match on the
	/// name.
	/// </summary>
	public GameObject buttonFillSlot;

	public GameObject buttonGold;

	public GameObject buttonGoldCash;

	public GameObject buttonGoldLapis;

	public GameObject buttonCombineAll;

	/// <summary>
	/// Shown only in ex-superior promote mode once a target is placed. Page 0 is the single-stat
	/// layout and page 1 shows up to three stat lines.
	/// </summary>
	public GameObject exPromoteInfo;
	public GameObject[] exPromoteInfoPage;

	/// <summary>
	/// Its parent object is the lapis count panel, which is shown and hidden with the lapis button.
	/// </summary>
	public UILabel labelLapisCount;

	public UILabel labelCombineType;

	public UILabel labelTip;

	/// <summary>
	/// Overlay shown when no usable candidate exists. Its child label named
	/// Label_NotEnoughTargetList receives the message.
	/// </summary>
	public UIPanel panelNotEnoughTagetList;


	/// <summary>
	/// Index of the slot most recently filled or emptied. -1 means none yet; OnHide sets it back to
	/// -1. It decides which not-enough message and which material check apply.
	/// </summary>
	[HideInInspector]
	public int slotIndex = -1;

	/// <summary>
	/// Rebuilt by OnSetSlotBox from scene objects named CombineItemSlot_0 upward. Objects that are
	/// not found are skipped, so the list can be shorter than maxSlotNum.
	/// </summary>
	[HideInInspector]
	public List<CombineItemSlot> slotBoxItemList;

	public GameObject iconExSuperiorTarget;

	public GameObject iconAbsorbResultValue;

	/// <summary>
	/// Refilled by initCombineButtonList at the start of each Init call.
	/// </summary>
	private List<GameObject> combineButtonList = new List<GameObject>();
	/// <summary>
	/// NONE means the part is chosen at random. Only the six-argument Init sets it and OnHide
	/// resets it, so it carries over into later four-argument Init and InitExSuperior calls.
	/// </summary>
	private ItemData.Equip.PartType partType = ItemData.Equip.PartType.NONE;

	/// <summary>
	/// Changes during ex-superior flows: 4 or 6 once a combine target is chosen, ItemCount + 1 for
	/// promote, and back to 2 when a promote target is removed.
	/// </summary>
	public int maxSlotNum = 4;

	private UICombineManager.TabMenuType combineType;
	
	/// <summary>
	/// Starts at the enum's default value and is set only by InitExSuperior. OnSetSlotBox and
	/// getCombineButtonState still read it in normal tabs, so it keeps whatever an earlier
	/// ex-superior session left.
	/// </summary>
	private UICombineManager.ExSuperiorMenuType exSuperiorMenuType = new UICombineManager.ExSuperiorMenuType();

	private ItemData.ItemGrade combineGrade = new ItemData.ItemGrade();
		
	private GameObject slotBox = null;

	/// <summary>
	/// Gold cost of one combine. For Button_CombineAll it is multiplied by the number of tries when
	/// checking the player's gold.
	/// </summary>
	private int goldValue;

	/// <summary>
	/// Forced to 0 by the six-argument Init when the part is random. It is also refilled from
	/// static data once all ex-superior slots are full.
	/// </summary>
	private int lapisValue;
	
	/// <summary>
	/// Sum of per-slot cash prices written by fillWithCash. It is shown on the cash button and
	/// checked in StartCombineCash.
	/// </summary>
	private int totalCashValue = 0;

	/// <summary>
	/// Used only for promote layouts with more than two slots. The third '_' field of each name
	/// holds the slot count.
	/// </summary>
	[SerializeField] private List<GameObject> exPromoteGroupList;

	/// <summary>
	/// Init always clears it, and InitExSuperior sets it back to true after its call to Init, so
	/// the Init step itself always runs in normal mode.
	/// </summary>
	bool isCombineExSuperior = false;

	/// <summary>
	/// The candidates still available. Items leave it when placed in a slot and return when
	/// removed, matched by UniqueId.
	/// </summary>
	private List<SlotData> combineDataList;

	/// <summary>
	/// Reused buffer for the absorb value label text.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	#endregion

	#region Event

	/// <summary>
	/// Member names are parsed from and compared with button GameObject names. Renaming either side
	/// breaks the click dispatch.
	/// </summary>
	public enum ButtonType
	{
		Button_FillSlot,
		Button_CombineGold,
		Button_CombineCash,
		Button_CombineLapis,
		Button_CombineAll,
		Button_LapisInfo
	}
	#endregion


	/// <summary>
	/// The setter rebuilds the page list and hides the not-enough panel. The panel returns only on
	/// the ex-superior tab when no candidates remain. This reads UICombineManager's selected tab
	/// and ex-superior mode rather than this popup's own fields.
	/// </summary>
	public List<SlotData> CombineDataList {
		get {
			return combineDataList;
		}
		set {
			combineDataList = value;
			combineItemList.InitItemList (combineDataList);

			panelNotEnoughTagetList.gameObject.SetActive (false);

			if (SingletonMonoBehaviour<UICombineManager>.Instance.selectedType == UICombineManager.TabMenuType.EXSUPERIOR && combineDataList.Count < 1) {
				bool isEnchantExSuperior = SingletonMonoBehaviour<UICombineManager>.Instance.exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR;
				bool isExPromote = !isEnchantExSuperior && SingletonMonoBehaviour<UICombineManager>.Instance.exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE;
				// Only slot 0 or 1 shows the panel. -1 (nothing placed yet) and later slots keep
				// it hidden.
				panelNotEnoughTagetList.gameObject.SetActive (slotIndex != -1 && slotIndex < 2);
				if (panelNotEnoughTagetList.gameObject.activeSelf) {
					UILabel[] labeles = panelNotEnoughTagetList.gameObject.GetComponentsInChildren<UILabel> ();
					foreach (UILabel l in labeles) {
						if (l.name != "Label_NotEnoughTargetList")
							continue;
						// For the absorb case the key gets slotIndex + 1 as a suffix. For example,
						// slotIndex 0 looks up NotEnoughAbsorbSocketMaterial1.
						l.text = isEnchantExSuperior ? Locale.Locale.Localize ("UI.Combine.NotEnoughExSuperiorCombineMaterial") : isExPromote ? Locale.Locale.Localize ("UI.Combine.NotEnoughExPromoteMaterial") : Locale.Locale.Localize ("UI.Combine.NotEnoughAbsorbSocketMaterial" + (slotIndex + 1).ToString ());
					} 
				}
			}
		}
	}
	
	#region Public Function
	
	/// <summary>
	/// Resets the popup for a normal or ex-superior tab. isOrange (lapis pricing) is true for the
	/// ex-superior tab, or for Superior grade with a fixed part. Because partType is read here, the
	/// six-argument overload sets it before calling in.
	/// </summary>
	public void Init(int _max, UICombineManager.TabMenuType _type, ItemData.ItemGrade _grade, int _gold)
	{
		initCombineButtonList ();
		isCombineExSuperior = false;
		panelNotEnoughTagetList.gameObject.SetActive (false);
		iconExSuperiorTarget.SetActive (false);
		iconAbsorbResultValue.SetActive (false);

		combineType = _type;
		combineGrade = _grade;
		goldValue = _gold;
		
		exPromoteInfo.SetActive (false);

		bool isOrange = true;
		if(_type != UICombineManager.TabMenuType.EXSUPERIOR)
		{
			isOrange =  (_grade == ItemData.ItemGrade.Superior && (partType != ItemData.Equip.PartType.NONE));
		}

		OnActiveLapisCountInfo(isOrange);

		// Lapis-priced layouts start with no fill or combine-all buttons; others offer both.
		buttonFillSlot.SetActive(!isOrange);
		buttonCombineAll.SetActive(!isOrange);
		// Runs after OnActiveLapisCountInfo may have shown the gold button, so the gold button is
		// hidden in every case once Init returns.
		buttonGold.SetActive(false);

		OnSetCombineType();

		maxSlotNum = _max;
		// Must run before SetSlotInfo, which indexes the slotBoxItemList that OnSetSlotBox
		// rebuilds.
		OnSetSlotBox(maxSlotNum);

		SetSlotInfo();

		OnSetCombineTip();
	}

	/// <summary>
	/// Overload for normal tabs with a fixed or random part. It sets partType and lapisValue first,
	/// because the four-argument Init reads partType, and then replaces the type label that Init
	/// wrote.
	/// </summary>
	public void Init(int _max, UICombineManager.TabMenuType _type, ItemData.ItemGrade _grade, int _gold, int _lapis, ItemData.Equip.PartType _partType)
	{
		initCombineButtonList ();

		partType = _partType;
		// With a random part no lapis is charged, so the lapis cost is zeroed even if the caller
		// passed one.
		lapisValue = (_partType == ItemData.Equip.PartType.NONE)?0:_lapis;

		Init(_max, _type, _grade, _gold);
		
		if (partType == ItemData.Equip.PartType.NONE)
		{
			StringBuilder s = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
			s.Length = 0;

			// Builds a label from the grade colour, the bracketed localised grade name and the
			// localised random text.
			s.Append(StaticFunctions.GetColorItemGradeDark(_grade));
			s.Append("[");
			s.Append(Locale.Locale.Localize("UI.ItemGrade." + _grade.ToString()));
			s.Append("] ");
			s.Append(Locale.Locale.Localize("UI.Combine.RANDOM"));

			labelCombineType.text = s.ToString();
		}
		else
		{
			string partName = Locale.Locale.Localize("UI.Part." + partType.ToString());
			// The part name is inserted into the localised SuperiorPart format string.
			string str = String.Format(Locale.Locale.Localize("UI.Combine.SuperiorPart"), partName);

			StringBuilder s = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
			s.Length = 0;

			s.Append(StaticFunctions.GetColorItemGradeDark(_grade));
			s.Append("[");
			s.Append(Locale.Locale.Localize("UI.ItemGrade." + _grade.ToString()));
			s.Append("] ");
			s.Append(str);

			labelCombineType.text = s.ToString();


			// Blanks the cost labels on the lapis button until slots are filled.
			setGoldLapisCashValue(buttonGoldLapis, 0, 0, 0);
		}
	}

	/// <summary>
	/// Refills combineButtonList and hides every button, so the later steps decide which single
	/// button shows.
	/// </summary>
	private void initCombineButtonList()
	{
		combineButtonList.Clear ();
		combineButtonList.Add (buttonFillSlot);
		combineButtonList.Add (buttonGold);
		combineButtonList.Add (buttonGoldCash);
		combineButtonList.Add (buttonGoldLapis);
		combineButtonList.Add (buttonCombineAll);

		foreach (GameObject go in combineButtonList) {
			go.SetActive (false);
		}

	}


	/// <summary>
	/// Sets up ex-superior modes. COMBINE_EXSUPERIOR starts with 4 slots, ABSORB_SOCKET and
	/// EXSUPERIOR_ENCHANT_MANUFACTURE with 3, and the rest with 2. OnAddSlotBox can resize this
	/// later, when the target is chosen.
	/// </summary>
	public void InitExSuperior(UICombineManager.TabMenuType _type, UICombineManager.ExSuperiorMenuType _exSuperiorMenuType, ItemData.ItemGrade _grade, int _gold, int _lapis)
	{
		combineType = _type;
		exSuperiorMenuType = _exSuperiorMenuType;
		combineGrade = _grade;
		lapisValue = _lapis;

		int maxSlot = 0;

		if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR) {
			maxSlot = 4;
		} else if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET || exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE) {
			maxSlot = 3;
		} else {
			maxSlot = 2;
		}

		// Init clears isCombineExSuperior, so the type label, slot text and tip it writes are in
		// normal form. They are written again below after the flag is set.
		Init(maxSlot, _type, _grade, _gold);

		bool isMaterialOk = false;
		// Manufacture needs no target check and hides the lapis count.
		if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE) {
			isMaterialOk = true;
			OnActiveLapisCountInfo (false);
		} else {
			// With nothing placed yet, at least one candidate must have reached
			// COMBINE_EXSUPERIOR_MAXLEVEL. This reads combineDataList, so that list has to be
			// assigned before this call.
			if (slotIndex < 0) {
				foreach (SlotData slot in combineDataList) {
					if (slot.enhanceLevel >= Constants.COMBINE_EXSUPERIOR_MAXLEVEL) {
						isMaterialOk = true;
						break;
					}
				}
			} else if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET && slotIndex == 0) {
				isMaterialOk = combineDataList.Count > 0;
			} else if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET && slotIndex == 1) {
				isMaterialOk = combineDataList.Count > 0;
			}
		}

		panelNotEnoughTagetList.gameObject.SetActive (!isMaterialOk);

		if (panelNotEnoughTagetList.gameObject.activeSelf) {
			UILabel[] labeles = panelNotEnoughTagetList.gameObject.GetComponentsInChildren<UILabel> ();
			foreach (UILabel l in labeles) {
				if (l.name != "Label_NotEnoughTargetList")
					continue;
				// These texts name a missing target, unlike the material texts chosen by the
				// CombineDataList setter.
				if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR) {
					l.text = Locale.Locale.Localize ("UI.Combine.NotEnoughExSuperiorCombineTarget");
				} else if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET) {
					l.text = Locale.Locale.Localize ("UI.Combine.NotEnoughAbsorbSocketMaterial0");
				} else if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE) {
					l.text = Locale.Locale.Localize ("UI.Combine.NotEnoughExPromoteTarget");
				}
			} 
		}

		isCombineExSuperior = true;
		OnSetCombineType ();

		SetSlotInfo ();

		OnSetCombineTip();

		iconExSuperiorTarget.SetActive (isCombineExSuperior);
		// The absorb result icon appears only in ABSORB_SOCKET mode, and its labels are blanked
		// right away.
		iconAbsorbResultValue.SetActive (isCombineExSuperior && exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET);
		if (iconAbsorbResultValue.activeSelf) {
			OnReSetAbsorbStatusValue ();
		}
		// Both cost buttons start blank until every slot is full.
		setGoldLapisCashValue(buttonGoldLapis, 0, 0, 0);
		setGoldLapisCashValue(buttonGold, 0, 0, 0);
	}

	/// <summary>
	/// In ex-superior mode the label is colour plus mode name. Otherwise it is colour, bracketed
	/// grade, then tab name.
	/// </summary>
	private void OnSetCombineType ()
	{
		if (isCombineExSuperior) {
			labelCombineType.text = StaticFunctions.GetColorItemGrade (combineGrade) + Locale.Locale.Localize ("UI.Combine." + exSuperiorMenuType.ToString ());
		} else {
			labelCombineType.text = StaticFunctions.GetColorItemGrade (combineGrade) + "[" + Locale.Locale.Localize ("UI.ItemGrade." + combineGrade.ToString ()) + "] " + Locale.Locale.Localize ("UI.Combine." + combineType.ToString ());
		}
	}

	/// <summary>
	/// Writes placeholder text into empty slots in ex-superior mode, and clears text on filled
	/// slots and in normal tabs. It loops to maxSlotNum, so slotBoxItemList must hold at least that
	/// many entries.
	/// </summary>
	private void SetSlotInfo()
	{
		StringBuilder s = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

		for (int i = 0, max = maxSlotNum; i < max; i++) {
			if (isCombineExSuperior && slotBoxItemList[i].itemSlotInfo == null) {
				// Slot 0 is the target slot, labelled with the COMBINE_SUPERIOR_MAXLEVEL
				// requirement, for example "+" followed by that constant. Manufacture has no
				// target slot.
				if (i == 0 && exSuperiorMenuType != UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE) {
					s.Length = 0;
					s.Append ("[efd020]");
					s.Append (Locale.Locale.Localize ("UI.Combine.CombineTarget"));
					s.Append ("[-]");

					slotBoxItemList [i].SetTxt (s.ToString());

					s.Length = 0;
					s.Append("+");
					s.Append(Constants.COMBINE_SUPERIOR_MAXLEVEL.ToString());
					slotBoxItemList[i].SetCombineEnhanceLv(s.ToString());
				} else {
					slotBoxItemList[i].SetCombineEnhanceLv(string.Empty);

					// Combine and promote label every non-target slot as a material. Absorb labels
					// slot 1 as the socket and slot 2 as the opal, each with its required level.
					if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR || exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE) {
						slotBoxItemList[i].SetTxt (Locale.Locale.Localize ("UI.Combine.CombineMaterial"));
					} else if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET) {
						if(i == 1) {
							slotBoxItemList[i].SetTxt (Locale.Locale.Localize ("UI.Part.SOCKET"));

							s.Length = 0;
							s.Append("+");
							s.Append(Constants.COMBINE_EXSUPERIOR_SOCKETLEVEL.ToString());
							slotBoxItemList[i].SetCombineEnhanceLv(s.ToString());
						} else if (i == 2) {
							slotBoxItemList[i].SetTxt (Locale.Locale.Localize ("Item.Sck_OPAL_001_Low.Name"));

							s.Length = 0;
							s.Append("+");
							s.Append(Constants.COMBINE_EXSUPERIOR_OPALLEVEL.ToString());
							slotBoxItemList[i].SetCombineEnhanceLv(s.ToString());
						}
					}
				}
			} else {
				slotBoxItemList[i].SetTxt (string.Empty);
				slotBoxItemList[i].SetCombineEnhanceLv(string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Prices each empty slot in cash, only when the grade's enum value is below 5. The total
	/// restarts at zero, so with three empty slots at a list price of 50 it becomes 150.
	/// </summary>
	private void fillWithCash()
	{
		if ((int)combineGrade < 5) {
			totalCashValue = 0;
			
			foreach (CombineItemSlot slot in slotBoxItemList) {
				if (slot.itemSlotInfo == null) {
					int requiredCashMaterials = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.CombineMaterialCashList [(int)combineGrade];
					totalCashValue += requiredCashMaterials;
					slot.SetCash(requiredCashMaterials);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears slots that show the cash icon, meaning slots priced by fillWithCash, so removing an
	/// item doesn't leave stale cash entries.
	/// </summary>
	private void emptySlotBoxItemCash()
	{
		foreach (CombineItemSlot slot in slotBoxItemList) {
			if (slot.cashIcon.gameObject.activeSelf == true) {
				slot.SetItemNull();
			}
		}
	}
	
	/// <summary>
	/// Plays the click sound, adding a UISoundController when missing. It then turns the clicked
	/// object's name into a ButtonType; Enum.Parse throws for names outside the enum.
	/// </summary>
	public void OnClickEvent(GameObject _go)
	{
		if (!gameObject.GetComponent<UISoundController> ()) {
			gameObject.AddComponent<UISoundController> ();
		}
		gameObject.GetComponent<UISoundController> ().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController> ().Play ();

		ButtonType button = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);

		switch (button)
		{
		case ButtonType.Button_FillSlot:

			// Fills slots in order. Each placement removes the item from combineDataList, so
			// taking index 0 again each time moves on to the next candidate.
			for(int i = 0; i < slotBoxItemList.Count; i++)
			{
				// Once candidates run out, the upgrade tab prices the remaining empty slots in
				// cash, and the loop stops in every tab.
				if(combineDataList.Count < 1)
				{
					if(combineType == UICombineManager.TabMenuType.UPGRADE)
						fillWithCash();
					break;
				}
				if(slotBoxItemList[i].itemSlotInfo == null)
				{
					// Random-part CHANGE_PART accepts only ENCHANT-group materials. If none is
					// left, filling stops.
					if((combineType == UICombineManager.TabMenuType.CHANGE_PART && combineGrade != ItemData.ItemGrade.Superior)||(combineType == UICombineManager.TabMenuType.CHANGE_PART && combineGrade == ItemData.ItemGrade.Superior && partType == ItemData.Equip.PartType.NONE))
					{
						SlotData enchantSlotData = GetEnchantItem();
						if(enchantSlotData == null)
							break;
						OnAddSlotBox(enchantSlotData);
						
					}else{
						OnAddSlotBox(combineDataList[0]);
					}
					
				}
			}
			// Any slot still empty after the loop gets the no-item message.
			if (!isSlotBoxItemFull())
			{
				SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage (Locale.Locale.Localize ("UI.Combine.NoItemAvailable"));
				SingletonMonoBehaviour<StaticDataManager>.Instance.StartCoroutine (SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage ());
			}
			setCombineButtonMode (getCombineButtonState ());
			break;
		case ButtonType.Button_CombineGold:
		case ButtonType.Button_CombineLapis:
		case ButtonType.Button_CombineAll:

			List<SlotData> combineList = new List<SlotData>();
			bool isMatched = true;
			
			if(button == ButtonType.Button_CombineAll)
			{
				// UPGRADE maps to the inventory's UPGRADE search, and every other tab searches as
				// CHANGE_PART.
				InventoryManager.CombineType type = InventoryManager.CombineType.CHANGE_PART;
				
				switch(combineType)
				{
				case UICombineManager.TabMenuType.UPGRADE:
					type = InventoryManager.CombineType.UPGRADE;
					break;
				}
				
				List<SlotData> searchList = new List<SlotData>();
				
				// CHANGE_PART keeps only ENCHANT-group materials from the search.
				if(combineType == UICombineManager.TabMenuType.CHANGE_PART)
				{
					List<SlotData> enchantList = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineMaterialList(type, combineGrade, true, partType);
					for(int c = 0; c < enchantList.Count; c++)
					{
						SlotData s = enchantList[c];
						
						if( s.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
							searchList.Add(s);
					}
				}else{
					searchList.AddRange( SingletonMonoBehaviour<InventoryManager>.Instance.GetCombineMaterialList(type, combineGrade, false, partType));
				}
				
				// Integer division by the manager's maxSlotNum, not this popup's. For example, 23
				// items with 4 slots give 5 tries, and the 3 leftover items are not used.
				int combineTryCount = searchList.Count / SingletonMonoBehaviour<UICombineManager>.Instance.maxSlotNum;
				if(combineTryCount < 1)
				{
					isMatched = false;
				}else{
					
					// Gold is checked against the tries after the cap of 10 below is applied.
					if(SingletonMonoBehaviour<PlayerManager>.Instance.gold < (goldValue * Mathf.Min(combineTryCount, 10)))
					{
						Popup.ShowPopup (Popup.PopupSetType.TwoButton, 
						                 "Root Panel", 450, 300, Locale.Locale.Localize ("UI.SelectStage.NotEnoughRequestGold"), 20, 
						                 string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
						                 delegate {
							
							PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold,100);
						}
						                 ,null);
						return;
					}
					
					
					// For example, 45 items / 4 slots = 11 tries, capped to 10, so the first 40
					// items are sent.
					if(combineTryCount > 10)
						combineTryCount = 10;
					
					
					int rangeCount = combineTryCount*SingletonMonoBehaviour<UICombineManager>.Instance.maxSlotNum;
					combineList.AddRange(searchList.GetRange(0, rangeCount));
				}
				
			}else{
				// Manual combines send every filled slot. A single empty slot marks the request as
				// unmatched.
				for(int i = 0; i < slotBoxItemList.Count; i++)
				{
					if(slotBoxItemList[i].itemSlotInfo != null)
					{
						combineList.Add(slotBoxItemList[i].itemSlotInfo);
					}else {
						isMatched = false;
					}
				}
			}
			
			// Each ex-superior mode checks lapis and gold, then calls its own manager request.
			// Manufacture uses the same gold request as normal tabs.
			if(isCombineExSuperior)
			{
				if(!isMatched)
				{
					SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughItemCount;
					SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Combine.NotEnoughItemCount");
					break;
				}
				
				if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR)
				{
					if(OnErrorCombine())
					{
						return;
					}
					SingletonMonoBehaviour<UICombineManager>.Instance.OnPopupRequestExUpgradeItem(combineList);
				}else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET){
					if(OnErrorCombine())
					{
						return;
					}
					SingletonMonoBehaviour<UICombineManager>.Instance.OnPopupRequestExAbsorbItem(combineList);
				}
				else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE)
				{
					if(OnErrorCombine())
					{
						return;
					}
					SingletonMonoBehaviour<UICombineManager>.Instance.OnPopupRequestExPromote(combineList);
				}
				else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE)
				{
					if(OnErrorCombine())
					{
						return;
					}
					SingletonMonoBehaviour<UICombineManager>.Instance.UI_RequestCombineGold(combineList);
				}
			}
			else
			{
				// Combine-all gets its own shortage message.
				if(!isMatched)
				{
					SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughItemCount;
					
					if(button == ButtonType.Button_CombineAll)
					{
						SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Combine.NotEnoughItemCountAll");
					}
					else
					{
						SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Combine.NotEnoughItemCount");
					}
					break;
				}
				// OnErrorCombine has already shown its popup when it returns true, so the click
				// simply ends.
				if(OnErrorCombine())
				{
					return;
				}
				
				if(button == ButtonType.Button_CombineAll)
				{
					// Combine-all asks for confirmation, naming the grade without colour or
					// brackets, before sending the list.
					Popup.ShowPopup(Popup.PopupSetType.TwoButton,
					                "Root Panel", 450, 300, string.Format(Locale.Locale.Localize("UI.Combine.RequestCombineAll"), GetGrade(combineGrade, false, false)),105,string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
					                delegate {
						SingletonMonoBehaviour<UICombineManager>.Instance.UI_RequestCombineGold(combineList);
					}
					                ,null);
				}
				else
				{
					SingletonMonoBehaviour<UICombineManager>.Instance.UI_RequestCombineGold(combineList);
				}
			}
			break;
		case ButtonType.Button_CombineCash:
			// Shows the cash confirmation with the total from fillWithCash. popupType tells the
			// manager which request the popup belongs to.
			SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.RequestCash;
			SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButtonReversed, string.Format(Locale.Locale.Localize("UI.Combine.RequestCash"), totalCashValue));
			break;
			
		case ButtonType.Button_LapisInfo:
			this.helpLapis.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Checks cash first and then gold, offering the matching shop when short. Only if both suffice
	/// does it close the popup and send the slots that hold an item.
	/// </summary>
	public void StartCombineCash()
	{
		if(totalCashValue > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
		{
			Popup.ShowPopup (Popup.PopupSetType.TwoButton, 
			                 "Root Panel", 450, 300, Locale.Locale.Localize ("UI.SelectStage.NotEnoughRequestCash"), 20, 
			                 string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
			                 delegate {
				
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash,100);
			}
			                 ,null);
			return;
		}
		
		if(goldValue > SingletonMonoBehaviour<PlayerManager>.Instance.gold)
		{
			Popup.ShowPopup (Popup.PopupSetType.TwoButton, 
			                 "Root Panel", 450, 300, Locale.Locale.Localize ("UI.SelectStage.NotEnoughRequestGold"), 20, 
			                 string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
			                 delegate {
				
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold,100);
			}
			                 ,null);
			return;
		}
		
		Hide ();
		
		List<SlotData> combineList = new List<SlotData>();
		for(int i = 0; i < slotBoxItemList.Count; i++)
		{
			if(slotBoxItemList[i].itemSlotInfo != null)
			{
				combineList.Add(slotBoxItemList[i].itemSlotInfo);
			}
		}
		
		SingletonMonoBehaviour<UICombineManager>.Instance.UI_RequestCombineGold (combineList);
	}
	
	/// <summary>
	/// Hides the popup and asks the manager to show the page for its selected tab.
	/// </summary>
	public override void Hide()
	{
		gameObject.SetActive (false);
		
		SingletonMonoBehaviour<UICombineManager>.Instance.OnSetPage(SingletonMonoBehaviour<UICombineManager>.Instance.selectedTabType);
	}
	
	/// <summary>
	/// Lapis is checked only while the lapis button is visible, and gold is always checked against
	/// the single-combine goldValue. It returns true after showing the matching popup.
	/// </summary>
	private bool OnErrorCombine()
	{
		if(buttonGoldLapis.activeSelf && lapisValue > SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount("LAPIS"))
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughLapis;
			SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Pet.Management.Enhance.NotEnoughLapis");
			return true;
		}
		
		if(goldValue > SingletonMonoBehaviour<PlayerManager>.Instance.gold)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughRequestGold;
			SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Shows either the gold button or the lapis button with the player's current LAPIS key count.
	/// </summary>
	public void OnActiveLapisCountInfo(bool _isActive)
	{
		buttonGold.SetActive(!_isActive);
		buttonGoldLapis.SetActive(_isActive); 

		labelLapisCount.transform.parent.gameObject.SetActive (_isActive);
		
		if(labelLapisCount.transform.parent.gameObject.activeSelf)
		{
			labelLapisCount.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount("LAPIS").ToString();
		}
	}
	
	public void OnHideLapisInfo()
	{
		helpLapis.SetActive(false);
	}
	
	/// <summary>
	/// Builds the slot layout for the given count. Every group is hidden, then the matching group
	/// is shown. Slot objects are found afterwards, because GameObject.Find returns only active
	/// objects. For example, 6 activates the group named for 6 and looks up CombineItemSlot_0 to
	/// CombineItemSlot_5.
	/// </summary>
	private void OnSetSlotBox(int _maxSlotNum)
	{
		slotBoxItemList = new List<CombineItemSlot>();
		
		foreach(GameObject slotBoxGroup in exPromoteGroupList)
		{

			slotBoxGroup.SetActive (false);
		}

		foreach (GameObject slotBoxGroup in slotBoxGroupList) {
		
			slotBoxGroup.SetActive (false);
		}
		if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE && combineType == UICombineManager.TabMenuType.EXSUPERIOR && _maxSlotNum > 2) {
			foreach (GameObject slotBoxGroup in exPromoteGroupList) {
				string[] names = slotBoxGroup.name.Split ('_');
				// Group names here need at least three '_'-separated fields, or the index throws.
				slotBoxGroup.SetActive (names [2] == _maxSlotNum.ToString ());
			}
		} 
		else {
			foreach (GameObject slotBoxGroup in slotBoxGroupList) {
				string[] names = slotBoxGroup.name.Split ('_');
				slotBoxGroup.SetActive (names [1] == _maxSlotNum.ToString ());
			}
		}
		for (int i = 0; i < _maxSlotNum; i++)
		{
			GameObject CombineItemSlotObject = GameObject.Find("CombineItemSlot_"+i);
			
			if(CombineItemSlotObject != null)
			{
				// Each found slot is emptied, so a layout change discards what was placed before.
				CombineItemSlotObject.GetComponent<CombineItemSlot>().SetItemNull();
				slotBoxItemList.Add(CombineItemSlotObject.GetComponent<CombineItemSlot>());
			}
		}
		
		
		OnSelectNextSlot();
	}
	
	/// <summary>
	/// Marks the first empty slot as selected, or none if every slot is filled.
	/// </summary>
	public void OnSelectNextSlot()
	{
		OnClearSelectSlot();
		for(int i = 0; i < slotBoxItemList.Count; i++)
		{
			if(slotBoxItemList[i].itemSlotInfo == null)
			{
				slotBoxItemList[i].IsSelected = true;
				break;
			}
		}
	}
	
	private void OnClearSelectSlot()
	{
		for(int i = 0; i < slotBoxItemList.Count; i++)
		{
			slotBoxItemList[i].IsSelected = false;
		}
	}

	/// <summary>
	/// Places the item in the first empty slot. In ex-superior mode, slot 0 is validated as the
	/// target first, and placing it loads the next candidate list and may resize the layout. When
	/// every slot is then full, the costs are looked up. Finally the item is removed from the
	/// candidates.
	/// </summary>
	public void OnAddSlotBox(SlotData _item)
	{
		bool error = true;
		
		for(int i = 0; i < slotBoxItemList.Count; i++)
		{
			if(slotBoxItemList[i].itemSlotInfo == null)
			{
				slotIndex = i;
				
				if(i == 0 && isCombineExSuperior) {
					if(!(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE)){
						// Rejects Superior targets below COMBINE_EXSUPERIOR_MAXLEVEL or with
						// LimitLevel above MAX_CHARACTER_LEVEL. A promote target already at
						// COMBINE_EXPROMOTE_MAXLEVEL is rejected next.
						if((_item.itemData.Grade == ItemData.ItemGrade.Superior && _item.enhanceLevel < Constants.COMBINE_EXSUPERIOR_MAXLEVEL) || (_item.itemData.Grade == ItemData.ItemGrade.Superior && _item.itemData.EquipInfo.LimitLevel > Constants.MAX_CHARACTER_LEVEL))
						{
							SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughCombineTargetEnhanceLevel;
							SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Combine.NotEnoughCombineTargetEnhanceLevel");
							return;
						}

						else if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE && _item.exLevel >= Constants.COMBINE_EXPROMOTE_MAXLEVEL)
						{
							SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughCombineTargetEnhanceLevel;
							SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Combine.ExPromoteMax");
							return;
						}
					}
					
					if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR)
					{
						// Choosing the target resets the slot layout. Four material slots are used
						// for weapon, ear, finger and neck parts, and six for the rest. OnSetSlotBox
						// rebuilds slotBoxItemList and clears every slot, so the target is placed
						// again on the new list just after this.
						SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorMaterials(_item.itemData.EquipInfo.Part);
						
						if(_item.itemData.EquipInfo.Part == ItemData.Equip.PartType.WEAPON || _item.itemData.EquipInfo.Part == ItemData.Equip.PartType.EAR || _item.itemData.EquipInfo.Part == ItemData.Equip.PartType.FINGER || _item.itemData.EquipInfo.Part == ItemData.Equip.PartType.NECK)
						{
							maxSlotNum = 4;
						}
						else
						{
							maxSlotNum = 6;
						}
						
						OnSetSlotBox(maxSlotNum);
					}else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET) {
						SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorSocketList();
					}
					else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE)
					{
						SingletonMonoBehaviour<UICombineManager>.Instance.GetExPromoteList(_item.itemData.EquipInfo.Part);
						// Looks up the material count for the next exLevel and the target's part.
						// If either Find returns no match, this line throws. For example,
						// ItemCount 3 gives 4 slots, which uses exPromoteGroupList.
						int itemCount = SingletonMonoBehaviour<StaticDataManager>.Instance.itemExPromoteData.targetLevelDataList.Find(obj=> obj.exLevel == _item.exLevel + 1).requirements.Find(obj => obj.part == _item.itemData.EquipInfo.Part).ItemCount;
						
						maxSlotNum = itemCount + 1;
						
						OnSetSlotBox(maxSlotNum);
					}
				}
				else if(i == 1 && isCombineExSuperior && exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET)
				{
					// Placing the socket in absorb slot 1 loads the opal candidates.
					SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorOpalList();
				}
				
				
				// Index i is still valid after a rebuild, because i is 0 whenever OnSetSlotBox ran
				// above.
				slotBoxItemList[i].SetItemSlotInfo(_item);
				
				SetSlotInfo();
				
				if(isCombineExSuperior)
				{
					
					bool isFull = true;
					
					for(int j = 0; j < slotBoxItemList.Count; j++)
					{
						if(slotBoxItemList[j].itemSlotInfo == null)
						{
							isFull = false;
						}
					}
					
					if(isFull)
					{
						if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR)
						{
							// Gold and lapis come from the requirement entry whose level equals
							// the target's LimitLevel. If none matches, the earlier values stay.
							List<StaticData.ItemExUpgradeData.Requirement> itemList = SingletonMonoBehaviour<StaticDataManager>.Instance.itemExUpgradeData.GetRequirementItems(ItemData.ItemGrade.ExSuperior, 70, slotBoxItemList[0].itemSlotInfo.itemData.EquipInfo.Part);
							
							foreach(StaticData.ItemExUpgradeData.Requirement item in itemList)
							{
								if(item.level == slotBoxItemList[0].itemSlotInfo.LimitLevel)
								{
									goldValue = item.gold;
									lapisValue = item.Lapis;
									break;
								}
							}
						}
						else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET)
						{
							float statusValue;
							int gold; int lapis;
							// The absorb cost depends on the opal's enhanceLevel in slot 2 and the
							// socket's category in slot 1.
							SingletonMonoBehaviour<StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo((int)slotBoxItemList[2].itemSlotInfo.enhanceLevel, slotBoxItemList[1].itemSlotInfo.itemData.EquipInfo.Category, out statusValue, out gold, out lapis);

							goldValue = gold;
							lapisValue = lapis;
						}
						else if( exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE )
						{
							int gold; int lapis;
							SlotData slotData = slotBoxItemList[0].itemSlotInfo;
							
							// The promote cost comes from the next exLevel and the target's part.
							SingletonMonoBehaviour<StaticDataManager>.Instance.itemExPromoteData.GetUpgradeInfo(slotData.exLevel+1, slotData.itemData.EquipInfo.Part, out gold, out lapis);
							
							goldValue = gold;
							lapisValue = lapis;
						} 
						else if( exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE )
						{
							// Manufacture sets only the gold cost, and lapisValue keeps its
							// earlier value.
							goldValue = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.ExSuperiorEnchantRingManufactureCost;
						}
						
						setGoldLapisCashValue(buttonGoldLapis, goldValue, lapisValue, totalCashValue);
					}
					
					// Refreshes the absorb preview. It does nothing unless the absorb icon is
					// active.
					OnSetAbsorbStatusValue();
					
				}
				
				
				
				error = false;
				break;
			}
		}
		
		// No empty slot was found, so nothing was placed.
		if(error)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughItemCount;
			SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Combine.FullItemCount");
			return;
		}
		
		// Matches by UniqueId and breaks right after Remove, so the enumeration does not continue
		// over the changed list.
		foreach(SlotData slot in combineDataList)
		{
			if(slot.UniqueId == _item.UniqueId)
			{
				combineDataList.Remove(slot);
				break;
			}
		}

		int currentPage = combineItemList.currentPage;
		// Reassigning runs the setter, which rebuilds the page list, so the saved page is restored
		// next.
		CombineDataList = combineDataList;
		combineItemList.SetPage(currentPage);
		
		OnSelectNextSlot();
		
		// The button refreshes only when the layout found every expected slot object.
		if(slotBoxItemList.Count == maxSlotNum)
		{
			setCombineButtonMode(getCombineButtonState());
		}
		
		if(combineType != UICombineManager.TabMenuType.EXSUPERIOR && error )
		{
			setCombineButtonMode(getCombineButtonState());
		}
		
		if(isCombineExSuperior && exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE)
		{
			showExPromoteInfo(false);
		}
		
	}
	
	/// <summary>
	/// With a target in slot 0, it fills the promote panel with a title for the next exLevel, a
	/// heading and one line per positive stat gain. It finds the gains by reflecting over every
	/// public field of Status.
	/// </summary>
	private void showExPromoteInfo(bool isEmpty)
	{
		if(!isEmpty && slotBoxItemList.Count > 0)
		{
			exPromoteInfo.SetActive (true);
			
			SlotData _slotData = slotBoxItemList[0].itemSlotInfo;
			
			StringBuilder sb1 = new StringBuilder();
			sb1.Append("[ff0000]");
			sb1.Append(string.Format(Locale.Locale.Localize("UI.ItemGrade.ExPromote"), _slotData.exLevel+1));
			sb1.Append("[-]");
			
			StringBuilder sb2 = new StringBuilder();
			sb2.Append("[70e828]");
			sb2.Append(Locale.Locale.Localize ("UI.Combine.IncressValue"));
			sb2.Append("[-]");
			
			StaticData.ClassData.Status totalStatus = _slotData.NextExPromoteDiffStatus();
			
			List<StringBuilder> infoList = new List<StringBuilder>();
			foreach(FieldInfo info in typeof(StaticData.ClassData.Status).GetFields())
			{
				// FieldInfo.ToString gives "Type Name", so element 1 is the field name used in the
				// UI.Status key.
				string[] _info = info.ToString().Split(' ');
				
				// The unboxing cast requires every Status field to be a float. The value is
				// floored, so a gain of 12.7 is listed as 12.
				int plusStat = Mathf.FloorToInt((float) info.GetValue(totalStatus));
				
				if((_info[1] == "AttackDamage" || _info[1] == "ReceivingDamageReduction") && plusStat > 0 || plusStat > 0)
				{
					StringBuilder sb3 = new StringBuilder();
					sb3.Append(Locale.Locale.Localize("UI.Status." + _info[1]));
					sb3.Append(" +");
					sb3.Append(Locale.Locale.GetFormattedNumber(plusStat));
					infoList.Add(sb3);
				}
			}

			Transform infoPage = null;
			// The one-line page is used for a single stat. Otherwise the page shows stats 0 to 2,
			// leaving a label empty when there is no entry for it.
			if(infoList.Count == 1)
			{
				exPromoteInfoPage[0].SetActive(true);
				exPromoteInfoPage[1].SetActive(false);
				
				infoPage = exPromoteInfoPage[0].transform;
			}
			else
			{
				exPromoteInfoPage[0].SetActive(false);
				exPromoteInfoPage[1].SetActive(true);
				
				infoPage = exPromoteInfoPage[1].transform;
				infoPage.FindChild("l3").GetComponent<UILabel>().text = infoList.Count > 1 ? infoList[1].ToString() : string.Empty;
				infoPage.FindChild("l4").GetComponent<UILabel>().text = infoList.Count > 2 ? infoList[2].ToString() : string.Empty;
			}
			
			infoPage.FindChild("l0").GetComponent<UILabel>().text = sb1.ToString();
			infoPage.FindChild("l1").GetComponent<UILabel>().text = sb2.ToString();
			infoPage.FindChild("l2").GetComponent<UILabel>().text = infoList.Count > 0 ? infoList[0].ToString() : string.Empty;
		}
		else
		{
			exPromoteInfo.SetActive (false);
		}
	}
	
	/// <summary>
	/// Returns the item to the candidates and empties its slot. Removing the ex-superior target
	/// (slot 0) empties every slot and reloads the target list; for promote, the layout also
	/// shrinks back to two slots with zero costs. Removing an absorb socket or opal reloads the
	/// list for the first empty slot.
	/// </summary>
	public void OnRemoveSlotBox(string _index, SlotData _item)
	{
		int i = combineItemList.currentPage;
		
		combineDataList.Add(_item);
		CombineDataList = combineDataList;
		
		combineItemList.SetPage(i);
		
		
		// The index comes in as text, and Convert.ToInt32 throws if it is not numeric.
		slotIndex = Convert.ToInt32(_index);

		if(_index == "0" && isCombineExSuperior)
		{
			if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE){
				goldValue = 0;
				slotBoxItemList[slotIndex].SetItemNull();
			}else{
				if (exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE) {
					showExPromoteInfo (true);

					maxSlotNum = 2;
					goldValue = 0;
					lapisValue = 0;
					OnSetSlotBox (maxSlotNum);
				}
					
					SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorTargetList ();
					for (int j = 0; j < slotBoxItemList.Count; j++) {
						slotBoxItemList [Convert.ToInt32 (j)].SetItemNull ();
					}
			}
		}
		else if(_index == "1" && isCombineExSuperior && exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET)
		{
			slotBoxItemList[slotIndex].SetItemNull();
			SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorSocketList();
		}
		else if(_index == "2" && isCombineExSuperior && exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET)
		{
			slotBoxItemList[slotIndex].SetItemNull();
			
			if(slotBoxItemList[0].itemSlotInfo == null)
			{
				// Reloads candidates for the first slot still empty: target, then socket,
				// otherwise opal.
				SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorTargetList();
			}
			else if(slotBoxItemList[1].itemSlotInfo == null)
			{
				SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorSocketList();
			}
			else
			{
				SingletonMonoBehaviour<UICombineManager>.Instance.GetExSuperiorOpalList();
			}
		}
		else
		{
			slotBoxItemList[slotIndex].SetItemNull();
		}
		
		
		// Clears the absorb labels first, so values for an emptied slot do not remain.
		OnReSetAbsorbStatusValue();
		OnSetAbsorbStatusValue();
		
		
		emptySlotBoxItemCash();
		
		// Ex-superior costs are blanked until every slot is full again. Other tabs recompute which
		// button shows.
		if(combineType == UICombineManager.TabMenuType.EXSUPERIOR)
		{
			 setGoldLapisCashValue(buttonGoldLapis, 0, 0, 0);
			 setGoldLapisCashValue(buttonGold, 0, 0, 0);
		}
		else
		{
			setCombineButtonMode(getCombineButtonState());
		}
		
		if(combineType == UICombineManager.TabMenuType.CHANGE_PART)
		{
			if(partType != ItemData.Equip.PartType.NONE)
			{
				// A fixed-part combine shows no cost once every slot is empty.
				if(isSlotBoxItemEmpty())
				   setGoldLapisCashValue(buttonGoldLapis, 0, 0, 0);
			}
		}
		
		SetSlotInfo();
		OnSelectNextSlot();
	}
	
	/// <summary>
	/// Writes each cost into the label of that name, and 0 leaves the label blank. For example,
	/// 1000, 0, 0 shows only the formatted gold.
	/// </summary>
	private void setGoldLapisCashValue(GameObject _button, int goldValue, int lapisValue, int cashValue)
	{
		UILabel[] labels = _button.GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels)
		{
			if(label.name == "Label_Gold")
				label.text = (goldValue == 0)?string.Empty:Locale.Locale.GetFormattedNumber(goldValue);
			if(label.name == "Label_Lapis")
				label.text = (lapisValue == 0)?string.Empty:Locale.Locale.GetFormattedNumber(lapisValue);
			if(label.name == "Label_Cash")
				label.text = (cashValue == 0)?string.Empty:Locale.Locale.GetFormattedNumber(cashValue);
		}
		
	}
	
	/// <summary>
	/// Blanks every label under the absorb result icon while it is active.
	/// </summary>
	private void OnReSetAbsorbStatusValue()
	{
		if(iconAbsorbResultValue.activeSelf)
		{
			UILabel[] labels = iconAbsorbResultValue.GetComponentsInChildren<UILabel>();
			foreach(UILabel label in labels)
			{
				label.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Shows the stat name from the socket in slot 1. The value is shown only when the opal in slot
	/// 2 is also placed. AttackDamage and ReceivingDamageReduction appear as percentages, so 0.05
	/// reads as 5%; other stats are floored to whole numbers.
	/// </summary>
	private void OnSetAbsorbStatusValue()
	{
		if(iconAbsorbResultValue.activeSelf)
		{
			string status = string.Empty;
			if(slotBoxItemList[1].itemSlotInfo != null)
			{
				status = ItemExAbsorbData.GetStatusType(slotBoxItemList[1].itemSlotInfo.itemData.EquipInfo.Category);
			}
			
			UILabel[] labels = iconAbsorbResultValue.GetComponentsInChildren<UILabel>();
			foreach(UILabel label in labels)
			{
				if(label.name == "Label_Status" && slotBoxItemList[1].itemSlotInfo != null)
				{
					string statusType, statusValue;
					StaticFunctions.GetStatusNameAndValue(slotBoxItemList[1].itemSlotInfo, out statusType, out statusValue);
					label.text = Locale.Locale.Localize("UI.Status." + statusType);
				}
				
				if(label.name == "Label_StatusValue" & slotBoxItemList[1].itemSlotInfo != null && slotBoxItemList[2].itemSlotInfo != null)
				{
					float stat;
					int g; int l;
					SingletonMonoBehaviour<StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo((int)slotBoxItemList[2].itemSlotInfo.enhanceLevel, slotBoxItemList[1].itemSlotInfo.itemData.EquipInfo.Category, out stat, out g, out l);

					builder.Length = 0;
					builder.Append("+ ");
					if(status == "AttackDamage" || status == "ReceivingDamageReduction")
					{
						builder.Append(Locale.Locale.GetFormattedNumber((stat*100f), "N"));
						builder.Append("%");
					}
					else
					{
						builder.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(stat)));
					}

					label.text = builder.ToString();
				}
			}
		}
	}

	/// <summary>
	/// Returns the first ENCHANT-group candidate, or null when there is none.
	/// </summary>
	private SlotData GetEnchantItem()
	{
		foreach(SlotData slotData in combineDataList)
		{
			if( slotData.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
				return slotData;
		}
		return null;
	}

	/// <summary>
	/// Ex-superior modes use fixed per-mode tips. Normal tabs build their tip in GetCombineTip.
	/// </summary>
	private void OnSetCombineTip()
	{
		if (isCombineExSuperior) {
			if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.ABSORB_SOCKET)
			{
				labelTip.text = "[fae48e]" + Locale.Locale.Localize ("UI.Combine.Tip.EXSUPERIOR.ABSORB_SOCKET") + "[-]";
			}
			else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.COMBINE_EXSUPERIOR)
			{
				labelTip.text = "[fae48e]" + Locale.Locale.Localize ("UI.Combine.Tip.EXSUPERIOR.COMBINE_EXSUPERIOR") + "[-]";
			}
			else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_PROMOTE)
			{
				labelTip.text = "[fae48e]" + Locale.Locale.Localize ("UI.Combine.Tip.EXSUPERIOR.UPGRADE_EXSUPERIOR");
			}
			else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE)
			{
				labelTip.text = "[fae48e]" + Locale.Locale.Localize ("UI.Combine.Tip.EXSUPERIOR.UPGRADE_ENCHANT_RING");
			}
		} else {
			labelTip.text = GetCombineTip (isCombineExSuperior, combineType, combineGrade, partType);
		}
	}
	#endregion

	#region System
	/// <summary>
	/// Builds the tip from the current grade and a result grade, which is the same grade for
	/// CHANGE_PART and the next enum value otherwise. Random-part CHANGE_PART adds the enchant
	/// note, and a fixed Superior part names the part instead of the random text.
	/// </summary>
	private string GetCombineTip(bool _isCombineExSuperior, UICombineManager.TabMenuType _tabType, ItemData.ItemGrade _grade, ItemData.Equip.PartType _partType)
	{
		StringBuilder s = new StringBuilder();

		string currentGrade = GetGrade (_grade, true, true);
		string combineGrade = (_tabType == UICombineManager.TabMenuType.CHANGE_PART) ? currentGrade : GetGrade ((ItemData.ItemGrade)Enum.Parse (typeof(ItemData.ItemGrade), ((ItemData.ItemGrade)((int)_grade + 1)).ToString()), true, true);

		string enchantMessage = (((_grade != ItemData.ItemGrade.Superior) && _tabType == UICombineManager.TabMenuType.CHANGE_PART) || (_grade == ItemData.ItemGrade.Superior && _tabType == UICombineManager.TabMenuType.CHANGE_PART && _partType == ItemData.Equip.PartType.NONE)) ? Locale.Locale.Localize("UI.Combine.Tip.Enchant") : string.Empty;
		string partMessage = (_grade == ItemData.ItemGrade.Superior && (_tabType == UICombineManager.TabMenuType.CHANGE_PART) && partType != ItemData.Equip.PartType.NONE) ? Locale.Locale.Localize("UI.Part." +_partType.ToString()) : Locale.Locale.Localize("UI.Combine.Tip.Random");

		s.Append ("[fae48e]");
		s.Append( String.Format(Locale.Locale.Localize("UI.Combine.Tip"), currentGrade, enchantMessage, partMessage, combineGrade ) );
		s.Append ("[-]");

		return s.ToString ();
	}

	/// <summary>
	/// Returns the localised grade name, optionally wrapped in brackets and in the grade colour
	/// with its closing tag.
	/// </summary>
	private string GetGrade(ItemData.ItemGrade _grade, bool includeColor, bool includeBox)
	{
		StringBuilder s = new StringBuilder();
		s.Length = 0;

		if (includeColor)
		{
			s.Append(StaticFunctions.GetColorItemGrade(_grade));
		}
		if(includeBox) s.Append("[");
		s.Append(Locale.Locale.Localize("UI.ItemGrade." + _grade.ToString()));
		if(includeBox) s.Append("]");
		if (includeColor)
		{
			s.Append("[-]");
		}

		return s.ToString();
	}

	/// <summary>
	/// Clears partType, slotIndex and the ex-superior flag before hiding, so the next opening
	/// starts from these defaults.
	/// </summary>
	public void OnHide()
	{
		partType = ItemData.Equip.PartType.NONE;
		slotIndex = -1;
		isCombineExSuperior = false;
		Hide();
	}

	/// <summary>
	/// True when no slot lacks an item, which is also true for an empty list.
	/// </summary>
	private bool isSlotBoxItemFull()
	{
		return slotBoxItemList.Find (o => o.itemSlotInfo == null) == null;
	}

	/// <summary>
	/// True when any slot shows the cash icon.
	/// </summary>
	private bool isSlotBoxFilledWithCash()
	{
		return slotBoxItemList.Find (o => {
			bool show = true;
			return o.cashIcon.gameObject.activeSelf == show;
		}) != null;
	}

	/// <summary>
	/// True when no slot holds an item.
	/// </summary>
	private bool isSlotBoxItemEmpty()
	{
		return slotBoxItemList.Find (o => o.itemSlotInfo != null) == null;
	}

	/// <summary>
	/// Shows only the button whose name matches and writes the current costs on it. FillSlot also
	/// brings back combine-all.
	/// </summary>
	private void setCombineButtonMode(ButtonType type)
	{
		foreach (GameObject go in combineButtonList) {
			if(go.name == type.ToString())
			{
				go.SetActive(true);
				setGoldLapisCashValue(go, goldValue, lapisValue, totalCashValue);
			}
			else {			
				go.SetActive(false);
			}
		}

		if (type == ButtonType.Button_FillSlot) {
			buttonCombineAll.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// For grades with an enum value below 5: full slots give Gold, cash-priced slots give Cash,
	/// otherwise FillSlot. For higher grades: ex-superior manufacture gives Gold; full slots, the
	/// ex-superior tab or a fixed part give Lapis; otherwise FillSlot.
	/// </summary>
	private ButtonType getCombineButtonState()
	{
		if ((int)combineGrade < 5) {
			if(isSlotBoxItemFull())
			{
				return ButtonType.Button_CombineGold;
			}
			else if(isSlotBoxFilledWithCash())
			{
				return ButtonType.Button_CombineCash;
			}
		}else if(exSuperiorMenuType == UICombineManager.ExSuperiorMenuType.EXSUPERIOR_ENCHANT_MANUFACTURE && combineType == UICombineManager.TabMenuType.EXSUPERIOR)
		{
			return ButtonType.Button_CombineGold;
		}
		else if(isSlotBoxItemFull() || combineType == UICombineManager.TabMenuType.EXSUPERIOR || partType != ItemData.Equip.PartType.NONE)
		{
			return ButtonType.Button_CombineLapis;
		}

		return ButtonType.Button_FillSlot;
	}
	#endregion
}
