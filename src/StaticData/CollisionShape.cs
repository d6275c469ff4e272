using System;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 충돌 모양. 투사체는 BOX 면 scale 크기의 상자, 아니면 지름 radius 의 구.
    /// NPC 는 height / radius / stepOffset 의 캐릭터 컨트롤러 (center 는 높이 방향 중심).
    /// </summary>
    [Serializable]
    [XmlType("CollisionShape")]
    public class CollisionShape
    {
        [XmlElement("Type")] public CollisionShapeType type;
        [XmlElement("Scale")] public Vector3Data scale = new Vector3Data { x = 1f, y = 1f, z = 1f };
        [XmlElement("Radius")] public float radius;
        [XmlElement("Height")] public float height;
        [XmlElement("StepOffset")] public float stepOffset;
        [XmlElement("Center")] public float center;
    }
}
