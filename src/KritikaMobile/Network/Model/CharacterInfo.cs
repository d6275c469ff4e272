namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// Combat stats for a sub character.
    /// </summary>
    public class SubCharacterInfoModel
    {
        public int attackPower;
        public int armor;
        public int criticalChance;
    }
    
    /// <summary>
    /// Class name and level for a season.
    /// </summary>
    public class SeasonClassInfoModel
    {
        public string className;
        public int level;
    }
}
