/*
 * Guide missions: a list wrapper, and a model that joins a quest state with its static
 * GuideMission.
 */
using System;
using System.Collections.Generic;
using StaticData;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class GuideMissionModelList
    {
        public List<GuideMissionModel> guideMissionModelList = new List<GuideMissionModel>();
    }

    [Serializable]
    public class GuideMissionModel
    {
        public GuideMission guideMission;
        public int current;
        public bool isDone;

        /// <summary>
        /// Declaring the other constructor removes the implicit one, so this keeps new
        /// GuideMissionModel() available.
        /// </summary>
        public GuideMissionModel()
        {
        }

        public GuideMissionModel(QuestStateModel model)
        {
            GuideMission staticData = SingletonMonoBehaviour<StaticDataManager>.Instance.guideMissionData.GuideMissionList.Find((GuideMission obj) => { return obj.Id == model.questId;});
            // An unknown questId leaves every field at its default: no mission, 0 and not done.
            if (staticData == null)
            {
                return;
            }
            
            // Counts above int.MaxValue are clamped instead of wrapping: 3000000000 becomes
            // 2147483647.
            current = model.count > Int32.MaxValue ? Int32.MaxValue : (int)model.count;
            guideMission = staticData;
            // Only status 2 counts as done.
            isDone = model.questStatus == 2 ? true : false;
        }
    }
}
