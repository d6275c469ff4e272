/*
 * Writes and reads lists of StateBase subtypes in a StaticDataStream. Each item goes to its own
 * type's static Serialize and Deserialize, through delegates built once by reflection and looked
 * up by the type's short name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace StaticData.DataStream
{
	/// <summary>
	/// StateBase 목록: 존재 여부, 개수, 그리고 각 상태마다 타입 이름(null 항목은 null) 다음에
	/// 그 타입의 static Serialize 가 쓴 값. 읽을 때는 타입 이름으로 그 타입의 static Deserialize 를 부릅니다.
	/// 상태 타입은 StateBase 의 XmlInclude 목록에서 찾습니다.
	/// </summary>
	public static class StateListStream
	{
		class StateFormatter
		{
			public System.Action<StaticDataStream, StateBase> serialize;
			public Func<StaticDataStream, StateBase> deserialize;
		}

		/// <summary>
		/// This is null until the first lookup, then filled once from the XmlInclude attributes on
		/// StateBase.
		/// </summary>
		static Dictionary<string, StateFormatter> _formatters;

		static Dictionary<string, StateFormatter> Formatters
		{
			get
			{
				if (_formatters == null)
				{
					var formatters = new Dictionary<string, StateFormatter>();
					foreach (XmlIncludeAttribute include in typeof(StateBase).GetCustomAttributes(typeof(XmlIncludeAttribute), false))
					{
						// A type without matching methods gets a null entry, so the error only
						// shows up when such a state is written or read.
						formatters[include.Type.Name] = CreateFormatter(include.Type);
					}
					_formatters = formatters;
				}
				return _formatters;
			}
		}

		static StateFormatter CreateFormatter(Type type)
		{
			// DeclaredOnly means each state type must declare its own static methods with exactly
			// these parameter types. Inherited methods are not found.
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly;
			var serialize = type.GetMethod("Serialize", flags, null, new[] { typeof(StaticDataStream), typeof(StateBase) }, null);
			var deserialize = type.GetMethod("Deserialize", flags, null, new[] { typeof(StaticDataStream) }, null);
			if (serialize == null || deserialize == null)
			{
				return null;
			}

			return new StateFormatter
			{
				serialize = (System.Action<StaticDataStream, StateBase>)Delegate.CreateDelegate(typeof(System.Action<StaticDataStream, StateBase>), serialize),
				deserialize = (Func<StaticDataStream, StateBase>)Delegate.CreateDelegate(typeof(Func<StaticDataStream, StateBase>), deserialize),
			};
		}

		static StateFormatter GetFormatter(string typeName)
		{
			StateFormatter formatter;
			if (!Formatters.TryGetValue(typeName, out formatter) || formatter == null)
			{
				throw new InvalidOperationException("[StateListStream] no Serialize/Deserialize for state type " + typeName);
			}
			return formatter;
		}

		public static void Write(this StaticDataStream s, IList<StateBase> o)
		{
			s.WriteExists(o);
			if (o == null)
			{
				return;
			}

			s.WriteSize(o.Count);
			foreach (var state in o)
			{
				if (state == null)
				{
					s.Write((string)null);
					continue;
				}

				string typeName = state.GetType().Name;
				// The formatter is looked up before the name is written, so an unknown type throws
				// before any bytes for that item are written.
				var formatter = GetFormatter(typeName);
				s.Write(typeName);
				formatter.serialize(s, state);
			}
		}

		public static List<StateBase> ReadStateList(this StaticDataStream s)
		{
			if (!s.ReadExists())
			{
				return null;
			}

			int count = s.ReadSize();
			var list = new List<StateBase>(count);
			for (int i = 0; i < count; i++)
			{
				string typeName = s.ReadString(true);
				// A null name stands for a null item. Otherwise the matching Deserialize must read
				// exactly what Serialize wrote, or every later item is misread.
				list.Add(typeName == null ? null : GetFormatter(typeName).deserialize(s));
			}
			return list;
		}

		public static void Read(this StaticDataStream s, ref StateBase[] o)
		{
			var list = s.ReadStateList();
			o = list == null ? null : list.ToArray();
		}
	}
}
