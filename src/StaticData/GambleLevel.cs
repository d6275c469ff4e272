/*
 * XML-mapped tables of GambleLevel rows, grouped under GambleLevelTable entries that each carry an
 * Id attribute. The rows are plain integer fields filled in by XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using KritikaMobile.Network.Model;

namespace StaticData
{
    [Serializable, XmlType("GambleLevelStaticData")]
    public class GambleLevelData
    {
        /// <summary>
        /// XmlElement makes each table a repeated GambleLevelTable element directly under the root,
        /// with no wrapping list element.
        /// </summary>
        [XmlElement("GambleLevelTable")]
        public List<GambleLevelTable> GambleLevelTables;
    }
    [Serializable, XmlType("GambleLevelTable")]
    public class GambleLevelTable
    {
        [XmlAttribute("Id")]
        public string Id;
        [XmlElement("GambleLevel")]
        public List<GambleLevel> GambleLevelList;
    }
    [Serializable]
    public class GambleLevel
    {
        public int Level;
        public int RequireExp;
        public int Exp;
        public int Gold;
        public int LevelUpGold;
    }
}
