/*
 * Serves Action records by name from a dictionary that is filled up front and then on demand.
 * InitBinary deserializes one binary file holding an array of actions into the dictionary. It also
 * reads a companion index file that maps names to per-item file paths. A name missing from the
 * dictionary is looked up in that index, and LoadData deserializes its single file. The result is
 * cached in the dictionary even when it is null.
 */
#pragma warning disable 0168 // declared but not used

using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

namespace StaticData {
	[System.Serializable]
	public class ActionStaticDatabase : StaticDatabase<Action> {
		protected Dictionary<string, string> _index = new Dictionary<string, string>();

		public ActionStaticDatabase() {
		}

		/// <summary>
		/// A miss calls LoadData and caches the result before checking it. An unknown name is
		/// therefore stored as null, and every later lookup of it throws at the second check
		/// without reading the index again.
		/// </summary>
		public override Action this[string name] {
			get {
				if (!dic.ContainsKey(name)) {
					Action action = LoadData(name);
					dic.Add(name, action);

					if (action == null) {
						throw new UnityException("StaticData " + typeof(Action).ToString() + ", Name : " + name + " NotFound");
					}
				}

				if (dic[name] == null) {
					throw new UnityException("StaticData " + typeof(Action).ToString() + ", Name : " + name + " NotFound");
				}

				return dic[name];
			}
		}

		/// <summary>
		/// Swaps the trailing marker for the index suffix, e.g. "Data/action_b.bytes" becomes
		/// "Data/action_index.bytes". A path without "_b.bytes" makes LastIndexOf return -1, and
		/// Substring then throws.
		/// </summary>
		protected static string GetIndexFilename(string path) {
			return path.Substring(0, path.LastIndexOf("_b.bytes")) + "_index.bytes";
		}

		protected override void InitBinary(string fileListPath) {
			string binpath = StaticDataManager.GetBinaryFilename(fileListPath);
			string indexpath = GetIndexFilename(binpath);

			try {
				string log = string.Empty;
				System.TimeSpan totalElapsed;

				Stopwatch sw = new Stopwatch();
				sw.Start();
				TextAsset resFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(binpath);
				Stream rawFile = new MemoryStream(resFile.bytes);
				BinaryFormatter bFormatter = new BinaryFormatter();
				sw.Stop();

				totalElapsed = sw.Elapsed;
				log += string.Format("\t  load = {0}\n", sw.Elapsed);

				sw.Start();
				Action[] rawDB = (Action[])bFormatter.Deserialize(rawFile);

				foreach (Action a in rawDB) {
					// Add throws on a repeated Id, so every Id in the array must be unique.
					dic.Add(a.Id, a);
				}

				sw.Stop();

				totalElapsed += sw.Elapsed;
				log += string.Format("\t deser = {0}\n", sw.Elapsed);

				// Index 로드.
				log = string.Format("[{0}] total = {1}\n", typeof(Action).Name, totalElapsed) + log;

				resFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(indexpath);
				rawFile = new MemoryStream(resFile.bytes);
				this._index = (Dictionary<string, string>)bFormatter.Deserialize(rawFile);
			} catch (System.Exception e) {
				throw e;
			}
		}

		private Action LoadData(string name) {
			// A name absent from the index yields null, which the indexer caches and reports as
			// NotFound.
			if (!_index.ContainsKey(name)) {
				return null;
			}

			try {
				TextAsset resFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(StaticdataConstants.BINARY_STATICDATA_PATH + _index[name]);
				Stream rawFile = new MemoryStream(resFile.bytes);
				System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
				sw.Start();
				BinaryFormatter bFormatter = new BinaryFormatter();
				Action action = (Action)bFormatter.Deserialize(rawFile);
				sw.Stop();

				return action;
			} catch (System.Exception e) {
				throw e;
			}
		}
	}
}
