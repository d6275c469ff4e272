using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// カメラアニメーションの情報
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("CameraAnimationInfo")]
    public class CameraAnimationInfo
    {
        /// <summary> アニメーションファイルのパス </summary>
        [XmlElementAttribute("CameraAnimationPath")]
        public string cameraAnimationPath;

        /// <summary>
        /// One field-of-view key. The time comes from an attribute and the FOV from the element
        /// text, for example &lt;FovInfo Time="0.5"&gt;40&lt;/FovInfo&gt;.
        /// </summary>
        [System.Serializable]
        [XmlTypeAttribute("FovInfo")]
        public class FovInfo
        {
            /// <summary>
            /// 時間
            /// </summary>
            [XmlAttributeAttribute("Time")]
            public float time;
            /// <summary>
            /// 視野角
            /// </summary>
            [XmlText]
            public float fov;
        }

        /// <summary>
        /// 視野角の変化情報
        /// </summary>
        [XmlArrayAttribute("ChangeOfFov")]
        [XmlArrayItemAttribute("FovInfo", typeof(FovInfo))]
        public FovInfo[] fovInfoList;

        /// <summary>
        /// シネマバーを表示するか
        /// </summary>
        [XmlElementAttribute("ShowFilmScreen")]
        public bool showFilmScreen = true;
    }
}
