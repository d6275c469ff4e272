/*
 * Success flag and game events returned by an account update.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
	public class AccountUpdateModel
    {
        public bool success;
        public List<GameEvent> gameEvents;
    }
}
