/*
 * Sums the attack-power-rate bonuses that meteor items and socketed opal skills add to this
 * class's skills. Each constructor reads a different list (inventory slots, inventory models or
 * equipment) and feeds skills to the two AddModifier overloads, which write into one dictionary
 * keyed by target skill id plus a source tag. Meteor entries always add a new key and so
 * accumulate; opal entries share one key per target skill and keep only the largest rate.
 * GetModifier adds up every entry whose key starts with the asked skill id.
 */
using System.Collections.Generic;
using Lobby.Inventory;
using static StaticData.ItemData;
using static StaticData.ClassData;
using Locale;
using System;
using StaticData;
using static StaticData.ItemData.Equip;
using KritikaMobile.Network.Model;
using Common;

public class SkillModifier{
    private ClassType _classType;
    private Dictionary<string, float> _modifier;

	/// <summary>
	/// Only equipped slots count. A meteor uses the skill level of its first itemSkillId, while
	/// other equipped items add each skill in their static ItemSkillList at the item's enhance
	/// level.
	/// </summary>
	public SkillModifier(ClassType classType, List<SlotData> items) {
        _modifier = new Dictionary<string, float>();
		_classType = classType;

		foreach (SlotData item in items) {
            if (!item.IsEquipped) {
                continue;
            } else if (item.itemData.EquipInfo.Part == PartType.METEOR && item.itemData.Id != StaticData.GmItemProductId.METEOR600) {
                if (!item.itemSkillId.IsNullOrEmpty<string>()) {
                    SkillMeteor skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Meteor"].Get(item.itemSkillId[0]).AsSkillMeteor();
                    AddModifier(skill, (int)item.level);
                }
            } else {
                foreach (ItemSkill it in SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[item.itemData.Id].ItemSkillList) {
                    SkillOpal skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Opal"].Get(it.skillId).AsSkillOpal();
                    AddModifier(skill, (int)item.enhanceLevel);
				}
            }
        }
    }

    /// <summary>
    /// Every non-meteor entry with a gem socket id is resolved by finding that id in the same
    /// inventory list. Only a gem whose static category is SOCKET_OPAL adds its skills, at the
    /// gem's own enhance level; unresolved ids are skipped.
    /// </summary>
    public SkillModifier (ClassType classType, List<InventoryModel> inventory)
	{
		_modifier = new Dictionary<string, float>();

		_classType = classType;
		
		foreach (InventoryModel inv in inventory) {
			if (inv.equipPart == (int)PartType.METEOR) {
				if (!inv.itemSkillId.IsNullOrEmpty<string>()) {
					SkillMeteor skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Meteor"].Get(inv.itemSkillId[0]).AsSkillMeteor();
					AddModifier(skill, inv.level);
				}
			} else {
                if (inv.gemSocketItemId == 0) {
                    continue;
                }

                InventoryModel opal = inventory.Find(o => o.id == inv.gemSocketItemId);
                if (opal == null) {
                    continue;
                }

                var data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[opal.itemId];
                if (data.EquipInfo == null || data.EquipInfo.Category != CategoryType.SOCKET_OPAL) {
                    continue;
                }

                foreach (ItemSkill it in data.ItemSkillList) {
                    SkillOpal skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Opal"].Get(it.skillId).AsSkillOpal();
                    AddModifier(skill, opal.enhanceLevel);
                }
			}
		}
	}

	/// <summary>
	/// Works like the inventory-model constructor, but the socketed gem's skills are added without
	/// checking its category.
	/// </summary>
	public SkillModifier (ClassType classType, List<Common.Equipment> socketedOpalItems)
	{
		_modifier = new Dictionary<string, float>();

		_classType = classType;
		
		foreach (Common.Equipment info in socketedOpalItems) {
			if (info.equipPart == (int)PartType.METEOR) {
				if (!info.itemSkillId.IsNullOrEmpty<string>()) {
					SkillMeteor skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Meteor"].Get(info.itemSkillId[0]).AsSkillMeteor();
					AddModifier(skill, info.level);
				}
			} else if (info.gemSocketItemId != 0) {
				Common.Equipment gem = socketedOpalItems.Find(o => o.id == info.gemSocketItemId);
				if (gem == null) {
					continue;
				}
				foreach (ItemSkill it in SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[gem.itemId].ItemSkillList) {
					SkillOpal skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Opal"].Get(it.skillId).AsSkillOpal();
					AddModifier(skill, gem.enhanceLevel);
				}
			}
		}
	}

    public void AddModifier(SkillMeteor skill, int level) {
        if (skill == null) {
            return;
        }

        if (skill.skillType == SkillBase.SkillType.MOD_SKILL_APR && skill.targetSkill != null && _classType.IsClassOf(skill.targetSkill.classTypeName)) {
            float val = skill.skillInfoPerLevelList[level].skillModInfo.additionalAttackPowerRate;
            // The current dictionary size makes each meteor key new, so two meteors that both
            // raise one skill by 0.1 give two entries and GetModifier returns 0.2 for it.
            string key = skill.targetSkill.skillId + "#Meteor_" + _modifier.Count.ToString();
            _modifier[key] = val;
        }
    }

    public void AddModifier(SkillOpal skill, int level) {
        if (skill == null) {
            return;
        }

        if (skill.skillType == SkillBase.SkillType.MOD_SKILL_APR && skill.targetSkill != null && _classType.IsClassOf(skill.targetSkill.classTypeName)) {
            float val = skill.skillInfoPerLevelList[level].skillModInfo.additionalAttackPowerRate;
            // All opals share one key per target skill, so only the strongest one counts: opals of
            // 0.15 and 0.2 leave 0.2.
            string key = skill.targetSkill.skillId + "#Opal";
            if (_modifier.ContainsKey(key) && _modifier[key] > val) {
                return;
            }
            _modifier[key] = val;
        }
    }

    /// <summary>
    /// The part of each key before '#' is compared with skillId and every match is added:
    /// "S1#Meteor_0" at 0.1 plus "S1#Opal" at 0.2 returns 0.3 for "S1", and a skill with no entries
    /// returns 0.
    /// </summary>
    public float GetModifier(string skillId) {
        float val = 0f;
        foreach (KeyValuePair<string, float> item in _modifier) {
            string fetched = item.Key.Split('#')[0];
            if (fetched == skillId) {
                val += item.Value;
            }
        }

        return val;
    }
	
	public ClassType classType {
		get { return _classType; }
	}
}
