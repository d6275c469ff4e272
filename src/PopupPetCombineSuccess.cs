/*
 * Fills the result of a successful pet combine: the item name prefixed by its localized grade, up
 * to three positive stats read by reflection from the slot's total status, and item skill names up
 * to the number of ability labels. All labels are cleared first, so unused ones stay blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using StaticData;
using Lobby.Inventory;
using UnityEngine;
using Locale;
using Lobby;

public class PopupPetCombineSuccess : MonoBehaviour
{
    public UILabel resultItem;
    public List<UILabel> statusList;
    public List<UILabel> statusValueList;
    public List<UILabel> specialAbilityLabel;

    System.Text.StringBuilder builder = new System.Text.StringBuilder();

    public void Init(SlotData slot)
    {
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(slot.itemData.Grade));
        builder.Append("[");
        builder.Append(Locale.Locale.Localize("UI.ItemGrade."+slot.itemData.Grade.ToString()));
        builder.Append("] ");
        builder.Append((string)slot.itemData.Name);
        builder.Append("[-]");
        resultItem.text = builder.ToString();

        foreach (var val in statusList)
        {
            val.text = string.Empty;
        }

        foreach (var val in statusValueList)
        {
            val.text = string.Empty;
        }

        int count = 0;

        // Every public field of ClassData.Status is read and cast to float, so each must be a
        // float or the unboxing cast throws InvalidCastException.
        FieldInfo[] fields = typeof(ClassData.Status).GetFields();

        foreach (FieldInfo field in fields)
        {
            // FieldInfo.ToString gives the type followed by the field name, so name[1] is the
            // field name used both for the percent check and for the UI.Status key.
            string[] name = field.ToString().Split(' ');
            
            float item = (float)field.GetValue(slot.TotalItemStatus);
            if (item > 0)
            {
                // These two are fractions shown as percentages with two decimals, e.g. 0.125
                // becomes 12.50%; other stats are floored, e.g. 37.8 shows 37.
                if (name[1] == "AttackDamage" || name[1] == "ReceivingDamageReduction")
                {
                    builder.Length = 0;
                    builder.Append((item * 100.0f).ToString("f2"));
                    builder.Append("%");
                    statusValueList[count].text = builder.ToString();
                }
                else
                {
                    statusValueList[count].text = UnityEngine.Mathf.FloorToInt(item).ToString();
                }
                builder.Length = 0;
                builder.Append("UI.Status.");
                builder.Append(name[1]);
                statusList[count].text = Locale.Locale.Localize( builder.ToString());
                count++;
                // Stops after the third positive stat has been written.
                if (count > 2)
                {
                    break;
                }
            }
        }

        foreach (var val in specialAbilityLabel)
        {
            val.text = string.Empty;
        }


        if (slot.itemData.ItemSkillList != null && slot.itemData.ItemSkillList.Count > 0)
        {
            var skillData  = StaticDataManager.Instance.skill["Item"]; // Item Skill Data
            if (skillData != null && skillData.empty == false)
            {
                int count2 = 0;
                foreach (ItemData.ItemSkill skill in slot.itemData.ItemSkillList)
                {
                    var skillinfo = skillData[skill.skillId];
                    if (skillinfo != null)
                    {
                        builder.Length = 0;
                        builder.Append("[980606]");
                        builder.Append(Locale.Locale.Localize( skillinfo.nameId));
                        builder.Append("[-]");
                        specialAbilityLabel[count2].text = builder.ToString();
                        count2++;
                    }
                    // Skills missing from the Item skill table are skipped and use no label.
                    if (count2 >= specialAbilityLabel.Count) break;
                }
            }
        }
    }
}
