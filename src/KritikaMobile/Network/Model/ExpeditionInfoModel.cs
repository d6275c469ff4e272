/*
 * Expedition state: a list of hp values and the area.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ExpeditionInfoModel
    {
        public List<int> hpList;
        public int area;
    }
}
