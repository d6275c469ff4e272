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

        /// <summary>
        /// 앞 카메라 연출이 시작된 뒤 이 연출을 시작하기까지 기다리는 초.
        /// </summary>
        [XmlElementAttribute("AnimationStartTime")]
        public float AnimationStartTime;

        /// <summary>
        /// 스테이지 연출이면 stageId 스테이지에서, waveNpcIndex 번째 웨이브 NPC 가 나올 때 튼다.
        /// </summary>
        [XmlElementAttribute("IsStage")]
        public bool isStage;

        [XmlElementAttribute("StageId")]
        public string stageId = string.Empty;

        [XmlElementAttribute("WaveNpcIndex")]
        public int waveNpcIndex;

        /// <summary>
        /// CameraController.AnimationStart 에 넘기는 카메라 클립 경로 (cameraAnimationPath).
        /// </summary>
        [XmlIgnore]
        public string CameraAnimation
        {
            get { return cameraAnimationPath; }
        }
    }
}
