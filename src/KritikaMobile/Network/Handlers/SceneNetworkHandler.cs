/*
 * Connects two scene request names to URL templates under account/{0}/character/{1}/scene/, and
 * each method returns data.ToHashTable() unchanged.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class SceneNetworkHandler : NetworkHandler
    {
        /// <summary>
        /// The key says Challenge, but the path adds get.
        /// </summary>
        [NetworkHandlerMapping("Scene/Challenge", "account/{0}/character/{1}/scene/getchallenge")]
        public System.Collections.Hashtable GetChallenge(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Scene/SelectWorldRaid", "account/{0}/character/{1}/scene/getselectworldraid")]
        public System.Collections.Hashtable GetSelectWorldRaid(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
