/*
 * Serializable data with no behavior, holding what a stage start returns: the refreshed character,
 * stage buffs, four drop lists split by monster tier, and friend and support details.
 */
namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class StageStartModel
    {
        public CharacterModel updatedCharacterInfo;
        public System.Collections.Generic.List<KritikaMobile.Network.Model.StageBuffModel> stageBuffList;
        /// <summary>
        /// The four drop lists start empty rather than null when nothing replaces them, while
        /// stageBuffList has no initializer and may stay null.
        /// </summary>
        public System.Collections.Generic.List<ItemModel> normalDropItemList = new System.Collections.Generic.List<ItemModel>();
        public System.Collections.Generic.List<ItemModel> championDropItemList = new System.Collections.Generic.List<ItemModel>();
        public System.Collections.Generic.List<ItemModel> bossDropItemList = new System.Collections.Generic.List<ItemModel>();
        public System.Collections.Generic.List<ItemModel> epbossDropItemList = new System.Collections.Generic.List<ItemModel>();
        public string friendId;
        public KritikaMobile.Network.Model.CharacterInfoModel striker;
        public bool usingMaoSupport;
        public bool enableTodayStage;
    }
}
