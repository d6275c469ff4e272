/*
 * Stores items of one type as a header of offsets followed by a body of separately serialized
 * records. The serializer is the formatter named by a FormatterAttribute on T. WriteToStream
 * serializes every cached item. ReadFromStream reads the header and keeps the body bytes, then
 * either deserializes all records at once or, when built with useDynamic, leaves Load to decode
 * them one name at a time on first lookup. Enumerating keys or values forces a full load, while
 * Count reads the header.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Diagnostics;

using StaticData;
using StaticData.Formatter;
using StaticData.DataStream;

namespace StaticData {
	public class DynamicLoadingStaticDatabase<T> : StaticDatabase<T>, IStaticDatabase where T : IStaticData, new() {
		bool _useDynamic;

		protected StaticData.DynamicLoading.Header _header;
		protected StaticData.DynamicLoading.Body _body;
		protected StaticDataFormatter<T> _formatter;

		public DynamicLoadingStaticDatabase(bool useDynamic = false) {
			_useDynamic = useDynamic;
		}

		protected StaticDataFormatter<T> Formatter {
			get {
				if (_formatter == null) {
					_formatter = GetFormatter();
				}

				return _formatter;
			}
		}

		/// <summary>
		/// Returns null when T has no FormatterAttribute. The attribute's type must derive from
		/// StaticDataFormatter&lt;T&gt; and have a parameterless constructor, or the cast or
		/// CreateInstance throws.
		/// </summary>
		protected static StaticDataFormatter<T> GetFormatter() {
			object[] attrs = typeof(T).GetCustomAttributes(false);

			FormatterAttribute formatAttr = (FormatterAttribute)Array.Find(attrs, obj => {
				return obj is FormatterAttribute;
			});

			if (formatAttr == null) {
				return null;
			}

			var staticDataFormatter = (StaticDataFormatter<T>)Activator.CreateInstance(formatAttr.FormatterType);

			return staticDataFormatter;
		}

		void VerifyData(T data, T deserialized) {
			try {
				DataComparer.DeepCompare(data, deserialized);
			} catch (Exception e) {
				throw new UnityException(string.Format("Compare id : {0}, {1}, Fail.\n{2}", typeof(T).Name, data.Id, e.Message));
			}
		}

		public void WriteToStream(Stream stream) {
			_header = new StaticData.DynamicLoading.Header();

			MemoryStream bodyStream = new MemoryStream();

			// 1. Header 만들기. dic에 정장된 객체의 StreamLength Sum.
			foreach (T data in dic.Values) {
				// Offsets are positions within the body alone, recorded before each record is
				// appended, so the first item gets 0.
				_header.Add(data.Id, (int)bodyStream.Position);

				StaticDataStream s = new StaticDataStream(new MemoryStream());

				try {
					Formatter.Serialize(s, data);
				} catch (Exception e) {
					throw e;
				}

				s.WriteToWithSize(bodyStream);
			}

			_header.WriteTo(stream);
			bodyStream.WriteTo(stream);
		}

		public void ReadFromStream(Stream stream) {
			_header = new StaticData.DynamicLoading.Header();
			_header.ReadFrom(stream);

			_body = new StaticData.DynamicLoading.Body();
			// The body is taken to run from the end of the header to the end of the stream, e.g. a
			// 1000-byte stream with a 36-byte header gives a 964-byte body. This assumes the
			// stream started at position 0.
			_body.ReadFrom(stream, stream.Length - _header.TotalSize);

			dic.Clear();

			if (!_useDynamic) {
				LoadAll();
			}
		}

		public void ToBinary(string path) {
			string binpath = StaticDataManager.GetBinaryFilename("Assets/" + StaticdataConstants.BINARY_STATICDATA_PATH + path);

			using (FileStream fileStream = new FileStream(binpath, FileMode.Create)) {
				WriteToStream(fileStream);
				fileStream.Close();
			};
		}

		protected override void InitBinary(string fileListPath) {
			try {
				string log = string.Empty;
				System.TimeSpan totalElapsed;

				Stopwatch sw = new Stopwatch();

				sw.Start();
				TextAsset resFile = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(fileListPath + "_b.bytes");
				Stream rawStream = new MemoryStream(resFile.bytes);
				sw.Stop();

				totalElapsed = sw.Elapsed;
				log += string.Format("\t  load = {0}\n", sw.Elapsed);

				sw.Start();
				ReadFromStream(rawStream);
				sw.Stop();

				totalElapsed += sw.Elapsed;
				log += string.Format("\t deser = {0}\n", sw.Elapsed);

				log = string.Format("[{0}] total = {1}\n", typeof(T).Name, totalElapsed) + log;
			} catch (System.Exception e) {
				throw e;
			}
		}

		public T Load(string name) {
			if (!_header.Contains(name)) {
				return default(T);
			}

			// The +4 skips the 4-byte size field that sits ahead of each record's data at its
			// offset.
			T item = Formatter.Deserialize(_body.GetStream(_header.GetOffset(name) + 4));
			item.OnDeserialized();
			dic.Add(item.Id, item);

			return item;
		}

		public void LoadAll() {
			if (_body == null) {
				return;
			}

			// Clears first so items already loaded one at a time are not added twice. Dropping
			// _body afterwards makes later calls return at once.
			dic.Clear();

			foreach (var key in _header.Keys) {
				if (dic.ContainsKey(key)) {
					continue;
				}

				try {
					var d = Formatter.Deserialize(_body.GetStream(_header.GetOffset(key) + 4));
					d.OnDeserialized();
					dic.Add(d.Id, d);
				} catch (System.Exception e) {
					throw e;
				}
			}

			_body = null;
		}

		public override Dictionary<string, T>.KeyCollection Keys {
			get {
				// A count that differs from the header's means some records are not yet decoded.
				if (_header.Count != dic.Count) {
					LoadAll();
				}

				return dic.Keys;
			}
		}

		public override Dictionary<string, T>.ValueCollection Values {
			get {
				if (_header.Count != dic.Count) {
					LoadAll();
				}

				return dic.Values;
			}
		}

		public override T this[string name] {
			get {
				if (!dic.ContainsKey(name)) {
					T item = Load(name);

					// A name not in the header is cached as default(T), so ContainKey later
					// reports false and the check below throws NotFound.
					if (item == null) {
						dic.Add(name, default(T));
					}
				}

				if (!dic.ContainsKey(name) || dic[name] == null) {
					throw new UnityException("StaticData " + typeof(T).ToString() + ", Name : " + name + " NotFound");
				}

				return dic[name];
			}
		}

		public override bool ContainKey(string name) {
			if (!dic.ContainsKey(name)) {
				T item = Load(name);

				if (item == null) {
					dic.Add(name, default(T));
				}
			}

			return dic.ContainsKey(name) && dic[name] != null;
		}

		public override int Count() {
			// Counts every record in the header, whether decoded or not.
			return _header.Count;
		}
	}
}
