/*
 * Maps skill requests to their server routes with NetworkHandlerMapping. Every method except Slots
 * returns the MessageData as a Hashtable unchanged, and the account skill routes nest under
 * skill/account/.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace KritikaMobile.Network.Handlers
{
	public class SkillNetworkHandler : NetworkHandler
	{
        #region Handle Web Api
		[NetworkHandlerMapping("Skill/LevelUp", "account/{0}/character/{1}/skill/add")]
		public Hashtable LevelUp(MessageData data)
		{
			return data.ToHashTable();
		}

        [NetworkHandlerMapping("Skill/Slots", "account/{0}/character/{1}/skill/setSlots")]
        public Hashtable Slots(MessageData data)
        {
            // The as cast yields null when SkillSlots is missing or is not a List<List<string>>.
            // That null is then written back under the same key before the conversion.
            List<List<string>> skillSlots = data.Get("SkillSlots") as List<List<string>>;
            data.Set("SkillSlots", skillSlots);
            return data.ToHashTable();
        }

        /// <summary>
        /// Reset and the account Reset below both pass the data through; only their routes differ.
        /// </summary>
        [NetworkHandlerMapping("Skill/Reset", "account/{0}/character/{1}/skill/reset")]
        public Hashtable Reset(MessageData data) 
        {
            return data.ToHashTable();
        }
        #region Account Skill
        [NetworkHandlerMapping("Skill/Account/LevelUp", "account/{0}/character/{1}/skill/account/add")]
        public Hashtable AccountLevelUp(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Skill/Account/Reset", "account/{0}/character/{1}/skill/account/reset")]
        public Hashtable AccountReset(MessageData data)
        {
            return data.ToHashTable();
        }
        #endregion
        #endregion
    }
}
