/*
 * Stores enemy counts per kind for a tower map, with defaults that apply when the XML omits a
 * count.
 */
using System;
using System.Xml.Serialization;
namespace StaticData
{
	[Serializable, XmlType("TowerMapData")]
	public class TowerMapData : IStaticData
	{
		public int ChampionEnemyCount;
		
		public int NormalEnemyCount = 5;
		
		public int BossEnemyCount = 1;
		
		public int EpBossEnemyCount = 1;
		
		public int EventEnemyCount = 1;

		public override void Postprocess()
		{
		}
	}
}
