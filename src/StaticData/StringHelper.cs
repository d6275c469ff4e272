/// <summary>
/// 문자열 도우미.
/// </summary>
public static class StringHelper
{
	public static string Format(string format, params object[] args)
	{
		return string.Format(format, args);
	}
}
