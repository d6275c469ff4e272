/*
 * Builds the ranking detail view of one character from a server model. Equipment is normalized and
 * turned into slot data, and total status is computed from that slot data and many other model
 * lists. A power score comes from that status plus skill modifiers taken from certain opal and
 * meteor items. ConvertToSlotData numbers slots 1, 2, 3 in list order and links socket references
 * by that number, which the opal check in the constructor relies on. A null model leaves every
 * field at its default, with itemList null and power 0.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using SecureTypeForUnity;
using StaticData;
using Common;
using Lobby.Inventory;

namespace Lobby.Ranking.UIStruct
{
    public class DetailInfo
    {
        public int power;
        public StaticData.ClassData.ClassType ClassType;
        public StaticData.ClassData.Status Status;
        public List<SlotData> itemList;

        public DetailInfo(CharacterInfoModel characterInfoModel)
        {
            if (characterInfoModel == null)
                return;

            ClassType = characterInfoModel.classType;

            if (characterInfoModel.equipments != null)
            {
                if (characterInfoModel.equipments.Count != 0)
                {
                    // Rewrites ExSuperior entries inside the model itself, so count 4 becomes
                    // exLevel 3 and count 1. ConvertToSlotData then sees count 1 and skips its own
                    // ExSuperior branch, but still copies exLevel 3 through its exLevel > 0 check.
                    foreach (var i in characterInfoModel.equipments)
                    {
                        var target = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[i.itemId];
                        if (target.Grade == ItemData.ItemGrade.ExSuperior && i.count > 1)
                        {
                            i.exLevel = i.count - 1;
                            i.count = 1;
                        }
                    }
                }
            }

            itemList = ConvertToSlotData(characterInfoModel.equipments);

            Status = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetTotalStatusTeamArena(
                characterInfoModel.level, 
                itemList, 
                characterInfoModel.skillList, 
                characterInfoModel.classType, 
                characterInfoModel.accountSkillList,
                characterInfoModel.avatarWeaponCount,
                characterInfoModel.avatarBodyCount,
                characterInfoModel.avatarWingCount, 
                characterInfoModel.guildTowerList, 
                characterInfoModel.seasonClassList, 
                characterInfoModel.petInventoryModelList);

            // The status of a main character is combined with the status of its sub characters.
            if (SingletonMonoBehaviour<GameUtilManager>.Instance.IsMainCharacter(characterInfoModel.order))
            {
                Status = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetMainStatus(Status, SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetSubStatusList(characterInfoModel.subCharacterList));
            }

            // An opal carving counts as a skill modifier only when some slot's gemSocketItemId
            // equals the opal's UniqueId and that slot's part is not NONE. Meteor items always
            // count.
            List<SlotData> skillModifierSlotData = new List<SlotData>();
            foreach (var item in itemList)
            {
                if (item.Part == StaticData.ItemData.Equip.PartType.SOCKET_CARVING && item.itemData.Id.Contains("OPAL"))
                {
                    SlotData opalTarget0Data = itemList.Find((o) => o.gemSocketItemId == item.UniqueId);
                    if (opalTarget0Data != null)
                    {
                        if (opalTarget0Data.Part != StaticData.ItemData.Equip.PartType.NONE)
                        {
                            skillModifierSlotData.Add(item);
                        }
                    }
                }
                else if (item.itemData.EquipInfo.Part == ItemData.Equip.PartType.METEOR)
                {
                    skillModifierSlotData.Add(item);
                }
            }
            power = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPower(Status, characterInfoModel.skillList, characterInfoModel.classType, new SkillModifier(characterInfoModel.classType, skillModifierSlotData));
        }

        public static List<SlotData> ConvertToSlotData(List<Equipment> equipmentList)
        {
            List<SlotData> slotDataList = new List<SlotData>();

            if (equipmentList != null)
            {
                for (int i = 0; i < equipmentList.Count; i++)
                {
                    slotDataList.Add(new SlotData(equipmentList[i]));
                    // UniqueId is the slot's 1-based position, so the third equipment gets 3.
                    // Indexes in both lists stay in step because exactly one slot is added per
                    // equipment.
                    slotDataList[i].UniqueId = i + 1;

                    // A stacked ExSuperior item becomes one item whose exLevel is count - 1. An
                    // explicit exLevel above 0 on the equipment then overrides that value.
                    if (slotDataList[i].itemData.Grade == ItemData.ItemGrade.ExSuperior && equipmentList[i].count > 1)
                    {
                        slotDataList[i].exLevel = equipmentList[i].count - 1;
                        slotDataList[i].StackCount = (SecureInt)1;
                    }
                    if (equipmentList[i].exLevel > 0)
                    {
                        slotDataList[i].exLevel = equipmentList[i].exLevel;
                    }
                }

                // This runs as a second pass so that every UniqueId exists before any lookup. In a
                // five-item list, a reference of 3 links to the third slot, while 7 matches
                // nothing and that slot keeps whatever the SlotData constructor gave it.
                for (int i = 0; i < equipmentList.Count; i++)
                {
                    if (equipmentList[i].gemSocketItemId != 0)
                    {
                        // The socket target is the slot whose UniqueId, its 1-based place in this
                        // list, equals gemSocketItemId.
                        SlotData target = slotDataList.Find((obj) => obj.UniqueId == equipmentList[i].gemSocketItemId);
                        if (target != null)
                        {
                            slotDataList[i].gemSocketItemId = target.UniqueId;
                        }
                    }
                }
            }
            return slotDataList;
        }
    }
}
