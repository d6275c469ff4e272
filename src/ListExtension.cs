namespace System.Collections.Generic
{
	/// <summary>
	/// 리스트, 배열, 딕셔너리가 null이거나 비었는지.
	/// </summary>
	public static class ListExtension
	{
		public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}
	}
}
