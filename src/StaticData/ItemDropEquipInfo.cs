/*
 * Sorts equipment definitions into buckets for random drops, and holds the data for drop rules.
 * ItemDropEquipList.Init reads a StaticDatabase of ItemData once. It files each item that has
 * equipment info and a part other than NONE by limit level, part, grade and group, and it also
 * keeps the ids of legendary pieces in a flat list. RetrieveRandom and
 * RetrieveRandomLegendaryEquip pick from these collections with UnityEngine.Random, so Init must
 * run before either is called. ItemDropRule and its nested types hold the values loaded for one
 * rule, and their XML attributes fix the element names.
 */
using System;
using System.Collections.Generic;
using Locale;

namespace StaticData
{
    [Serializable]
    public class ItemDropEquipList
    {
        /// <summary>
        /// Nested lookup: limit level, then part, then grade, then group, ending in the items of
        /// that combination. A list is created only just before an item is added to it, so every
        /// list reachable here holds at least one item.
        /// </summary>
        private Dictionary<int, Dictionary<ItemData.Equip.PartType, Dictionary<ItemData.ItemGrade, Dictionary<ItemData.Equip.EquipmentGroup, List<ItemData>>>>> data = new Dictionary<int, Dictionary<ItemData.Equip.PartType, Dictionary<ItemData.ItemGrade, Dictionary<ItemData.Equip.EquipmentGroup, List<ItemData>>>>>();
        /// <summary>
        /// Ids of the indexed items whose grade is Legendary, in the order Init met them.
        /// </summary>
        private List<string> legendaryEquipList = new List<string>();
        /// <summary>
        /// Each missing level of the nesting is created on demand, so items that share level, part,
        /// grade and group end up in one list. Items without equipment info, or with part NONE, are
        /// skipped, and so they never enter the legendary list either.
        /// </summary>
        public void Init(StaticDatabase<ItemData> _itemDatabase)
        {
            foreach (ItemData item in _itemDatabase.Values)
            {
                if (item.EquipInfo != null && item.EquipInfo.Part != ItemData.Equip.PartType.NONE)
                {
                    if (!this.data.ContainsKey(item.EquipInfo.LimitLevel))
                    {
                        this.data[item.EquipInfo.LimitLevel] = new Dictionary<ItemData.Equip.PartType, Dictionary<ItemData.ItemGrade, Dictionary<ItemData.Equip.EquipmentGroup, List<ItemData>>>>();
                    }
                    Dictionary<ItemData.Equip.PartType, Dictionary<ItemData.ItemGrade, Dictionary<ItemData.Equip.EquipmentGroup, List<ItemData>>>> levelData = this.data[item.EquipInfo.LimitLevel];
                    if (!levelData.ContainsKey(item.EquipInfo.Part))
                    {
                        levelData[item.EquipInfo.Part] = new Dictionary<ItemData.ItemGrade, Dictionary<ItemData.Equip.EquipmentGroup, List<ItemData>>>();
                    }
                    if (!levelData[item.EquipInfo.Part].ContainsKey(item.Grade))
                    {
                        levelData[item.EquipInfo.Part][item.Grade] = new Dictionary<ItemData.Equip.EquipmentGroup, List<ItemData>>();
                    }
                    if(!levelData[item.EquipInfo.Part][item.Grade].ContainsKey(item.EquipInfo.Group))
                    {
                        levelData[item.EquipInfo.Part][item.Grade][item.EquipInfo.Group] = new List<ItemData>();
                    }
                    levelData[item.EquipInfo.Part][item.Grade][item.EquipInfo.Group].Add(item);

                    if(item.Grade == ItemData.ItemGrade.Legendary)
                    {
                        this.legendaryEquipList.Add(item.Id); 
                    }
                }
            }
        }
        /// <summary>
        /// Returns null as soon as one of the four keys has no bucket; there is no fallback to
        /// another level or grade. With an empty categoryList the category is ignored. Otherwise
        /// only items whose category is in the list can be picked.
        /// </summary>
        public ItemData RetrieveRandom(int rewardLevel, ItemData.Equip.PartType part, ItemData.ItemGrade grade, ItemData.Equip.EquipmentGroup group, List<ItemData.Equip.CategoryType> categoryList)
        {
            if (!this.data.ContainsKey(rewardLevel))
            {
                return null;
            }

            if (!this.data[rewardLevel].ContainsKey(part))
            {
                return null;
            }

            if (!this.data[rewardLevel][part].ContainsKey(grade))
            {
                return null;
            }

            if (!this.data[rewardLevel][part][grade].ContainsKey(group))
            {
                return null;
            }

            if (categoryList.Count == 0)
            {
                // Random.Range with int bounds excludes the upper bound, so the index runs from 0
                // to Count-1. The bucket is never empty, as noted at the field.
                return data[rewardLevel][part][grade][group][UnityEngine.Random.Range(0, data[rewardLevel][part][grade][group].Count)];
            }
            // When no item in the bucket has a listed category, itemList is empty and null is
            // returned.
            List<ItemData> itemList = data[rewardLevel][part][grade][group].FindAll(obj =>
            {
                return categoryList.Contains(obj.EquipInfo.Category);
            });

            if (itemList.Count == 0)
            {
                return null;
            }

            // Example: a bucket of five items where two match the categories gives Random.Range(0,
            // 2), which picks either match with equal chance.
            return itemList[UnityEngine.Random.Range(0, itemList.Count)];
        }
        /// <summary>
        /// If no legendary item was indexed, Random.Range(0, 0) returns 0 and indexing the empty
        /// list throws ArgumentOutOfRangeException.
        /// </summary>
        public string RetrieveRandomLegendaryEquip()
        {
            return this.legendaryEquipList[UnityEngine.Random.Range(0, this.legendaryEquipList.Count)]; 
        }
    }

    [Serializable]
    public class ItemDropRule : IStaticData
    {
        public Locale.Locale ItemDescription;
        public RandomDropInfoStruct RandomDropInfo;
        /// <summary>
        /// Nothing is derived after loading; the rule is used as deserialized.
        /// </summary>
        public override void Postprocess()
        {
        }
        [Serializable]
        public class RandomDropInfoStruct
        {
            [Serializable]
            public class GoldInfo
            {
                public int Probability;
                public Int32 Min;
                public Int32 Max;
            }
            [Serializable]
            public class EquipableInfo
            {
                public int Probability;
                [System.Xml.Serialization.XmlArray("EquipGroupProbability")]
                [System.Xml.Serialization.XmlArrayItem("Probability", typeof(int))]
                public List<int> EquipGroupProbability;
                [System.Xml.Serialization.XmlArray("EquipPartProbabilities")]
                [System.Xml.Serialization.XmlArrayItem("Probability", typeof(int))]
                public List<int> EquipPartProbabilities;
                [System.Xml.Serialization.XmlArray("GradeProbability")]
                [System.Xml.Serialization.XmlArrayItem("Probability", typeof(int))]
                public List<int> GradeProbability;
                /// <summary>
                /// Stays true when the loaded data leaves the value out.
                /// </summary>
                public bool IsClassDependent = true;
            }
            [Serializable]
            [System.Xml.Serialization.XmlTypeAttribute("DropItemInfo")]
            public class DropItemInfo
            {
                public string Id;
                public int Count;
                public int Probability;
                public int EnhanceLevel;
            }

            public int DropNothingProbability;
            public GoldInfo Gold;
            public GoldInfo MonsterWaveTicket;
            public EquipableInfo Equipable;

			/// <summary>
			/// Entries are read from a DropInfos element whose children are each named
			/// DropItemInfo.
			/// </summary>
			[System.Xml.Serialization.XmlArray("DropInfos")]
			[System.Xml.Serialization.XmlArrayItem("DropItemInfo", typeof(DropItemInfo))]
            public List<DropItemInfo> DropItemList;
        }
    }
}
