/*
 * Static helpers for the lobby and stage UI: display text, item counts, cap checks and item
 * ordering. Color helpers turn grades and enhance levels into bracketed hex tags, which message
 * builders such as GetAcquiredItemMessage put around names and close with "[-]". Power and status
 * helpers feed a character's inventory, skills, guild towers and season classes to the status
 * module, with team-arena variants that rebuild the gear list first. Compare* functions each
 * decide or pass a tie to the next comparer, and are chained into Comparison<SlotData> sorts. The
 * class has no fields and reads state only through singleton managers.
 */
using Lobby.Inventory;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Stateless holder of static methods. Callers use the class name directly and never create an
/// instance.
/// </summary>
public class StaticFunctions
{
    /// <summary>
    /// Lets a comparer receive its tie-breaker and pass that same tie-breaker back into it. Each
    /// Compare* method takes one of these and calls it only when its own criterion finds a tie. The
    /// Sort* functions build the chain by nesting lambdas, and the innermost lambda returns the
    /// final answer.
    /// </summary>
    public delegate int CompareDelegate(SlotData a, SlotData b, CompareDelegate compareFunc);

    /// <summary>
    /// Maps an item grade to the bracketed color tag written before an item name. Callers must
    /// close the tag with "[-]" after the text. Low and any unlisted grade get the same tag as the
    /// initial value.
    /// </summary>
    public static string GetColorItemGrade(StaticData.ItemData.ItemGrade _grade)
    {
        string temp = "[FFFFFF]";

        switch (_grade)
        {
            case (StaticData.ItemData.ItemGrade.Low):
                temp = "[FFFFFF]";
                break;
            case (StaticData.ItemData.ItemGrade.Middle):
                temp = "[08dc03]";
                break;
            case (StaticData.ItemData.ItemGrade.High):
                temp = "[0296ff]";
                break;
            case (StaticData.ItemData.ItemGrade.Rare):
                temp = "[cc1aff]";
                break;
            case (StaticData.ItemData.ItemGrade.Legendary):
                temp = "[ff651a]";
                break;
            // Superior and ExSuperior fall through to one shared tag, so the two grades cannot be
            // told apart by color.
            case (StaticData.ItemData.ItemGrade.Superior):
            case (StaticData.ItemData.ItemGrade.ExSuperior):
                temp = "[ff0000]";
                break;
            default:
                temp = "[FFFFFF]";
                break;
        }
        return temp;
    }

    /// <summary>
    /// Same mapping as GetColorItemGrade, with its own tag table. Low has its own tag here,
    /// separate from the default one used for unlisted grades.
    /// </summary>
    public static string GetColorItemGradeDark(StaticData.ItemData.ItemGrade _grade)
    {
        string temp = "[000000]";

        switch (_grade)
        {
            case (StaticData.ItemData.ItemGrade.Low):
                temp = "[3c3c3c]";
                break;
            case (StaticData.ItemData.ItemGrade.Middle):
                temp = "[14ae00]";
                break;
            case (StaticData.ItemData.ItemGrade.High):
                temp = "[17c3e2]";
                break;
            case (StaticData.ItemData.ItemGrade.Rare):
                temp = "[cc1aff]";
                break;
            case (StaticData.ItemData.ItemGrade.Legendary):
                temp = "[ff651a]";
                break;
            // Superior and ExSuperior share one tag here too, the same one they get in the light
            // variant.
            case (StaticData.ItemData.ItemGrade.Superior):
            case (StaticData.ItemData.ItemGrade.ExSuperior):
                temp = "[ff0000]";
                break;
            default:
                temp = "[000000]";
                break;
        }
        return temp;
    }

    /// <summary>
    /// Picks a color tag from the enhance level in bands of three: 16–18, 19–21, 22–24, and 25 or
    /// more. Anything below 16, including negatives, gets the default tag. For example, 20 fails
    /// the first two tests and takes the 19–21 branch.
    /// </summary>
    public static string GetColorEnhanceLevel(int _value)
    {
        string temp = "[ffffff]";

        // Tests run from the highest band down. Each lower bound therefore decides the band, and
        // the upper bounds in the later conditions are already implied.
        if (25 <= _value)
        {
            temp = "[da1415]";
        }
        else if (22 <= _value && _value < 25)
        {
            temp = "[fc5f28]";
        }
        else if (19 <= _value && _value < 22)
        {
            temp = "[f5a512]";
        }
        else if (16 <= _value && _value < 19)
        {
            temp = "[d5d64a]";
        }
        else
        {
            temp = "[ffffff]";
        }

        return temp;
    }

    /// <summary>
    /// Computes a character's combat power in two passes. First the status module builds the total
    /// status from level, inventory, skills, class, guild towers and season classes. Then the
    /// status module turns that status, the skills and a SkillModifier built from the equipped
    /// inventory into an integer.
    /// </summary>
    public static int GetPower(CharInfo _info)
    {
        // The null and three zero arguments are the account-wide skill list and the three avatar
        // counts. GetTeamArenaStatus fills these from AccountManager, so this path leaves them out
        // of the total.
        StaticData.ClassData.Status totalStatus = GameUtilManager.Instance.statusModule.GetTotalStatus(_info.level, GameUtilManager.Instance.ConvertToSlotData(_info.inventory), _info.skillContainer.skillList,
            _info.classType, null, 0, 0, 0, _info.guildTowerList, _info.seasonClassList);

        StaticData.ClassData.ClassType classType = _info.classType;

        return GameUtilManager.Instance.statusModule.GetPower(totalStatus, _info.skillContainer.skillList, classType, new SkillModifier(classType, GameUtilManager.Instance.ConvertToEquipment(_info.inventory)));
    }

    /// <summary>
    /// Team-arena power uses GetTeamArenaStatus for the status. It passes a hand-built item list to
    /// SkillModifier instead of the whole inventory. That list holds socketed opals whose host item
    /// is equipped, plus the meteors in the current set.
    /// </summary>
    public static int GetTeamArenaPower(CharInfo _info)
    {
        StaticData.ClassData.Status status = GetTeamArenaStatus(_info);

        var pivateInven = new List<SlotData>();
        // An inventory entry counts only when it sits in the SOCKET part and its id contains
        // "OPAL". Its host is the item whose gemSocketItemId points back at this entry's id. The
        // opal is kept only if that host exists and is equipped in some part other than NONE.
        foreach (var inven in _info.inventory)
        {
            if (inven.equipPart == (int)StaticData.ItemData.Equip.PartType.SOCKET && inven.itemId.Contains("OPAL"))
            {
                var equipEnhanceModel = _info.inventory.Find(o => o.gemSocketItemId == inven.id);
                if (equipEnhanceModel != null && equipEnhanceModel.equipPart != (int)Lobby.Inventory.AbstractInventoryController.EquipmentPart.NONE)
                {
                    pivateInven.Add(new SlotData(inven));
                }
            }
        }

        // Only meteors flagged as part of the current meteor set add their skill modifiers.
        // Meteors from other sets are left out of the power factor.
        foreach (SlotData meterEquipItem in SingletonMonoBehaviour<InventoryManager>.Instance.GetMeteorEquipments(_info))
        {
            if (meterEquipItem.IsMeteorCurrentSet == true)
            {
                pivateInven.Add(meterEquipItem);
            }
        }
        // The power factor comes from CalculatePowerFactor, which uses the skill list, the class
        // and the filtered modifier list. It is combined with the team-arena status rather than
        // the regular total status.
        return SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPower(status,
            SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.CalculatePowerFactor(_info.skillContainer.skillList,
                 _info.classType, new SkillModifier(_info.classType, pivateInven)));
    }

    /// <summary>
    /// Builds the status a character has on a team-arena card. Regular equipped gear is kept,
    /// except meteors. Meteors come back from InventoryManager.GetMeteorEquipments. Every pet is
    /// then removed and the pet assigned to this character for team arena is added instead. Account
    /// skills, avatar counts, guild towers and season classes are folded in, and main characters
    /// also get their sub status merged.
    /// </summary>
    public static StaticData.ClassData.Status GetTeamArenaStatus(CharInfo _info)
    {
        List<SlotData> inven = new List<SlotData>();

        foreach (var equip in _info.inventory)
        {
            // Only items with an equipped part are kept. The temporary SlotData is built just to
            // read the category; a second copy is what goes into the list.
            if (equip.equipPart != (int)StaticData.ItemData.Equip.PartType.NONE)
            {
                SlotData temp = new SlotData(equip);
                if (temp.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.METEOR_EVOLUTION
                    && temp.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL
                    && temp.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
                {
                    inven.Add(new SlotData(equip));
                }
            }
        }

        // Meteors are added from the meteor manager's view of this character. This replaces the
        // inventory meteors removed above, so meteors are not counted twice.
        inven.AddRange(SingletonMonoBehaviour<InventoryManager>.Instance.GetMeteorEquipments(_info));
        
        SlotData petInven = inven.Find(o => o.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET);
        // Find returns only the first match, so the loop keeps searching and removing until no
        // PET-part item is left. This covers a list with several pets.
        while (petInven != null)
        {
            inven.Remove(petInven);
            petInven = inven.Find(o => o.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET);
        }


        // 팀아레나 카드에서는 무조건 장비펫을 세팅한다.
        SlotData pet = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().Find(o => o.teamArenaCharacterId == _info.id);
        // If no pet is assigned, the card is computed with no pet at all. The clone is forced into
        // the PET part, so it counts as equipped even if the stored pet is not.
        if (pet != null)
        {
            // Cloning keeps the Part change from touching the pet object held in the pet list.
            SlotData equipPet = pet.Clone();
            equipPet.Part = StaticData.ItemData.Equip.PartType.PET;
            inven.Add(equipPet);
        }

        StaticData.ClassData.Status tempStatus = GameUtilManager.Instance.statusModule.GetTotalStatusTeamArena(
            _info.level, inven, _info.skillContainer.skillList,
            _info.classType,
            SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.skillList,
            SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount,
            SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount,
            SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount,
            _info.guildTowerList, _info.seasonClassList);

        // Only the main character's status is merged with the sub status from PlayerManager. Other
        // characters keep the team-arena total as computed.
        if (GameUtilManager.Instance.IsMainCharacter(_info.order))
        {
            tempStatus = GameUtilManager.Instance.statusModule.GetMainStatus(tempStatus, SingletonMonoBehaviour<PlayerManager>.Instance.GetSubStatus(_info));
        }

        return tempStatus;
    }

    /// <summary>
    /// Returns one of three tags for indexes 0, 1 and 2. Any other index throws
    /// IndexOutOfRangeException, because the array is rebuilt with exactly three entries on each
    /// call.
    /// </summary>
    public static string GetColorArenaGradeValue(int _index)
    {
        string[] temp = new string[3] { "[ffffff]", "[3ddf73]", "[ff0000]" };
        return temp[_index];
    }

    /// <summary>
    /// Turns a formatted price into a number by removing every comma and parsing the rest. For
    /// example, "1,234.50" becomes 1234.5. If parsing fails, TryParse leaves price at 0, so bad or
    /// empty input returns 0 instead of throwing.
    /// </summary>
    public static double GetPriceToString(string p)
    {
        p = p.Replace(",", string.Empty);
        double price = 0;
        double.TryParse(p, out price);

        return price;
    }

    //입력된 초시간을 00시 00분 00초로 변환하여주는 함수
    public static string GetHourMinSec(int num)
    {
        // Splits a count of seconds into parts. For 3725: hour = 3725/60/60 = 1, min = (3725 −
        // 3600)/60 = 2, sec = 3725 % 60 = 5. The integer division already floors, so FloorToInt
        // receives a whole number.
        int hour = (int)UnityEngine.Mathf.FloorToInt(num / 60 / 60);
        int min = (num - (hour * 60 * 60)) / 60;
        int sec = num % 60;

        // Under one hour, the localized format gets only minutes and seconds. Otherwise it gets
        // hours, minutes and seconds, so the two locale keys must take two and three placeholders.
        if (hour < 1)
        {
            return string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultTime"), min.ToString(), sec.ToString());
        }
        else
        {
            return string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultTimeOverHour"), hour.ToString(), min.ToString(), sec.ToString());
        }
    }

    /// <summary>
    /// Builds a short reward label from the reward type. Gold and cash become the count, a space,
    /// then the localized currency name. Lapis uses a localized format with the count. Drop rules
    /// show their item description. Unknown types produce an empty string.
    /// </summary>
    public static string GetRewardInfo(StaticData.RankingReward reward)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        switch (reward.Type)
        {
            case StaticData.RankingReward.RewardType.GOLD:
                sb.Append(reward.Count);
                sb.Append(" ");
                sb.Append(Locale.Locale.Localize("UI.Common.Gold"));
                break;
            case StaticData.RankingReward.RewardType.CASH:
                sb.Append(reward.Count);
                sb.Append(" ");
                sb.Append(Locale.Locale.Localize("UI.Common.Cash"));
                break;
            case StaticData.RankingReward.RewardType.LAPIS:
                sb.Append(string.Format(Locale.Locale.Localize("UI.Socket.Enhance.LapisCount"), reward.Count.ToString()));
                break;
            // A known drop rule with a null description adds nothing, so the label is empty. An
            // unknown drop rule id is shown as the raw id.
            case StaticData.RankingReward.RewardType.DROP_RULE:
                if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo.ContainKey(reward.DropRuleId))
                {
                    if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo[reward.DropRuleId].ItemDescription != null)
                        sb.Append(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo[reward.DropRuleId].ItemDescription);
                }
                else
                {
                    sb.Append(reward.DropRuleId);
                }
                break;
            default:
                break;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Turns a null or empty payment code into an empty string. Any other value comes back
    /// unchanged.
    /// </summary>
    public static string GetCurrency(string _paymentCode)
    {
        if (string.IsNullOrEmpty(_paymentCode))
        {
            return string.Empty;
        }

        return _paymentCode;
    }

    /// <summary>
    /// Ranks special pet assignments from 5 for tower trial down to 1 for guild war, with 0 for
    /// none. Checks run in that order, so a pet that matches more than one type gets the highest
    /// rank that matches. CompareSpecialTypePet sorts higher ranks first.
    /// </summary>
    public static int GetSpecialTypePetRank(SlotData a)
    {
        if (a.IsPetType(PetInventoryController.PetEquipType.TOWER_TRIAL))
        {
            return 5;
        }
        else if (a.IsPetType(PetInventoryController.PetEquipType.ARENA))
        {
            return 4;
        }
        else if (a.IsPetType(PetInventoryController.PetEquipType.WORLDRAID))
        {
            return 3;
        }
        else if (a.IsPetType(PetInventoryController.PetEquipType.GUILDWAR_ATTACK))
        {
            return 2;
        }
        else if (a.IsPetType(PetInventoryController.PetEquipType.GUILDWAR))
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A negative result puts a before b. By default the higher grade comes first; reverse = true
    /// puts the lower grade first. Equal grades go to compareFunc, which is passed itself so it can
    /// keep the chain going.
    /// </summary>
    public static int CompareGrade(SlotData a, SlotData b, CompareDelegate compareFunc, bool reverse = false)
    {
        if (a.itemData.Grade > b.itemData.Grade) return reverse ? 1 : -1;
        else if (a.itemData.Grade < b.itemData.Grade) return reverse ? -1 : 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// Same shape as CompareGrade, using level: higher level first unless reverse is set, and ties
    /// go to compareFunc.
    /// </summary>
    public static int CompareLevel(SlotData a, SlotData b, CompareDelegate compareFunc, bool reverse = false)
    {
        if (a.level > b.level) return reverse ? 1 : -1;
        else if (a.level < b.level) return reverse ? -1 : 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// Same shape as CompareGrade, using enhanceLevel. PetMaterialSortFunction sets reverse, so
    /// there the least-enhanced pets come first.
    /// </summary>
    public static int CompareEnhance(SlotData a, SlotData b, CompareDelegate compareFunc, bool reverse = false)
    {
        if (a.enhanceLevel > b.enhanceLevel) return reverse ? 1 : -1;
        else if (a.enhanceLevel < b.enhanceLevel) return reverse ? -1 : 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// Equipped items come before unequipped ones. If both or neither are equipped, the choice goes
    /// to the next comparer.
    /// </summary>
    public static int CompareEquip(SlotData a, SlotData b, CompareDelegate compareFunc)
    {
        if (a.IsEquipped && !b.IsEquipped) return -1;
        else if (b.IsEquipped && !a.IsEquipped) return 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// Pets with any special assignment come before pets without one. The ordering between
    /// different special types is left to CompareSpecialTypePet further down the chain.
    /// </summary>
    public static int CompareEquipSpecialTypePet(SlotData a, SlotData b, CompareDelegate compareFunc)
    {
        if (a.IsPetSpecialType() && !b.IsPetSpecialType()) return -1;
        else if (b.IsPetSpecialType() && !a.IsPetSpecialType()) return 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// Orders by GetSpecialTypePetRank, highest first. For example, a tower-trial pet (5) sorts
    /// before an arena pet (4). Equal ranks, including two unassigned pets at 0, go to the next
    /// comparer.
    /// </summary>
    public static int CompareSpecialTypePet(SlotData a, SlotData b, CompareDelegate compareFunc)
    {
        if (GetSpecialTypePetRank(a) > GetSpecialTypePetRank(b)) return -1;
        else if (GetSpecialTypePetRank(a) < GetSpecialTypePetRank(b)) return 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// Higher enhance-target probability comes first. This needs EnhanceTargetItemData on both
    /// slots, so it is meant only for lists of enhancement materials.
    /// </summary>
    public static int CompareProbability(SlotData a, SlotData b, CompareDelegate compareFunc)
    {
        if (a.EnhanceTargetItemData.Probability > b.EnhanceTargetItemData.Probability) return -1;
        else if (a.EnhanceTargetItemData.Probability < b.EnhanceTargetItemData.Probability) return 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// Sets a fixed category order: METEOR_SPECIAL first, then METEOR_NORMAL, then every other
    /// category, including METEOR_EVOLUTION. Only two items in the same group go to the next
    /// comparer. For example, NORMAL against SPECIAL returns 1, so the SPECIAL item sorts first.
    /// </summary>
    public static int CompareMeteorCategory(SlotData a, SlotData b, CompareDelegate compareFunc)
    {
        if (a.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
        {
            if (b.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL) return compareFunc(a, b, compareFunc);
            else if (b.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL) return -1;
            else return -1;
        }
        else if (a.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
        {
            if (b.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL) return 1;
            else if (b.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL) return compareFunc(a, b, compareFunc);
            else return -1;
        }
        else
        {
            if (b.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL) return 1;
            else if (b.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL) return 1;
            else return compareFunc(a, b, compareFunc);
        }
    }


    /// <summary>
    /// Meteors assigned to any character, meaning a non-empty MeteorEquippedCharacterId, come
    /// before unassigned ones. Two assigned or two unassigned meteors go to the next comparer.
    /// </summary>
    public static int CompareMeteorEquip(SlotData a, SlotData b, CompareDelegate compareFunc)
    {
        if (!string.IsNullOrEmpty(a.MeteorEquippedCharacterId) && string.IsNullOrEmpty(b.MeteorEquippedCharacterId)) return -1;
        else if (string.IsNullOrEmpty(a.MeteorEquippedCharacterId) && !string.IsNullOrEmpty(b.MeteorEquippedCharacterId)) return 1;
        else return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// A meteor counts as worn only if it belongs to the character currently selected in
    /// PlayerManager and is in the current set. Worn meteors come first. If both or neither are
    /// worn, the inner checks do not return, and control falls through to the shared call to
    /// compareFunc.
    /// </summary>
    public static int CompareMeteorEquippedCurrentCharacter(SlotData a, SlotData b, CompareDelegate compareFunc)
    {
        string characterId = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id;
        if (a.MeteorEquippedCharacterId == characterId && a.IsMeteorCurrentSet == true)
        {
            if ((b.MeteorEquippedCharacterId == characterId) == false || b.IsMeteorCurrentSet == false) return -1;
        }

        else if (b.MeteorEquippedCharacterId == characterId && b.IsMeteorCurrentSet == true)
        {
            if ((a.MeteorEquippedCharacterId == characterId) == false || a.IsMeteorCurrentSet == false) return 1;
        }

        return compareFunc(a, b, compareFunc);
    }

    /// <summary>
    /// General item order: grade high to low, then level high to low, then item id ascending. The
    /// nested lambdas capture a and b from this call, so each step compares the same pair. The
    /// string CompareTo at the end uses culture-aware ordering.
    /// </summary>
    public static int SortGeneralItem(SlotData a, SlotData b)
    {
        return CompareGrade(a, b, (x1, y1, compareFunc1) =>
        {
            return CompareLevel(a, b, (x2, y2, compareFunc2) =>
            {
                return a.itemData.Id.CompareTo(b.itemData.Id);
            });
        });
    }

    /// <summary>
    /// Meteor list order: worn by the current character in the current set, then assigned to
    /// anyone, then category (special, normal, other), then grade, level and id. Each step is
    /// consulted only when all earlier steps tie.
    /// </summary>
    public static int MeteorSortFunction(SlotData a, SlotData b)
    {
        return CompareMeteorEquippedCurrentCharacter(a, b, (x1, y1, compareFunc1) =>
        {
            return CompareMeteorEquip(a, b, (x2, y2, compareFunc2) =>
            {
                return CompareMeteorCategory(a, b, (x3, y3, compareFunc3) =>
                {
                    return CompareGrade(a, b, (x4, y4, compareFunc4) =>
                    {
                        return CompareLevel(a, b, (x5, y5, compareFunc5) =>
                        {
                            return a.itemData.Id.CompareTo(b.itemData.Id);
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Pet list order: equipped first, then specially assigned, then by special rank, grade,
    /// enhance level and level. The chain ends in 0 rather than an id comparison, so fully tied
    /// pets compare as equal. Their final order depends on whether the sort is stable, and
    /// InsertionSort is.
    /// </summary>
    public static int PetSortFunction(SlotData a, SlotData b)
    {
        return CompareEquip(a, b, (x1, y1, compareFunc1) =>
        {
            return CompareEquipSpecialTypePet(a, b, (x2, y2, compareFunc2) =>
            {
                return CompareSpecialTypePet(a, b, (x3, y3, compareFunc3) =>
                {
                    return CompareGrade(a, b, (x4, y4, compareFunc4) =>
                    {
                        return CompareEnhance(a, b, (x5, y5, compareFunc5) =>
                        {
                            return CompareLevel(a, b, (x6, y6, compareFunc6) =>
                            {
                                return 0;
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Material order: higher probability first. Within the same probability, lower grade comes
    /// first, then lower enhance level, because both of those comparers get reverse = true.
    /// </summary>
    public static int PetMaterialSortFunction(SlotData a, SlotData b)
    {
        return CompareProbability(a, b, (x1, y1, compareFunc1) =>
        {
            return CompareGrade(a, b, (x2, y2, compareFunc2) =>
            {
                return CompareEnhance(a, b, (x3, y3, compareFunc3) =>
                {
                    return 0;
                }, true);
            }, true);
        });
    }

    /// <summary>
    /// Splits a league number into a name and a tier. The remainder by 4 picks the "UI.League.N"
    /// locale key, and the quotient plus one is printed as a three-digit tier. For example, 9 gives
    /// key "UI.League.1" and tier "003".
    /// </summary>
    public static string GetLeageName(int leagueNum)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.Append(Locale.Locale.Localize("UI.League." + leagueNum % 4));
        builder.Append(" ");
        builder.Append((leagueNum / 4 + 1).ToString("000"));

        return builder.ToString();
    }


    /// <summary>
    /// Builds the on-screen message for an acquired item. Capped tickets, keys and listed summon
    /// tickets show the amount gained with the current and maximum stock. The socket enhancement
    /// stone puts the enhance level inside its name. Any other item shows its name, with "+level"
    /// when enhanced. Every name is wrapped in the grade color tag and closed with "[-]".
    /// </summary>
    public static string GetAcquiredItemMessage(StaticData.ItemData itemData, StaticData.ItemData.ItemGrade itemGrade, int itemEnhanceLevel, int count, int inGameAcquiredItemCount = 0)
    {
        string message = string.Empty;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The MAO support ticket and the monster-wave sweep ticket join this branch only when
        // inGameAcquiredItemCount is positive. Otherwise they fall through to the plain
        // acquired-item message further down.
        if (itemData.Id == StaticData.Constants.ITEM_WEAPONINGREDIENT_STRING
                    || itemData.Id == StaticData.Constants.ITEM_ARMORINGREDIENT_STRING
                    || itemData.Id == StaticData.Constants.ITEM_ACCESSORYINGREDIENT_STRING
                    || itemData.Id == StaticData.Constants.ITEM_SILVER_GAMBLEBOX_KEY_STRING
                    || itemData.Id == StaticData.Constants.ITEM_GOLDEN_GAMBLEBOX_KEY_STRING
                    || itemData.Id == StaticData.Constants.ITEM_PLATINUM_GAMBLEBOX_KEY_STRING
                    || itemData.Id == StaticData.Constants.ITEM_SOCKET_SILVER_GAMBLEBOX_KEY_STRING
                    || itemData.Id == StaticData.Constants.ITEM_SOCKET_GOLDEN_GAMBLEBOX_KEY_STRING
                    || itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_FORCED_STRING
                    || itemData.Id == StaticData.Constants.ITEM_ARENA_TICKET_FORCED_STRING
                    || itemData.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_FORCED_STRING
                    || itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING
                    || itemData.Id == StaticData.Constants.ITEM_ARENA_TICKET_STRING
                    || itemData.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_STRING
                    || (itemData.Id == StaticData.Constants.ITEM_MAO_SUPPORT_TICKET && inGameAcquiredItemCount > 0)
                    || (itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET && inGameAcquiredItemCount > 0)
                    || itemData.Id == "PetSummonBox_Legendary_Ticket"
                    || itemData.Id == "Pet_Summon_Legendary_Ticket"
                    || itemData.Id == "Pet_Summon_Superior_Ticket"
                    || itemData.Id == "Pet_Summon_Superior_Attack_Ticket"
                    || itemData.Id == "Pet_Summon_Superior_Ability_Ticket"
                    || itemData.Id == "Pet_Summon_Superior_Defense_Ticket")
        {
            int itemCount = 0;
            int itemMaxCount = 0;

            // Stamina-like tickets read their current and maximum amounts from PlayerManager, not
            // from the inventory. Monster-wave and team-arena tickets are kept on the current
            // character, while the arena count is read from PlayerManager itself.
            if (itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_FORCED_STRING
                || itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING)
            {
                itemCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount;
                itemMaxCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveMax;
            }
            else if (itemData.Id == StaticData.Constants.ITEM_ARENA_TICKET_FORCED_STRING
                || itemData.Id == StaticData.Constants.ITEM_ARENA_TICKET_STRING)
            {
                itemCount = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount;
                itemMaxCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax;
            }
            else if (itemData.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_FORCED_STRING
                || itemData.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_STRING)
            {
                itemCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount;
                itemMaxCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaMax;
            }
            else if (itemData.Id == StaticData.Constants.ITEM_MAO_SUPPORT_TICKET)
            {
                // For this ticket, the caller's count is the stock already held, so it moves into
                // itemCount. The amount shown as gained becomes inGameAcquiredItemCount.
                itemCount = count;
                count = inGameAcquiredItemCount;

                itemMaxCount = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MAO_SUPPORT_TICKET].MaxStackCount;
                // The VIP bonus is added only if the VIP table has an entry at the account's VIP
                // level. A level past the end of the list keeps the base MaxStackCount.
                if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList.Count > (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel)
                {
                    StaticData.VipData vipData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList[(int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel];
                    itemMaxCount += vipData.AddMaoSupportMax;
                }
            }
            else if (itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET)
            {
                // Same swap as the MAO support ticket: count is the held stock, and the in-game
                // amount is reported as gained. The cap is raised by the VIP sweep bonus when the
                // table has that level.
                itemCount = count;
                count = inGameAcquiredItemCount;

                itemMaxCount = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET].MaxStackCount;
                if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList.Count > (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel)
                {
                    StaticData.VipData vipData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList[(int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel];
                    itemMaxCount += vipData.AddMWSweepMax;
                }
            }
            else
            {
                // Account-tab tickets are counted in account storage; every other item in this
                // branch is counted as a key in InventoryManager. The cap is the item's own
                // MaxStackCount.
                if (itemData.InventoryTab == StaticData.ItemData.InventoryTabType.ACCOUNT_TICKET_TAB)
                {
                    itemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(itemData.Id);
                }
                else
                {
                    itemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(itemData.Id);
                }
                itemMaxCount = itemData.MaxStackCount;
            }

            // Adds amounts picked up during the current stage, which the stored counts do not
            // include yet. Forced tickets are added without a cap. The others are clamped to
            // itemMaxCount. For example, 4 held plus 3 gained with a cap of 5 shows 5.
            if (inGameAcquiredItemCount > 0)
            {
                if (itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_FORCED_STRING
                    || itemData.Id == StaticData.Constants.ITEM_ARENA_TICKET_FORCED_STRING
                    || itemData.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_FORCED_STRING)
                {
                    itemCount += inGameAcquiredItemCount;
                }
                else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL
                    && itemData.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING)
                {
                    itemCount += inGameAcquiredItemCount;
                    itemCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount >= itemMaxCount ? itemMaxCount : itemCount;
                }
                else
                {
                    itemCount += inGameAcquiredItemCount;
                    itemCount = itemCount >= itemMaxCount ? itemMaxCount : itemCount;
                }
            }

            sb.Append(GetColorItemGrade(itemGrade));
            sb.Append(itemData.Name);
            sb.Append("[-]");
            // The locale string takes four arguments in this order: colored name, amount gained,
            // current stock, maximum stock.
            message = string.Format(Locale.Locale.Localize("UI.UISystemMessage.AcquiredItemAndCount"), sb.ToString(), count, itemCount, itemMaxCount);
        }
        else if (itemData.Id == "SOCKET_ENHANCEMENT_STONE")
        {
            sb.Append(GetColorItemGrade(itemGrade));
            // This item's name is itself a format string, and the enhance level fills it. The
            // plain "+level" suffix used below is not applied here.
            sb.Append(string.Format(itemData.Name, itemEnhanceLevel.ToString()));
            sb.Append("[-]");
            message = string.Format(Locale.Locale.Localize("UI.UISystemMessage.AcquiredItem"), sb.ToString(), count);
        }
        else
        {
            // The suffix is added only for positive enhance levels, so zero or negative levels
            // show just the name.
            if (itemEnhanceLevel > 0)
            {
                sb.Append(GetColorItemGrade(itemGrade));
                sb.Append(itemData.Name);
                sb.Append(" +");
                sb.Append(Convert.ToString(itemEnhanceLevel));
                sb.Append("[-]");
            }
            else
            {
                sb.Append(GetColorItemGrade(itemGrade));
                sb.Append(itemData.Name);
                sb.Append("[-]");
            }
            message = string.Format(Locale.Locale.Localize("UI.UISystemMessage.AcquiredItem"), sb.ToString(), count);
        }
        return message;
    }

    /// <summary>
    /// Wraps the item name in square brackets and formats the value with the gem-crafting level
    /// string. Both pieces then go into the achievement message.
    /// </summary>
    public static string GetAchievementMessage(StaticData.ItemData itemData, int value)
    {
        return string.Format(Locale.Locale.Localize("UI.UISystemMessage.Achievement"), "[" + itemData.Name + "]", (string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Level"), value)));
    }

    /// <summary>
    /// Builds the key for looking up meteor status data, such as "Normal_" or "Special_" followed
    /// by the grade enum name. Any category other than normal or special gets the "Evolution_"
    /// prefix.
    /// </summary>
    public static string GetMeteorStatusCategoryName(SlotData _data)
    {
        if (_data.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
        {
            return "Normal_" + _data.itemData.Grade.ToString();
        }
        else if (_data.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
        {
            return "Special_" + _data.itemData.Grade.ToString();
        }
        else
        {
            return "Evolution_" + _data.itemData.Grade.ToString();
        }

    }

    /// <summary>
    /// Looks up the meteor status table by category and grade, and returns the entry at the slot's
    /// level. The level is used directly as the list index, so level 0 reads the first entry. A
    /// null table gives null.
    /// </summary>
    public static StaticData.MeteorLevelData GetMeteorLevelData(SlotData _data)
    {
        StaticData.MeteorStatusData statusData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.meteorStatusData[GetMeteorStatusCategoryName(_data)];
        if (statusData == null)
        {
            return null;
        }

        return statusData.MeteorLevelDataList[_data.level];
    }

    /// <summary>
    /// Reports whether adding count of an item would exceed its cap. It returns true at the first
    /// limit crossed and false when none are. Stamina and the capped tickets compare against
    /// character or VIP-adjusted maximums. Other items are checked against MaxPossessionLimit
    /// across account, buff and character stocks, then against bag capacity for sockets and
    /// meteors, and finally against the guild shop point cap.
    /// </summary>
    public static bool Overflow(string id, int count)
    {
        StaticData.ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[id];

        // An id missing from the item table, giving null data, never counts as overflowing.
        if (itemData == null)
        {
            return false;
        }

        if (id == StaticData.Constants.ITEM_STAMINA_STRING)
        {
            // Only the plain ticket ids are checked here. Forced variants fall through to the
            // general possession checks below.
            return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina + count > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.staminaMax;
        }

        if (id == StaticData.Constants.ITEM_ARENA_TICKET_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount + count > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax;
        }

        if (id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount + count > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveMax;
        }

        if (id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount + count > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaMax;
        }

        if (id == StaticData.Constants.ITEM_MAO_SUPPORT_TICKET)
        {
            int itemMaxCount = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MAO_SUPPORT_TICKET].MaxStackCount;
            // The MAO cap is the item's MaxStackCount plus the VIP bonus for the account's level,
            // when the VIP table has that level. The held count comes from account keys and
            // tickets.
            if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList.Count > (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel)
            {
                StaticData.VipData vipData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList[(int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel];
                itemMaxCount += vipData.AddMaoSupportMax;
            }

            int ticketNum = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(id);
            if (ticketNum + count > itemMaxCount)
            {
                return true;
            }
            return false;
        }
        
        if (id == StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET)
        {
            int itemMaxCount = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MONSTERWAVE_SWEEP_TICKET].MaxStackCount;
            if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList.Count > (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel)
            {
                StaticData.VipData vipData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.vipStaticData.VipDataList[(int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel];
                itemMaxCount += vipData.AddMWSweepMax;
            }

            int ticketNum = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(id);
            if (ticketNum + count > itemMaxCount)
            {
                return true;
            }
            return false;
        }

        // The dictionary is filled by InventoryManager through ref. Only ids present in it are
        // compared with MaxPossessionLimit.
        Dictionary<string, int> accountDic = new Dictionary<string, int>();
        SingletonMonoBehaviour<InventoryManager>.Instance.GetKeysAndTicketsCount(ref accountDic);

        if (accountDic.ContainsKey(id) && accountDic[id] + count > itemData.MaxPossessionLimit)
        {
            return true;
        }

        // 원정대 7번 - 아이템의 최대 소지량을 초과했는지 체크한다.
        int accountItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(id);
        // Account and character stocks are checked against the limit only when the item is already
        // held. A new item with a count above the limit passes these two checks.
        if (accountItemCount > 0
            && accountItemCount + count > itemData.MaxPossessionLimit)
        {
            return true;
        }

        if (itemData.InventoryTab == StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB
            && SingletonMonoBehaviour<InventoryManager>.Instance.GetBuffCount(id) + count > itemData.MaxPossessionLimit)
        {
            return true;
        }

        int characterItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterKeyOrTicketCount(id);
        if (characterItemCount > 0
            && characterItemCount + count > itemData.MaxPossessionLimit)
        {
            return true;
        }

        // Socket and meteor items take one slot each. Adding count more must fit in the size of
        // the inventory controller whose type matches the item's tab.
        if (itemData.EquipInfo != null)
        {
            if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET
                || itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.METEOR)
            {
                List<Lobby.Inventory.AbstractInventoryController> listController = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();

                foreach (Lobby.Inventory.AbstractInventoryController controller in listController)
                {
                    if (itemData.InventoryTab == controller.InvenType && controller.ItemCount + count > controller.Size)
                    {
                        return true;
                    }
                }
            }
        }

        // Every link from the current character to its guild membership is null-checked first. A
        // character outside a guild never overflows guild shop points.
        if (itemData.Id == StaticData.Constants.ITEM_GUILD_SHOP_POINT
            && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController != null
            && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember != null
            && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint + count > itemData.MaxPossessionLimit)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks up the item by id and hands it to the ItemData overload. An id missing from the table
    /// gives null data, so the result is false.
    /// </summary>
    public static bool IsEquipment(string id)
    {
        return IsEquipment(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[id]);
    }

    //소모품인지 아닌지 확인
    public static bool IsEquipment(StaticData.ItemData itemInfo)
    {
        if (itemInfo == null)
        {
            return false;
        }

        // Stamina, the capped tickets and their forced variants, and guild shop points are never
        // equipment, whatever tab they are on. This check runs before the tab test.
        if (itemInfo.Id == StaticData.Constants.ITEM_STAMINA_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_STAMINA_FORCED_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_ARENA_TICKET_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_ARENA_TICKET_FORCED_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_FORCED_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_FORCED_STRING ||
            itemInfo.Id == StaticData.Constants.ITEM_GUILD_SHOP_POINT)
        {
            return false;
        }

        // Equipment, avatar, meteor, pet and socket tabs count as equipment. Items on any other
        // tab do not.
        if (itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB ||
            itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.AVATAR_TAB ||
            itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.METEOR_TAB ||
            itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.PET_TAB ||
            itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.SOCKET_TAB)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Counts every slot whose item id matches. The other overload's tab-specific rules decide how
    /// slots are added up.
    /// </summary>
    public static int GetItemCount(StaticData.ItemData itemInfo)
    {
        return GetItemCount(itemInfo, obj => { return obj.itemData.Id == itemInfo.Id; });
    }

    /// <summary>
    /// Returns how much of an item the player holds. Currencies, tickets, stamina, guild points,
    /// essences and buff items are read from manager fields. Other items are gathered from their
    /// inventory tab with func and counted by tab. Null item data returns 0.
    /// </summary>
    public static int GetItemCount(StaticData.ItemData itemInfo, Predicate<Lobby.Inventory.SlotData> func)
    {
        if (itemInfo == null)
        {
            return 0;
        }

        if (itemInfo.Id == StaticData.StaticdataConstants.GOLD)
        {
            // Gold is read from the character and cast to int, so larger values do not fit the
            // return type.
            return (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold;
        }

        if (itemInfo.Id == StaticData.StaticdataConstants.CASH)
        {
            return SingletonMonoBehaviour<AccountManager>.Instance.Cash;
        }

        if (itemInfo.Id == StaticData.Constants.ITEM_ARENA_REVENGE_COIN_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.arenaRevengeCoin;
        }

        if (itemInfo.Id == StaticData.Constants.ITEM_ARENA_REVENGE_TICKET_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaRevengeCount;
        }

        if (itemInfo.Id == StaticData.Constants.ITEM_STAMINA_STRING
            || itemInfo.Id == StaticData.Constants.ITEM_STAMINA_FORCED_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina;
        }

        if (itemInfo.Id == StaticData.Constants.ITEM_ARENA_TICKET_STRING
            || itemInfo.Id == StaticData.Constants.ITEM_ARENA_TICKET_FORCED_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount;
        }

        if (itemInfo.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING
            || itemInfo.Id == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_FORCED_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount;
        }

        if (itemInfo.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_STRING
            || itemInfo.Id == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_FORCED_STRING)
        {
            return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount;
        }

        if (itemInfo.Id == StaticData.Constants.ITEM_GUILD_SHOP_POINT)
        {
            // Without a character, guild controller or guild membership, guild shop points count
            // as 0.
            if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null
                && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController != null
                && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember != null)
            {
                return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint;
            }

            return 0;
        }

        if (itemInfo.Id == "NatureEssence" 
            || itemInfo.Id == "LightEssence" 
            || itemInfo.Id == "DarkEssence")
        {
            return SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(itemInfo.Id);
        }

        if (itemInfo.Id == "KCOIN")
        {
            return SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(itemInfo.Id);
        }

        if (itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB)
        {
            return SingletonMonoBehaviour<InventoryManager>.Instance.GetBuffCount(itemInfo.Id);
        }

        // The predicate picks matching slots on the item's own tab. If none match, the count comes
        // from account keys and tickets instead.
        List<SlotData> list = SingletonMonoBehaviour<InventoryManager>.Instance.GetItems(itemInfo.InventoryTab, func);
        if (list.Count > 0)
        {
            if (itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB)
            {
                // Non-consumable equipment uses the first slot's stack when that slot stacks more
                // than one, and otherwise counts slots. Consumables add up the stacks of every
                // matching slot. For example, stacks of 5 and 3 give 8.
                if (itemInfo.PriceCategory != StaticData.ItemData.PriceCategoryType.CONSUME)
                {
                    return list[0].StackCount > 1 ? list[0].StackCount : list.Count;
                }
                else
                {
                    int tempCount = 0;

                    foreach (SlotData slotTemp in list)
                    {
                        tempCount += slotTemp.StackCount;
                    }

                    return tempCount;
                }
            }
            else if (itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.AVATAR_TAB
                ||itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.METEOR_TAB
                || itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.PET_TAB
                || itemInfo.InventoryTab == StaticData.ItemData.InventoryTabType.SOCKET_TAB)
            {
                // Items on these tabs never share a slot, so the number of matching slots is the
                // count.
                return list.Count;
            }
            else
            {
                // Other tabs are assumed to keep one stacked slot per item, so the first match's
                // StackCount is used.
                return list[0].StackCount;
            }
        }

        return SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(itemInfo.Id);
    }

    /// <summary>
    /// Parses a 14-digit timestamp such as "20240101093000" and subtracts it from the current UTC
    /// time, so the stored value must be in UTC. ParseExact throws FormatException on any other
    /// layout. A timestamp in the future gives a negative span.
    /// </summary>
    public static TimeSpan GetPassedTimeFromNow(string time)
    {
        DateTime saveTime = DateTime.ParseExact(time, "yyyyMMddHHmmss", null);
        DateTime currentTime = DateTime.UtcNow;

        return currentTime - saveTime;
    }

    public static string GetFormattedTime(TimeSpan timeSpan)
    {
        // Uses only the Hours, Minutes and Seconds components. Whole days are dropped: a span of 1
        // day 2 h 3 m 4 s prints "02:03:04".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    public static string GetFormattedHMTimer(TimeSpan timeSpan)
    {
        // Hours and minutes only, each padded to two digits. As above, whole days are not shown.
        return string.Format("{0:D2}:{1:D2}", timeSpan.Hours, timeSpan.Minutes);
    }

    public static string GetFormattedTime(TimeSpan timeSpan, string localeKey)
    {
        // The localized format receives days, hours and minutes as arguments 0, 1 and 2.
        return string.Format(Locale.Locale.Localize(localeKey), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
    }

    /// <summary>
    /// A stage is daily if its id is in today's stage list in the static data.
    /// </summary>
    public static bool IsDailyStage(string stageId)
    {
        return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.todayStageInfo.TodayStageList.Contains(stageId);
    }

    public static bool IsEliteStage(string stageId)
    {
        // The key check comes first, so the indexer is used only for known ids. A stage is elite
        // when its static data is a StageEliteStaticData.
        return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo.ContainKey(stageId) && (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[stageId] as StaticData.StageEliteStaticData) != null;
    }

    /// <summary>
    /// 지정한 캐릭터의 각 아바타 파츠(무기, 갑옷, 날개)의 숨김 여부를 가져옵니다.
    /// </summary>
    /// <param name="characterName">캐릭터</param>
    /// <param name="part">아바타 부위 (0: 무기, 1: 갑옷, 2: 날개)</param>
    /// <returns>해당 아바타 파츠의 숨김 여부</returns>
    public static bool GetAvatarHideSetting(string characterName, int part)
    {
        // Settings are stored per account under the character name plus a fixed suffix. A missing
        // list, or one without exactly three entries, makes every part read as hidden (true). A
        // part outside 0–2 throws.
        List<bool> settings = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<List<bool>>(characterName + "HideAvatarSetting");

        if (!settings.IsNullOrEmpty() && settings.Count == 3)
        {
            return settings[part];
        }

        return true;
    }

    /// <summary>
    /// 지정한 캐릭터의 아바타 전직 연출을 숨길 지의 여부를 가져옵니다.
    /// </summary>
    public static bool GetAwakeningLookHideSetting(string characterName)
    {
        // Reads the per-character flag from account preferences. The default for a missing entry
        // is whatever PlayerPrefsManager returns.
        return SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<bool>(characterName + "HideAwakeningLookSetting");
    }

    /// <summary>
    /// 지정한 캐릭터의 아바타 전직 연출을 숨길 지의 여부를 설정합니다.
    /// </summary>
    public static void SetAwakeningLookHideSetting(string characterName, bool hide)
    {
        // Writes under the same key that GetAwakeningLookHideSetting reads.
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<bool>(characterName + "HideAwakeningLookSetting", hide);
    }

    /// <summary>
    /// Returns the first season class entry that matches the character's class. The level test does
    /// not depend on the entry, so a character below SEASONCLASS_LEVEL_MIN always gets null.
    /// </summary>
    public static StaticData.SeasonClassInfo GetSeasonClassInfoByLevel(CharInfo info)
    {
        foreach (StaticData.SeasonClassInfo it in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.seasonClassData.seasonClassList)
        {
            if (StaticData.ClassDataClassTypeExtensions.IsClassOf(info.classType, it.className)
                && info.level >= StaticData.Constants.SEASONCLASS_LEVEL_MIN)
            {
                return it;
            }
        }

        return null;
    }

    /// <summary>
    /// Same search for a network model whose class is given by name. Enum.Parse throws
    /// ArgumentException for an unknown name, and ArgumentNullException, a subclass, for null. The
    /// catch turns both into null.
    /// </summary>
    public static StaticData.SeasonClassInfo GetSeasonClassInfoByLevel(KritikaMobile.Network.Model.SeasonClassInfoModel info)
    {
        try
        {
            StaticData.ClassData.ClassType classType = (StaticData.ClassData.ClassType)Enum.Parse(typeof(StaticData.ClassData.ClassType), info.className);

            foreach (StaticData.SeasonClassInfo it in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.seasonClassData.seasonClassList)
            {
                if (StaticData.ClassDataClassTypeExtensions.IsClassOf(classType, it.className)
                    && info.level >= StaticData.Constants.SEASONCLASS_LEVEL_MIN)
                {
                    return it;
                }
            }
        }
        catch (ArgumentException)
        {
            return null;
        }

        return null;
    }

    /// <summary>
    /// Closes at most one popup for a back or close action, and reports whether it did. The order
    /// of checks is fixed: tooltip, item buying, function list, VIP window, attendance, friend
    /// invite. The first active one is closed and the others are left open.
    /// </summary>
    public static bool GetIsClosePopup()
    {
        UnityEngine.GameObject tooltipInfo = UnityEngine.GameObject.Find("Tooltip");
        UnityEngine.GameObject functionallyInfo = UnityEngine.GameObject.Find("PopupFunctionallyList");
        UnityEngine.GameObject itemBuyingInfo = UnityEngine.GameObject.Find("PopupItemBuying");
        UnityEngine.GameObject vipShopInfo = UnityEngine.GameObject.Find("PopupVIPWindow");
        UnityEngine.GameObject attendInfo = UnityEngine.GameObject.Find("UIEventAttend");
        UnityEngine.GameObject invitePopup = UnityEngine.GameObject.Find("PopupFriendInvite");
        if (tooltipInfo != null && tooltipInfo.activeSelf)
        {
            tooltipInfo.GetComponent<Tooltip>().CloseTooltip();
            return true;
        }
        else if (itemBuyingInfo != null && itemBuyingInfo.activeSelf)
        {
            itemBuyingInfo.GetComponent<PopupItemBuying>().Hide();
            return true;
        }
        else if (functionallyInfo != null && functionallyInfo.activeSelf)
        {
            functionallyInfo.GetComponent<PopupFunctionallyList>().Hide();
            return true;
        }
        else if (vipShopInfo != null && vipShopInfo.activeSelf)
        {
            vipShopInfo.GetComponent<PopupVIPWindow>().HideWindow();
            return true;
        }
        else if (attendInfo != null && attendInfo.activeSelf)
        {
            attendInfo.GetComponent<UIEventAttend>().Hide();
            return true;
        }
        else if (invitePopup != null && invitePopup.activeSelf)
        {
            invitePopup.GetComponent<PopupFriendInvite>().Hide();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Finds the enhanced socket status and reports one positive stat as a name and a display
    /// value. It reflects over the public fields of Status. FieldInfo.ToString gives "Type Name",
    /// so the second word is the field name. If several fields are positive, the last one wins. If
    /// none are, both outputs stay empty.
    /// </summary>
    public static void GetStatusNameAndValue(SlotData slotData, out string statusNameStr, out string statusValueStr)
    {
        statusNameStr = string.Empty;
        statusValueStr = string.Empty;

        System.Reflection.FieldInfo[] info = typeof(StaticData.ClassData.Status).GetFields();
        foreach (System.Reflection.FieldInfo item in info)
        {
            var words = item.ToString().Split(' ');

            // The enhanced status is computed with the SOCKET part, the slot's base status and its
            // enhance level. It depends only on the slot, so every loop pass gets the same values.
            StaticData.ClassData.Status enhanceStatus = ItemEnhancer.GetEnhancedStatus(StaticData.ItemData.Equip.PartType.SOCKET, slotData.Status, slotData.enhanceLevel);

            // The unboxing cast needs every public field of Status to be a float. A field of any
            // other type makes this line throw InvalidCastException.
            float value = (float)item.GetValue(enhanceStatus);
            if (value > 0)
            {
                // These two stats are fractions and are shown as percentages. For example, 0.15
                // becomes 15 with the "N" format and then "%". Other stats are printed as raw
                // floats.
                if (words[1] == "AttackDamage" || words[1] == "ReceivingDamageReduction")
                {
                    statusValueStr = Locale.Locale.GetFormattedNumber((value * 100f), "N");
                    statusValueStr = statusValueStr + "%";
                }
                else
                {
                    statusValueStr = value.ToString();
                }

                statusNameStr = words[1];
            }
        }
    }

    /// <summary>
    /// Rate-type statuses and AllForGuildTower are stored as fractions and shown multiplied by 100
    /// with "%". Everything else is floored to a whole number before formatting, so 12.9 shows as
    /// 12.
    /// </summary>
    public static string GetSkillValueStr(StaticData.ItemIdentify.StatusType _type, float _value)
    {
        string temp = string.Empty;

        if (_type == StaticData.ItemIdentify.StatusType.PTAttackPowerRate
            || _type == StaticData.ItemIdentify.StatusType.MTAttackPowerRate
            || _type == StaticData.ItemIdentify.StatusType.PTDamageReductionRate
            || _type == StaticData.ItemIdentify.StatusType.MTDamageReductionRate
            || _type == StaticData.ItemIdentify.StatusType.AllForGuildTower)
        {
            temp = Locale.Locale.GetFormattedNumber((_value * 100f), "N") + "%";
        }
        else
        {
            temp = Locale.Locale.GetFormattedNumber((long)UnityEngine.Mathf.FloorToInt(_value));
        }

        return temp;
    }

    /// <summary>
    /// Builds a multi-line skill tooltip. MP cost appears only for active skills with a positive
    /// cost. Cooldown appears for every type except passive. Then there is one line for each known
    /// description parameter the spec defines, in the fixed order below. A null spec gives an empty
    /// string.
    /// </summary>
    public static string GetSkillDesc(SkillContainer.SkillSpec skillSpec, StaticData.SkillBase.SkillType skillType)
    {
        if (skillSpec == null)
        {
            return string.Empty;
        }

        string pencentageUnit = "%";
        string newLine = "\n";

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (skillType == StaticData.SkillBase.SkillType.ACTIVE && skillSpec.consumeMp > 0)
        {
            sb.Append(Locale.Locale.Localize("UI.Skill.ConsumeMp")).Append(" : ").Append(Locale.Locale.GetFormattedNumber(UnityEngine.Mathf.FloorToInt(skillSpec.consumeMp))).Append(newLine);
        }
        if (skillType != StaticData.SkillBase.SkillType.PASSIVE)
        {
            sb.Append(Locale.Locale.Localize("UI.Skill.CoolTime")).Append(" : ").Append(skillSpec.cooldown.ToString()).Append(newLine);
        }
        // Keys missing from descParams produce no line. The order of these calls is the order of
        // the lines in the tooltip.
        if (skillSpec.descParams != null && skillSpec.descParams.Count > 0)
        {
            sb.Append(GetSkillSpecDesc(skillSpec, "AttackPowerRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "AttackNum", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "Probability", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "MAX_MP", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "MAX_HP", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "ARMOR", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "Duration", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "BonusCriticalChance", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "BonusAttackPowerRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "BonusArmorRateDown", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "StunDuration", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "BonusCriticalDamage", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "ConsumeManaReduction", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "CooldownReduction", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "EscapeSuccessRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "AttackPower", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "BonusHealthPointRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "AttackDamage", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "Thorn", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "DoubleAtkChance", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "DoubleAtkPowerRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "SubExpBonusRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "PTAttackPowerRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "MTAttackPowerRate", pencentageUnit));
            sb.Append(GetSkillSpecDesc(skillSpec, "ATTACK_POWER", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "CRITICAL_CHANCE", string.Empty));
            sb.Append(GetSkillSpecDesc(skillSpec, "5SlotDamageUp", pencentageUnit));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Formats one parameter as "label : value" plus the postfix and a newline, with the label from
    /// "UI.Skill." and the key. descParams must not be null. A parameter that is missing gives an
    /// empty string.
    /// </summary>
    public static string GetSkillSpecDesc(SkillContainer.SkillSpec skillSpec, string descParam, string postfix)
    {
        if (skillSpec == null)
        {
            return string.Empty;
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (skillSpec.descParams.ContainsKey(descParam))
        {
            string value = skillSpec.descParams[descParam].value;
            // float.Parse throws on non-numeric text and follows the current culture. Values
            // written with a "." keep decimals through "N", while integers use "N0", so "3" shows
            // without decimals.
            float floatValue = float.Parse(value);
            sb.Append(Locale.Locale.Localize("UI.Skill." + descParam)).Append(" : ").Append(Locale.Locale.GetFormattedNumber(floatValue, value.Contains(".") ? "N" : "N0")).Append(postfix).Append("\n");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Fills a SkillSpec from static skill data for a 1-based level. It returns null when the class
    /// table, the skill id or the skill entry is missing, or when the level is outside 1 to the
    /// number of levels. Level 3 reads index 2.
    /// </summary>
    public static SkillContainer.SkillSpec GetSkillSpec(string classType, string id, int level)
    {
        SkillContainer.SkillSpec skillSpec = new SkillContainer.SkillSpec();

        StaticData.SkillData skillData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[classType];
        if (skillData == null)
        {
            return null;
        }

        if (skillData.IsContain(id) == false)
        {
            return null;
        }

        StaticData.Skill skill = skillData[id];
        if (skill == null)
        {
            return null;
        }

        if (level < 1 || level > skill.skillInfoPerLevelList.Length)
        {
            return null;
        }

        StaticData.SkillInfoPerLevel infoModel = skill.skillInfoPerLevelList[level - 1];

        skillSpec.cooldown = infoModel.cooldown;
        skillSpec.consumeMp = infoModel.consumeMp;
        skillSpec.minLevelToLearn = infoModel.minLevelToLearn;
        skillSpec.descParams = infoModel.descParamDic;
        return skillSpec;
    }

    /// <summary>
    /// Builds a map from skill ids to per-level info for the item skills that are MOD_SKILL.
    /// Entries with an empty id or an id missing from the "Item" table are skipped.
    /// </summary>
    public static Dictionary<string, StaticData.SkillInfoPerLevel> SetModSkillList(List<StaticData.ItemData.ItemSkill> _itemSkillList)
    {
        Dictionary<string, StaticData.SkillInfoPerLevel> list = new Dictionary<string, StaticData.SkillInfoPerLevel>();
        StaticData.SkillData skillData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill["Item"];

        foreach (StaticData.ItemData.ItemSkill item in _itemSkillList)
        {
            if (!string.IsNullOrEmpty(item.skillId) && skillData.IsContain(item.skillId))
            {
                Skill itemSkill = new Skill(skillData[item.skillId], item.skillLevel);

                if (itemSkill.SkillData.skillType == StaticData.SkillBase.SkillType.MOD_SKILL)
                {
                    list = AddModSkill(skillData[item.skillId], item.skillLevel);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// For a MOD_SKILL whose level entry has mod info, maps each id in skillIdList to that same
    /// level entry. A repeated id keeps its first mapping. skillLevel is 1-based, so level 1 reads
    /// index 0.
    /// </summary>
    private static Dictionary<string, StaticData.SkillInfoPerLevel> AddModSkill(StaticData.Skill skillData, int skillLevel)
    {
        Dictionary<string, StaticData.SkillInfoPerLevel> list = new Dictionary<string, StaticData.SkillInfoPerLevel>();

        if (skillData.skillType == StaticData.SkillBase.SkillType.MOD_SKILL && skillData.skillIdList != null && skillData.skillInfoPerLevelList[skillLevel - 1].skillModInfo != null)
        {
            for (int i = 0; i < skillData.skillIdList.Length; ++i)
            {
                if (list.ContainsKey(skillData.skillIdList[i]) == false)
                {
                    list.Add(skillData.skillIdList[i], skillData.skillInfoPerLevelList[skillLevel - 1]);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Walks the stage table from its last key to its first and returns the first stage of the
    /// given boss type cleared on easy. It returns null if none is found. "Last" means last in the
    /// key collection's enumeration order.
    /// </summary>
    public static string GetExistingStageId(StaticData.StageStaticData.StageBossType stageType)
    {
        string existingStageId = string.Empty;
        for (int i = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo.Keys.Count - 1; i >= 0; --i)
        {
            existingStageId = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo.Keys.ElementAt(i);
            if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[existingStageId].stageBossType == stageType)
            {
                StageLicense license = SingletonMonoBehaviour<PlayerManager>.Instance.GetStageLicense(existingStageId);
                // GetStageLicense must return a non-null license for every stage id in the table,
                // because its field is read without a null check.
                if (license.clearEasy)
                {
                    return existingStageId;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same backward search, matching any boss type in the list. A stage qualifies if its type
    /// appears in the list and it is cleared on easy.
    /// </summary>
    public static string GetExistingStageId(List<StaticData.StageStaticData.StageBossType> stageType)
    {
        string existingStageId = string.Empty;
        for (int i = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo.Keys.Count - 1; i >= 0; --i)
        {
            existingStageId = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo.Keys.ElementAt(i);
            foreach (StaticData.StageStaticData.StageBossType item in stageType)
            {
                if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[existingStageId].stageBossType == item)
                {
                    StageLicense license = SingletonMonoBehaviour<PlayerManager>.Instance.GetStageLicense(existingStageId);
                    if (license.clearEasy)
                    {
                        return existingStageId;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only for the class types listed here. A new awakened class is not recognized until it
    /// is added to the list.
    /// </summary>
    public static bool IsAwakenedClassType(StaticData.ClassData.ClassType classType)
    {
        return classType == StaticData.ClassData.ClassType.AssassinAwakening
                || classType == StaticData.ClassData.ClassType.DemonBladeAwakening
                || classType == StaticData.ClassData.ClassType.GradiberserkerAwakening
                || classType == StaticData.ClassData.ClassType.RipperAwakening
                || classType == StaticData.ClassData.ClassType.Scythe_03Awakening
                || classType == StaticData.ClassData.ClassType.ShadowMageAwakening
                || classType == StaticData.ClassData.ClassType.Scythe_01Awakening
                || classType == StaticData.ClassData.ClassType.SideCharacterAwakening
                || classType == StaticData.ClassData.ClassType.BurstBreakerAwakening
                || classType == StaticData.ClassData.ClassType.IceMagicianAwakening
                || classType == StaticData.ClassData.ClassType.LolitaAwakening;
    }

    /// <summary>
    /// A font path counts as a Resources font if it contains any of these names as a substring.
    /// GetFont uses that to choose between Resources and the asset bundle.
    /// </summary>
    public static bool isResourcesFont(string fontPath)
    {
        List<string> names = new List<string>();
        names.Add("2002_0");
        names.Add("BOMBARD");
        names.Add("NotoSansThai");
        names.Add("wt011");
        names.Add("K_DAMAGE_0");

        foreach(string name in names)
        {
            if(fontPath.Contains(name))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Starts from the default path and takes the FontPath of any entry whose language matches the
    /// current one. If several match, the last one wins. Missing font data returns null, not the
    /// default font.
    /// </summary>
    public static UnityEngine.Font GetKritikaFont()
    {
        string path = "UI/font/BOMBARD";

        if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.fontInfo == null)
        {
            return null;
        }

        foreach (StaticData.FontData model in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.fontInfo.FontList)
        {
            if (model.Language.Equals(Locale.Locale.CurrentLanguage()))
            {
                path = model.FontPath;
            }
        }

        return GetFont(path);
    }

    /// <summary>
    /// Loads a font by path. With bundles initialized, known Resources fonts load from Resources,
    /// and every other path loads from the bundle with ".ttf" added. Before bundles are ready, only
    /// Resources fonts can load, so other paths return null. Empty paths return null.
    /// </summary>
    public static UnityEngine.Font GetFont(string fontPath)
    {
        UnityEngine.Font font = null;

        if (!string.IsNullOrEmpty(fontPath))
        {
            if(SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.IsInitBundle())
            {
                if(isResourcesFont(fontPath))
                {
                    font = UnityEngine.Resources.Load<UnityEngine.Font>(fontPath);
                }
                else
                {
                    font = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<UnityEngine.Font>(fontPath + ".ttf");
                }
            }
            else
            {
                if(isResourcesFont(fontPath))
                {
                    font = UnityEngine.Resources.Load(fontPath) as UnityEngine.Font;
                }
            }
        }

        return font;
    }

    /// <summary>
    /// Asks Unity to add glyphs to the font texture for the given size and style ahead of use. The
    /// fixed set ")_-A" is requested first, then the caller's characters. A null font is ignored.
    /// </summary>
    public static void PrepareFont(UnityEngine.Font font, int size, UnityEngine.FontStyle style, string characters)
    {
        if (font == null)
        {
            return;
        }

        font.RequestCharactersInTexture(")_-A", size, style);
        font.RequestCharactersInTexture(characters, size, style);
    }

    /// <summary>
    /// Pads numbers below 10 with one leading zero, so 7 becomes "07" and 12 stays "12". Values
    /// below 10 get the prefix whatever their sign.
    /// </summary>
    public static string GetAddZero(int _num)
    {
        if(_num <10)
        {
            return "0" + _num.ToString();
        }

        return _num.ToString();
    }

    /// <summary>
    /// Stores the quest's target stage and difficulty in preferences and sets the quest flags on
    /// PlayerManager, then loads the stage selection scene. ALL as the difficulty means none was
    /// chosen. The flags must be set before the scene load so the next scene can read them.
    /// </summary>
    public static void SelectStage(AwakenQuest questInfo, string stageId, StageData.StageDifficultyType difficulty)
    {
        // 둘다 있을때
        if (!string.IsNullOrEmpty(stageId) && difficulty != StageData.StageDifficultyType.ALL)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("SelectedStageId", stageId);
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("SelectedStageDifficulty", (int)difficulty);
            SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestStage = true;
        }
        // 스테이지만 있을때
        else if (!string.IsNullOrEmpty(stageId) && difficulty == StageData.StageDifficultyType.ALL)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("SelectedStageId", stageId);
            SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestStage = true;
        }
        // 난이도만 있을때
        else if (string.IsNullOrEmpty(stageId) && difficulty != StageData.StageDifficultyType.ALL)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("SelectedStageDifficulty", (int)difficulty);
            SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestStage = true;
            // With only a difficulty, the quest is treated as a repeat-clear quest as well as a
            // quest stage. No stage id is written, so any earlier SelectedStageId stays in
            // preferences.
            SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestRepeatClear = true;
        }
        // 둘다 없을때 - 반복클리어 전용
        else if (string.IsNullOrEmpty(stageId) && difficulty == StageData.StageDifficultyType.ALL)
        {
            // 씬매니저로 보내지 않아도 다음 씬 로드 시 true 처리
            SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestRepeatClear = true;
        }

        SceneLoader.Load(StaticData.StaticdataConstants.SELECT_STAGE);
    }

    public static void SelectEliteStage()
    {
        // The flag is stored as the string "true", not as a bool. Whatever reads
        // "SelectedEliteStagePage" has to compare strings.
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("SelectedEliteStagePage", "true");
        SceneLoader.Load(StaticData.StaticdataConstants.SELECT_STAGE);
    }

    /// <summary>
    /// Splits the level's physical and magical attack-power rates according to the player's balance
    /// setting, through PtMtModule.Balance. The results are written into skillInfo.
    /// </summary>
    private static void SetPtMt(SkillContainer.SkillInfo skillInfo, StaticData.ClassData.Status playerStatus, StaticData.SkillInfoPerLevel sipl)
    {
        float physicalApr = 0.0f;
        float magicalApr = 0.0f;

        PtMtModule.Balance(playerStatus.AprTypeBalance, sipl.physicalApr, sipl.magicalApr, out physicalApr, out magicalApr);

        skillInfo.mapr = magicalApr;
        skillInfo.papr = physicalApr;
    }

    /// <summary>
    /// Orders characters by ascending power. Each comparison recomputes both powers through
    /// GetPower, including the full status calculation.
    /// </summary>
    public static int SortPower(CharInfo a, CharInfo b)
    {
        return GetPower(a).CompareTo(GetPower(b));
    }

    public static int SortGuildMemberPower(GuildMember a, GuildMember b)
    {
        // Negating the comparison gives descending power, so the strongest guild member comes
        // first.
        return a.power.CompareTo(b.power) * -1;
    }
    /// <summary>
    /// Maps socket enhance levels to grades in steps: 0–1 Low, 2–3 Middle, 4–5 High, 6–7 Rare, 8–11
    /// Legendary. Any other level, including 12 or more and negatives, keeps the initial Low.
    /// </summary>
    public static StaticData.ItemData.ItemGrade GetSocketGrade(int enhanceLevel)
    {
        StaticData.ItemData.ItemGrade itemGrade = StaticData.ItemData.ItemGrade.Low;
        switch (enhanceLevel)        // 강화 레벨별 아이템 등급
        {
            case 0:
            case 1:
                itemGrade = StaticData.ItemData.ItemGrade.Low;
                break;
            case 2:
            case 3:
                itemGrade = StaticData.ItemData.ItemGrade.Middle;
                break;
            case 4:
            case 5:
                itemGrade = StaticData.ItemData.ItemGrade.High;
                break;
            case 6:
            case 7:
                itemGrade = StaticData.ItemData.ItemGrade.Rare;
                break;
            case 8:
            case 9:
            case 10:
            case 11:
                itemGrade = StaticData.ItemData.ItemGrade.Legendary;
                break;
        }
        return itemGrade;
    }

    /// <summary>
    /// Builds an opal's description from the first item skill's Opal data. The value at the slot's
    /// enhance level fills the item's localized description. An empty skill list, or missing level
    /// or parameter data, returns an empty string.
    /// </summary>
    public static string GetOpalDescription(SlotData itemSlotInfo)
    {
        if (itemSlotInfo.itemData.ItemSkillList == null || itemSlotInfo.itemData.ItemSkillList.Count == 0)
        {
            return string.Empty;
        }

        StaticData.SkillOpal skillOpalData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill["Opal"].Get(itemSlotInfo.itemData.ItemSkillList[0].skillId).AsSkillOpal();
        // enhanceLevel is used as a 0-based index into the level list. It must be less than the
        // list's length, or the indexer throws before any text is built.
        if (skillOpalData.skillInfoPerLevelList == null || skillOpalData.skillInfoPerLevelList.Length == 0 || skillOpalData.skillInfoPerLevelList[itemSlotInfo.enhanceLevel].descParamList == null || skillOpalData.skillInfoPerLevelList[itemSlotInfo.enhanceLevel].descParamList.Length == 0)
        {
            return string.Empty;
        }

        // Only the first description parameter is shown. It is parsed as a float and formatted
        // with "N".
        float auxiliaryValue = float.Parse(skillOpalData.skillInfoPerLevelList[itemSlotInfo.enhanceLevel].descParamList[0].value);

        return string.Format(Locale.Locale.Localize(itemSlotInfo.itemData.Desc), Locale.Locale.GetFormattedNumber(auxiliaryValue, "N"));
    }

    /// <summary>
    /// Same pattern as the opal description, using the slot's first itemSkillId in the "Meteor"
    /// table and the slot's level as a 0-based index. A skill that does not convert to meteor data
    /// gives an empty string.
    /// </summary>
    public static string GetMeteorDescription(SlotData itemSlotInfo)
    {
        if (itemSlotInfo.itemSkillId.IsNullOrEmpty())
        {
            return string.Empty;
        }

        StaticData.SkillMeteor skillMeteorData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill["Meteor"].Get(itemSlotInfo.itemSkillId[0]).AsSkillMeteor();

        if (skillMeteorData == null)
        {
            return string.Empty;
        }

        if (skillMeteorData.skillInfoPerLevelList.IsNullOrEmpty() || skillMeteorData.skillInfoPerLevelList[itemSlotInfo.level].descParamList.IsNullOrEmpty())
        {
            return string.Empty;
        }

        float auxiliaryValue = float.Parse(skillMeteorData.skillInfoPerLevelList[itemSlotInfo.level].descParamList[0].value);

        return string.Format(Locale.Locale.Localize(itemSlotInfo.itemData.Desc), Locale.Locale.GetFormattedNumber(auxiliaryValue, "N"));
    }

    /// <summary>
    /// Ids containing "BONUS" use the special opal enhancement limit. All other opals use the
    /// regular limit.
    /// </summary>
    public static int OpalEnhanceMaxLevel(StaticData.ItemData _itemData)
    {
        if (_itemData.Id.Contains("BONUS") == false)
        {
            return StaticData.Constants.SOCKET_SKILL_OPAL_ENHANCEMENT_LIMIT;
        }
        else
        {
            return StaticData.Constants.SOCKET_SPECIAL_OPAL_ENHANCEMENT_LIMIT;
        }
    }

    /// <summary>
    /// Sorts list in place. Because elements shift only while the comparison is strictly positive,
    /// items that compare equal keep their original order. For example, sorting [3, 1, 2] moves 1
    /// to the front, then 2 between 1 and 3. A null list or comparer leaves everything unchanged.
    /// </summary>
    public static void InsertionSort<T>(IList<T> list, Comparison<T> comparison)
    {
        if (list == null || comparison == null)
        {
            return;
        }

        int count = list.Count;
        for (int j = 1; j < count; j++)
        {
            T key = list[j];

            int i = j - 1;
            // Shifts each larger earlier element one place right until the key's spot is found.
            // The key is then written into the gap.
            for (; i >= 0 && comparison(list[i], key) > 0; i--)
            {
                list[i + 1] = list[i];
            }
            list[i + 1] = key;
        }
    }

    /// <summary>
    /// True when the stage is the last entry in its episode's stage list. Entries are compared
    /// through ToString with the given id.
    /// </summary>
    public static bool IsLastStage(string stageId)
    {
        StaticData.EpisodeStaticData episodeData = GetEpisodeData(stageId);

        int stageIndex = episodeData.stageList.FindIndex(obj => { return obj.ToString() == stageId; });
        if (stageIndex == (episodeData.stageList.Count - 1))
        {
            return true;
        }

        return false;
    }

    public static bool IsLastEpisode(string stageId)
    {
        // True when the stage belongs to the episode that comes last in episodeInfo's enumeration
        // order. Count() and ElementAt need at least one episode.
        return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.episodeInfo.Values.ElementAt(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.episodeInfo.Count() - 1).stageList.Contains(stageId);
    }

    /// <summary>
    /// 현재 스테이지 ID로 에피소드 데이터를 반환합니다.
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public static StaticData.EpisodeStaticData GetEpisodeData(string stageId)
    {
        // The first episode is the fallback, so an unknown stage id returns the first episode
        // rather than null. ElementAt(0) throws if no episodes are loaded.
        StaticData.EpisodeStaticData newEpisodeData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.episodeInfo.Values.ElementAt(0);

        foreach (StaticData.EpisodeStaticData item in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.episodeInfo.Values)
        {
            if (item.stageList.Contains(stageId))
            {
                newEpisodeData = item;
                break;
            }
        }

        return newEpisodeData;
    }

    /// <summary>
    /// Returns the episode's position in episodeInfo's enumeration order. An unknown id also
    /// returns 0, the same as the first episode.
    /// </summary>
    public static int GetEpisodeIndex(string _episodeId)
    {
        for (int i = 0, count = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.episodeInfo.Values.Count; i < count; ++i)
        {
            StaticData.EpisodeStaticData episodeData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.episodeInfo.Values.ElementAt(i);
            if (episodeData.Id == _episodeId)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// 스테이지 ID로 이전 스테이지를 반환합니다.
    /// </summary>
    /// <param name="_stageId"></param>
    /// <returns></returns>
    public static string GetPrevStageId(string _stageId)
    {
        string prevStageId = string.Empty;
        foreach (StaticData.EpisodeStaticData item in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.episodeInfo.Values)
        {
            foreach (string staticStageId in item.stageList)
            {
                if (staticStageId == _stageId)
                {
                    return prevStageId;
                }
                prevStageId = staticStageId;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 감별 완료된 String을 만드는 함수
    /// </summary>
    /// <param name="originalString">원본 텍스트</param>
    /// <param name="grade">등급(NONE 인 경우 색상 태그 없음)</param>
    /// <returns>원본 텍스트 앞 뒤에 감별 태그가 붙은 텍스트 반환</returns>
    public static string GetItemIdentifiedString(string originalString, StaticData.ItemIdentify.Grade grade)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // D and C share one tag. Grades not listed here get no opening tag, but "[-]" is still
        // added after the text.
        if (grade == StaticData.ItemIdentify.Grade.D)
        {
            sb.Append("[FFFFFF]");
        }
        else if (grade == StaticData.ItemIdentify.Grade.C)
        {
            sb.Append("[FFFFFF]");
        }
        else if (grade == StaticData.ItemIdentify.Grade.B)
        {
            sb.Append("[cc1aff]");
        }
        else if (grade == StaticData.ItemIdentify.Grade.A)
        {
            sb.Append("[ff651a]");
        }
        else if (grade == StaticData.ItemIdentify.Grade.S)
        {
            sb.Append("[ff0000]");
        }

        sb.Append(originalString);
        sb.Append("[-]");

        return sb.ToString();
    }

    /// <summary>
    /// Grades an identified stat by where its value falls between the table's min and max.
    /// ExSuperior items use MaxExSuperior as the max. The percentage is checked against ascending
    /// thresholds, and the index of the first threshold it does not exceed becomes the grade. An
    /// unknown status type returns D.
    /// </summary>
    public static StaticData.ItemIdentify.Grade GetItemIdentifiedGrade(KritikaMobile.Network.Model.ItemIdentifyModel identify, StaticData.ItemData itemData)
    {
        // Enum.Parse throws ArgumentException if statusName is not a StatusType member.
        StaticData.ItemIdentify.StatusType type = (StaticData.ItemIdentify.StatusType)Enum.Parse(typeof(StaticData.ItemIdentify.StatusType), identify.statusName);

        if (!SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemIdentifyInfo.valueDict.ContainsKey(type))
        {
            return StaticData.ItemIdentify.Grade.D;
        }

        float minValue = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemIdentifyInfo.valueDict[type].Min;
        float maxValue = (itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior) ? SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemIdentifyInfo.valueDict[type].MaxExSuperior : SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemIdentifyInfo.valueDict[type].Max;
        float diffValue = maxValue - minValue;

        // For example, with min 10, max 30 and value 25: (25 − 10) / 20 × 100 = 75%. With
        // thresholds 20, 50 and 100, 75 first fits under 100 at index 2.
        float diffOwnerValue = identify.value - minValue;
        float percentage = diffOwnerValue / diffValue * 100.0f;

        int gradeIndex = 0;
        foreach (float identifyPercentage in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemIdentifyInfo.identifyRange.Percentage)
        {
            if (percentage <= identifyPercentage)
            {
                // The index is cast straight to Grade, so threshold i maps to the Grade member
                // with underlying value i. A value above every threshold returns D.
                return (StaticData.ItemIdentify.Grade)gradeIndex;
            }
            ++gradeIndex;
        }

        return StaticData.ItemIdentify.Grade.D;
    }

    /// <summary>
    /// Applies the discount rate for the given count of failed enhancements. Counts past the end of
    /// the list use the last rate. For example, 1000 cash with a rate of 0.3 gives 1000 − 300 =
    /// 700. Casting the decimal to int drops any fraction.
    /// </summary>
    public static int GetDiscountedCash(int enhanceCount, int originalCash)
    {
        int discountedCash = 0;
        if (enhanceCount >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate.Count)
        {
            decimal discount = Convert.ToDecimal(originalCash) * Convert.ToDecimal(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate[SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate.Count - 1]);
            decimal result = originalCash - discount;

            discountedCash = (int)result;
        }
        else
        {
            decimal discount = Convert.ToDecimal(originalCash) * Convert.ToDecimal(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate[enhanceCount]);
            decimal result = originalCash - discount;

            discountedCash = (int)result;
        }

        return discountedCash;
    }

    /// <summary>
    /// Formats the same rate as a whole-number percentage, with the same cap at the last entry. For
    /// example, a rate of 0.3 prints "30".
    /// </summary>
    public static string GetDiscountedPercentage(int enhanceCount)
    {
        if (enhanceCount >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate.Count)
        {
            return (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate[SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate.Count - 1] * 100).ToString("F0");
        }
        else
        {
            return (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemEnhancement.enhancementFailList.discountRate[enhanceCount] * 100).ToString("F0");
        }
    }

    /// <summary>
    /// Prices unlocking a sealed box from its remaining time. Time is rounded up to whole 10-minute
    /// blocks (600000 ms each) and turned into minutes. The result is ceil((minutes /
    /// RewardTime)^1.1 × SealedOffCash). For example, 1,250,000 ms gives 3 blocks, so 30 minutes.
    /// No time left costs 0.
    /// </summary>
    public static int GetRequiredCashToSealedOffStageSlot(string itemId, int remainTimeInMillis)
    {
        if(remainTimeInMillis <= 0)
        {
            return 0;
        }

        var boxData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.eliteStageBox[itemId];

        // The id needs at least one '_', or split[1] throws IndexOutOfRangeException.
        var split = itemId.Split('_');
        if (split[1] == "BronzeBox")
            boxData.SealedOffCash = boxData.SealedOffGold;
        int boxLockedMin = (int)Math.Ceiling((double)remainTimeInMillis / 600000.0d);
        int boxLockedMinTo10 = boxLockedMin * 10;

        int sealedOffCashTo600 = (int)Math.Ceiling((Math.Pow((float)boxLockedMinTo10 / boxData.RewardTime, 1.1) * boxData.SealedOffCash));

        return sealedOffCashTo600;
    }

    /// <summary>
    /// Adds the counts of every GOLD entry across the normal, champion, boss and episode-boss drop
    /// lists held by PlayerManager. Other items are ignored.
    /// </summary>
    public static int SumStageDropGold()
    {
        var totalRewardInfo = new List<KritikaMobile.Network.Model.ItemModel>();
        int sumRewardGold = 0;

        totalRewardInfo.AddRange(SingletonMonoBehaviour<PlayerManager>.Instance.normalDropList);
        totalRewardInfo.AddRange(SingletonMonoBehaviour<PlayerManager>.Instance.champDropList);
        totalRewardInfo.AddRange(SingletonMonoBehaviour<PlayerManager>.Instance.bossDropList);
        totalRewardInfo.AddRange(SingletonMonoBehaviour<PlayerManager>.Instance.epBossDropList);

        foreach (var item in totalRewardInfo)
        {
            if (item.itemId == StaticData.StaticdataConstants.GOLD)
            {
                sumRewardGold += item.count;
            }
        }

        return sumRewardGold;
    }

    /// <summary>
    /// Keeps only digits, '.' and ',' from a localized price, and turns each ',' into '.'. For
    /// example, "1 299,00 ₽" becomes "1299.00". Spaces, letters and symbols are dropped.
    /// </summary>
    public static string FilterRussianRubleString(string ruble)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < ruble.Length; i++)
        {
            if (ruble[i] == '0' || ruble[i] == '1' || ruble[i] == '2' || ruble[i] == '3' ||
                ruble[i] == '4' || ruble[i] == '5' || ruble[i] == '6' || ruble[i] == '7' ||
                ruble[i] == '8' || ruble[i] == '9' || ruble[i] == '.' || ruble[i] == ',')
            {
                if (ruble[i] == ',')
                    sb.Append('.');
                else
                sb.Append(ruble[i]);
            }
        }

        return sb.ToString();
    }
}
