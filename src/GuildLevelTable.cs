/*
 * XML-serializable table that holds the guild level entries, each read from a repeated
 * GuildLevelData element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class GuildLevelTable
{
	[XmlElement("GuildLevelData")]
	public List<GuildLevelData>					guildLevelDataList = new List<GuildLevelData>();
}
