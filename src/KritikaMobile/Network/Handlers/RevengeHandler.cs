/*
 * Connects two revenge request names to URL templates under
 * account/{0}/character/{1}/exstage/revenge/, and each method returns data.ToHashTable()
 * unchanged.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class RevengeHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Exstage/Revenge/List", "account/{0}/character/{1}/exstage/revenge/list")]
        public System.Collections.Hashtable List(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Exstage/Revenge/ResetCount", "account/{0}/character/{1}/exstage/revenge/resetCount")]
        public System.Collections.Hashtable ResetCount(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
