/*
 * Maps the CameraEffectInfo XML type to a class that has no fields.
 */
using System.Xml.Serialization;

namespace StaticData
{
    [XmlType( "CameraEffectInfo" )]
    public class CameraEffectInfo
    {
    }
}
