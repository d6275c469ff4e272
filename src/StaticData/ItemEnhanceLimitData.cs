/*
 * Holds enhancement limits for each grade, loaded as a list. After PostProcess they are looked up
 * by grade id through a dictionary. The indexer and Contains both read that dictionary, so
 * PostProcess must run before either is used.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    public class ItemEnhancementLimit
    {
        [XmlIgnore]
		private Dictionary<string,ItemEnhancementLimitData> dic;

        public List<ItemEnhancementLimitData> ItemEnhancementLimitList = new List<ItemEnhancementLimitData>();
        
        public ItemEnhancementLimitData this[string itemGradeId]
        {
            get
            {
                if(!this.dic.ContainsKey(itemGradeId))
                {
                    // A missing id raises an exception that names the id, rather than returning a
                    // default.
                    throw new Exception("Enhancement Grade " + itemGradeId + " NotFound");
                }
                
                return this.dic[itemGradeId];
            }
        }

        public bool Contains(string id)
        {
			return (this.dic.ContainsKey(id));
        }

        public void PostProcess()
        {
            this.dic = new Dictionary<string, ItemEnhancementLimitData>();
            
            foreach ( var ItemEnhancementLimit in ItemEnhancementLimitList )
            {
                // Dictionary.Add throws ArgumentException if two entries share an ItemGradeId.
                // Each call rebuilds the dictionary from the current list.
                dic.Add(ItemEnhancementLimit.ItemGradeId, ItemEnhancementLimit);
            }
			
        }
    }
	
    [System.Serializable]
    public class ItemEnhancementLimitData
    {
        [XmlAttribute("Id")]
        public string ItemGradeId;

        public int EnhancementLimit;
        public int ReidentifyLimit;
        public int RevaluationLimit;
        public int ReidentifyValuationTicket;
    }
}
