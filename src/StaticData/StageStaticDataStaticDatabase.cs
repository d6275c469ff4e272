/*
 * Stage database that, after initialization, keeps a separate list of the StageEliteStaticData
 * entries found among all stages. The list is rebuilt on each AfterInit and is not serialized. It
 * is null until AfterInit runs, and GetEliteStageList returns that same list instance, not a copy.
 */
using System;
using System.Collections.Generic;

namespace StaticData
{
    [Serializable]
    public class StageStaticDataStaticDatabase : StaticDatabase<StageStaticData>
    {
        [NonSerialized]
        private List<StageEliteStaticData> _eliteStageList;

        protected override void AfterInit()
        {
            _eliteStageList = new List<StageEliteStaticData>();

            foreach (StageStaticData stageStaticData in dic.Values)
            {
                if (stageStaticData is StageEliteStaticData)
                {
                    _eliteStageList.Add(stageStaticData as StageEliteStaticData);
                }
            }
        }

        public List<StageEliteStaticData> GetEliteStageList()
        {
            return _eliteStageList;
        }
    }
}
