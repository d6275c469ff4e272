/*
 * Friend calls for one character. Each method carries a mapping name and a path template with {0}
 * after account and {1} after character, and returns the message as a Hashtable from ToHashTable.
 * The class has no fields and no method checks its input, so nothing here requires the calls to
 * run in a particular order.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 친구: 목록, 추천, 요청/수락/삭제, 찾기, 받은 친구 요청 모두 삭제
    /// </summary>
    public class FriendNetworkHandler : NetworkHandler
    {
        /// <summary>
        /// The mapping name ends in RequestsAll while the path splits it into requests/all, so a
        /// mapping name cannot be rebuilt from its path just by removing slashes and changing case.
        /// </summary>
        [NetworkHandlerMapping("Friend/Delete/RequestsAll", "account/{0}/character/{1}/friend/delete/requests/all")]
        public Hashtable DeleteRequestsAll(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Friend/List", "account/{0}/character/{1}/friend/list")]
        public Hashtable List(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Friend/Suggest", "account/{0}/character/{1}/friend/suggest")]
        public Hashtable Suggest(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Friend/Request", "account/{0}/character/{1}/friend/request")]
        public Hashtable Request(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Friend/Accept", "account/{0}/character/{1}/friend/accept")]
        public Hashtable Accept(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// AcceptAll follows the same pattern, with the name joined as AcceptAll but the path
        /// written as accept/all.
        /// </summary>
        [NetworkHandlerMapping("Friend/AcceptAll", "account/{0}/character/{1}/friend/accept/all")]
        public Hashtable AcceptAll(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Friend/Delete", "account/{0}/character/{1}/friend/delete")]
        public Hashtable Delete(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// Delete and DeleteRequest share the friend/delete prefix, and their full paths differ
        /// only by the trailing request segment, so keep both strings exact when editing either
        /// one.
        /// </summary>
        [NetworkHandlerMapping("Friend/Delete/Request", "account/{0}/character/{1}/friend/delete/request")]
        public Hashtable DeleteRequest(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Friend/Find", "account/{0}/character/{1}/friend/find")]
        public Hashtable Find(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
