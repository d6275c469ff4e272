namespace StaticData.DataStream
{
	public partial class StaticDataStream
	{
		/// <summary>
		/// 로케일은 번역된 문자열이 아니라 키 문자열을 저장합니다 (ReadLocale 로 읽음).
		/// 이 오버로드가 없으면 Locale 이 string 으로 암시적 변환되어 번역문이 저장됩니다.
		/// </summary>
		public void Write(global::Locale.Locale value)
		{
			Write(value == null ? null : value.keyString);
		}
	}
}
