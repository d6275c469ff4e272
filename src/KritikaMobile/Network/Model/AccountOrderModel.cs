/*
 * Character ordering reply: each character's order plus the lastMainCharacterChanged value.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class AccountOrderModel
    {
       public long lastMainCharacterChanged;

        public List<CharacterOrderModel> characterOrderList;
    }
}
