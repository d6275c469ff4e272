/*
 * Static data for one guild war tower: display name, player shield type, AI stage type, monster
 * level, background music, camera animations and a floor list. Each floor carries a defense buff
 * status. Post-processing does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	[Serializable]
	public class GuildWarTowerData : IStaticData
	{
		public Locale.Locale Name;

		public SetShieldState.ShieldType PlayerShiledType;

		public AiData.AiStageType AiType;

		public int MonsterLevel;

		public string Bgm;

		[XmlArray("CameraAnimationInfoList")]
		[XmlArrayItem("CameraAnimationInfo")]
		public List<CameraAnimationInfo> CameraAnimationInfoList;

		/// <summary>
		/// XmlArray is given without an XmlArrayItem, so each floor is read from a child element
		/// named GuildWarTowerFloorData.
		/// </summary>
		[XmlArray("GuildWarTowerFloorList")]
		public List<GuildWarTowerFloorData> FloorList = new List<GuildWarTowerFloorData>();

		public override void Postprocess()
		{

		}
	}

	[Serializable]
	public class GuildWarTowerFloorData
	{
		public int FloorIndex;

		public ClassData.Status DefenseBuff;
	}
}
