/*
 * Reply to answering friend applications: a completion flag, the succeeded and failed application
 * ids, and friends.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
	public class FriendResponseListModel
    {
        public bool complete;
        public List<string> successFriendApplyList;
        public List<string> failFriendApplyList;
        public List<FriendModel> friendList;
    } 
}
