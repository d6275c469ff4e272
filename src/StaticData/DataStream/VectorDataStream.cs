namespace StaticData.DataStream
{
	/// <summary>
	/// Vector3Data 는 존재 여부 다음에 x, y, z 순서로 저장합니다.
	/// </summary>
	public static class VectorDataStream
	{
		public static void Write(this StaticDataStream s, Vector3Data o)
		{
			s.WriteExists(o);
			if (o == null)
			{
				return;
			}

			s.Write(o.x);
			s.Write(o.y);
			s.Write(o.z);
		}

		public static void Read(this StaticDataStream s, ref Vector3Data o)
		{
			if (!s.ReadExists())
			{
				o = null;
				return;
			}

			o = new Vector3Data();
			s.Read(ref o.x);
			s.Read(ref o.y);
			s.Read(ref o.z);
		}
	}
}
