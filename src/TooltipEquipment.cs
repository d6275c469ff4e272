/*
 * Fills the tooltip for the nine gear parts from WEAPON to FINGER, covering name, grade or
 * ex-promotion, classes, required level, remaining upgrade counts, identified options, up to three
 * base status rows, socket carving and absorb info. Show returns false for any other part, so
 * Tooltip can try another window. Status values are read field by field through reflection on a
 * clone of the slot. Identified values are listed separately and excluded from the base rows. For
 * the player's own equipment with no gem passed in, the socketed gem is looked up from the
 * inventory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class TooltipEquipment : TooltipWindow {	
	public UILabel labelName;
	public UILabel part;
	public UILabel labelClass;
	public UILabel labelEquipableLevel;
	public UILabel labelRemainEnhance;
	public UILabel labelRemainReidentify;
	public UILabel labelRemainRevaluation;
	public UILabel labelMainEnhancedStatus;

	public ItemSlot itemImage;

	public ItemSlotSocketCarving socketCarving;
	public AbsorbSocketTooltip absorbSocketInfo;

	public List<UILabel> statusList = new List<UILabel>();
	public List<UILabel> statusTitleList = new List<UILabel>();

	public List<UILabel> identifyStatusList = new List<UILabel>();

	public override bool Show(SlotData itemSlotInfo, SlotData gemInfo)
	{
		if ( itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.WEAPON &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.HEAD &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.UPPER &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.LOWER &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.HAND &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.FOOT &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.EAR &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.NECK &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.FINGER)
		{
			return false;
		}
		
		itemImage.SetItemSlotInfo( itemSlotInfo );
		itemImage.SetEquip( false );

		itemImage.gameObject.GetComponent<BoxCollider>().enabled = false;

		StringBuilder buff = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

		// Label 정보 기입
		buff.Length = 0;
		buff.Append( StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade));
		buff.Append ((string)itemSlotInfo.itemData.Name);
		buff.Append (" ");
		
		buff.Append ((int)itemSlotInfo.enhanceLevel < 1 ? string.Empty : "+" + itemSlotInfo.enhanceLevel.ToString ());
		labelName.text = buff.ToString();

		string itemGradeString;
		// ExSuperior items with an exLevel above zero show the ExPromote text formatted with that
		// level instead of the grade name.
		if (itemSlotInfo.itemData.Grade == ItemData.ItemGrade.ExSuperior &&
		    itemSlotInfo.exLevel > 0) {
			itemGradeString = string.Format(Locale.Locale.Localize("UI.ItemGrade.ExPromote"), itemSlotInfo.exLevel);
		} else {
			itemGradeString = Locale.Locale.Localize("UI.ItemGrade." + itemSlotInfo.itemData.Grade.ToString());
		}
		
		part.text = StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade) +
			string.Format (Locale.Locale.Localize ("UI.Common.TooltipPart"), 
			               itemGradeString,
			               Locale.Locale.Localize ("UI.Part." + itemSlotInfo.itemData.EquipInfo.Part.ToString ()));

		buff.Length = 0;
		
		bool isEquipable = false;
		CharInfo currentChar = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;

		List<string> classNameList = itemSlotInfo.getEquipableClassNameList();
		// Listing every ClassType value shows "All"; otherwise the names are joined with "/", and
		// with no current character no name can match.
		if (classNameList.Count == System.Enum.GetValues(typeof(ClassData.ClassType)).Length) {
			isEquipable = true;
			buff.Append(Locale.Locale.Localize("UI.Class.All"));
		} else {

			foreach (string className in classNameList) {
				
				if (currentChar != null && currentChar.classType.ToString () == className) {
					isEquipable = true;
				}
				
				if (buff.Length == 0) {
					buff.Append (Locale.Locale.Localize ("UI.Class." + className));
				} else {
					buff.Append ("/");
					buff.Append (Locale.Locale.Localize ("UI.Class." + className));
				}
			}
		}

		labelClass.text = (isEquipable ? "[FFFFFF]" : "[e84242]") + buff.ToString ();


		buff.Length = 0;
		// With no current character, the level line always gets the unmet color.
		buff.Append (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo == null ? "[e84242]" : ( itemSlotInfo.LimitLevel <= SingletonMonoBehaviour<PlayerManager>.Instance.level ) ? "[FFFFFF]" : "[e84242]");
		buff.Append (Locale.Locale.Localize ("UI.Inven.EquipableLevel"));
		buff.Append (" : ");
		buff.Append (itemSlotInfo.LimitLevel);
		labelEquipableLevel.text = buff.ToString ();

		// 정보를 얻을 수 없는 경우 강화나 재감정, 재평가 정보 요소를 Label에서 제거 (거래소 등)
		if (labelRemainEnhance != null) {
			buff.Length = 0;
			// Each counter shows remaining over max: max 10 with 3 used gives "7 / 10".
			buff.Append(itemSlotInfo.enhanceCountMax - itemSlotInfo.enhanceCount);
			buff.Append(" / ");
			buff.Append(itemSlotInfo.enhanceCountMax);
			
			labelRemainEnhance.text = buff.ToString ();
		}
		
		if (labelRemainReidentify != null) {
			buff.Length = 0;
			buff.Append(itemSlotInfo.reidentifyCountMax - itemSlotInfo.reidentifyCount);
			buff.Append(" / ");
			buff.Append(itemSlotInfo.reidentifyCountMax);
			
			labelRemainReidentify.text = buff.ToString ();
		}
		
		if (labelRemainRevaluation != null) {
			buff.Length = 0;
			buff.Append(itemSlotInfo.revaluationCountMax - itemSlotInfo.revaluationCount);
			buff.Append(" / ");
			buff.Append(itemSlotInfo.revaluationCountMax);
			
			labelRemainRevaluation.text = buff.ToString ();
		}

		labelMainEnhancedStatus.text = string.Empty;

		// Rows 1 and 2 are blanked so that an item with fewer stats leaves them empty; this needs
		// at least three labels in each list.
		if (statusList.Count > 2 && statusTitleList.Count > 2) {
			statusList [1].text = string.Empty;
			statusList [2].text = string.Empty;
			statusTitleList [1].text = string.Empty;
			statusTitleList [2].text = string.Empty;
		}
		
		// isMine is true when the item is found in the equipment tab by UniqueId.
		bool isMine = SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData( ItemData.InventoryTabType.EQUIPMENT_TAB, itemSlotInfo.UniqueId) != null;

		//장착 캐릭터 이외의 아이템에서는 자신의 옵션 계산을 위해 소켓장착 정보를 들고와야함.
		//타 캐릭터 장착 아이템 경우에는 들고오면 안됨.
		if (isMine && gemInfo == null) {
			gemInfo = SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData(ItemData.InventoryTabType.SOCKET_TAB, itemSlotInfo.gemSocketItemId);
		}

		int statusCount = 0;
		int idxCount = 0;
		StringBuilder buff1 = new StringBuilder ();

		foreach (System.Reflection.FieldInfo field in typeof(ClassData.Status).GetFields()) {
			string[] args = field.ToString().Split(' ');
			
			// Each field is read from a fresh clone whose absorbInfo is cleared, leaving
			// itemSlotInfo.absorbInfo in place for the absorb panel at the end.
			SlotData itemSlotInfoClone = itemSlotInfo.Clone();
			itemSlotInfoClone.absorbInfo.Clear();
			float totalValue = (float)field.GetValue (itemSlotInfoClone.TotalItemStatus);
			float value = (float)field.GetValue (itemSlotInfoClone.itemData.EquipInfo.Status);
			float identifiedValue = (float)field.GetValue(itemSlotInfoClone.identifiedStatus);
			float gemValue = 0f;
			
			// A socketed gem counts 1.2 times its status when its category maps to the slot's
			// socket type and 0.6 times otherwise, so a gem value of 50 adds 60 or 30. gemInfo
			// must be non-null whenever gemSocketItemId is above zero.
			if (itemSlotInfoClone.gemSocketItemId > 0) {
				if (ItemData.CategoryTypeToSocketCarvingPart(gemInfo.itemData.EquipInfo.Category) == (ItemData.SocketCarvingPart)itemSlotInfoClone.gemSocketType) {
					gemValue = (float)field.GetValue(gemInfo.TotalItemStatus) * 1.2f;
				} else {
					gemValue = (float)field.GetValue(gemInfo.TotalItemStatus) * 0.6f;
				}
			}

			totalValue += gemValue;			
			
			// Identified options fill identifyStatusList in field order before the three-row limit
			// is checked, so every identified field takes a slot. GetItemIdentifiedString then
			// wraps the text using that field's grade.
			if (identifiedValue > 0f) {
				buff.Length = 0;
				buff.Append(Locale.Locale.Localize("UI.Status." + args[1]));
				buff.Append(" +");
				buff.Append( args[1] == "AttackDamage" || args[1] == "ReceivingDamageReduction" ? Locale.Locale.GetFormattedNumber((double)(identifiedValue * 100f), "N") : Locale.Locale.GetFormattedNumber((long)Mathf.FloorToInt(identifiedValue)));
				buff.Append(args[1] == "AttackDamage" || args[1] == "ReceivingDamageReduction" ? "%" : string.Empty);

				identifyStatusList[idxCount].text = buff.ToString();
				
				identifyStatusList[idxCount].text = StaticFunctions.GetItemIdentifiedString(identifyStatusList[idxCount].text, itemSlotInfo.identifiedGradeDictionary[args[1]]);
				
				idxCount++;
			}

			// The gem value added above is subtracted again here, so the rows use total minus the
			// identified value: total 120 with 15 identified leaves 105, and with base 100 the
			// bonus is 5.
			totalValue -= identifiedValue + gemValue;			

			// Percent stats show whenever they are positive, while flat stats need a floored total
			// of at least 1, so 0.7 is hidden.
			if ((( args[1] == "AttackDamage" || args[1] == "ReceivingDamageReduction" ) && totalValue > 0) || 
			    (Mathf.FloorToInt(totalValue) > 0)) {
				if (statusCount > 2) // 옵션이 3개 이상이더라도 3개만 보일 수 있도록.
					continue;

				buff.Length = 0;
				buff1.Length = 0;

				if (args [1] == "AttackDamage" || args [1] == "ReceivingDamageReduction" ) {
					buff1.Append("[f17919]");
					buff1.Append(" (+");
					buff1.Append(Locale.Locale.GetFormattedNumber((double)((totalValue - value) * 100f), "N"));
					buff1.Append(args[1] == "AttackDamage" || args[1] == "ReceivingDamageReduction" ? "%" : string.Empty);
					buff1.Append(")");
					buff1.Append("[-]");
					buff.Append(Locale.Locale.GetFormattedNumber((double)(value * 100f), "N"));
					buff.Append ("%");
					// The "(+bonus)" suffix appears only on rows after the first with a positive
					// bonus; the flat branch floors the bonus first, so a bonus of 0.5 adds no
					// suffix there.
					buff.Append (totalValue - value <= 0f || statusCount == 0 ? string.Empty : buff1.ToString ());
					statusList [statusCount].text = buff.ToString ();
				} else {
					buff1.Append("[f17919]");
					buff1.Append(" (+");
					buff1.Append(Locale.Locale.GetFormattedNumber((long)Mathf.FloorToInt (totalValue - value)));
					buff1.Append(args[1] == "AttackDamage" || args[1] == "ReceivingDamageReduction" ? "%" : string.Empty);
					buff1.Append(")");
					buff1.Append("[-]");

					buff.Append (Locale.Locale.GetFormattedNumber((long)Mathf.FloorToInt (value)));
					buff.Append (Mathf.FloorToInt (totalValue - value) <= 0 || statusCount == 0 ? string.Empty : buff1.ToString ());
					statusList [statusCount].text = buff.ToString ();
				}

				// The first row's bonus goes to the main label as "(+bonus)", a line break and the
				// localized name, or the name alone when the bonus is not positive; its title
				// label stays blank.
				if (statusCount == 0) {
					buff1.Length = 0;
					buff1.Append(" [cccc66]");
					buff1.Append(Locale.Locale.Localize("UI.Status." + args[1]));
					buff1.Append("[-]");

					buff.Length = 0;
					buff.Append("[f17919]");
					buff.Append(" (+");
					buff.Append(args[1] == "AttackDamage" || args[1] == "ReceivingDamageReduction" ? Locale.Locale.GetFormattedNumber((double)((totalValue - value) * 100f), "N") + "%" : Locale.Locale.GetFormattedNumber((long)Mathf.FloorToInt (totalValue - value)));
					buff.Append(")");
					buff.Append("[-]\n");
					buff.Append(buff1.ToString ());
					
					labelMainEnhancedStatus.text = totalValue - value <= 0f ? buff1.ToString () : buff.ToString ();
					statusTitleList [statusCount].text = string.Empty;
				} else {
					buff.Length = 0;
					buff.Append ("UI.Status.");
					buff.Append (args [1]);
					statusTitleList [statusCount].text = Locale.Locale.Localize (buff.ToString ());
				}

				statusCount++;
			}
		}

		// Identify slot 1 is blanked when fewer than two options were identified, and slot 0 shows
		// the localized None text when there were none.
		if (idxCount < 2) {
			identifyStatusList[1].text = string.Empty;
		}

		if (idxCount == 0) {
			identifyStatusList[0].text = Locale.Locale.Localize("UI.Inven.None");
		}

		// The carving panel is filled only for a socket type above NONE and hidden otherwise.
		// Absorb info shows only when the original slot has absorb entries.
		if (socketCarving != null && (ItemData.SocketCarvingPart)itemSlotInfo.gemSocketType > ItemData.SocketCarvingPart.NONE) {
			socketCarving.Set(itemSlotInfo, gemInfo);
		} else if (socketCarving != null) {
			socketCarving.gameObject.SetActive(false);
		}

		if (absorbSocketInfo != null) {
			absorbSocketInfo.gameObject.SetActive(itemSlotInfo.absorbInfo.Count > 0);

			if (absorbSocketInfo.gameObject.activeSelf) {
				absorbSocketInfo.OnSetData(itemSlotInfo);
			}
		}

		return true;
	}
}
