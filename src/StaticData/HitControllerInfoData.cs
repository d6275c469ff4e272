/*
 * One move-action mapping row: the stance and attack type under which an action id applies, each
 * read from its own XML element.
 */
using ICSharpCode.SharpZipLib;
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    [XmlType("HitControllerInfoData")]
    public class HitControllerInfoData
    {
        [XmlElement( "StanceType" )]
        public SetStance.StanceType stanceType;

        [XmlElement( "AttackType" )]
        public AttackType attackType;

        [XmlElement( "ActionId" )]
        public string actionId;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; the other constructor builds
        /// rows in code.
        /// </summary>
        public HitControllerInfoData() {}
        public HitControllerInfoData( 
            SetStance.StanceType stanceType,
            AttackType attackType,
            string actionId
        )
        {
            this.stanceType = stanceType;
            this.attackType = attackType;
            this.actionId   = actionId;
        }
    }
}
