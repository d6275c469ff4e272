/*
 * Holds NPC striker records read from the NpcStrikerList XML array. After Postprocess builds an
 * id-keyed dictionary from them, it answers lookups by id.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using StaticData;

namespace StaticData
{
    [Serializable]
    public class NpcStrikerData
    {
        [XmlArray("NpcStrikerList")]
        [XmlArrayItem("NpcStriker", typeof(NpcStrikerInfo))]
        public List<NpcStrikerInfo> npcStrikerList;

        [XmlIgnore]
        private Dictionary<string, NpcStrikerInfo> npcStrikerDict;

        public NpcStrikerData()
        {
        }

        public void Postprocess()
        {
            npcStrikerDict = new Dictionary<string, NpcStrikerInfo>();
            foreach (var data in npcStrikerList)
            {
                // Dictionary.Add throws ArgumentException on a duplicate id, so ids in the list
                // must be unique. The dictionary exists only after this loop runs, so Contains and
                // the indexer need Postprocess called first.
                npcStrikerDict.Add(data.id, data);
            }
        }

        public bool Contains(string id)
        {
            return npcStrikerDict.ContainsKey(id);
        }

        public NpcStrikerInfo this[string id]
        {
            get
            {
                // An unknown id raises a plain Exception naming that id, not a
                // KeyNotFoundException, so callers that may miss should test with Contains first.
                if (npcStrikerDict.ContainsKey(id) == false)
                {
                    throw new Exception("NpcStrikerInfo " + id + " NotFound");
                }
                return npcStrikerDict[id];
            }
        }
    }
}
