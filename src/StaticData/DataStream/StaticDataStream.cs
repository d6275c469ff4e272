using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;

namespace StaticData.DataStream
{
	/// <summary>
	/// 정적 데이터를 필드 이름 없이 값만 순서대로 읽고 쓰는 스트림입니다.
	/// int / float = 4바이트 리틀 엔디언, bool / 존재 여부 = 1바이트, enum = int 값,
	/// size = Int32, length = 7비트 가변 길이, string = 존재 여부 + 길이 + UTF-8.
	/// 읽는 쪽은 쓴 순서 그대로 읽어야 합니다.
	/// </summary>
	public partial class StaticDataStream
	{
		Stream _stream;

		public StaticDataStream(Stream stream)
		{
			_stream = stream;
		}

		#region Exists / Size / Length
		public void WriteExists(bool exists)
		{
			_stream.WriteByte(exists ? (byte)1 : (byte)0);
		}

		public void WriteExists(object o)
		{
			WriteExists(o != null);
		}

		public bool ReadExists()
		{
			return ReadBool();
		}

		public void WriteSize(int size)
		{
			_stream.WriteSize(size);
		}

		public int ReadSize()
		{
			return _stream.ReadSize();
		}

		public void WriteLength(int length)
		{
			_stream.WriteLength(length);
		}

		public int ReadLength()
		{
			return _stream.ReadLength();
		}
		#endregion

		#region Write
		public void Write(int value)
		{
			Span<byte> buffer = stackalloc byte[4];
			BinaryPrimitives.WriteInt32LittleEndian(buffer, value);
			_stream.Write(buffer);
		}

		public void Write(float value)
		{
			Span<byte> buffer = stackalloc byte[4];
			BinaryPrimitives.WriteSingleLittleEndian(buffer, value);
			_stream.Write(buffer);
		}

		public void Write(bool value)
		{
			_stream.WriteByte(value ? (byte)1 : (byte)0);
		}

		public void Write(string value)
		{
			_stream.Write(value, true);
		}

		/// <summary>
		/// enum 은 정수 값으로 저장되고 ReadEnum 으로 읽습니다.
		/// </summary>
		public void Write(Enum value)
		{
			Write(Convert.ToInt32(value));
		}

		public void Write(IList<string> list)
		{
			WriteExists(list);
			if (list == null)
			{
				return;
			}

			WriteSize(list.Count);
			foreach (var item in list)
			{
				Write(item);
			}
		}

		/// <summary>
		/// 이 스트림의 처음부터 끝까지를 크기(Int32)와 함께 target 에 씁니다.
		/// </summary>
		public void WriteToWithSize(Stream target)
		{
			long position = _stream.Position;
			_stream.Position = 0;
			byte[] content = _stream.ReadBytes((int)_stream.Length);
			_stream.Position = position;

			target.WriteSize(content.Length);
			target.Write(content, 0, content.Length);
		}
		#endregion

		#region Read
		public int ReadInt()
		{
			return BinaryPrimitives.ReadInt32LittleEndian(_stream.ReadBytes(4));
		}

		public float ReadFloat()
		{
			return BinaryPrimitives.ReadSingleLittleEndian(_stream.ReadBytes(4));
		}

		bool ReadBool()
		{
			return _stream.ReadBytes(1)[0] != 0;
		}

		public string ReadString(bool nullable)
		{
			return _stream.ReadString(nullable);
		}

		/// <summary>
		/// 로케일 키 문자열을 읽습니다 (번역은 쓰는 쪽에서 Locale 로 합니다).
		/// </summary>
		public string ReadLocale()
		{
			return ReadString(true);
		}

		public int ReadEnum()
		{
			return ReadInt();
		}

		public void ReadEnum<T>(ref T value) where T : struct, Enum
		{
			value = (T)Enum.ToObject(typeof(T), ReadEnum());
		}

		public void Read(ref int value)
		{
			value = ReadInt();
		}

		public void Read(ref float value)
		{
			value = ReadFloat();
		}

		public void Read(ref bool value)
		{
			value = ReadBool();
		}

		public void Read(ref string value)
		{
			value = ReadString(true);
		}

		public void Read(ref string[] value)
		{
			if (!ReadExists())
			{
				value = null;
				return;
			}

			value = new string[ReadSize()];
			for (int i = 0; i < value.Length; i++)
			{
				value[i] = ReadString(true);
			}
		}
		#endregion
	}
}
