/*
 * XML-mapped experience reward tables, one per LevelType, each listing Level and Exp pairs; the
 * lists start empty, so a freshly built object never holds a null list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData 
{
	[Serializable]
	[XmlRoot("ExpeditionRewardExpTbls")]
	public class ExpeditionRewardExpTbls 
	{
		public List<Expedition.RewardExpTbl> ExpTables = new List<Expedition.RewardExpTbl>();

		
	}
}


namespace StaticData.Expedition 
{
    [Serializable]
    public class RewardExp 
    {
        public int Level;
        public int Exp;
    }

    [Serializable]
    public class RewardExpTbl 
    {
        [XmlElement("LevelType")]
        public LevelInfoType LevelType;
        public List<RewardExp> RewardExps = new List<RewardExp>();
    }

}
