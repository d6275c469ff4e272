/*
 * Expedition start request naming four character ids.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ExpeditionStartRequestModel
    {
        public string characterId1;
        public string characterId2;
        public string characterId3;
        public string characterId4;
    }
}
