/*
 * Loads a flat list of stance, attack type and action id triples from XML. Postprocess then
 * regroups them into a two-level dictionary, so an action id is found by stance first and attack
 * type second. moveActionDic is not serialized and stays null until Postprocess runs.
 */
using ICSharpCode.SharpZipLib;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    [XmlRoot( "HitControllerInfo" )]
    public class HitControllerInfo : IStaticData
    {
        [XmlElement( "MoveAction" )]
        public List<HitControllerInfoData> moveActionList;

        [XmlIgnore]
        public Dictionary<SetStance.StanceType, Dictionary<AttackType, string>> moveActionDic;

        public override void Postprocess()
        {
            // A new dictionary replaces any earlier one on each call.
            moveActionDic = new Dictionary<SetStance.StanceType, Dictionary<AttackType, string>>();
            // With no MoveAction elements, the dictionary is left empty rather than null.
            if (null == moveActionList) return;
            foreach( var data in moveActionList )
            {
                if(!moveActionDic.ContainsKey(data.stanceType))
                {
                    moveActionDic.Add(data.stanceType, new Dictionary<AttackType, string>());
                }  
                // Add throws if the same stance and attack type pair appears twice in the list.
                moveActionDic[data.stanceType].Add( data.attackType, data.actionId );
            }
        }
    }
}
