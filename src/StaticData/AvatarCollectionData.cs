/*
 * Static data that pairs a maximum count with a list of count thresholds, each linked to a
 * ClassData.Status value. Post-processing does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class AvatarCollectionData : IStaticData
	{
		public int MaxCount;
		public List<CollectionStatus> CollectionStatusList = new List<CollectionStatus>();


		public override void Postprocess()
		{
		}

		[Serializable]
		public class CollectionStatus
		{
			public int Count;
			public ClassData.Status Status;
		}
	}

}
