/*
 * Describes one static data load: a data type, a path and a load scheme, plus a callback that
 * receives the loaded object when value is assigned.
 */
using System;

namespace StaticData
{
	public struct StaticDataLoad
	{
		public enum LoadScheme
		{
			DB,
			Simple,
			SimpleString
		}

		string _path;

		LoadScheme _scheme;

		Type _type;

		Action<object> _set;

		public StaticDataLoad(Type type, string path, LoadScheme scheme, Action<object> set)
		{
			this._type = type;
			this._path = path;
			this._scheme = scheme;
			this._set = set;
		}

		public string path { get { return this._path; } }

		public LoadScheme scheme { get { return this._scheme; } }

		public Type type { get { return this._type; } }

		/// <summary>
		/// Write-only: each assignment calls the constructor's callback; on a default struct that
		/// callback is null, so assigning throws.
		/// </summary>
		public object value { set { this._set(value); } }
	}

} // namespace StaticData
