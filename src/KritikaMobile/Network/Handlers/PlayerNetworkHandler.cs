/*
 * Connects account and character request names to URL templates, and each method returns
 * data.ToHashTable() unchanged. The templates come in two shapes: account/{0}/..., which has one
 * placeholder, and account/{0}/character/{1}/..., which has two, so the number of values needed
 * depends on the entry. The account-level entries are login, prepareLogin, update, updateOrder,
 * createCharacter and checkDuplicateName. Keys mostly start with Player/Account/ or
 * Player/Character/, but PrepareLogin and UpdateOrder have no prefix.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class PlayerNetworkHandler : NetworkHandler
    {
        /// <summary>
        /// The key ends in Get, but the path ends in login.
        /// </summary>
        [NetworkHandlerMapping("Player/Account/Get", "account/{0}/login")]
        public System.Collections.Hashtable GetAccount(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// This key has no Player/ prefix and no slash.
        /// </summary>
        [NetworkHandlerMapping("PrepareLogin", "account/{0}/prepareLogin")]
        public System.Collections.Hashtable PrepareLogin(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Player/Account/Update", "account/{0}/update")]
        public System.Collections.Hashtable UpdateAccount(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("UpdateOrder", "account/{0}/updateOrder")]
        public System.Collections.Hashtable UpdateOrder(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// This path has only the {0} placeholder and no character/ segment.
        /// </summary>
        [NetworkHandlerMapping("Player/Character/Create", "account/{0}/createCharacter")]
        public System.Collections.Hashtable CreateCharacter(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Player/Character/Rename", "account/{0}/character/{1}/rename")]
        public System.Collections.Hashtable RenameCharacter(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// This is distinct from Player/Account/Update above: the path adds character/{1}, so it
        /// takes two values.
        /// </summary>
        [NetworkHandlerMapping("Player/Character/Update", "account/{0}/character/{1}/update")]
        public System.Collections.Hashtable UpdateCharacter(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Player/Character/Select", "account/{0}/character/{1}/select")]
        public System.Collections.Hashtable SelectCharacter(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Player/Character/Delete", "account/{0}/character/{1}/delete")]
        public System.Collections.Hashtable DeleteCharacter(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The key sits under Player/Character, yet the path checkDuplicateName has only {0}.
        /// </summary>
        [NetworkHandlerMapping("Player/Character/DuplicateCheck", "account/{0}/checkDuplicateName")]
        public System.Collections.Hashtable DuplicateCheckCharacter(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// selectReward and startTutorial below keep a lower-case first letter in the key, unlike
        /// the other Player/Character keys.
        /// </summary>
        [NetworkHandlerMapping("Player/Character/selectReward", "account/{0}/character/{1}/selectReward")]
        public System.Collections.Hashtable SelectReward(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Player/Character/startTutorial", "account/{0}/character/{1}/startTutorial")]
        public System.Collections.Hashtable StartTutorial(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// CheckDelete and Delete are separate entries with separate paths, checkDelete and delete.
        /// </summary>
        [NetworkHandlerMapping("Player/Character/CheckDelete", "account/{0}/character/{1}/checkDelete")]
        public System.Collections.Hashtable CheckDelete(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
