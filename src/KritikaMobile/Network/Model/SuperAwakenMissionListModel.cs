/*
 * Serializable mission-state list with a status string, count and next-start value.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class SuperAwakenMissionListModel
    {
        public List<QuestStateModel> missionList;
        public string status;
        public int missionCount;
        public long nextMissionStart;
    }
}
