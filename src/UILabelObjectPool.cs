using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fixed-size pool of label objects made from one prefab under a parent. Get returns null once
/// every label is in use; Remove hands a label back.
/// </summary>
public class UILabelObjectPool
{
	Stack<UILabel> pool = new Stack<UILabel>();
	GameObject poolRoot;

	public void Init(string name, GameObject prefab, int initialSize, GameObject parentGo)
	{
		this.poolRoot = parentGo;
		this.poolRoot.name = name;

		for (int i = 0; i < initialSize; ++i)
		{
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			go.transform.parent = this.poolRoot.transform;
			go.SetActive(false);
			UILabel label = go.GetComponent<UILabel>();
			if (label != null)
				pool.Push(label);
		}
	}

	public UILabel Get()
	{
		if (pool.Count <= 0)
			return null;

		UILabel result = pool.Pop();
		result.gameObject.QuietSendMessage(MessageConstants.INIT);
		result.gameObject.SetActive(true);
		return result;
	}

	public void Remove(UILabel label)
	{
		if (label == null)
			return;
		label.gameObject.SetActive(false);
		pool.Push(label);
	}
}
