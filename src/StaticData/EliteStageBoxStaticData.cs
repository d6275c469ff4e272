/*
 * Collects EliteStageBoxData rows from repeated elements and, after PostProcess, returns them by
 * ItemId.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
	[Serializable]
	[XmlType("EliteStageBoxStaticData")]
	public class EliteStageBoxStaticData
	{

		[XmlElement("EliteStageBoxData")]
		public EliteStageBoxData[]	list;
		
		[NonSerialized]
		private Dictionary<string, EliteStageBoxData>	_dic;
		
		/// <summary>
		/// This must run before the indexer is used; a repeated ItemId makes Add throw.
		/// </summary>
		public void PostProcess()
		{
			_dic = new Dictionary<string, EliteStageBoxData>();
			foreach(EliteStageBoxData item in list)
			{
				_dic.Add(item.ItemId, item);
			}
		}
		
		/// <summary>
		/// An unknown name raises UnityException rather than KeyNotFoundException.
		/// </summary>
		public EliteStageBoxData this[string name]
		{
			get
			{
				if( !_dic.ContainsKey(name) )
				{
					throw new UnityEngine.UnityException("StaticData " + typeof(EliteStageBoxData).ToString() + ", Name : " + name + " NotFound");
				}

				return _dic[name];
			}
		}
	}
}
