/*
 * Connects three rival battle request names to URL templates under
 * account/{0}/character/{1}/exstage/rivalbattle/, and each method returns data.ToHashTable()
 * unchanged.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class RivalBattleHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Exstage/RivalBattle/GetOpponent", "account/{0}/character/{1}/exstage/rivalbattle/getopponent")]
        public System.Collections.Hashtable GetOpponent(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// Start shares its method name with MonsterWaveNetworkHandler.Start; only the key and path
        /// keep the two apart.
        /// </summary>
        [NetworkHandlerMapping("Exstage/RivalBattle/Start", "account/{0}/character/{1}/exstage/rivalbattle/start")]
        public System.Collections.Hashtable Start(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Exstage/RivalBattle/Finish", "account/{0}/character/{1}/exstage/rivalbattle/finish")]
        public System.Collections.Hashtable Finish(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
