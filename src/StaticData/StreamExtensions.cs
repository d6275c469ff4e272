/*
 * Little-endian helpers that write and read sizes, 16-bit lengths and UTF-8 strings on a Stream.
 * Each Read method mirrors its Write method, so a value must be read back with the same method and
 * nullable flag it was written with.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace StaticData
{
	/// <summary>
	/// 정적 데이터 바이너리 포맷의 기본 값 읽기/쓰기 (리틀 엔디언).
	/// size = Int32 4바이트, length short = UInt16 2바이트,
	/// string = [nullable 이면 존재 여부 1바이트][UTF-8 바이트 수 (7비트 가변 길이)][UTF-8 바이트].
	/// </summary>
	public static class StreamExtensions
	{
		public static void WriteSize(this Stream stream, int size)
		{
			// A stackalloc span avoids a heap array for each four-byte write.
			Span<byte> buffer = stackalloc byte[4];
			BinaryPrimitives.WriteInt32LittleEndian(buffer, size);
			stream.Write(buffer);
		}

		public static int ReadSize(this Stream stream)
		{
			return BinaryPrimitives.ReadInt32LittleEndian(stream.ReadBytes(4));
		}

		public static void WriteLengthShort(this Stream stream, int length)
		{
			// Only 0..65535 fit the two-byte field, so anything else is rejected before writing.
			if (length < 0 || length > ushort.MaxValue)
			{
				throw new ArgumentOutOfRangeException("length", length, "length must be within 0..65535");
			}

			Span<byte> buffer = stackalloc byte[2];
			BinaryPrimitives.WriteUInt16LittleEndian(buffer, (ushort)length);
			stream.Write(buffer);
		}

		public static int ReadLengthShort(this Stream stream)
		{
			return BinaryPrimitives.ReadUInt16LittleEndian(stream.ReadBytes(2));
		}

		/// <summary>
		/// Seven bits per byte, low bits first, with the high bit set on every byte except the
		/// last. For example, 300 is written as 0xAC, 0x02.
		/// </summary>
		internal static void WriteLength(this Stream stream, int length)
		{
			uint value = (uint)length;
			while (value >= 0x80)
			{
				stream.WriteByte((byte)(value | 0x80));
				value >>= 7;
			}
			stream.WriteByte((byte)value);
		}

		internal static int ReadLength(this Stream stream)
		{
			uint value = 0;
			// At most five bytes are read, covering 35 bits. A fifth byte that still has its high
			// bit set is rejected as bad data.
			for (int shift = 0; shift < 35; shift += 7)
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					throw new EndOfStreamException();
				}

				value |= (uint)(b & 0x7F) << shift;
				if ((b & 0x80) == 0)
				{
					return (int)value;
				}
			}

			throw new InvalidDataException("bad length encoding");
		}

		/// <summary>
		/// nullable 이 false 이면 존재 여부를 쓰지 않으므로 null 을 쓸 수 없습니다.
		/// </summary>
		public static void Write(this Stream stream, string value, bool nullable)
		{
			if (nullable)
			{
				stream.WriteByte(value != null ? (byte)1 : (byte)0);
				if (value == null)
				{
					return;
				}
			}
			else if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			byte[] bytes = Encoding.UTF8.GetBytes(value);
			stream.WriteLength(bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}

		public static string ReadString(this Stream stream, bool nullable)
		{
			// In nullable form a zero flag byte means null, and any other flag value means a
			// length and UTF-8 bytes follow.
			if (nullable && stream.ReadBytes(1)[0] == 0)
			{
				return null;
			}

			int length = stream.ReadLength();
			return Encoding.UTF8.GetString(stream.ReadBytes(length));
		}

		/// <summary>
		/// Stream.Read may return fewer bytes than asked, so this loops until count bytes arrive.
		/// It throws if the stream ends first.
		/// </summary>
		internal static byte[] ReadBytes(this Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int offset = 0;
			while (offset < count)
			{
				int read = stream.Read(buffer, offset, count - offset);
				if (read <= 0)
				{
					throw new EndOfStreamException();
				}
				offset += read;
			}
			return buffer;
		}
	}
}
