using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 펫 도감
    /// </summary>
    [Serializable]
    public class PetCollectionModel
    {
        /// <summary>
        /// An entry in the pet collection, given by item id only.
        /// </summary>
        public string itemId;
    }
}
