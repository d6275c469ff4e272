using System.Collections.Generic;

/// <summary>
/// 키 순서로 정렬된 멀티맵: 한 키에 여러 값을 추가 순서대로 담습니다.
/// (예: 레벨별 수락 가능한 퀘스트 Id 목록)
/// </summary>
public class MultiSortedDictionary<TKey, TValue> : SortedDictionary<TKey, List<TValue>>
{
	public void Add(TKey key, TValue value)
	{
		List<TValue> values;
		if (!TryGetValue(key, out values))
		{
			values = new List<TValue>();
			base.Add(key, values);
		}
		values.Add(value);
	}
}
