/*
 * Serializable list of team-arena war log entries, each holding one result with its win flag,
 * point change, running point and log time.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TeamArenaWarLogListModel
    {
        public class TeamAreanWarLogInfo
        {
            public long warLogId;
            public int type;
            public long characterId;
            public string characterName;
            /// <summary>
            /// Name, class type and level come in three parallel sets, no suffix, 1 and 2, that are
            /// kept matched by suffix.
            /// </summary>
            public string characterName1;
            public string characterName2;
            public int classType;
            public int classType1;
            public int classType2;
            public int level;
            public int level1;
            public int level2;
            public bool isWin;
            public int updatePoint;
            public int point;
            public long logTime;
        }
        public List<TeamAreanWarLogInfo> warLogInfoList;
    }
}
