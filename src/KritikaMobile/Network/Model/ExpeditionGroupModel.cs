/*
 * An expedition group as four attack and defense string pairs, one pair for each position from 1
 * to 4.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ExpeditionGroupModel
    {
        public string attack1;
        public string defense1;
        public string attack2;
        public string defense2;
        public string attack3;
        public string defense3;
        public string attack4;
        public string defense4;
    }
}
