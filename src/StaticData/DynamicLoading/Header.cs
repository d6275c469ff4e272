/*
 * Maps each record id to its byte offset in the body and writes or reads that table as a prefix.
 * The prefix is a size field, a 16-bit entry count, then each id followed by a 4-byte offset.
 * WriteTo builds the table in memory first so its length is known before the size is written.
 * ReadFrom reads the fields back in the same order.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

using StaticData;

namespace StaticData.DynamicLoading {

	public class Header {
		int _contentSize;
		int _itemCount;

		readonly int lengthSize = 4; // sizeof(System.Int32);
		readonly int countSize = 2; // sizeof(System.UInt16);
		readonly int offsetSize = 4; // sizeof(System.Int32);

		Dictionary<string, int> _offsetTable = new Dictionary<string, int>();

		public Header() {
		}

		/// <summary>
		/// Size of the whole header, e.g. a 30-byte table gives _contentSize 32 including the
		/// count, and TotalSize 36 including the size field.
		/// </summary>
		public int TotalSize {
			get {
				return _contentSize + lengthSize;
			}
		}

		public int Count {
			get {
				return _itemCount;
			}
		}

		public Dictionary<string, int>.KeyCollection Keys {
			get {
				return _offsetTable.Keys;
			}
		}

		public int this[string name] {
			get {
				return _offsetTable[name];
			}
		}

		public void Add(string id, int offset) {
			_offsetTable.Add(id, offset);
		}

		public void WriteTo(Stream stream) {
			MemoryStream tableStream = new MemoryStream();

			foreach (KeyValuePair<string, int> kv in _offsetTable) {
				tableStream.Write(kv.Key, false);
				tableStream.Write(System.BitConverter.GetBytes(kv.Value), 0, offsetSize);
			}

			_contentSize = (int)tableStream.Length + countSize;
			_itemCount = _offsetTable.Count;

			stream.WriteSize(_contentSize);
			stream.WriteLengthShort(_itemCount); // <= 65535
			tableStream.WriteTo(stream);
		}

		public void ReadFrom(Stream stream) {
			_contentSize = stream.ReadSize();
			_itemCount = stream.ReadLengthShort(); // <= 65535
			_offsetTable = new Dictionary<string, int>(_itemCount);

			byte[] offsetBytes = new byte[offsetSize];
			for (int i = 0; i < _itemCount; i++) {
				string id = stream.ReadString(false);

				stream.Read(offsetBytes, 0, offsetBytes.Length);
				// BitConverter uses the machine's byte order, matching the GetBytes call in
				// WriteTo.
				int offset = System.BitConverter.ToInt32(offsetBytes, 0);

				_offsetTable.Add(id, offset);
			}
		}

		public long GetOffset(string name) {
			return _offsetTable[name];
		}

		public bool Contains(string name) {
			return _offsetTable.ContainsKey(name);
		}
	}
}
