/*
 * Connects each pet request name to a URL template under account/{0}/character/{1}/pet/, and each
 * method returns data.ToHashTable() unchanged. Path segments are lower case except combineAll, and
 * method names mostly repeat the key's last segment. The one clear exception is the first entry,
 * whose method name shares nothing with its key. Combine, Equip, LevelUp, Enhance and Lock also
 * appear as method names in other handler classes; only the Pet key and the pet/ path keep these
 * entries apart.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class PetNetworkHandler : NetworkHandler
    {
        /// <summary>
        /// The method is Change, but the key and path both say Reborn or reborn.
        /// </summary>
        [NetworkHandlerMapping("Pet/Reborn", "account/{0}/character/{1}/pet/reborn")]
        public System.Collections.Hashtable Change(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Pet/Combine", "account/{0}/character/{1}/pet/combine")]
        public System.Collections.Hashtable Combine(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// combineAll keeps a capital A, unlike the other all-lower-case pet path segments.
        /// </summary>
        [NetworkHandlerMapping("Pet/CombineAll", "account/{0}/character/{1}/pet/combineAll")]
        public System.Collections.Hashtable CombineAll(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Pet/Equip", "account/{0}/character/{1}/pet/equip")]
        public System.Collections.Hashtable Equip(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Pet/LevelUp", "account/{0}/character/{1}/pet/levelup")]
        public System.Collections.Hashtable LevelUp(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// LevelUpList in the key becomes the single lower-case segment leveluplist, apart from the
        /// levelup entry above.
        /// </summary>
        [NetworkHandlerMapping("Pet/LevelUpList", "account/{0}/character/{1}/pet/leveluplist")]
        public System.Collections.Hashtable LevelUpList(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Pet/OpenSlot", "account/{0}/character/{1}/pet/openslot")]
        public System.Collections.Hashtable OpenSlot(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Pet/Summon", "account/{0}/character/{1}/pet/summon")]
        public System.Collections.Hashtable Summon(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Pet/Enhance", "account/{0}/character/{1}/pet/enhance")]
        public System.Collections.Hashtable Enhance(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Pet/Lock", "account/{0}/character/{1}/pet/lock")]
        public System.Collections.Hashtable Lock(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
