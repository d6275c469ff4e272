/*
 * XML root whose repeated LoginReward elements load into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    public class LoginRewardStaticData
    {
        [XmlElement("LoginReward")]
        public List<LoginReward> LoginRewardList;
    }
}
