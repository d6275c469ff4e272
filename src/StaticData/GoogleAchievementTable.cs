/*
 * Lists Google Play achievements loaded from XML. Each item carries an id, an AchievementType and
 * string arguments whose meaning depends on the type, such as class and level for CLASS_LEVELUP.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 구글 플레이 업적 목록. args 의 뜻은 type 마다 다르다 (CLASS_LEVELUP: 클래스, 레벨 / EPISODE_CLEAR: 에피소드 ID ...).
    /// </summary>
    [Serializable]
    public class GoogleAchievementTable
    {
        [XmlElement("GoogleAchievementItem")]
        public List<GoogleAchievementItem> table = new List<GoogleAchievementItem>();

        [Serializable]
        public class GoogleAchievementItem
        {
            public enum AchievementType
            {
                CLASS_LEVELUP,
                EPISODE_CLEAR,
                EQUIP_ENHANCE_MAX,
                SOCKET_ENHANCE_MAX,
                SKILL_MASTER,
                VIP_MAX,
            }

            [XmlAttribute("Id")]
            public string id;

            /// <summary>
            /// XmlSerializer matches enum attributes by member name, so renaming an AchievementType
            /// member breaks existing data.
            /// </summary>
            [XmlAttribute("Type")]
            public AchievementType type;

            [XmlArray("Args")]
            [XmlArrayItem("Arg")]
            public List<string> args = new List<string>();
        }
    }
}
