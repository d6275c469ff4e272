using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	/// <summary>
	/// ParentId 로 부모 행을 가리키는 데이터의 DB. XML 을 모두 읽은 뒤 자식 행이 비워 둔 필드는 부모의 값으로
	/// 채운다 (부모가 또 부모를 가지면 위에서부터). Postprocess 는 부모를 먼저, 자식은 값을 채운 뒤에 부른다.
	/// 모든 필드를 부모에게서 받은 자식은 부모와 같은 데이터이므로 다시 Postprocess 하지 않는다.
	/// 바이너리에는 채워진 행이 저장된다.
	/// </summary>
	[Serializable]
	public class OverridableStaticDatabase<T> : StaticDatabase<T> where T : IOverridableStaticData
	{
		public OverridableStaticDatabase()
		{
		}

		public override void InitSimple(string fileListPath)
		{
			base.InitSimple(fileListPath);

			var done = new HashSet<string>();
			foreach (T data in new List<T>(dic.Values))
			{
				ApplyParent(data, done, new HashSet<string>());
			}
		}

		/// <summary>
		/// 행을 읽기만 한다. Postprocess 는 부모 값이 채워진 뒤 ApplyParent 에서 부른다.
		/// </summary>
		protected override void LoadStaticDataArrayFromXMLFile(string file)
		{
			TextAsset resFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(StaticdataConstants.DEFAULT_STATICDATA_PATH + file + ".xml");
			List<T> staticDatas = SerializerUtil.XmlToObject<List<T>>(resFile.text);

			foreach (T staticData in staticDatas)
			{
				dic.Add(staticData.Id, staticData);
			}
		}

		void ApplyParent(T data, HashSet<string> done, HashSet<string> visiting)
		{
			if (done.Contains(data.Id))
			{
				return;
			}
			if (!visiting.Add(data.Id))
			{
				throw new UnityException("StaticData " + typeof(T).ToString() + ", ParentId cycle at : " + data.Id);
			}

			bool hasOwnData = true;
			// 없는 부모를 가리키는 행은 단독 행으로 둔다 (SkillDataStaticDatabase 와 같은 규칙)
			if (!string.IsNullOrEmpty(data.ParentId) && dic.ContainsKey(data.ParentId))
			{
				T parent = dic[data.ParentId];
				ApplyParent(parent, done, visiting);
				hasOwnData = Inherit(data, parent);
			}

			if (hasOwnData)
			{
				data.Postprocess();
			}
			done.Add(data.Id);
		}

		/// <summary>
		/// XML 로 채우는 공개 필드 중 자식의 값이 새로 만든 객체의 값과 같거나 빈 목록이면 (XML 에 없던 필드)
		/// 부모의 값을 가져온다. Id 와 ParentId 는 자식 것이 남는다. 자식이 값을 둔 필드가 있으면 true.
		/// </summary>
		static bool Inherit(T child, T parent)
		{
			Type type = child.GetType();
			object fresh = Activator.CreateInstance(type);
			bool hasOwnData = false;

			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.DeclaringType == typeof(IStaticData) || field.DeclaringType == typeof(IOverridableStaticData)
					|| field.IsNotSerialized || field.IsInitOnly || field.IsDefined(typeof(XmlIgnoreAttribute), true))
				{
					continue;
				}

				object value = field.GetValue(child);
				if (Equals(value, field.GetValue(fresh)) || IsEmptyCollection(value))
				{
					field.SetValue(child, field.GetValue(parent));
				}
				else
				{
					hasOwnData = true;
				}
			}
			return hasOwnData;
		}

		static bool IsEmptyCollection(object value)
		{
			var collection = value as System.Collections.ICollection;
			return collection != null && collection.Count == 0;
		}
	}
}
