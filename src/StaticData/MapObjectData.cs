/*
 * Map object static data: a model path plus an XML States list. Postprocess does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class MapObjectData : IStaticData
	{
		public string ModelPath;

		[XmlArray("States")]
		public List<StateBase> StateList;

		public override void Postprocess()
		{
		}
	}
}
