/*
 * Builds the shop's view of one equippable item from the static item table, copying its id, part,
 * name, icon, grade, level and status. It fixes at construction whether the current player's class
 * can equip the item, and gives the mesh and effect paths through getters that throw when the item
 * data or its equip info is absent.
 */
using System.Collections.Generic;
using StaticData;
using static StaticData.ItemData;
using Status = StaticData.ClassData.Status;
using Locale;

namespace Lobby.Shop.UIStruct
{
    public class EquipItemData
    {
        public StaticData.ItemData.Equip.PartType Part;
        public string ItemId;
        public Locale.Locale Name;
        public string IconPath;
        public ItemGrade Grade;
        public int ItemLevel;
        public bool IsEnable;
        public Status Status;
        public List<string> EquipableClassList = new List<string>();
        public StaticData.ItemData itemData;

        public EquipItemData(string itemId)
        {
            // The id is used directly as the itemInfo key, and an item without EquipInfo is
            // rejected with an exception, so every constructed instance describes an equippable
            // item.
            itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[itemId];
            if (itemData.EquipInfo == null)
            {
                throw new UnityEngine.UnityException("This item(" + itemId + ") was not equippable item.");
            }

            ItemId = itemData.Id;
            Part = itemData.EquipInfo.Part;
            Name = itemData.Name;
            IconPath = itemData.IconPath;
            Grade = itemData.Grade;
            ItemLevel = itemData.ItemLevel;

            // FindIndex returns -1 when the item's category is absent from the class's allowed
            // list, so IsEnable is true only for a category that list contains.
            int idx = SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData.ItemCategoryAbleToEquip.FindIndex(obj => itemData.EquipInfo.Category == obj);
            IsEnable = (idx != -1 ? true : false);

            Status = itemData.EquipInfo.Status;
        }

        /// <summary>
        /// Both path getters check itemData and EquipInfo again before reading, throwing a
        /// UnityException rather than returning a null path.
        /// </summary>
        public string MeshPath
        {
            get
            {
                if (itemData == null)
                {
                    throw new UnityEngine.UnityException("Lobb.Shop.UIStruct.EquipItemData.MeshPath] data was not initialized.");
                }

                if (itemData.EquipInfo == null)
                {
                    throw new UnityEngine.UnityException("This item(" + itemData.Id + ") was not equippable item.");
                }

                return itemData.EquipInfo.MeshPath;
            }
        }

        public string EffectPath
        {
            get
            {
                if (itemData == null)
                {
                    throw new UnityEngine.UnityException("Lobb.Shop.UIStruct.EquipItemData.MeshPath] data was not initialized.");
                }

                if (itemData.EquipInfo == null)
                {
                    throw new UnityEngine.UnityException("This item(" + itemData.Id + ") was not equippable item.");
                }

                return itemData.EquipInfo.EffectPath;
            }
        }
    }
}
