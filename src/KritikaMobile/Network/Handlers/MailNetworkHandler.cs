/*
 * Connects each mail request name to a URL template under account/{0}/character/{1}/mail/, and
 * each method returns data.ToHashTable() unchanged. The keys and paths mostly match, but the bulk
 * actions nest all differently in the key and in the path.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class MailNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Mail/List", "account/{0}/character/{1}/mail/list")]
        public System.Collections.Hashtable GetList(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Mail/Send", "account/{0}/character/{1}/mail/send")]
        public System.Collections.Hashtable Send(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Mail/Read", "account/{0}/character/{1}/mail/read")]
        public System.Collections.Hashtable Read(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Mail/Delete", "account/{0}/character/{1}/mail/delete")]
        public System.Collections.Hashtable Delete(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The key Mail/Delete/Read and the path delete/read add one segment to the Delete entry;
        /// the two entries stay separate.
        /// </summary>
        [NetworkHandlerMapping("Mail/Delete/Read", "account/{0}/character/{1}/mail/delete/read")]
        public System.Collections.Hashtable DeleteRead(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The key joins SendAll into one segment, while the path splits it into send/all.
        /// </summary>
        [NetworkHandlerMapping("Mail/SendAll", "account/{0}/character/{1}/mail/send/all")]
        public System.Collections.Hashtable SendAll(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// Likewise, ReadAll in the key becomes read/all in the path.
        /// </summary>
        [NetworkHandlerMapping("Mail/ReadAll", "account/{0}/character/{1}/mail/read/all")]
        public System.Collections.Hashtable ReadAll(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
