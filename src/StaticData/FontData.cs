using UnityEngine;
using System.Xml.Serialization;

namespace StaticData
{
	[System.Serializable]
	public class FontData
	{
		/// <summary>
		/// 시스템 언어
		/// </summary>
		public string Language;
		
		/// <summary>
		/// 폰트 이름
		/// </summary>
		public string FontPath;
	}
}
