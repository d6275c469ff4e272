/*
 * Fills a detail panel for one meteor inventory slot and can animate its experience gauge. SetData
 * clears the stat labels, writes the name, level and grade text, then looks up the level row for
 * the slot's status category and level. It then branches on the meteor category: normal meteors
 * show a main status and up to two sub statuses, special meteors show their status rate, and
 * evolution meteors show what they evolve into. UpdateMeteorInfo calls SetData without touching
 * level or gauge, then starts DirectingExp, which raises the gauge from the level in currentLevel
 * to the slot's level and exp. For the animation to count from the right start, currentLevel must
 * first have been set by a SetData call with setLevelAndExp true.
 */
using UnityEngine;
using System.Collections.Generic;
using SecureTypeForUnity;
using StaticData;
using System.Text;

public class MeteorDetailInfo : MonoBehaviour
{
    public ItemSlot itemSlot;

    public UILabel LabelName;
    public UILabel LabelLevel;
    public UILabel LabelPercent;

    public UILabel LabelMainStateName;
    public UILabel LabelMainStateValue;

    public UILabel LabelEvolutionTarget;    // 진화 대상
    public UILabel LabelGrade;
    public UILabel LabelSkillName;
    public UILabel LabelSkillValue;
    public UILabel LabelSkillName2;

    public UISlider slider;

    /// <summary>
    /// subStatusList and subStatusTitleList are indexed in parallel by the sub-status counter in
    /// SetData, which writes indices 0 and 1 only, so both need at least two entries.
    /// </summary>
    public List<UILabel> subStatusList = new List<UILabel>();
    public List<UILabel> subStatusTitleList = new List<UILabel>();
    public UILabel labelStatusEvolution;

    private GameObject levelupPrefab;
    private UISoundController soundController;
    /// <summary>
    /// Level currently on display: written by SetData when setLevelAndExp is true, and advanced by
    /// one in DirectingExp each time the gauge fills.
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// Shared by every text built here; each use first sets Length to 0 so earlier text does not
    /// leak into the next label.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    /// <summary>
    /// showEnhanceInfo decides whether the bonus from the equipped special meteor is appended in
    /// orange. setLevelAndExp decides whether currentLevel, the level label, the percent label and
    /// the slider are written; UpdateMeteorInfo passes false so that DirectingExp can drive them
    /// instead.
    /// </summary>
    public void SetData(Lobby.Inventory.SlotData _data, bool showEnhanceInfo, bool setLevelAndExp)
    {
        if (setLevelAndExp)
        {
            currentLevel = _data.level;
        }

        // Clearing first keeps a reused panel from showing stale values, because the category
        // branches below fill only the labels that apply to them.
        foreach (UILabel itemLabel in subStatusList)
        {
            itemLabel.text = string.Empty;
        }
        foreach (UILabel itemLabelTitle in subStatusTitleList)
        {
            itemLabelTitle.text = string.Empty;
        }

        LabelMainStateName.text = string.Empty;
        LabelMainStateValue.text = string.Empty;
        
        if (LabelEvolutionTarget != null)
            LabelEvolutionTarget.text = string.Empty;

        labelStatusEvolution.text = string.Empty;

        if (itemSlot != null)
        {
            itemSlot.SetItemSlotInfo(_data);
            itemSlot.SetEquip(false);
        }

        // Grade colour prefix, then the name, then "+level" only from level 1 up: level 3 gives
        // "Name +3", while level 0 leaves "Name " with a trailing space.
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(_data.itemData.Grade));
        builder.Append(_data.itemData.Name);
        builder.Append(" ");
        builder.Append(_data.level < 1 ? string.Empty : "+" + _data.level);

        LabelName.text = builder.ToString();

        if (LabelLevel != null && setLevelAndExp)
        {
            // A maximally enhanced slot shows the localized max text instead of the number;
            // otherwise the text has a space after the sign, e.g. "+ 3".
            if (_data.isMaxEnhanced())
            {
                LabelLevel.text = Locale.Locale.Localize("UI.Meteor.Enhance.Max");
            }
            else
            {
                builder.Length = 0;
                builder.Append("+ ");
                builder.Append(_data.level);
                LabelLevel.text = builder.ToString();
            }
        }

        if (LabelGrade != null)
        {
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(_data.itemData.Grade));
            // Fills the localized tooltip pattern with the localized grade name and the localized
            // equip part name.
            builder.Append(string.Format(Locale.Locale.Localize("UI.Common.TooltipPart"), Locale.Locale.Localize("UI.ItemGrade." + _data.itemData.Grade), Locale.Locale.Localize("UI.Part." + _data.itemData.EquipInfo.Part)));
            LabelGrade.text = builder.ToString();
        }

        StaticData.MeteorStatusData totalLevelInfo =
            SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.meteorStatusData[
                StaticFunctions.GetMeteorStatusCategoryName(_data)];
        // Returning here skips the code that clears the skill labels and the evolution label, so
        // they keep their earlier text; the stat labels above were already cleared.
        if (totalLevelInfo == null) return;
        
        // Indexed directly by level, so the list needs a row for every level a slot can have,
        // including level 0.
        MeteorLevelData levelInfo = totalLevelInfo.MeteorLevelDataList[_data.level];

        if (levelInfo != null)
        {
            if (LabelPercent != null && setLevelAndExp)
            {
                // Truncated by the int cast: exp 45 with NextLevelExp 120 gives 0.375, then 37.5,
                // then "37%".
                LabelPercent.text = (int)(((float)_data.exp / (float)levelInfo.NextLevelExp) * 100f) + "%";
            }

            if (slider != null && setLevelAndExp)
            {
                slider.value = (float)_data.exp / (float)levelInfo.NextLevelExp;
            }

            // meteorAbilityInfo stays null unless a special meteor is equipped whose grade is at
            // least this meteor's grade, as ordered by the enum. isNomalAbility is true when that
            // meteor's main status is All; its AllStatus multiplier then applies to every stat,
            // rather than only to the stat that shares its main status.
            MeteorLevelData meteorAbilityInfo = null;
            bool isNomalAbility = false;

            // 비교 대상 유성이 있을 경우
            Lobby.Inventory.SlotData meteor = 
                SingletonMonoBehaviour<UIMeteorManager>.Instance.GetCurrentEquippedSpecialMeteor();
            if (meteor != null
                && _data.itemData.Grade <= meteor.itemData.Grade)
            {
                // 유성 + 어빌리티 적용(Enhance)
                meteorAbilityInfo = meteor.GetMeteorLevelData();

                isNomalAbility =
                    (meteor.itemData.EquipInfo.MeteorMainStatus
                    == ItemIdentify.StatusType.All);
            }


            // The skill labels are cleared here, not at the top, so the early return above leaves
            // them untouched.
            LabelSkillName.text = string.Empty;
            LabelSkillName2.text = string.Empty;
            LabelSkillValue.text = string.Empty;

            switch (_data.itemData.EquipInfo.Category)
            {
                case ItemData.Equip.CategoryType.METEOR_NORMAL:
                    // FieldInfo.ToString() gives "Type Name", so splitting on the space puts the
                    // field name in fields[1], which is compared with the main-status enum name.
                    // The value is unboxed with (float), so a matching field has to be declared as
                    // float.
                    foreach (System.Reflection.FieldInfo field in typeof(StaticData.ClassData.Status).GetFields())
                    {
                        string[] fields =
                            field.ToString().Split(new char[] { ' ' });

                        if (fields[1] == _data.itemData.EquipInfo.MeteorMainStatus.ToString())
                        {
                            float value = (float)field.GetValue(levelInfo.Status);
                            // Bonus is the base value times the equipped special meteor's
                            // multiplier: value 200 with multiplier 0.1 gives 20. For a
                            // single-stat meteor there is only a bonus when both meteors share the
                            // same main status.
                            float valueEnhance = 0f;
                            if (meteorAbilityInfo != null)
                            {
                                if (isNomalAbility)
                                    valueEnhance = value * meteorAbilityInfo.AllStatus;
                                else if (fields[1] == meteor.itemData.EquipInfo.MeteorMainStatus.ToString())
                                    valueEnhance = value * (float)field.GetValue(meteorAbilityInfo.Status);
                            }

                            // 메인 스테이터스 타입
                            builder.Length = 0;
                            builder.Append(" [cccc66]");
                            builder.Append(Locale.Locale.Localize("UI.Status." + fields[1]));
                            builder.Append("[-]");
                            // The orange "(+…)" line sits above the status name only when
                            // showEnhanceInfo is set and the bonus is positive. For the six rate
                            // statuses the bonus is multiplied by 100 and shown as a percent; any
                            // other bonus is floored to an integer, so 20.7 shows as 20.
                            LabelMainStateName.text =
                                (showEnhanceInfo && valueEnhance > 0) ?
                                "[f17919]" + " (+" 
                                    + ((fields[1] == "AttackDamage"
                                    || fields[1] == "ReceivingDamageReduction"
                                    || fields[1] == "PTAttackPowerRate"
                                    || fields[1] == "MTAttackPowerRate"
                                    || fields[1] == "PTDamageReductionRate"
                                    || fields[1] == "MTDamageReductionRate") 
                                    ? (Locale.Locale.GetFormattedNumber(valueEnhance * 100.0, "N") + "%" )
                                    : Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(valueEnhance)))
                                    + ")" + "[-]" + "\n" : string.Empty;

                            LabelMainStateName.text += builder.ToString();

                            // 메인 스테이터스 값
                            if (fields[1] == "AttackDamage"
                                || fields[1] == "ReceivingDamageReduction"
                                || fields[1] == "PTAttackPowerRate"
                                || fields[1] == "MTAttackPowerRate"
                                || fields[1] == "PTDamageReductionRate"
                                || fields[1] == "MTDamageReductionRate")
                                LabelMainStateValue.text = Locale.Locale.GetFormattedNumber(value * 100.0, "N") + "%";
                            else
                                LabelMainStateValue.text = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(value));
                            // Only the first matching field is used; when none matches, the main
                            // status labels stay empty.
                            break;
                        }
                    }

                    // 세부 스테이터스
                    int count = 0;
                    // Sub statuses are taken in identifyInfo order. Bonuses work as for the main
                    // status, except that a single-stat bonus only goes to the entry whose
                    // statusName equals the equipped meteor's main status, found with the same
                    // reflection scan.
                    foreach (KritikaMobile.Network.Model.ItemIdentifyModel statusInfo in _data.identifyInfo)
                    {
                        float value = (float)statusInfo.value;
                        float valueEnhance = 0f;
                        if (meteorAbilityInfo != null)
                        {
                            if (isNomalAbility)
                                valueEnhance = value * meteorAbilityInfo.AllStatus;
                            else if (statusInfo.statusName == meteor.itemData.EquipInfo.MeteorMainStatus.ToString())
                            {
                                foreach (System.Reflection.FieldInfo field in typeof(StaticData.ClassData.Status).GetFields())
                                {
                                    string[] fields =
                                        field.ToString().Split(new char[] { ' ' });

                                    if (fields[1] == statusInfo.statusName)
                                    {
                                        valueEnhance = value * (float)field.GetValue(meteorAbilityInfo.Status);
                                        break;
                                    }
                                }
                            }
                        }

                        // Entries with a value of 0 or less take no label slot. When a third
                        // positive entry arrives, count is 2 and the loop ends, so no later
                        // entries are looked at.
                        if (value > 0)
                        {
                            if (count > 1) break;       // 세부 스테이터스는 2개까지 보여줌

                            if (statusInfo.statusName == "AttackDamage"
                                || statusInfo.statusName == "ReceivingDamageReduction"
                                || statusInfo.statusName == "PTAttackPowerRate"
                                || statusInfo.statusName == "MTAttackPowerRate" 
                                || statusInfo.statusName == "PTDamageReductionRate"
                                || statusInfo.statusName == "MTDamageReductionRate")
                            {
                                builder.Length = 0;
                                builder.Append("[f17919]");
                                builder.Append(" (+");
                                builder.Append(Locale.Locale.GetFormattedNumber(valueEnhance * 100.0, "N"));
                                builder.Append("%");
                                builder.Append(")");
                                builder.Append("[-]");
                                
                                subStatusList[count].text =
                                    Locale.Locale.GetFormattedNumber(value * 100.0, "N") + "%"
                                    + (valueEnhance > 0 && showEnhanceInfo ?
                                    builder.ToString() : string.Empty);
                            }
                            else
                            {
                                builder.Length = 0;
                                builder.Append("[f17919]");
                                builder.Append(" (+");
                                builder.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(valueEnhance)));
                                builder.Append(")");
                                builder.Append("[-]");
                                subStatusList[count].text =
                                    Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(value))
                                    + (valueEnhance > 0 && showEnhanceInfo ?
                                    builder.ToString() : string.Empty);
                            }

                            builder.Length = 0;
                            builder.Append("UI.Status.");
                            builder.Append(statusInfo.statusName);
                            subStatusTitleList[count].text =
                                Locale.Locale.Localize(builder.ToString());

                            count++;
                        }

                        // This block sits inside the identifyInfo loop, so it rewrites the same
                        // skill labels on each pass it reaches; with an empty identifyInfo it
                        // never runs. The value is the first description parameter of the first
                        // skill id at the slot's level, followed by "%".
                        if (_data.itemData.Grade == ItemData.ItemGrade.Superior && !_data.itemSkillId.IsNullOrEmpty())
                        {
                            SkillData special = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Meteor"];
                            string key = Locale.Locale.Localize("UI.Meteor.IdentifySkill." + _data.itemSkillId[0]);
                            string skillValue = special.Get(_data.itemSkillId[0])
                                .AsSkillMeteor().skillInfoPerLevelList[_data.level].descParamList[0].value + "%";

                            // UpdateNGUIText loads the label's font settings so that
                            // CalculatePrintedSize measures with them. If "name value" is wider
                            // than the label width minus 30, the value moves to LabelSkillValue;
                            // otherwise both stay on one line.
                            LabelSkillName.UpdateNGUIText();
                            if (NGUIText.CalculatePrintedSize(key + " " + skillValue).x
                                > LabelSkillName.width - 30)
                            {
                                LabelSkillName.text = key;
                                LabelSkillValue.text = skillValue;
                            }
                            else
                            {
                                LabelSkillName.text = key + " " + skillValue;
                            }
                        }
                    }

                    break;

                case ItemData.Equip.CategoryType.METEOR_SPECIAL:
                    // The rate is either AllStatus or the matching Status field, and the tooltip
                    // shows it multiplied by 100: 0.15 shows as 15.
                    float meteorMainStatus = 0;
                    if (_data.itemData.EquipInfo.MeteorMainStatus == ItemIdentify.StatusType.All)
                    {
                        meteorMainStatus = levelInfo.AllStatus;
                    }
                    else
                    {
                        foreach (System.Reflection.FieldInfo field in typeof(StaticData.ClassData.Status).GetFields())
                        {
                            string[] fields =
                                field.ToString().Split(new char[] { ' ' });

                            if (fields[1] == _data.itemData.EquipInfo.MeteorMainStatus.ToString())
                            {
                                meteorMainStatus = (float)field.GetValue(levelInfo.Status);
                                break;
                            }
                        }
                    }

                    if (labelStatusEvolution != null)
                    {
                        labelStatusEvolution.text = string.Format(Locale.Locale.Localize("UI.Meteor.Tooltip.Special")
                            , Locale.Locale.Localize("UI.Status." + _data.itemData.EquipInfo.MeteorMainStatus)
                            , Locale.Locale.GetFormattedNumber(meteorMainStatus * 100, "N"));
                    }


                    if (_data.itemData.Grade == ItemData.ItemGrade.Superior && !_data.itemSkillId.IsNullOrEmpty())
                    {
                        // The first underscore segment of the skill id is swapped for a fixed
                        // prefix: "A_B_C" becomes the key "UI.Socket.Opal.Sck_OPAL_B_C". That
                        // pattern is then filled with the skill's first description parameter at
                        // the slot's level.
                        string[] ids = _data.itemSkillId[0].Split(new char[] { '_' });
                        ids[0] = "UI.Socket.Opal.Sck_OPAL";

                        SkillData special = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Meteor"];
                        SkillSimpleInfoPerLevel data = special.Get(_data.itemSkillId[0]).AsSkillMeteor().skillInfoPerLevelList[_data.level];

                        LabelSkillName2.text
                            = string.Format(Locale.Locale.Localize(string.Join("_", ids))
                                , data.descParamList[0].value);
                    }

                    break;
                case ItemData.Equip.CategoryType.METEOR_EVOLUTION:
                    // Special evolution meteors show only the grade text, and the break leaves the
                    // case here.
                    if (_data.itemData.Id.StartsWith("Meteor_Evolution_Special_"))
                    {
                        if (labelStatusEvolution != null)
                        {
                            labelStatusEvolution.text
                                = string.Format(Locale.Locale.Localize("UI.Meteor.Evolution.Tooltip.Special"),
                                    Locale.Locale.Localize("UI.ItemGrade." + _data.itemData.Grade.ToString())
                                    );
                        }
                        break;
                    }

                    // Replace changes every occurrence, e.g. "Meteor_Evolution_X" becomes
                    // "Meteor_Normal_X". When the lookup yields null, "Unknown" stands in for the
                    // target's name and status keys.
                    string targetMeteorId = _data.itemData.Id.Replace("Evolution", "Normal");
                    ItemData targetMeteorData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[targetMeteorId];


                    if (LabelEvolutionTarget != null)
                    {
                        LabelEvolutionTarget.text
                            = Locale.Locale.Localize("UI.Status." + (targetMeteorData == null ? "Unknown" : targetMeteorData.EquipInfo.MeteorMainStatus.ToString()));
                    }

                    if (labelStatusEvolution != null)
                    {
                        // Legendary grade selects the Max pattern. Both patterns get the target's
                        // name, the target's main status and this meteor's own name, in that
                        // order.
                        labelStatusEvolution.text
                            = string.Format(Locale.Locale.Localize(_data.itemData.Grade == ItemData.ItemGrade.Legendary ? "UI.Meteor.Evolution.Tooltip.Max" : "UI.Meteor.Evolution.Tooltip")
                                , Locale.Locale.Localize(targetMeteorData == null ? "Unknown" : targetMeteorData.Name.Localize())
                        , Locale.Locale.Localize("UI.Status." + (targetMeteorData == null ? "Unknown" : targetMeteorData.EquipInfo.MeteorMainStatus.ToString()))
                        , _data.itemData.Name.Localize());
                    }

                    break;
            }

        }
    }

    /// <summary>
    /// Refreshes the panel with bonus info but leaves level and gauge alone. It loads the level-up
    /// effect prefab and adds the sound component once each, then animates toward the new exp
    /// fraction. It returns without animating when there is no level data.
    /// </summary>
    public void UpdateMeteorInfo(Lobby.Inventory.SlotData _data)
    {
        SetData(_data, true, false);

        if (levelupPrefab == null)
        {
            levelupPrefab = Resources.Load("UI/SmallLevelup") as GameObject;
        }
        if (soundController == null) {
            soundController = gameObject.AddComponent<UISoundController>();
        }

        MeteorLevelData levelInfo = _data.GetMeteorLevelData();
        if (levelInfo == null) return;
        StartCoroutine(
            DirectingExp(_data, (float)_data.exp / (float)levelInfo.NextLevelExp));
    }

    /// <summary>
    /// At the end of each frame the slider moves by gaugeValue. While currentLevel is below the
    /// slot level it fills to 1, then the level goes up, the slider resets to 0, a sound plays and
    /// a "1 UP" effect spawns. At the target level it stops at the exp fraction. Example:
    /// currentLevel 2, slot level 4, fraction 0.3 gives two full fills, then a rise to 0.3 and
    /// "30%". slider, LabelPercent and LabelLevel must be assigned.
    /// </summary>
    private System.Collections.IEnumerator DirectingExp(Lobby.Inventory.SlotData _data, float exp)
    {
        bool isMaxLevel = _data.isMaxEnhanced();
        int nextLevel = _data.level;
        float nextSliderValue = exp;
        // Taken once from the starting frame's deltaTime, so the per-frame step stays fixed for
        // the whole run.
        float gaugeValue = Time.deltaTime * 1;
        while (true)
        {
            // The check comes before waiting, so a target that is already reached ends at once,
            // and the final text uses exp itself rather than the slider value.
            if (currentLevel == nextLevel 
                && slider.value >= nextSliderValue)
            {
                LabelPercent.text = ((int)(exp * 100)).ToString() + "%";
                yield break;
            }

            yield return new WaitForEndOfFrame();

            if (currentLevel == nextLevel)
            {
                slider.value = slider.value + gaugeValue >= nextSliderValue ?
                    nextSliderValue : slider.value + gaugeValue;
            }
            else
            {
                slider.value += gaugeValue;
                if (slider.value >= 1)
                {
                    currentLevel++;
                    // The max text shows only when the slot is maximally enhanced and this step
                    // lands on its level.
                    if (isMaxLevel && currentLevel == _data.level)
                    {
                        LabelLevel.text = Locale.Locale.Localize("UI.Meteor.Enhance.Max");
                    }
                    else
                    {
                        LabelLevel.text = "+ " + currentLevel;
                    }
                    slider.value = 0;
                    LabelPercent.text = "0%";
                    soundController.prefabName = "Sound/Prefab/UI/PetLevel";
                    soundController.Play();
                    GameObject levelup = Instantiate(levelupPrefab) as GameObject;
                    levelup.GetComponent<SmallLevelupDirect>().StartDirect(LabelLevel.gameObject.transform, 0, 0, 100, "1 UP");
                }
            }

            // Truncated each frame: a slider value of 0.458 shows "45%".
            LabelPercent.text = ((int)(slider.value * 100)).ToString() + "%";
        }
    }
}
