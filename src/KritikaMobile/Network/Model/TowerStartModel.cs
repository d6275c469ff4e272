/*
 * Serializable tower start data: updated character, map id and drop setup.
 */
namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TowerStartModel
    {
        public CharacterModel updateCharacterInfo;
        public string mapId;
        public ItemDropModel itemDropModel;
    }
}
