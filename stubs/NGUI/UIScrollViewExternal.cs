// Stand-in for an NGUI add-on: UIScrollViewExternal, a scroll list that makes one item per entry from its item prefab
// and hands each to the caller to fill (UIListItem.Target is the item's object).
using System.Collections.Generic;
using UnityEngine;

public class UIListItem
{
	public GameObject Target;
	public int Index;
}

public class UIScrollViewExternal : MonoBehaviour
{
	public delegate void ChangeIndexDelegate(UIListItem item, int index);

	public GameObject itemPrefab;
	public float itemSize = 100f;
	public bool horizontal;

	readonly List<UIListItem> items = new List<UIListItem>();
	ChangeIndexDelegate onChange;

	public void Init(int count, ChangeIndexDelegate onChangeIndex)
	{
		Init(count, onChangeIndex, itemPrefab);
	}

	// 목록을 count 개로 새로 만든다 (있던 항목은 치운다): 항목 번호는 0 부터.
	public void Init(int count, ChangeIndexDelegate onChangeIndex, GameObject prefab)
	{
		RemoveAll();
		onChange = onChangeIndex;
		for (int i = 0; i < count; i++)
		{
			GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("Item");
			go.transform.SetParent(transform, false);
			go.SetActive(true);
			UIListItem item = new UIListItem { Target = go, Index = items.Count };
			items.Add(item);
			Place(item);
			if (onChangeIndex != null)
				onChangeIndex(item, item.Index);
		}
	}

	public void RemoveItem(int index)
	{
		if (index < 0 || index >= items.Count)
			return;
		Destroy(items[index].Target);
		items.RemoveAt(index);
		// 뒤의 항목은 한 칸씩 당겨지고, 새 자리의 항목으로 다시 채워진다.
		for (int i = index; i < items.Count; i++)
		{
			items[i].Index = i;
			Place(items[i]);
			if (onChange != null)
				onChange(items[i], i);
		}
	}

	public void RemoveAll()
	{
		foreach (UIListItem item in items)
			Destroy(item.Target);
		items.Clear();
	}

	public void ResetPosition()
	{
		UIScrollView scrollView = GetComponent<UIScrollView>() ?? GetComponentInParent<UIScrollView>();
		if (scrollView != null)
			scrollView.ResetPosition();
	}

	// 목록을 delta만큼 스크롤한다 (UIScrollView.Scroll과 같은 방식).
	public void Scroll(float delta)
	{
		UIScrollView scrollView = GetComponent<UIScrollView>() ?? GetComponentInParent<UIScrollView>();
		if (scrollView != null)
			scrollView.Scroll(delta);
	}

	// 항목은 itemSize 간격으로 한 줄로 놓인다.
	void Place(UIListItem item)
	{
		float offset = item.Index * itemSize;
		item.Target.transform.localPosition = horizontal ? new Vector3(offset, 0f, 0f) : new Vector3(0f, -offset, 0f);
	}
}
