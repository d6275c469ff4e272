/*
 * XML record for a freeze effect: which targets it affects, how long it lasts, and the animation
 * speed while it is active.
 */
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    [XmlType( "FreezeInfo" )]
    public class FreezeInfo
    {
        [XmlElement( "FreezeTarget" )] public FreezeTargetType freezeTargetType;  //硬直対象
        [XmlElement( "Duration" )]     public float            duration;          //効果時間
        [XmlElement( "AnimationSpeed" )]public float            animationSpeed;    //効果アニメスピード
    }
}
