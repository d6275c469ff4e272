using System;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	/// <summary>
	/// 직렬화 가능한 Color. XML 에서는 &lt;Color r="1" g="1" b="1" a="1" /&gt; 형태입니다.
	/// </summary>
	[Serializable]
	public class ColorData
	{
		[XmlAttribute("r")]
		public float r;
		[XmlAttribute("g")]
		public float g;
		[XmlAttribute("b")]
		public float b;
		[XmlAttribute("a")]
		public float a = 1f;

		public ColorData()
		{
		}

		public ColorData(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		[XmlIgnore]
		public Color UnityColor
		{
			get { return new Color(r, g, b, a); }
		}
	}
}
