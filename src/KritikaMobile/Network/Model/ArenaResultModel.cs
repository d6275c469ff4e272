/*
 * Stage result extended with arena state (default 1), points, point reward and round count.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ArenaResultModel : StageResultModel
    {
        public int state = 1;
        public int point;
        public int pointReward = 0;
        public int roundCount;
    }
}
