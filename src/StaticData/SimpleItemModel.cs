/*
 * Plain item triple of id, count and enhancement level, used by the VIP and login reward data.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

namespace StaticData
{
	[Serializable]
	public class SimpleItemModel
	{		
		public string					Id;
		public int						Count;
		public int						EnhanceLevel;
	}
}
