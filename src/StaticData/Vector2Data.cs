using System;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	/// <summary>
	/// 직렬화 가능한 Vector2. XML 에서는 &lt;Distance x="0" y="5" /&gt; 형태입니다.
	/// </summary>
	[Serializable]
	public class Vector2Data
	{
		[XmlAttribute("x")]
		public float x;
		[XmlAttribute("y")]
		public float y;

		public Vector2Data()
		{
		}

		[XmlIgnore]
		public Vector2 V2
		{
			get { return new Vector2(x, y); }
		}
	}
}
