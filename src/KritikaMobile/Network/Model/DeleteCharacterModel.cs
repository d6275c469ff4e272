/*
 * Character deletion reply; newMainId defaults to empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class DeleteCharacterModel
    {
        public bool wasMain;
        public string newMainId = string.Empty;
        public bool success;
        public int errorCode;
        public List<InventoryModel> meteorList;

        /// <summary>
        /// Values for errorCode; an unset errorCode is 0, the same value as ErrorCodeIn2Days.
        /// </summary>
        public const int ErrorCodeIn2Days = 0;
        public const int ErrorCodeGuildExist = 1;
    }
}
