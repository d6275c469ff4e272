/*
 * Expedition start reply carrying the expedition state.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ExpeditionStartResponseModel
    {
        public ExpeditionInfoModel expeditionInfo;
    }
}
