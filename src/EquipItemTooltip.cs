/*
 * Fills an item tooltip panel from a SlotData. OnSetData first hides every sub-panel and then
 * picks one by the item's equip part. NONE goes to SetPotionData, avatar parts, pets and meteors
 * hand off to their own tooltip components, and every other part goes to SetEquipData, which
 * writes name, grade, class, level, remaining upgrade counts and stat rows. One StringBuilder is
 * shared by all text building, so each use starts by clearing it. While enabled, the panel is
 * registered with BackKeyManager so the back key can hide it.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using StaticData;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using System.Text;

public class EquipItemTooltip : MonoBehaviour, IBackKeyResponse
{
	public GameObject equipItem;
	public GameObject potion;
	public TooltipAvata avatar;
	public TooltipPet tooltipPet;
	public TooltipMeteor tooltipMeteor;
	public ItemSlot itemSlot;

	public UILabel labelTitle;
	public UILabel labelPotionName;
	public UILabel labelPotionPart;
	public UILabel labelPotionDesc;
	public UILabel labelPotionEquipableLevel;
	public UILabel labelName;
	public UILabel labelPart;
	public UILabel labelClass;
	public UILabel labelRemainEnhance;
	public UILabel labelRemainReidentify;
	public UILabel labelRemainRevaluation;
	public UILabel labelEquipableLevel;
	public UILabel labelMainEnhancedStatus;
	/// <summary>
	/// Socketed gem looked up in SetEquipData. It is only assigned and read when the item's
	/// gemSocketItemId is positive, and it keeps the previous lookup otherwise.
	/// </summary>
	private Lobby.Inventory.SlotData gemInfo;

	private string tooltipTitle;
	public string TooltipTitle
	{
		get { return tooltipTitle; }
		// Setting the title also pushes it to labelTitle when that label is assigned.
		set 
		{ 
			tooltipTitle = value; 
			if(null != labelTitle)
			{
				labelTitle.text = value;
			}
		}
	}
	
	/// <summary>
	/// Parallel rows for base stats. SetEquipData writes at most three entries (indexes 0 to 2), so
	/// both this list and statusTitleList need at least three labels.
	/// </summary>
	public List<UILabel> statusList = new List<UILabel>();
	public List<UILabel> statusTitleList = new List<UILabel>();
	/// <summary>
	/// One entry per identified stat, filled in Status field order.
	/// </summary>
	public List<UILabel> identifyStatusList = new List<UILabel>(); 
	
	/// <summary>
	/// Reused for every label string; each pass sets Length to 0 before appending.
	/// </summary>
	StringBuilder builder = new StringBuilder ();
	
	void Start()
	{
	}
	
	void Update()
	{
	}

	private void SetPotionData(SlotData _data)
	{
		if (potion != null)
		{
			potion.SetActive(true);
		}
		
		if (itemSlot != null)
		{
			itemSlot.gameObject.SetActive(true);
		}

		if (null != itemSlot)
		{
			itemSlot.SetItemSlotInfo(_data);
		}

		builder.Length = 0;
		// Name text is the grade colour tag followed by the item name.
		builder.Append(StaticFunctions.GetColorItemGrade(_data.itemData.Grade));
		builder.Append(_data.itemData.Name);

		labelPotionName.text = builder.ToString();

		builder.Length = 0;
		builder.Append(StaticFunctions.GetColorItemGrade(_data.itemData.Grade));
		builder.Append(Locale.Locale.Localize("UI.ItemGrade." + _data.itemData.Grade.ToString()));

		labelPotionPart.text = builder.ToString();
		labelPotionDesc.text = _data.itemData.Desc;

		builder.Length = 0;
		// The level line turns red when LimitLevel exceeds the player's level, and a LimitLevel of
		// 0 is printed as 1.
		builder.Append((_data.LimitLevel <= PlayerManager.Instance.level) ? "[FFFFFF]" : "[e84242]");
		builder.Append(Locale.Locale.Localize("UI.Inven.EquipableLevel"));
		builder.Append(" : ");
		builder.Append(_data.LimitLevel == 0 ? 1 : _data.LimitLevel);

		labelPotionEquipableLevel.text = builder.ToString();
	}
	
	private void SetEquipData(SlotData _data)
	{
		if (equipItem != null)
		{
			equipItem.SetActive(true);
		}
		
		if (itemSlot != null)
		{
			itemSlot.gameObject.SetActive(true);
		}

		if (null != itemSlot)
		{
			itemSlot.SetItemSlotInfo (_data);
		}

		// In the rank scene the slot is drawn without its equipped markers.
		if (Application.loadedLevelName == StaticdataConstants.SCENE_RANK)
		{
			itemSlot.SetEquip(false);
			itemSlot.SetIsEquip(false);
		}

		builder.Length = 0;
		builder.Append(StaticFunctions.GetColorItemGrade(_data.itemData.Grade));
		builder.Append(_data.itemData.Name);
		builder.Append(" ");
		// The enhance suffix appears only from level 1. enhanceLevel 3 gives "Name +3", while 0
		// leaves "Name " with a trailing space.
		builder.Append(_data.enhanceLevel < 1 ? string.Empty : "+" + _data.enhanceLevel.ToString());
		labelName.text = builder.ToString();

		string gradeString;
		// ExSuperior items with a positive exLevel use the ExPromote text formatted with that
		// level; all other items use the plain grade name.
		if(_data.itemData.Grade == ItemData.ItemGrade.ExSuperior && _data.exLevel > 0)
		{
			gradeString = string.Format(Locale.Locale.Localize("UI.ItemGrade.ExPromote"), _data.exLevel);
		}
		else
		{
			gradeString = Locale.Locale.Localize("UI.ItemGrade." + _data.itemData.Grade.ToString());
		}
		// The part label is the grade colour plus the TooltipPart format, filled with the grade
		// text and the localized part name.
		labelPart.text = StaticFunctions.GetColorItemGrade(_data.itemData.Grade) + string.Format(Locale.Locale.Localize("UI.Common.TooltipPart"), gradeString, Locale.Locale.Localize("UI.Part." + _data.itemData.EquipInfo.Part.ToString()));
		
		builder.Length = 0;
		
		// Stays false unless the class line can be shown in white: either every class type can
		// equip the item, or the current character's class is in the list. When it stays false,
		// the label shows the OtherClass text in red.
		bool isnot_allClass = false;
		
		CharInfo player = PlayerManager.Instance.currentCharacterInfo;
		List<string> nameList = _data.getEquipableClassNameList ();
		// A name list as long as the number of ClassType values is treated as all classes.
		if (nameList.Count == Enum.GetValues (typeof(ClassData.ClassType)).Length)
		{
			isnot_allClass = true;
			builder.Append(Locale.Locale.Localize("UI.Class.All"));
		}
		else
		{
			foreach (string className in nameList)
			{
				if (player.classType.ToString() == className)
				{
					isnot_allClass = true;
					builder.Append(Locale.Locale.Localize("UI.Class." + player.classType.ToString()));
					break;
				}
			}
		}

		if (null != labelClass)
		{
			labelClass.text = isnot_allClass ? "[FFFFFF]" + builder.ToString() : "[e84242]" + Locale.Locale.Localize("UI.Common.OtherClass");
		}

		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.EquipableLevel"));
		builder.Append(" : ");
		builder.Append(_data.LimitLevel);

		// Uses the same white/red rule as the potion level, but prints LimitLevel unchanged,
		// including 0.
		labelEquipableLevel.text = (_data.LimitLevel <= PlayerManager.Instance.level ? "[FFFFFF]" : "[e84242]") + builder.ToString();

		if (null != labelRemainEnhance)
		{
			builder.Length = 0;
			// Remaining counts read remaining / max. enhanceCountMax 10 and enhanceCount 3 give "7
			// / 10".
			builder.Append(_data.enhanceCountMax - _data.enhanceCount);
			builder.Append(" / ");
			builder.Append(_data.enhanceCountMax);
			labelRemainEnhance.text = builder.ToString();
		}

		if (null != labelRemainReidentify)
		{
			builder.Length = 0;
			builder.Append(_data.reidentifyCountMax - _data.reidentifyCount);
			builder.Append(" / ");
			builder.Append(_data.reidentifyCountMax);
			labelRemainReidentify.text = builder.ToString();
		}

		if (null != labelRemainRevaluation)
		{
			builder.Length = 0;
			builder.Append(_data.revaluationCountMax - _data.revaluationCount);
			builder.Append(" / ");
			builder.Append(_data.revaluationCountMax);
			labelRemainRevaluation.text = builder.ToString();
		}

		// Clears every stat row before refilling, so rows that are not reached stay empty.
		OnResetStatusList ();
		labelMainEnhancedStatus.text = string.Empty;

		if (_data.gemSocketItemId > 0)
		{
			gemInfo = InventoryManager.Instance.GetItemData (ItemData.InventoryTabType.SOCKET_TAB, _data.gemSocketItemId);
		}

		int i = 0;
		int identifyIndex = 0;

		// The base status is the item definition's status, plus absorbStatus when absorbInfo is
		// present, using the Status type's + operator.
		StaticData.ClassData.Status status = _data.itemData.EquipInfo.Status;

		if(!(_data.absorbInfo.IsNullOrEmpty()))
		{
			status += _data.absorbStatus;
		}

		// Walks every public field of Status by reflection and reads it as a float from the total,
		// base and identified statuses. FieldInfo.ToString gives the type and then the name, so
		// tempArr[1] is the field name used for localization keys.
		FieldInfo[] fields = typeof(StaticData.ClassData.Status).GetFields ();
		foreach (FieldInfo field in fields) 
		{
			string[] tempArr = field.ToString().Split(' ');

			float totalValue = (float)field.GetValue(_data.TotalItemStatus);
			float defaultValue = (float)field.GetValue (status);
			float identifiedValue = (float)field.GetValue (_data.identifiedStatus);

			float gemValue = 0;

			// The gem's share is its total for this field times 1.2 when the gem category matches
			// the socket's carving part, or times 0.6 otherwise. A gem stat of 50 adds 60 or 30.
			if (_data.gemSocketItemId > 0)
			{
				if (ItemData.CategoryTypeToSocketCarvingPart(gemInfo.itemData.EquipInfo.Category) == (ItemData.SocketCarvingPart)_data.gemSocketType)
				{
					gemValue = (float)field.GetValue (gemInfo.TotalItemStatus) * 1.2f;
				}
				else
				{
					gemValue = (float)field.GetValue (gemInfo.TotalItemStatus) * 0.6f;
				}
			}
			
			// Each positive identified stat fills the next identify row. AttackDamage and
			// ReceivingDamageReduction are fractions shown as percentages with two decimals (0.035
			// gives "+3.50%"); other stats are floored integers. The text is then passed through
			// with the identified grade stored for that stat name.
			if (identifiedValue > 0)
			{
				builder.Length = 0;
				builder.Append(Locale.Locale.Localize("UI.Status." + tempArr[1]));
				builder.Append(" +");

				identifyStatusList[identifyIndex].text = builder.ToString() + 
					(((tempArr[1] == "AttackDamage" || tempArr[1] == "ReceivingDamageReduction")) ? (identifiedValue * 100f).ToString("f2") : Mathf.FloorToInt(identifiedValue).ToString()) + 
						(((tempArr[1] == "AttackDamage" || tempArr[1] == "ReceivingDamageReduction")) ? "%" : string.Empty);

				identifyStatusList[identifyIndex].text = StaticFunctions.GetItemIdentifiedString(identifyStatusList[identifyIndex].text, _data.identifiedGradeDictionary[tempArr[1]]);

				identifyIndex++;
			}
			
			// Removes the identified and gem parts from the total before comparing it with the
			// base. A total of 150 with identified 20 and gem 30 leaves 100.
			totalValue -= identifiedValue + gemValue;

			if (totalValue > 0)
			{
				// Only three base rows exist, so later stats are skipped here. Their identified
				// rows above are still filled.
				if (i > 2)
				{
					continue;
				}

				builder.Length = 0;

				if (tempArr[1] == "AttackDamage" || tempArr[1] == "ReceivingDamageReduction")
				{
					// Stats with no base value get no row, even when the remaining total is
					// positive.
					if (defaultValue <= 0)
					{
						continue;
					}

					builder.AppendFormat("{0}%", (defaultValue * 100f).ToString("f2"));

					// Percent stats show the excess over base in orange, in percentage points. For
					// example, remaining 0.12 against base 0.10 gives "10.00% (+2.00%)" on rows
					// after the first.
					float diff = (totalValue - defaultValue) * 100;

					if (diff > 0 && i > 0)
					{
						builder.AppendFormat("[f17919] (+{0}%)[-]", diff.ToString("f2"));
					}
					
					statusList[i].text = builder.ToString();
				}
				else
				{
					int iDefaultValue = Mathf.FloorToInt(defaultValue);
					if (iDefaultValue <= 0)
					{
						continue;
					}

					builder.Append(iDefaultValue);

					// Integer stats work the same way: remaining 120 against base 100 gives "100
					// (+20)" on later rows.
					int diff = Mathf.FloorToInt(totalValue - defaultValue);

					if (diff > 0 && i > 0)
					{
						builder.AppendFormat("[f17919] (+{0})[-]", diff);
					}
					
					statusList[i].text = builder.ToString();
				}

				// The first row's excess goes to labelMainEnhancedStatus instead of inline. Its
				// title is cleared here and set again just below.
				if (i == 0)
				{
					builder.Length = 0;

					if (tempArr[1] == "AttackDamage" || tempArr[1] == "ReceivingDamageReduction")
					{
						float diff = (totalValue - defaultValue) * 100f;
						if (diff > 0)
						{
							builder.AppendFormat("[f17919](+{0}%)[-]", diff.ToString("f2"));
						}
					}
					else
					{
						int diff = Mathf.FloorToInt(totalValue - defaultValue);
						if (diff > 0)
						{
							builder.AppendFormat("[f17919](+{0})[-]", diff);
						}
					}


					labelMainEnhancedStatus.text = builder.ToString();
					statusTitleList[i].text = string.Empty;
				}


				// i only advances when a row is written, so skipped stats leave no gaps.
				statusTitleList[i].text = Locale.Locale.Localize("UI.Status." + tempArr[1]);
				i++;


			}
		}

		// With no identified stats, the first identify row shows the None text.
		if (identifyIndex == 0)
		{
			identifyStatusList[0].text = Locale.Locale.Localize("UI.Inven.None");
		}
	}
	
	public void OnSetData(SlotData _data)
	{
		// Clears the slot and hides all sub-panels first, so only the branch chosen below is
		// visible afterwards.
		if (itemSlot != null)
		{
			itemSlot.SetItemSlotInfo (null);
		}

		if (equipItem != null)
		{
			equipItem.SetActive(false);
		}

		if (avatar != null)
		{
			avatar.gameObject.SetActive(false);
		}

		if (potion != null)
		{
			potion.SetActive(false);
		}
		
		if (itemSlot != null)
		{
			itemSlot.gameObject.SetActive(false);
		}


		if (tooltipPet != null)
		{
			tooltipPet.gameObject.SetActive(false);
		}

		if (tooltipMeteor != null)
		{
			tooltipMeteor.gameObject.SetActive(false);
		}

		ItemData.Equip.PartType partType = _data.itemData.EquipInfo.Part;

		// In the shop, the three Event_PetEnchant items use the potion layout.
		if (UIShopManager.IsInit)
		{
			if (_data.itemData.Id == "Event_PetEnchant01" ||
				_data.itemData.Id == "Event_PetEnchant02" ||
				_data.itemData.Id == "Event_PetEnchant03")
			{
				partType = ItemData.Equip.PartType.NONE;
			}

		}


		switch (partType)
		{
			case ItemData.Equip.PartType.NONE:
			{
				SetPotionData(_data);
				break;
			}
			case ItemData.Equip.PartType.AVATAR_WEAPON:
			case ItemData.Equip.PartType.AVATAR_BODY:
			case ItemData.Equip.PartType.AVATAR_ACCESSORY:
			{
				// These branches use avatar, tooltipPet and tooltipMeteor without a null check, so
				// those fields must be assigned whenever such parts can be shown.
				avatar.gameObject.SetActive(true);
				avatar.Show (_data, null);
				break;
			}
			case ItemData.Equip.PartType.PET:
			{
				tooltipPet.gameObject.SetActive(true);
				tooltipPet.Show(_data, null);
				break;
			}

			case ItemData.Equip.PartType.METEOR:
			{
				tooltipMeteor.gameObject.SetActive(true);
				tooltipMeteor.Show (_data, null);
				break;
			}	

			default:
			{
				SetEquipData(_data);
				break;
			}
		}
	}

	private void OnResetStatusList ()
	{
		// Empties every identify, stat and title label.
		for (int i = 0, max = identifyStatusList.Count; i < max; i++)
		{
			identifyStatusList[i].text = string.Empty;
		}

		for (int i = 0, max = statusList.Count; i < max; i++)
		{
			statusList[i].text = string.Empty;
		}

		for (int i = 0, max = statusTitleList.Count; i < max; i++)
		{
			statusTitleList[i].text = string.Empty;
		}
	}

	/// <summary>
	/// Registration follows visibility: enabling pushes onto the back key stack and disabling
	/// removes from it.
	/// </summary>
	private void OnEnable ()
	{
		PushStack ();
	}

	private void OnDisable ()
	{
		RemoveStack ();
	}

	public void PushStack ()
	{
		// Tooltips whose parent is named ResultItemPanel are not pushed, so the back key does not
		// close them.
		if(gameObject.transform.parent.name != "ResultItemPanel")
		{
			BackKeyManager.Instance.PushPopup(this);
		}
	}

	public void RemoveStack ()
	{
		// Removal is skipped when BackKeyManager is not initialised.
		if (BackKeyManager.IsInit)
		{
			BackKeyManager.Instance.RemovePopup(this);
		}
	}

	public void BackKeyResponse ()
	{
		// Hiding the panel triggers OnDisable, which removes it from the back key stack.
		gameObject.SetActive (false);
	}
}
