/*
 * Defines arena stage settings (a localized name and a normal BGM string) and the PowerArenaPoint
 * pair that ArenaPowerRewardData lists.
 */
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    [XmlTypeAttribute("ArenaStageData")]
    public class ArenaStageData : IStaticData
    {
        public Locale.Locale Name;
        [XmlElementAttribute("NormalBGM")]
        public string NormalBGM;

        /// <summary>
        /// Nothing is derived after loading, so the override is empty.
        /// </summary>
        public override void Postprocess()
        {
        }
    }

    /// <summary>
    /// One entry pairs a Power lower bound with an ArenaPoint lower bound.
    /// </summary>
    [System.Serializable]
    public class PowerArenaPoint
    {
        /// <summary>
        /// Powerの下限値
        /// </summary>
        public int Power;
        /// <summary>
        /// アリーナPointの下限値
        /// </summary>
        public int ArenaPoint;
    }
}
