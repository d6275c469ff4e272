/*
 * Keeps items of one type in a dictionary keyed by Id. It fills the dictionary either from a
 * binary file holding a whole serialized StaticDatabase<T> or from XML files named in an XML list.
 * The dictionary is marked NonSerialized, so the serialization callbacks copy its values into
 * _list before writing and rebuild it from _list after reading. Subclasses change loading through
 * InitBinary and the BeforeInit and AfterInit hooks.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

namespace StaticData {
	[System.Serializable]
	public class StaticDatabase<T> where T : IStaticData {
		protected T[] _list;
		[System.NonSerialized]
		protected Dictionary<string, T> dic = new Dictionary<string, T>();

		public StaticDatabase() {
		}

		public virtual Dictionary<string, T>.KeyCollection Keys {
			get {
				return dic.Keys;
			}
		}

		public virtual Dictionary<string, T>.ValueCollection Values {
			get {
				return dic.Values;
			}
		}

		public virtual T this[string name] {
			get {
				if (!dic.ContainsKey(name)) {
					throw new UnityException("StaticData " + typeof(T).ToString() + ", Name : " + name + " NotFound");
				}

				return dic[name];
			}
		}

		public virtual bool ContainKey(string name) {
			return dic.ContainsKey(name);
		}

		public virtual int Count() {
			return dic.Count;
		}

		protected virtual void InitBinary(string fileListPath) {
			try {
				string log = string.Empty;
				System.TimeSpan totalElapsed;

				Stopwatch sw = new Stopwatch();
				sw.Start();
				TextAsset resFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(fileListPath + "_b.bytes");
				Stream rawFile = new MemoryStream(resFile.bytes);
				BinaryFormatter bFormatter = new BinaryFormatter();
				sw.Stop();

				totalElapsed = sw.Elapsed;
				log += string.Format("\t  load = {0}\n", sw.Elapsed);

				sw.Start();
				// OnDeserialized rebuilds the deserialized copy's dictionary during this call, so
				// its dic is ready to take over below.
				StaticDatabase<T> rawDB = (StaticDatabase<T>)bFormatter.Deserialize(rawFile);
				sw.Stop();

				totalElapsed += sw.Elapsed;
				log += string.Format("\t deser = {0}\n", sw.Elapsed);

				log = string.Format("[{0}] total = {1}\n", typeof(T).Name, totalElapsed) + log;

				this.dic = rawDB.dic;
			} catch (System.Exception e) {
				throw e;
			}
		}

		protected virtual void BeforeInit() {
		}

		protected virtual void AfterInit() {
		}

		/// <summary>
		/// This is an iterator, so nothing runs, not even BeforeInit, until it is enumerated. With
		/// isCoroutine, AfterInit waits one frame when a Unity coroutine drives it.
		/// </summary>
		public virtual IEnumerator Init(string fileListPath, bool isCoroutine) {
			BeforeInit();

			dic.Clear();
			InitBinary(fileListPath);

			if (isCoroutine) {
				yield return null;
			}

			AfterInit();
		}

		protected virtual void LoadStaticDataArrayFromXMLFile(string file) {
			T data = default(T);

			try {

				TextAsset resFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(StaticdataConstants.DEFAULT_STATICDATA_PATH + file + ".xml");
				List<T> staticDatas = SerializerUtil.XmlToObject<List<T>>(resFile.text);

				foreach (T staticData in staticDatas) {
					data = staticData;
					// Postprocess runs on each item before it is indexed. A repeated Id throws
					// from Add and stops loading the rest.
					staticData.Postprocess();
					dic.Add(staticData.Id, staticData);
				}
			} catch (System.Exception e) {
				throw e;
			}
		}

		public virtual void InitSimple(string fileListPath) {
			BeforeInit();

			dic.Clear();

			TextAsset listFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(StaticdataConstants.DEFAULT_STATICDATA_PATH + fileListPath + ".xml");
			// The list file names the data files, and each is loaded from the default path with
			// ".xml" appended.
			List<string> files = SerializerUtil.XmlToObject<List<string>>(listFile.text);

			foreach (string file in files) {
				LoadStaticDataArrayFromXMLFile(file);
			}
		}

		[OnSerializing]
		internal virtual void OnSerializing(StreamingContext context) {
			List<T> tmp = new List<T>();

			foreach (var v in dic.Values) {
				tmp.Add(v);
			}

			_list = tmp.ToArray();
		}

		[OnDeserialized]
		internal virtual void OnDeserialized(StreamingContext context) {
			dic = new Dictionary<string, T>();

			foreach (var v in _list) {
				// A repeated Id in _list throws ArgumentException and fails the whole
				// deserialization.
				dic.Add(v.Id, v);
			}
		}
	}
}
