using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 모든 캐릭터 모델에 기본으로 붙이는 애니메이션 클립 이름들.
    /// </summary>
    [Serializable]
    public class DefaultAnimationPath
    {
        [XmlArray("AnimationPathList")]
        [XmlArrayItem("AnimationPath")]
        public List<string> AnimationPathList = new List<string>();
    }
}
