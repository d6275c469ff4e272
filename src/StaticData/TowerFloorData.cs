/*
 * Holds one floor's values for a tower; unlike the other records here, it does not derive from
 * IStaticData and has no Postprocess override.
 */
using System;

namespace StaticData
{
	[Serializable]
	public class TowerFloorData
	{ 
		public int FloorIndex;
		
		public bool RageMode;
		
		public bool SendMessage;
		
		public string ItemDropRule;
		
		public int MonsterLevel;
		
		public int ChampionEnemyCount;
		
		public int NormalEnemyCount = 5;
		
		public int BossEnemyCount = 1;
		
		public int EpBossEnemyCount = 1;
		
		public int EventEnemyCount = 1;
		
		public int TimeLimit = 100;
		
		public int PowerRequired = 99999;
	}
}
