/*
 * Rename result code: in the mock, 0 is success, 1 a taken name, 2 an invalid name.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class CharacterRenameModel
    {
        public int resultCode;
    }
}
