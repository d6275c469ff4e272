/*
 * Binds an action id, read from the Id attribute, to its repeated State elements.
 */
using System;
using System.Xml.Serialization;
using StaticData;

namespace StaticData
{
    [Serializable]
    [XmlType("ActionAndStates")]
    public class ActionAndStates
    {
        [XmlAttribute("Id")] public string actionId;
        [XmlElement("State")] public StateBase[] stateList;
    }
}
