/*
 * Awaken missions with their status, the mission count, and when the next mission starts.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class AwakenMissionListModel
    {
        public List<QuestStateModel> missionList;
        public string status;
        public int missionCount;
        public long nextMissionStart;
    }
}
