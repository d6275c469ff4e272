/*
 * Works out the stat bonus a gem grants, using the shared StaticDataManager singleton. The gem's
 * equip category selects a gemList entry, and that entry's status string names the single stat the
 * gem boosts. Row 0 of EnhanceValuePerLevel gives the base values. The row at the reidentify
 * count, plus 1 through the Status + operator, gives the per-stat factor. GetStatusValue turns the
 * product into localized text through MakeStatusText, while GetGemcraftingEffect returns it as a
 * Status with only that stat filled in.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemcraftingStatus
{
    static Dictionary<string, int> statusLevelTable;
    static Dictionary<string, int> statusStepTable;
    
    public GemcraftingStatus()
    {

    }

    public static string GetStatusValue(Lobby.Inventory.SlotData gem, bool next)
    {
        // Categories are offset by 10 into gemList, so category 12 reads gemList[2]; a category
        // below 10 or past the list's end throws.
        string status = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingStatus.gemList[(int)gem.itemData.EquipInfo.Category - 10].status;
        // Row 0 is always the base value, whatever the gem's level; only the factor below changes
        // with reidentifyCount.
        StaticData.ClassData.Status gemStatus = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingTable.EnhanceValuePerLevel[0];
        StaticData.ClassData.Status gemLevel = new StaticData.ClassData.Status();
        if (next)
        {
            // With next set, the row one past the current reidentifyCount is read, so the caller
            // can preview the bonus after one more reidentify; this throws when the gem is already
            // at the table's last row.
            gemLevel = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingTable.EnhanceValuePerLevel[gem.reidentifyCount + 1] + 1;
        }else
        {
            gemLevel = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingTable.EnhanceValuePerLevel[gem.reidentifyCount] + 1;
        }
        // Only the stat named by the gem's status entry is shown; any other string yields an empty
        // string.
        switch (status)
        {
            case "AttackPower":
                // Flat stats are floored, so a base of 12.5 and a factor of 3 give 37.
                return MakeStatusText("AttackPower", Mathf.Floor(gemStatus.AttackPower * gemLevel.AttackPower), string.Empty);
            case "Armor":
                return MakeStatusText("Armor", Mathf.Floor(gemStatus.Armor * gemLevel.Armor), string.Empty);
            case "HealthPoint":
                return MakeStatusText("HealthPoint", Mathf.Floor(gemStatus.HealthPoint * gemLevel.HealthPoint), string.Empty);
            case "Mana":
                return MakeStatusText("Mana", Mathf.Floor(gemStatus.Mana * gemLevel.Mana), string.Empty);
            case "CriticalChance":
                return MakeStatusText("CriticalChance", Mathf.Floor(gemStatus.CriticalChance * gemLevel.CriticalChance), string.Empty);
            case "PTDamageReductionRate":
                // Rates are not floored but scaled by 100 for display, so 0.015 with a factor of 2
                // is shown as 3 with a "%" unit.
                return MakeStatusText("PTDamageReductionRate", gemStatus.PTDamageReductionRate * gemLevel.PTDamageReductionRate * 100.0f, "%");
            case "MTDamageReductionRate":
                return MakeStatusText("MTDamageReductionRate", gemStatus.MTDamageReductionRate * gemLevel.MTDamageReductionRate * 100.0f, "%");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same lookup as GetStatusValue, but it takes the reidentify count directly and returns
    /// numbers instead of text.
    /// </summary>
    public static StaticData.ClassData.Status GetGemcraftingEffect(StaticData.ItemData gem, int reidentifyCount)
    {
        string status = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingStatus.gemList[(int)gem.EquipInfo.Category - 10].status;
        StaticData.ClassData.Status gemStatus = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingTable.EnhanceValuePerLevel[0];
        StaticData.ClassData.Status gemLevel = new StaticData.ClassData.Status();
        gemLevel = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingTable.EnhanceValuePerLevel[reidentifyCount] + 1;
        StaticData.ClassData.Status result = new StaticData.ClassData.Status();
        // Only the matching field is set and the rest keep Status defaults; an unrecognized status
        // string returns an all-default Status.
        switch (status)
        {
            case "AttackPower":
                result.AttackPower = Mathf.Floor(gemStatus.AttackPower * gemLevel.AttackPower);
                break;
            case "Armor":
                result.Armor = Mathf.Floor(gemStatus.Armor * gemLevel.Armor);
                break;
            case "HealthPoint":
                result.HealthPoint = Mathf.Floor(gemStatus.HealthPoint * gemLevel.HealthPoint);
                break;
            case "Mana":
                result.Mana = Mathf.Floor(gemStatus.Mana * gemLevel.Mana);
                break;
            case "CriticalChance":
                result.CriticalChance = Mathf.Floor(gemStatus.CriticalChance * gemLevel.CriticalChance);
                break;
            case "PTDamageReductionRate":
                // Rates stay fractions here (0.03, not 3); the scaling by 100 happens only in the
                // display path.
                result.PTDamageReductionRate = gemStatus.PTDamageReductionRate * gemLevel.PTDamageReductionRate;
                break;
            case "MTDamageReductionRate":
                result.MTDamageReductionRate = gemStatus.MTDamageReductionRate * gemLevel.MTDamageReductionRate;
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds text of the form "&lt;localized name&gt; +&lt;value&gt;&lt;unit&gt;", taking the name
    /// from the "UI.Status." localization key.
    /// </summary>
    static string MakeStatusText(string statusName, float value, string unit)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Length = 0;
        stringBuilder.Append(Locale.Locale.Localize("UI.Status." + statusName));
        stringBuilder.Append(" +");
        // A "%" unit keeps decimals through the "N" format; any other unit floors to an int first,
        // so 37.9 is shown as 37.
        stringBuilder.Append(unit == "%" ? Locale.Locale.GetFormattedNumber(value, "N") : Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(value)));
        stringBuilder.Append(unit);
        return stringBuilder.ToString();
    }
}
