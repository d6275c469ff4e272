/*
 * For each identify entry of the item, writes the stat name and a "min ~ max" range into scene
 * labels found by name. Those labels are Label_Status_N and Label_Value_N, where N counts entries
 * from 0. The max part is wrapped in the Superior grade color. It uses MaxExSuperior for
 * ExSuperior items and Max for any other grade.
 */
using System.Text;
using Locale;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class ExSuperiorEffectTooltip : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnSetData(SlotData _slotData)
    {
        var list = SingletonMonoBehaviour<InventoryManager>.Instance.GetIdentifyInfoList(_slotData.UniqueId);
        var index = 0;
        var sb = new StringBuilder();
        foreach (var info in list)
        {
            sb.Length = 0;
            sb.Append("Label_Status_");
            sb.Append(index);
            // Labels are searched by name on every call, so the scene must hold one status and
            // value pair per entry index.
            var label1 = GameObject.Find(sb.ToString()).GetComponent<UILabel>();
            if (label1 != null)
            {
                sb.Length = 0;
                sb.Append("UI.Status.");
                sb.Append(info.StatusTypes);
                label1.text = Locale.Locale.Localize(sb.ToString());
            }

            sb.Length = 0;
            sb.Append("Label_Value_");
            sb.Append(index);
            var label2 = GameObject.Find(sb.ToString()).GetComponent<UILabel>();
            if (label2 != null)
            {
                // These two stats are fractions shown as percentages with two decimals, so a Min
                // of 0.025 shows as "2.50%".
                if (info.StatusTypes == ItemIdentify.StatusType.AttackDamage ||
                    info.StatusTypes == ItemIdentify.StatusType.ReceivingDamageReduction)
                {
                    sb.Length = 0;
                    sb.Append((info.Min*100).ToString("f2"));
                    sb.Append("%");
                    sb.Append(" ~ ");
                    sb.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
                    sb.Append(_slotData.itemData.Grade == ItemData.ItemGrade.ExSuperior
                        ? (info.MaxExSuperior*100).ToString("f2")
                        : (info.Max*100).ToString("f2"));
                    sb.Append("%");
                    sb.Append("[-]");
                    label2.text = sb.ToString();
                }
                else
                {
                    // Other stats show as whole numbers floored, so 3.9 shows as 3.
                    sb.Length = 0;
                    sb.Append(Mathf.FloorToInt(info.Min));
                    sb.Append(" ~ ");
                    sb.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
                    sb.Append(_slotData.itemData.Grade == ItemData.ItemGrade.ExSuperior
                        ? Mathf.FloorToInt(info.MaxExSuperior)
                        : Mathf.FloorToInt(info.Max));
                    // "[-]" closes the grade color opened before the max value.
                    sb.Append("[-]");
                    label2.text = sb.ToString();
                }
            }
            index++;
        }
    }
}
