using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// カメラの経路情報
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("CameraPathNode")]
    public class CameraPathNode
    {
        /// <summary>
        /// 座標
        /// </summary>
        [XmlElementAttribute("Position")]
        public Vector3Data position;
        /// <summary>
        /// 角度
        /// </summary>
        [XmlElementAttribute("Rotation")]
        public Vector3Data rotation;
        /// <summary>
        /// プレイヤーが注目キャラか
        /// </summary>
        [XmlElementAttribute("LookPlayer")]
        public bool lookPlayer;
        /// <summary>
        /// 経路を通過する時間
        /// </summary>
        [XmlElementAttribute("Time")]
        public float time;
    }
}
