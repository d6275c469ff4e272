/*
 * Reply to a single friend action, with status, ids, and the application or friend involved.
 */
namespace KritikaMobile.Network.Model
{
    public class FriendResponseModel
    {
        public FriendResponseModel.Status status;
        public string friendId;
        public string characterId;
        public string friendApplyId;
        public FriendApplyModel friendApply;
        public FriendModel friend;

        /// <summary>
        /// StatusFail is 10, not 1, and an unset status is 0, which is StatusSuccess.
        /// </summary>
        public enum Status
        {
            StatusSuccess = 0,
            StatusFail = 10
            
        }
    }

}
