using System;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	/// <summary>
	/// 직렬화 가능한 Vector3. XML 에서는 &lt;Position x="0" y="1" z="0" /&gt; 형태입니다.
	/// </summary>
	[Serializable]
	public class Vector3Data
	{
		[XmlAttribute("x")]
		public float x;
		[XmlAttribute("y")]
		public float y;
		[XmlAttribute("z")]
		public float z;

		public Vector3Data()
		{
		}

		[XmlIgnore]
		public Vector3 V3
		{
			get { return new Vector3(x, y, z); }
		}

		public void Fill(Vector3 v)
		{
			x = v.x;
			y = v.y;
			z = v.z;
		}
	}
}
