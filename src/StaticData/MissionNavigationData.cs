/*
 * Holds navigation entries, each with an id and an enable flag, and classifies each entry by
 * substrings of its id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    public class MissionNavigationData
    {
        public List<NavigationData> NavigationDataList
            = new List<NavigationData>();
    }

    [System.Serializable]
    public class NavigationData
    {
        [XmlAttributeAttribute("id")] public string id;
        public bool enable;

        public bool IsAwaken
        {
            // Matches anywhere in the id. An id containing SuperAwaken_ also contains Awaken_, so
            // IsAwaken and IsSuperAwaken are both true for it.
            get { return id.Contains("Awaken_"); }
        }

        public bool IsSuperAwaken
        {
            get { return id.Contains("SuperAwaken_"); }
        }

        public bool IsDaily
        {
            get { return id.Contains("Daily_"); }
        }
    }
}
