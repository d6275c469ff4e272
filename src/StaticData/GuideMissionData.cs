/*
 * Holds the list of GuideMission entries, which stays null until assigned.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
    [Serializable]
    public class GuideMissionData
    {
        public List<GuideMission> GuideMissionList;
    }
}
