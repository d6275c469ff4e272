/*
 * Tells a player object to start the "StartAction" action. Nothing happens when the player
 * reference is null or destroyed.
 */
using UnityEngine;

namespace KritikaMobile.Behavior
{
    public class PlayerAppearAction
    {
        private const string actionId = "StartAction";

        public void Action(GameObject player)
        {
            if (player)
            {
                player.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action",actionId));
            }
        }

    }
}
