/*
 * Serializable result holding two start stamps as strings plus account tickets.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class StartSupportResultModel
    {
        /// <summary>
        /// Both start fields default to a fixed fourteen-digit string rather than null.
        /// </summary>
        public string mwSweepStart = "19700101000000";
        public string maoSupportStart = "19700101000000";
        public List<InventoryModel> accountTickets;
    }
}
