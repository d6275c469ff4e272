/*
 * Three arena calls. Each one carries a mapping name and an account/character path template, and
 * each returns the incoming message as a Hashtable through ToHashTable without adding any checks
 * or changes of its own.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 아레나: 상대 찾기, 종료
    /// </summary>
    public class ArenaHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Exstage/Arena/GetOpponent", "account/{0}/character/{1}/exstage/arena/getopponent")]
        public System.Collections.Hashtable GetOpponent(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Exstage/Arena/Start", "account/{0}/character/{1}/exstage/arena/start")]
        public System.Collections.Hashtable Start(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// Finish is the same pass-through as GetOpponent and Start, so any reading of result
        /// fields happens in the code that receives the Hashtable.
        /// </summary>
        [NetworkHandlerMapping("Exstage/Arena/Finish", "account/{0}/character/{1}/exstage/arena/finish")]
        public System.Collections.Hashtable Finish(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
