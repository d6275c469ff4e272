/*
 * Holds a record area in memory and hands out one shared StaticDataStream over it, moved to the
 * requested offset. ReadFrom must run before GetStream, and each GetStream call moves the position
 * for every holder of that stream.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using StaticData;
using StaticData.DataStream;

namespace StaticData.DynamicLoading {
	public class Body {
		MemoryStream _stream;
		StaticDataStream _staticDataStream;

		public Body() {
		}

		public void ReadFrom(Stream stream, long length) {
			byte[] totalBuffer = new byte[length];
			stream.Read(totalBuffer, 0, totalBuffer.Length);

			_stream = new MemoryStream(totalBuffer);
			_staticDataStream = new StaticDataStream(_stream);
		}

		public StaticDataStream GetStream(long position) {
			_stream.Position = position;
			return _staticDataStream;
		}
	}
}
