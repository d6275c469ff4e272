/*
 * Drives one item slot's widgets from a SlotData and routes clicks on it. SetItemSlotInfo is the
 * main entry, reached directly, through the message handlers or through the list-controller
 * methods; it clears the old marks and then fills the icon, grade, count, enhance, equip and lock
 * marks from the item's category, part and the loaded scene, and a null slot or null item data
 * empties the slot through SetItemNull. A click goes to the list listener if one is set, otherwise
 * to a scene manager, and in any scene not named here the item is used and the Cooldown coroutine
 * feeds SetCooldown. Pressing starts a delayed tooltip and releasing cancels it while it is still
 * hidden. Several setters share the UIStringBuilder singleton's buffer, resetting its Length
 * before use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using System.Text;
using Lobby.Inventory;

public class ItemSlot : UIListController<SlotData>.IListItem
{
	/// <summary>
	/// Copied onto the UIButton's isEnabled in SetItemSlotInfo; while false, OnClickButtonEvent
	/// returns at once.
	/// </summary>
	public bool isEnabledSlot = true; ///default is enabled

	public GameObject messageTarget;

	public UISprite iconPath;

	public UISprite iconCooldown;
	public UISprite iconBg;
	public UISprite iconGrade;

	public GameObject iconShine;
	public GameObject iconSelected;
	public GameObject iconEquip;
	public GameObject iconExLevel;
	public GameObject iconNew;
	public GameObject iconIsEquip;
	public GameObject iconIsEnhance;
	public GameObject iconEnhanceProbability;
	public GameObject iconAvatarType;
	public GameObject iconCompare;
	public GameObject iconLock;
	public GameObject iconTowerTrial;
	public GameObject iconArena;
	public GameObject iconWorldRaid;
	public GameObject iconGuildWarAttack;
	public GameObject iconGuildWarDefense;

	public UILabel labelGemcraftingLevel;
	public UILabel labelDefault;
	public UILabel labelCount;
	public UILabel labelCooldown;
	public UILabel labelEnhance;
	public UILabel labelEnhanceFloor;
	public UILabel labelEnhanceProbability;
	public UILabel labelEquipableLevel;
	public UILabel labelCompare;
	public UILabel labelIndex; // 전체 리스트의 index다.
	public UILabel labelTxt;
	public UILabel labelCombineEnhanceLv;
	public UILabel labelExLevel;

	/// <summary>
	/// Mirrors itemSlotInfo.itemData and is null after SetItemNull, so SetGrade and SetEnhance
	/// check it before reading it.
	/// </summary>
	public StaticData.ItemData itemInfo;

	public SlotData itemSlotInfo;
	public ItemSlotSocketCarving socketCarving;
	public UIGrid specialPetTypeGrid;

	public GameObject tooltipPrefab;
	/// <summary>
	/// Made from tooltipPrefab and kept inactive until InitTooltip shows it; OnReleased uses the
	/// inactive state to tell a pending tooltip from a shown one.
	/// </summary>
	private GameObject tooltip;


	/// <summary>
	/// Set by SetSocketCarving and handed both to socketCarving and to Tooltip.Show.
	/// </summary>
	private SlotData gemInfo;
    /// <summary>
    /// When set, a click is passed to this listener and none of the scene branches in
    /// OnClickButtonEvent run.
    /// </summary>
    private UIControl.IListControllerListener<SlotData> listener;


    
	private int count;
	private int tempId;
	/// <summary>
	/// Length of the running cooldown, stored by Cooldown and used by SetCooldown as the divisor of
	/// the fill amount.
	/// </summary>
	private float coolTime;
	/// <summary>
	/// True while Cooldown counts down; the in-game use branch of OnClickButtonEvent ignores clicks
	/// while it is set.
	/// </summary>
	private bool isCooldown;
	private bool selectFlag;
	/// <summary>
	/// Set by OnSetSelected, so Start can tell whether anything set the selection before Unity's
	/// first frame.
	/// </summary>
	private bool isSetSelectFlag;

	public bool IsSelected {
		get {
			return selectFlag;
		}
		set {
			selectFlag = value;
			OnSetSelected();
		}
	}
	/// <summary>
	/// Forces the unselected look only when no call to IsSelected came first, so a selection made
	/// right after the slot is created survives Start.
	/// </summary>
	void Start()
	{
		if (false == isSetSelectFlag)
			IsSelected = false;
	}

	/// <summary>
	/// A null slot or a slot without item data empties the slot instead of filling it.
	/// </summary>
	public void SetItemSlotInfo(SlotData _slotInfo)
	{
		if (_slotInfo == null || _slotInfo.itemData == null)
		{
			SetItemNull();
			return;
		}

		itemSlotInfo = _slotInfo;
		itemInfo = itemSlotInfo.itemData;

		gameObject.GetComponent<UIButton>().isEnabled = isEnabledSlot;

		if (labelDefault != null && itemInfo != null)
		{
			labelDefault.text = itemSlotInfo.itemData.Name;
		}

		// In the pet and meteor scenes new data always clears the selection; in other scenes the
		// current selection is kept.
		if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_PET || Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_METEOR)
			IsSelected = false;

		// Resets the equip, enhance and ex-level marks first so marks from the previous item do
		// not stay on when the branches below set none.
		SetIsEquip(false);
		SetIsEnhance(false);
		SetEquip(false);
		SetExLevel(0);
		SetGrade(itemInfo.Grade);

		if (labelEnhanceFloor != null)
			labelEnhanceFloor.text = string.Empty;

		// Meteor items show their level in the enhance label; all other items show their enhance
		// level.
		if (StaticData.ItemData.IsMeteorCategory(itemSlotInfo.itemData.EquipInfo.Category))
			SetEnhance((int)itemSlotInfo.level);
		else
			SetEnhance((int)itemSlotInfo.enhanceLevel);

		// Gold, cash and the other listed IDs pass 0, and SetCount(0) hides the icon, so the icon
		// has to be set after this step.
		if (itemInfo.Id != Constants.ITEM_GOLD_PACK_STRING &&
			itemInfo.Id != StaticdataConstants.GOLD &&
			itemInfo.Id != StaticdataConstants.CASH &&
			itemInfo.Id != Constants.ITEM_GOLD_PACK_1K_STRING &&
			itemInfo.Id != Constants.ITEM_GOLD_PACK_1M_STRING &&
			itemInfo.Id != Constants.ITEM_GSP)
		{
			SetCount((int)itemSlotInfo.StackCount);
		}
		else
		{
			SetCount(0);
		}

		// With a non-empty icon path the sprite set here shows the icon again after a count of 0
		// hid it.
		if (!string.IsNullOrEmpty(itemSlotInfo.itemData.IconPath))
		{
			// Socket gems other than opal use one sprite per enhance level, named path,
			// underscore, level: "gem_red" at level 3 gives "gem_red_3", taken from the default
			// item atlas.
			if (itemSlotInfo.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET && itemInfo.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
			{
				StringBuilder tempStr = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
				tempStr.Length = 0;
				tempStr.Append(itemSlotInfo.itemData.IconPath);
				tempStr.Append("_");
				tempStr.Append((int)itemSlotInfo.enhanceLevel);

				SetSlotSprite(tempStr.ToString());
			}
			else
				SetSlotSprite(itemSlotInfo.itemData.IconPath, itemSlotInfo.itemData.AtlasPath);
		}

		// The equip mark means: for meteors, held by the current character in the current set; in
		// the socket scene, the part the current tab works on; elsewhere, any part other than
		// NONE.
		if (StaticData.ItemData.IsMeteorCategory(itemSlotInfo.itemData.EquipInfo.Category))
		{
			if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
			{
				SetEquip(itemSlotInfo.MeteorEquippedCharacterId == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id && itemSlotInfo.IsMeteorCurrentSet);
			}
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SOCKET)
		{
			if (SingletonMonoBehaviour<UISocketManager>.Instance.currentTab == UISocketManager.TabMenuType.SOCKET)
				SetEquip(itemSlotInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET);
			else
				SetEquip(itemSlotInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET_CARVING || (itemSlotInfo.Part >= 0 && itemSlotInfo.Part <= StaticData.ItemData.Equip.PartType.PET));
		}
		else
		{
			SetEquip(itemSlotInfo.Part != StaticData.ItemData.Equip.PartType.NONE);

			if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_PET)
			{
				SetSpecialTypePet();
			}
		}

		SetExLevel(itemSlotInfo.exLevel);

		if (null != iconLock)
			iconLock.SetActive(_slotInfo.isLock);

		// For meteor parts the cooldown overlay doubles as the dimmed state; it is shown only when
		// the stored character ID is non-empty and differs from the current one.
		if (itemSlotInfo.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.METEOR)
		{
			// A meteor equipped by another character is dimmed with the cooldown overlay.
			if (!string.IsNullOrEmpty(itemSlotInfo.MeteorEquippedCharacterId) && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null && itemSlotInfo.MeteorEquippedCharacterId != SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
			{
				iconCooldown.gameObject.SetActive(true);

			}
			else
				iconCooldown.gameObject.SetActive(false);
		}

		// Clears the gem info; socketCarving then shows only when the slot's gemSocketType is
		// above 0.
		SetSocketCarving(null);

		// The reidentify count is shown as a "Lv." label only for socket gems other than opal.
		if (itemSlotInfo.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET && itemInfo.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
			SetGemcrafting(itemSlotInfo.reidentifyCount);
		else
			SetGemcrafting(0);
	}

	// ItemSlotController 의 페이지 메시지 (MessageConstants.UI_SET_…) 를 받는다. null 이면 빈 칸.
	public void SetItemInfo(MessageData data)
	{
		// The message may carry a bare ItemData, wrapped in a new SlotData with default fields, or
		// a SlotData; any other value casts to null and empties the slot.
		object info = data.Get("itemInfo");
		if (info is ItemData)
		{
			SlotData slot = new SlotData();
			slot.itemData = (ItemData)info;
			SetItemSlotInfo(slot);
		}
		else
			SetItemSlotInfo(info as SlotData);
	}

	public void SetItemSlotData(MessageData data)
	{
		SetItemSlotInfo(data.Get("slotData") as SlotData);
	}

	public void SetItemInvenInfo(MessageData data)
	{
		SetItemSlotInfo(data.Get("itemInvenInfo") as SlotData);
	}

	/// <summary>
	/// Sends the opposite of the current lock state to InventoryManager; the icon itself is not
	/// changed here but follows isLock on the next SetItemSlotInfo or through onLockUpdated.
	/// </summary>
	public void ChangeLockState()
	{
		if (iconLock == null)
			return;

		bool state = !itemSlotInfo.isLock;

		SingletonMonoBehaviour<InventoryManager>.Instance.ChangeLockMeteor(itemSlotInfo, state);
	}

	/// <summary>
	/// Reads itemSlotInfo, so with socketCarving assigned it must come after the slot has data.
	/// </summary>
	public void SetSocketCarving(SlotData _gemInfo)
	{
		gemInfo = _gemInfo;

		if (socketCarving != null)
		{
			if (itemSlotInfo.gemSocketType > 0)
			{
				socketCarving.Set(itemSlotInfo, gemInfo);
			}
			else
			{
				socketCarving.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Builds sprite names from the grade's enum name, e.g. Legendary gives "itemgrade_Legendary"
	/// and "itembg_Legendary"; event-group items show "itemgrade_Hidden" instead, and the shine
	/// shows only for Legendary, Superior and ExSuperior.
	/// </summary>
	public void SetGrade(ItemData.ItemGrade _grade)
	{
		if (iconGrade == null)
			return;

		// Shared buffer: each result is read with ToString before the buffer is cleared and
		// refilled for the background name.
		StringBuilder tempStr = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		tempStr.Length = 0;
		tempStr.Append("itemgrade_");
		tempStr.Append(_grade);

		iconGrade.gameObject.SetActive(true);

		if (itemInfo != null)
		{
			if (itemInfo.EquipInfo != null && itemInfo.EquipInfo.Group == ItemData.Equip.EquipmentGroup.EVENT)
			{
				iconGrade.spriteName = "itemgrade_Hidden";
			}
			else
			{
				iconGrade.spriteName = tempStr.ToString();
			}
		}
		else
		{
			iconGrade.spriteName = tempStr.ToString();
		}

		iconGrade.MakePixelPerfect();

		if (iconBg != null)
		{
			iconBg.gameObject.SetActive(true);

			tempStr.Length = 0;
			tempStr.Append("itembg_");
			tempStr.Append(_grade);

			iconBg.spriteName = tempStr.ToString();
		}

		if (iconShine != null)
		{
			if (_grade == ItemData.ItemGrade.Legendary || _grade == ItemData.ItemGrade.Superior || _grade == ItemData.ItemGrade.ExSuperior)
			{
				iconShine.gameObject.SetActive(true);
			}
			else
			{
				iconShine.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A null or empty path hides the icon and the shine; otherwise the path becomes the button's
	/// normal sprite and the icon's sprite, loaded from "UI/Atlas/" plus the atlas path, or from
	/// UI_Atlas_Item when no atlas is given.
	/// </summary>
	public void SetSlotSprite(string path, string atlasPath = null)
	{
		bool enabled = !((path == null) || (path == string.Empty));
		iconPath.gameObject.SetActive(enabled);

		if (enabled)
		{
			if (this.GetComponent<UIButton>() != null)
				this.GetComponent<UIButton>().normalSprite = path;

			if (!string.IsNullOrEmpty(atlasPath))
			{
				var atlasItemPath = string.Format("UI/Atlas/{0}", atlasPath);
				var atlasItem = Resources.Load<UIAtlas>(atlasItemPath);
				iconPath.atlas = atlasItem;
			}
			else
			{
				string _path = string.Format("UI/Atlas/{0}", "UI_Atlas_Item");
				UIAtlas _atlas = Resources.Load<UIAtlas>(_path);
				iconPath.atlas = _atlas;
			}

			iconPath.spriteName = path;
			iconPath.MakePixelPerfect();
		}
		else
		{
			if (iconShine != null)
				iconShine.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The slot's own depth changes only when its widget is a UISprite; the icon and the cooldown
	/// overlay always take the depth.
	/// </summary>
	public void SetDepth(int depth)
	{
		var widget = this.GetComponent<UIWidget>();
		var sprite = widget as UISprite;
		if (sprite != null)
		{
			sprite.depth = depth;
		}

		iconPath.depth = depth;
		iconCooldown.depth = depth;
	}

	/// <summary>
	/// The label shows whole seconds, e.g. 3.7 shows "3", and is blank under one second.
	/// </summary>
	public void SetCooldown(float _time)
	{
		if (iconCooldown == null)
			return;

		iconCooldown.gameObject.SetActive(_time > 0);
		// The part of the cool time (set by Cooldown) still left.
		iconCooldown.fillAmount = _time / coolTime;

		if (labelCooldown == null)
			return;

		labelCooldown.text = Mathf.FloorToInt(_time).ToString();

		if (_time < 1f)
			labelCooldown.text = string.Empty;
	}

	/// <summary>
	/// StopAllCoroutines also ends a pending tooltip coroutine on this slot, not only Cooldown; the
	/// fill goes back to full for the next run.
	/// </summary>
	public void ResetCooldown()
	{
		if (iconCooldown == null)
		{
			return;
		}

		StopAllCoroutines();
		isCooldown = false;
		iconCooldown.fillAmount = 1;
		iconCooldown.gameObject.SetActive(false);
		labelCooldown.text = string.Empty;
	}

	/// <summary>
	/// The number shows only for stacks above 1, so a single item has no count; 0 also clears the
	/// icon through SetSlotSprite.
	/// </summary>
	public void SetCount(int _count)
	{
		if (labelCount == null)
			return;

		labelCount.gameObject.SetActive(_count > 1);

		labelCount.text = _count.ToString();

		if (_count == 0)
			SetSlotSprite(null);
	}

	/// <summary>
	/// The socket enhancement stone shows its value only in the floor label; other items get "+N"
	/// after a color tag, white unless the item is a pet, and no text at 0 or below.
	/// </summary>
	public void SetEnhance(int _value)
	{
		if (labelEnhanceFloor != null)
			labelEnhanceFloor.text = string.Empty;
      
		if (itemInfo != null && itemInfo.Id == "SOCKET_ENHANCEMENT_STONE")
		{
			if (labelEnhanceFloor != null)
				labelEnhanceFloor.text = (_value < 1) ? string.Empty : _value.ToString();

			return;
		}

		if (labelEnhance == null)
			return;

		labelEnhance.supportEncoding = true;
		string color = "[ffffff]";
		if (itemInfo != null && itemInfo.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
			color = StaticFunctions.GetColorEnhanceLevel(_value);

		StringBuilder tempStr= SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		tempStr.Length = 0;
		tempStr.Append(color);
		tempStr.Append("+");
		tempStr.Append(_value);

		labelEnhance.text = (_value <= 0) ? string.Empty : tempStr.ToString();
	}

	public void SetIsEnhance(bool _value)
	{
		if (iconIsEnhance == null)
			return;

		iconIsEnhance.SetActive(_value);
	}

	/// <summary>
	/// Shows the chance as a floored percentage, e.g. 0.456 gives "45%"; any chance under 1
	/// percent, such as 0.004, floors to 0 and shows as "~1%".
	/// </summary>
	public void SetEnhanceProbability(bool _bool, float _value)
	{
		if (iconEnhanceProbability == null || labelEnhanceProbability == null)
			return;

		iconEnhanceProbability.SetActive(_bool);
		labelEnhanceProbability.color = Color.white;

		StringBuilder tempStr = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		tempStr.Length = 0;
		tempStr.Append("[c6450d]");
		string percent = Mathf.FloorToInt(_value * 100) == 0 ? "~1" : Mathf.FloorToInt(_value * 100).ToString();
		tempStr.Append(percent);
		tempStr.Append("%");

		labelEnhanceProbability.text = tempStr.ToString();
	}

	public void SetEnhanceProbability(bool _bool, string _str)
	{
		if (iconEnhanceProbability == null || labelEnhanceProbability == null)
			return;

		iconEnhanceProbability.SetActive(_bool);
		labelEnhanceProbability.color = Color.white;
		labelEnhanceProbability.text = _str;
	}

	/// <summary>
	/// Shows two colored values from the enhance manager: the level minus 3 (never below 0) and the
	/// level itself, e.g. 7 gives "+4 +7".
	/// </summary>
	public void SetResultEnhanceSuccession()
	{
		if (iconEnhanceProbability == null || labelEnhanceProbability == null)
			return;

		iconEnhanceProbability.SetActive(true);

		int enhance = SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnGetEnahnceSuccessionExistingItemEnhanceLevel();
		int change = 0;
		if (enhance > 3)
			change = enhance - 3;

		labelEnhanceProbability.color = Color.white;

		StringBuilder tempStr = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		tempStr.Length = 0;
		tempStr.Append("[fdfc43]");
		tempStr.Append("+");
		tempStr.Append(change);
		tempStr.Append(" ");
		tempStr.Append("[-]");
		tempStr.Append("[ff3aff]");
		tempStr.Append("+");
		tempStr.Append(enhance);
		tempStr.Append("[-]");

		labelEnhanceProbability.text = string.Format(tempStr.ToString());
	}

	/// <summary>
	/// The label text is always written, but it is visible only for values above 0.
	/// </summary>
	public void SetGemcrafting(int _value)
	{
		if (labelGemcraftingLevel == null)
			return;

		labelGemcraftingLevel.text = "Lv." + _value;
		labelGemcraftingLevel.gameObject.SetActive((_value > 0) ? true : false);
	}

	public void SetEquip(bool _value)
	{
		if (iconEquip == null)
			return;

		iconEquip.SetActive(_value);
	}

	/// <summary>
	/// The ex-level mark and its number show only for values above 0.
	/// </summary>
	public void SetExLevel(int _value)
	{
		if (iconExLevel == null)
			return;

		if (_value > 0)
		{
			iconExLevel.SetActive(true);
			this.labelExLevel.text = string.Empty + _value;
		}
		else
		{
			iconExLevel.SetActive(false);
		}
	}

	/// <summary>
	/// With true, itemSlotInfo and the current character must be set; the level text is written
	/// only when one of the item's equipable class names matches the current class, otherwise the
	/// label keeps its earlier text.
	/// </summary>
	public void SetIsEquip(bool _value)
	{
		if (iconIsEquip == null)
			return;

		iconIsEquip.SetActive(_value);

		if (labelEquipableLevel == null)
			return;

		labelEquipableLevel.gameObject.SetActive(_value);

		if (_value)
		{
			List<string> equipableClassFlags = itemSlotInfo.getEquipableClassNameList();
			foreach (string itemClass in equipableClassFlags)
			{
				if (itemClass == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType.ToString())
				{
					labelEquipableLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), itemSlotInfo.LimitLevel.ToString());
					break;
				}
			}

		}
	}

	/// <summary>
	/// Shows one icon for each pet equip type the pet has, then has the grid skip hidden icons and
	/// repositions it so the visible ones sit together.
	/// </summary>
	public void SetSpecialTypePet()
	{
		if (iconArena)
			iconArena.SetActive(itemSlotInfo.IsPetType(PetInventoryController.PetEquipType.ARENA));

		if (iconGuildWarDefense)
			iconGuildWarDefense.SetActive(itemSlotInfo.IsPetType(PetInventoryController.PetEquipType.GUILDWAR));

		if (iconGuildWarAttack)
			iconGuildWarAttack.SetActive(itemSlotInfo.IsPetType(PetInventoryController.PetEquipType.GUILDWAR_ATTACK));

		if (iconTowerTrial)
			iconTowerTrial.SetActive(itemSlotInfo.IsPetType(PetInventoryController.PetEquipType.TOWER_TRIAL));

		if (iconWorldRaid)
			iconWorldRaid.SetActive(itemSlotInfo.IsPetType(PetInventoryController.PetEquipType.WORLDRAID));

		if (specialPetTypeGrid)
		{
			specialPetTypeGrid.hideInactive = true;
			specialPetTypeGrid.Reposition();
		}
	}

	public void SetNew(bool _value)
	{
		if (iconNew == null)
			return;

		iconNew.SetActive(_value);
	}

	/// <summary>
	/// The sign picks arrow and color and the label shows the size, e.g. -12 gives a down arrow
	/// with red "12"; 0 hides the mark.
	/// </summary>
	public void SetCompare(int _value)
	{
		if (iconCompare == null)
			return;

		iconCompare.SetActive(_value != 0);

		if (!iconCompare.activeSelf)
			return;

		iconCompare.GetComponent<UISprite>().spriteName = (_value > 0) ? "icon_up_arrow" : "icon_down_arrow";
		string color = (_value > 0) ? "[45ff26]" : "[ff4b4b]";
		labelCompare.text = color + ((_value > 0) ? _value : _value * -1);
	}

	public void SetDefaultName(string _value)
	{
		if (labelDefault == null)
			return;

		labelDefault.text = _value;
	}

	public void SetIndexStr(string _value)
	{
		if (labelIndex == null)
			return;

		labelIndex.gameObject.SetActive(true);
		labelIndex.text = _value;
	}

	public void SetTxt(string _value)
	{
		if (labelTxt == null)
			return;

		labelTxt.gameObject.SetActive(true);
		labelTxt.text = _value;
	}

	public void SetCombineEnhanceLv(string _value)
	{
		if (labelCombineEnhanceLv == null)
			return;

		labelCombineEnhanceLv.gameObject.SetActive(true);
		labelCombineEnhanceLv.text = _value;
	}

	/// <summary>
	/// Recording that a selection was made stops Start from overriding it.
	/// </summary>
	private void OnSetSelected()
	{
		if (iconSelected != null)
			iconSelected.SetActive(selectFlag);

		isSetSelectFlag = true;
	}

	/// <summary>
	/// Creates and shows the tooltip at once, without the press delay.
	/// </summary>
	public void OnShowTooltip()
	{
		tooltip = (GameObject)Instantiate(tooltipPrefab);
		tooltip.name = "Tooltip";
		tooltip.SetActive(false);

		InitTooltip();
	}

	/// <summary>
	/// Drops the tooltip if the prefab has no Tooltip component, or in the meteor scene for a
	/// special meteor with no meteor slot (-1) listed under "resultList"; otherwise shows it under
	/// "Root Panel", or under this slot if that object is not found.
	/// </summary>
	private void InitTooltip()
	{
		if (tooltip != null)
		{
			tooltip.SetActive(true);

			Tooltip tooltipRef = tooltip.GetComponent<Tooltip>();
			if (tooltipRef == null)
			{
				DestroyImmediate(tooltip);
				tooltip = null;
			}
			else
			{
				if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_METEOR &&
					itemSlotInfo.itemData.EquipInfo != null &&
					itemSlotInfo.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL &&
					itemSlotInfo.MeteorSlot == -1 && 
					transform.parent.name == "resultList")
				{
					DestroyImmediate(tooltip);
					tooltip = null;
					return;
				}

				GameObject root = GameObject.Find("Root Panel");
				if (root == null)
					root = gameObject;

				tooltipRef.Show(this.itemSlotInfo, this.gemInfo, root.transform);
			}
		}
	}

	/// <summary>
	/// Only a slot with data and a tooltip prefab starts the tooltip, which appears after a
	/// one-second hold.
	/// </summary>
	public void OnPressed()
	{
		if (itemSlotInfo == null)
			return;

		if (tooltipPrefab != null)
			StartCoroutine(ShowTooltip(1f));
	}

	public void OnDraggedOut()
	{

	}
	/// <summary>
	/// The tooltip object is made at once but stays inactive until the wait ends.
	/// </summary>
	IEnumerator ShowTooltip(float second)
	{
		tooltip = (GameObject)Instantiate(tooltipPrefab);
		tooltip.name = "Tooltip";
		tooltip.SetActive(false);

		yield return new WaitForSeconds(second);

		InitTooltip();
	}

	/// <summary>
	/// A tooltip that is still inactive, because the hold was too short, is destroyed; one already
	/// shown is not destroyed here, only the reference is cleared.
	/// </summary>
	public void OnReleased()
	{
		StopCoroutine("ShowTooltip");

		if (tooltip != null && !tooltip.activeSelf)
			DestroyImmediate(tooltip);

		tooltip = null;
	}

	/// <summary>
	/// Outside the rank scene, only slots with a UniqueId above 0 react, so placeholders built from
	/// a bare ItemData ignore clicks.
	/// </summary>
	public void OnClickButtonEvent()
	{
		if (!isEnabledSlot || itemSlotInfo == null || (Application.loadedLevelName != StaticData.StaticdataConstants.SCENE_RANK && itemSlotInfo.UniqueId <= 0))
			return;

		// Adds the sound component the first time it is needed; the enhance scene plays no click
		// sound.
		if (!gameObject.GetComponent<UISoundController>())
			gameObject.AddComponent<UISoundController>();
		
		if(Application.loadedLevelName != StaticData.StaticdataConstants.SCENE_ENHANCE)
			gameObject.GetComponent<UISoundController>().PlayFromPool("Sound/Prefab/UI/Button_Click");

		// The listener is checked before the scene branches, so list-managed slots never reach
		// them.
		if (listener != null)
		{
			listener.Selected(itemSlotInfo);
			return;
		}
        
		if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_INVENTORY)
		{
			SetNew(false);
			SingletonMonoBehaviour<UIInventoryManager>.Instance.OnClickItemSlot(itemSlotInfo, gameObject.name);
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_ENHANCE)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnEnhanceSelectedItemEnable();
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.OnClickItemSlot(itemSlotInfo, gameObject.name);
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP)
		{
			if (SingletonMonoBehaviour<UIShopManager>.Instance.transferItemController.gameObject.activeSelf)
				SingletonMonoBehaviour<UIShopManager>.Instance.transferItemController.OnSelectItem(this);
		}
		else if( Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_RANK ) {
			//do nothing.
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SOCKET)
		{
			SetNew(false);
			SingletonMonoBehaviour<UISocketManager>.Instance.OnClickItemSlot(itemSlotInfo);
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_COMBINE)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.OnClickItemSlot(itemSlotInfo, gameObject.name);
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_LOBBY)
		{
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_PET)
		{
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_METEOR)
		{
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_GUILDWARENTRANCE)
		{
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_GUILD)
		{
		}
		else if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_TEAMOPPONENT)
		{
			SingletonMonoBehaviour<UITeamArenaStart>.Instance.OnClickItemSlot(itemSlotInfo, gameObject.name);
		}
		else
		{
			//do normal thing
			if (itemSlotInfo.StackCount == 0 || isCooldown )
				return;

			if (SingletonMonoBehaviour<UIInGameManager>.Instance.isStage && SingletonMonoBehaviour<UIStageManager>.Instance.isClear)
				return;

			// Uses the item through its unique ID, then redraws the count from the stack count and
			// starts the cooldown from the item's cool time.
			SingletonMonoBehaviour<UIInGameManager>.Instance.OnUseItem(itemSlotInfo.UniqueId);
			SetCount((int)itemSlotInfo.StackCount);

			StartCoroutine(Cooldown(itemSlotInfo.CoolTime));

			// Hides the slot once the stack drops below 1, which also ends any coroutine running
			// on it.
			gameObject.SetActive((itemSlotInfo.StackCount >= 1));
		}
	}

	/// <summary>
	/// Sets isCooldown before its first wait, so a second click in the same frame is already
	/// blocked.
	/// </summary>
	IEnumerator Cooldown(float _coolTime)
	{
		isCooldown = true;
		yield return new WaitForSeconds(0f);
		float count = _coolTime;
		coolTime = _coolTime;
		// Counts down in whole seconds from the item's cool time, e.g. 5 shows 5,4,3,2,1,0 over
		// about six seconds; a fractional start such as 2.5 is cleared once it passes zero.
		while (count >= 0.0f)
		{
			SetCooldown(count);
			yield return new WaitForSeconds(1f);
			count = count - 1f;

			if (count <= 0.0f)
			{
				isCooldown = false;
				StopCoroutine("Cooldown");
			}
		}
	}

	/// <summary>
	/// Puts the slot in its empty state.
	/// </summary>
	public virtual void SetItemNull()
	{
		itemInfo = null;
		itemSlotInfo = null;
		gemInfo = null;
		SetSlotSprite(string.Empty);
		SetEnhance(0);
		SetEquip(false);
		SetExLevel(0);
		SetIsEquip(false);
		SetIsEnhance(false);
		SetGemcrafting(0);
		if (null != iconCompare)
			iconCompare.SetActive(false);
		IsSelected = false;
		OnSetSelected();

		SetCount(0);
		if (null != labelDefault)
			labelDefault.text = string.Empty;
		if (null != iconGrade)
			iconGrade.gameObject.SetActive(false);

		if (null != iconLock)
			iconLock.SetActive(false);

		if (null != socketCarving)
			socketCarving.gameObject.SetActive(false);

		if (iconBg != null)
		{
			iconBg.gameObject.SetActive(false);
		}

		this.gameObject.GetComponent<UIButton>().isEnabled = false;

		if (null != iconTowerTrial)
			iconTowerTrial.SetActive(false);
		if (null != iconArena)
			iconArena.SetActive(false);
		if (null != iconWorldRaid)
			iconWorldRaid.SetActive(false);
		if (null != iconGuildWarAttack)
			iconGuildWarAttack.SetActive(false);
		if (null != iconGuildWarDefense)
			iconGuildWarDefense.SetActive(false);
    }

	void OnDestroy()
	{
	}

    #region UIListController
    /// <summary>
    /// Once this is set, every click goes to the listener.
    /// </summary>
    public override void SetListener( UIControl.IListControllerListener<SlotData> _listener ) {
        this.listener = _listener;
    }

    /// <summary>
    /// Selecting from the list behaves exactly like a click, including its guards.
    /// </summary>
    public override void Select()
    {
        OnClickButtonEvent();
    }

    public override void Deselect()
    {
        IsSelected = false;
    }
    #endregion


	#region Lock Function
	/// <summary>
	/// Subscribes only when the pet manager is set up; OnDisable checks the same condition to
	/// remove the handler.
	/// </summary>
	void OnEnable()
	{
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.GetPetInventoryController().petLockUpdated += onLockUpdated;
		}
	}

	void OnDisable()
	{
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.GetPetInventoryController().petLockUpdated -= onLockUpdated;
		}
    }

	/// <summary>
	/// Only the slot whose unique ID matches the pet changes its lock icon.
	/// </summary>
	void onLockUpdated(long uniqueId, bool isLock)
	{
		if (itemSlotInfo != null && itemSlotInfo.UniqueId == uniqueId && iconLock != null)
			iconLock.SetActive(isLock);
	}

	#endregion
}
