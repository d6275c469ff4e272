/*
 * Fills the avatar-item tooltip: name with enhance level, grade and part, equipable classes,
 * required level, up to three status rows and the remaining time. Show rejects any part other than
 * the three avatar parts, so Tooltip can try another window. Text is built in the shared
 * UIStringBuilder buffer, which is reset before each label and read with ToString before the next
 * reset; buff1 is a local builder for bonus fragments.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using StaticData;
using Lobby.Inventory;

public class TooltipAvata : TooltipWindow {
	public UILabel labelName;
	public UILabel part;	
	public UILabel labelClass;
	public UILabel labelEquipableLevel;
	public UILabel labelMainEnhancedStatus;
	public UILabel labelRemainTime;
	public ItemSlot itemImage;

	public List<UILabel> statusList = new List<UILabel>();
	public List<UILabel> statusTitleList = new List<UILabel>();
	
	public override bool Show(SlotData itemSlotInfo, SlotData gemInfo)
	{
		if ( itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_WEAPON &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_BODY &&
			itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_ACCESSORY)
		{
			return false;
		}
		
		itemImage.SetItemSlotInfo( itemSlotInfo );
		itemImage.SetEquip( false );

		StringBuilder buff = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

		// Label 정보 기입
		buff.Length = 0;
		buff.Append( StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade));
		buff.Append ((string)itemSlotInfo.itemData.Name);
		buff.Append (" ");
		
		// Enhance levels below 1 append nothing after the space, while level 3 appends "+3".
		buff.Append ((int)itemSlotInfo.enhanceLevel < 1 ? string.Empty : "+" + itemSlotInfo.enhanceLevel.ToString ());
		labelName.text = buff.ToString();


		part.text = StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade) +
			string.Format (Locale.Locale.Localize ("UI.Common.TooltipPart"),
			               Locale.Locale.Localize ("UI.ItemGrade." + itemSlotInfo.itemData.Grade.ToString ()),
			               Locale.Locale.Localize ("UI.Part." + itemSlotInfo.itemData.EquipInfo.Part.ToString ()));

		buff.Length = 0;
		
		bool isEquipable = false;
		CharInfo currentChar = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;

		List<string> classNameList = itemSlotInfo.getEquipableClassNameList();
		// An item listing as many class names as ClassType has values is shown as "All" and counts
		// as equipable; otherwise the localized names are joined with "/", and the item counts as
		// equipable only if one matches the current character's class.
		if (classNameList.Count == System.Enum.GetValues(typeof(ClassData.ClassType)).Length) {
			isEquipable = true;
			buff.Append(Locale.Locale.Localize("UI.Class.All"));
		} else {

			foreach (string className in classNameList) {
				
				if (currentChar.classType.ToString () == className) {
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

		if (labelClass != null) {
			// The class and level lines get one color tag when the requirement is met and another
			// when it is not.
			labelClass.text = (isEquipable ? "[FFFFFF]" : "[e84242]") + buff.ToString ();
		}

		buff.Length = 0;
		buff.Append ((itemSlotInfo.LimitLevel <= SingletonMonoBehaviour<PlayerManager>.Instance.level ) ? "[FFFFFF]" : "[e84242]");
		buff.Append (Locale.Locale.Localize ("UI.Inven.EquipableLevel"));
		buff.Append (" : ");
		buff.Append (itemSlotInfo.LimitLevel);
		labelEquipableLevel.text = buff.ToString ();
		
		labelMainEnhancedStatus.text = string.Empty;
		// All status and title labels are blanked first, so rows from a previous item do not
		// remain when fewer stats apply.
		int statusCount = 0;
		foreach (UILabel statusLabel in statusList) {
			statusLabel.text = string.Empty;
		}
		foreach (UILabel statusTitleLabel in statusTitleList) {
			statusTitleLabel.text = string.Empty;
		}
		StringBuilder buff1 = new StringBuilder ();

		// Every field of ClassData.Status is read as a float from both the total and the base
		// equip status; args[1] is the field name, the text after the first space of the FieldInfo
		// string.
		foreach (System.Reflection.FieldInfo field in typeof(ClassData.Status).GetFields()) {
			string[] args = field.ToString().Split(' ');

			float totalValue = (float)field.GetValue (itemSlotInfo.TotalItemStatus);
			float value = (float)field.GetValue (itemSlotInfo.itemData.EquipInfo.Status);

			buff.Length = 0;
			buff1.Length = 0;

			// Only positive totals produce a row, and rows fill indices 0 to 2 in field order.
			if (totalValue > 0) {
				if (statusCount > 2) {// 옵션이 3개 이상이더라도 3개만 보일 수 있도록.
					continue;
				}

				// These two stats are fractions shown as percent: base 0.1 with total 0.15 shows
				// "10%" with a bonus of 5%. Other stats are floored to integers.
				if (args [1] == "AttackDamage" || args [1] == "ReceivingDamageReduction" ) {
					buff1.Append("[f17919]");
					buff1.Append(" (+");
					buff1.Append(Locale.Locale.GetFormattedNumber((double)((totalValue - value) * 100f), "N"));
					buff1.Append(args[1] == "AttackDamage" || args[1] == "ReceivingDamageReduction" ? "%" : string.Empty);
					buff1.Append(")");
					buff1.Append("[-]");

					buff.Append(Locale.Locale.GetFormattedNumber((double)(value * 100f), "N"));
					buff.Append ("%");
					// The "(+bonus)" suffix is added only on rows after the first and only when
					// the total exceeds the base.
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
					buff.Append (totalValue - value <= 0f || statusCount == 0 ? string.Empty : buff1.ToString ());
					statusList [statusCount].text = buff.ToString ();
				}

				buff.Length = 0;
				// The first row's bonus goes to the main label instead: base 100 and total 130
				// give "(+30)" before the localized name, or the name alone when there is no
				// bonus. Its title stays blank, while later rows put the name in their title
				// label.
				if (statusCount == 0) {
					buff1.Length = 0;
					buff1.Append(" [cccc66]");
					buff1.Append(Locale.Locale.Localize("UI.Status." + args[1]));
					buff1.Append("[-]");

					buff.Append("[f17919]");
					buff.Append(" (+");
					if (args [1] == "AttackDamage" || args [1] == "ReceivingDamageReduction" ) {
						buff.Append(Locale.Locale.GetFormattedNumber((double)((totalValue - value) * 100f), "N"));
						buff.Append("%");
					} else {
						buff.Append(Locale.Locale.GetFormattedNumber((long)Mathf.FloorToInt (totalValue - value)));
					}
					buff.Append(")");
					buff.Append("[-]");
					buff.Append(" [cccc66]");
					buff.Append(Locale.Locale.Localize("UI.Status." + args[1]));
					buff.Append("[-]");
					
					labelMainEnhancedStatus.text = totalValue - value <= 0f ? buff1.ToString () : buff.ToString ();
					statusTitleList [statusCount].text = string.Empty;
				} else {
					buff.Append ("UI.Status.");
					buff.Append (args [1]);
					statusTitleList [statusCount].text = Locale.Locale.Localize (buff.ToString ());
				}

				statusCount++;
			}
		}

		buff.Length = 0;

		// Only pickup-period and absolute-time expiry show a time; missing expiry info or any
		// other type shows Unlimited.
		if (itemSlotInfo.itemData.ItemExpireInfo != null &&
		    (itemSlotInfo.itemData.ItemExpireInfo.ExpireType == ItemData.ItemExpire.ExpireInfoType.PERIOD_AFTER_PICKUP ||
		 	itemSlotInfo.itemData.ItemExpireInfo.ExpireType == ItemData.ItemExpire.ExpireInfoType.ABSOLUTE_TIME)) {
			if (itemSlotInfo.remainTime > 0) {
				buff.Append(Locale.Locale.Localize ("UI.Inven.RemainTime"));

				// remainTime is split as seconds: 90061 gives 1 day, leaving 3661 for 1 hour,
				// leaving 61 for 1 minute. Leftover seconds and zero parts are omitted.
				double d = (double)itemSlotInfo.remainTime;

				if ((int)(d / 86400) > 0) {
					buff.Append((int)(d / (86400)));
					buff.Append(Locale.Locale.Localize("UI.Common.Day"));
				}

				d = d % 86400;

				buff.Append ((int)(d / 3600) > 0 ? ((int)(d / 3600)).ToString () +  Locale.Locale.Localize ("UI.Common.Hour") : string.Empty);

				d = d % 3600;

				buff.Append ((int)(d / 60) > 0 ? ((int)(d / 60)).ToString () + Locale.Locale.Localize ("UI.Common.Minute") : string.Empty);

				labelRemainTime.text = buff.ToString ();
			} else if (itemSlotInfo.remainTime == 0) {
				buff.Append(Locale.Locale.Localize ("UI.Inven.RemainTime"));
				buff.Append(itemSlotInfo.itemData.ItemExpireInfo.Date.Day > 0 ? itemSlotInfo.itemData.ItemExpireInfo.Date.Day.ToString () + Locale.Locale.Localize ("UI.Common.Day") : string.Empty);
				buff.Append (itemSlotInfo.itemData.ItemExpireInfo.Date.Hour > 0 ? itemSlotInfo.itemData.ItemExpireInfo.Date.Hour.ToString () + Locale.Locale.Localize ("UI.Common.Hour") : string.Empty);
				buff.Append (itemSlotInfo.itemData.ItemExpireInfo.Date.Minute > 0 ? itemSlotInfo.itemData.ItemExpireInfo.Date.Minute.ToString () + Locale.Locale.Localize ("UI.Common.Minute") : string.Empty);

				labelRemainTime.text = buff.ToString ();
			} else {
				buff.Append(Locale.Locale.Localize ("UI.Inven.RemainTime"));
				buff.Append(Locale.Locale.Localize ("UI.Inven.Expired"));

				labelRemainTime.text = buff.ToString ();
			}
		} else {
			buff.Append(Locale.Locale.Localize ("UI.Inven.RemainTime"));
			buff.Append(Locale.Locale.Localize ("UI.Inven.Unlimited"));

			labelRemainTime.text = buff.ToString ();
		}

		return true;
	}
}
