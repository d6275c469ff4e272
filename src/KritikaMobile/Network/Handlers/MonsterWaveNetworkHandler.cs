/*
 * Connects three monster wave request names to URL templates under
 * account/{0}/character/{1}/monsterwave/, and each method returns data.ToHashTable() unchanged.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class MonsterWaveNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("MonsterWave/Start", "account/{0}/character/{1}/monsterwave/start")]
        public System.Collections.Hashtable Start(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("MonsterWave/StartBatch", "account/{0}/character/{1}/monsterwave/startbatch")]
        public System.Collections.Hashtable StartBatch(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The key says CharacterUpdate, but the path ends in finish, so neither can be derived
        /// from the other.
        /// </summary>
        [NetworkHandlerMapping("MonsterWave/CharacterUpdate", "account/{0}/character/{1}/monsterwave/finish")]
        public System.Collections.Hashtable CharacterUpdate(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
