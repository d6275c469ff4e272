/*
 * Friend list reply with friends and friend applications.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
	public class FriendListModel
    {
        public List<FriendModel> friendList;
        public List<FriendApplyModel> friendApplyList;
    }
}
