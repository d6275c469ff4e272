/*
 * Fills up to three optional NGUI labels of a tooltip from one SlotData: the name with its grade
 * color and enhance level, the absorbed stat and its value, and the equip level requirement. One
 * StringBuilder is reused for all three and is cleared before each label is built. Only the first
 * entry of absorbInfo is read. The level line is colored by comparing the requirement with the
 * player's level.
 */
using KritikaMobile.Network.Model;
using Locale;
using Lobby.Inventory;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AbsorbSocketTooltip : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelValue;
    public UILabel labelEquipableLevel;

    private StringBuilder builder = new StringBuilder();

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnSetData(SlotData _slotData)
    {
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(_slotData.itemData.Grade));
        builder.Append((string) _slotData.itemData.Name);
        builder.Append(" ");
        // The "+N" suffix appears only at enhance level 1 or more, so 3 gives "+3" and 0 appends
        // an empty string.
        builder.Append((int) _slotData.enhanceLevel < 1 ? string.Empty : "+" + (SecureTypeForUnity.SecureInt) _slotData.enhanceLevel);


        if (labelName != null)
        {
            labelName.text = builder.ToString();
        }

        List<ItemAbsorbModel> info = _slotData.absorbInfo;

        // The code expects at least one absorb entry, and only index 0 is used.
        string absorbName = info[0].value.ToString();
        StaticData.ItemData.Equip.CategoryType type =
            StaticData.ItemData.Equip.GetSocketEquipCategoryType(info[0].equipmentCategory);
        string key = Locale.Locale.Localize("UI.Status." + StaticData.ItemExAbsorbData.GetStatusType(type));

        float value;
        int gold, lapis;


        SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo(
            _slotData.absorbInfo[0].value, type,
            out value, out gold, out lapis);

        if (labelValue != null)
        {
            builder.Length = 0;
            // The two damage stats are held as fractions: 0.05 becomes 5 formatted with "N" plus
            // "%". Other stats are floored, so 12.7 shows as 12.
            if (StaticData.ItemExAbsorbData.GetStatusType(type) == "AttackDamage" || StaticData.ItemExAbsorbData.GetStatusType(type) == "ReceivingDamageReduction")
            {
                builder.Append(Locale.Locale.GetFormattedNumber(value*100f, "N"));
                builder.Append("%");
            }
            else
            {
                builder.Append(Locale.Locale.GetFormattedNumber((long)Mathf.FloorToInt(value)));
            }

            string effectValue = builder.ToString();

            labelValue.text = string.Format(Locale.Locale.Localize("UI.Combine.Result.Value"), absorbName, key, effectValue);
        }

        builder.Length = 0;
        builder.Append(Locale.Locale.Localize("UI.Inven.EquipableLevel"));
        builder.Append(" : ");
        builder.Append((int)_slotData.LimitLevel);

        if (labelEquipableLevel != null)
        {
            // [RRGGBB] is NGUI color markup. The line is white when the requirement is at or below
            // the player's level, otherwise red.
            if (_slotData.LimitLevel <= SingletonMonoBehaviour<PlayerManager>.Instance.level)
                labelEquipableLevel.text = "[FFFFFF]" + builder.ToString();
            else
                labelEquipableLevel.text = "[e84242]" + builder.ToString();
        }
    }
}
