namespace StaticData.DataStream
{
	/// <summary>
	/// Read(out ...) 형태로 부르는 쪽을 위한 StaticDataStream 확장입니다.
	/// (한 클래스 안에 ref / out 만 다른 Read 를 함께 둘 수 없어 따로 둡니다.)
	/// </summary>
	public static class StaticDataStreamOutExtensions
	{
		public static void Read(this StaticDataStream s, out int value)
		{
			value = s.ReadInt();
		}

		public static void Read(this StaticDataStream s, out float value)
		{
			value = s.ReadFloat();
		}

		public static void Read(this StaticDataStream s, out string value)
		{
			value = s.ReadString(true);
		}
	}
}
