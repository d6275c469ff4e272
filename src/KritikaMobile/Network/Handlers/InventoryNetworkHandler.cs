/*
 * Connects each inventory request name to a URL template under
 * account/{0}/character/{1}/inventory/, and every method returns data.ToHashTable() unchanged. The
 * methods hold no state and run no checks, so nothing depends on the order in which they are
 * called. Method names do not always match their keys, so when adding or renaming an entry, search
 * by the key or the path rather than by the method name. Nested keys such as Socket/ and Ex/ match
 * nested URL segments, but some related entries sit outside those groups.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class InventoryNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Inventory/Equip", "account/{0}/character/{1}/inventory/equip")]
        public System.Collections.Hashtable Equip(MessageData data)
        {
            // Like every method here, this does no work of its own; the attribute above it is what
            // sets the key and path.
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Unequip", "account/{0}/character/{1}/inventory/unequip")]
        public System.Collections.Hashtable Unequip(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// This is the only segment after inventory/ that starts with an upper-case letter; nothing
        /// here changes its case, so it is used exactly as written.
        /// </summary>
        [NetworkHandlerMapping("Inventory/Use", "account/{0}/character/{1}/inventory/Use")]
        public System.Collections.Hashtable Use(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Sell", "account/{0}/character/{1}/inventory/sell")]
        public System.Collections.Hashtable Sell(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/SellList", "account/{0}/character/{1}/inventory/sellList")]
        public System.Collections.Hashtable SellList(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Enhance", "account/{0}/character/{1}/inventory/enhance")]
        public System.Collections.Hashtable Enhance(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Identify", "account/{0}/character/{1}/inventory/identify")]
        public System.Collections.Hashtable Identify(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Revaluate", "account/{0}/character/{1}/inventory/revaluate")]
        public System.Collections.Hashtable Revaluate(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The path segment addslot is all lower case, while the key uses AddSlot.
        /// </summary>
        [NetworkHandlerMapping("Inventory/AddSlot", "account/{0}/character/{1}/inventory/addslot")]
        public System.Collections.Hashtable AddSlot(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The method is AddCount, but the key and path nest it under Socket and socket, apart from
        /// the top-level AddSlot entry above.
        /// </summary>
        [NetworkHandlerMapping("Inventory/Socket/AddCount", "account/{0}/character/{1}/inventory/socket/addcount")]
        public System.Collections.Hashtable AddCount(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// This entry differs from the Enhance entry by the socket/ segment alone, so the two keys
        /// and paths must not be merged.
        /// </summary>
        [NetworkHandlerMapping("Inventory/Socket/Enhance", "account/{0}/character/{1}/inventory/socket/enhance")]
        public System.Collections.Hashtable SocketEnhance(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The method is SetCount, but the key and path both say SetSlots or setSlots.
        /// </summary>
        [NetworkHandlerMapping("Inventory/SetSlots", "account/{0}/character/{1}/inventory/setSlots")]
        public System.Collections.Hashtable SetCount(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The method is Succession, while the key and path use succeedEnhancement; the key keeps
        /// the lower-case first letter of the path.
        /// </summary>
        [NetworkHandlerMapping("Inventory/succeedEnhancement", "account/{0}/character/{1}/inventory/succeedEnhancement")]
        public System.Collections.Hashtable Succession(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// Combine, ReCombine and CombineAll each have their own key and path; recombine is lower
        /// case in the path, while combineAll is camel case.
        /// </summary>
        [NetworkHandlerMapping("Inventory/Combine", "account/{0}/character/{1}/inventory/combine")]
        public System.Collections.Hashtable Combine(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/ReCombine", "account/{0}/character/{1}/inventory/recombine")]
        public System.Collections.Hashtable ReCombine(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/CombineAll", "account/{0}/character/{1}/inventory/combineAll")]
        public System.Collections.Hashtable CombineAll(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Upgrade", "account/{0}/character/{1}/inventory/upgrade")]
        public System.Collections.Hashtable Upgrade(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Transfer", "account/{0}/character/{1}/inventory/transfer")]
        public System.Collections.Hashtable Transfer(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// MoveToAccount and MoveToCharacter form a pair with mirrored keys and paths that differ
        /// only in the last word.
        /// </summary>
        [NetworkHandlerMapping("Inventory/MoveToAccount", "account/{0}/character/{1}/inventory/moveToAccount")]
        public System.Collections.Hashtable MoveToAccount(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/MoveToCharacter", "account/{0}/character/{1}/inventory/moveToCharacter")]
        public System.Collections.Hashtable MoveToCharacter(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/SocketCarving", "account/{0}/character/{1}/inventory/socketCarving")]
        public System.Collections.Hashtable SocketCarving(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The gem socket entries use the top-level paths enhanceGemSocket, equipGemSocket and
        /// unequipGemSocket, not the socket/ group above.
        /// </summary>
        [NetworkHandlerMapping("Inventory/EnhanceGemSocket", "account/{0}/character/{1}/inventory/enhanceGemSocket")]
        public System.Collections.Hashtable EnhanceGemSocket(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/EquipGemSocket", "account/{0}/character/{1}/inventory/equipGemSocket")]
        public System.Collections.Hashtable EquipGemSocket(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/UnequipGemSocket", "account/{0}/character/{1}/inventory/unequipGemSocket")]
        public System.Collections.Hashtable UnequipGemSocket(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/GemCrafting", "account/{0}/character/{1}/inventory/gemCrafting")]
        public System.Collections.Hashtable GemCrafting(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The Ex entries share a nested ex/ segment in the path and an Ex/ segment in the key.
        /// </summary>
        [NetworkHandlerMapping("Inventory/Ex/Upgrade", "account/{0}/character/{1}/inventory/ex/upgrade")]
        public System.Collections.Hashtable ExUpgrade(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Ex/Promote", "account/{0}/character/{1}/inventory/ex/promote")]
        public System.Collections.Hashtable ExPromote(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Inventory/Ex/Absorb", "account/{0}/character/{1}/inventory/ex/absorb")]
        public System.Collections.Hashtable ExAbsorb(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The method is ExEnhanceAbsorb, but the key and path sit outside the Ex and ex groups at
        /// the top level.
        /// </summary>
        [NetworkHandlerMapping("Inventory/EnhanceAbsorbedSocket", "account/{0}/character/{1}/inventory/enhanceAbsorbedSocket")]
        public System.Collections.Hashtable ExEnhanceAbsorb(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
