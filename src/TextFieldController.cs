/*
 * Pools floating text labels cloned from a template that carries a TextFieldHeader. Add takes a
 * pooled object, resets and positions it, stores it under a new integer handle and hands its
 * header the colored, prefixed text. The header later calls Remove with that handle, which returns
 * the object to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextFieldController : MonoBehaviour
{
	public GameObject templateObject;
	public int initPoolSize = 5;
	public Vector3 offset = new Vector3();
	public string color = "000000";
	public string prefix = string.Empty;

	private bool initialized = false;
	private int index = 0;

	private GameObjectPool controlPool = new GameObjectPool();
	private Dictionary<int, GameObject> controlRef = new Dictionary<int, GameObject> ();
	private System.Text.StringBuilder builder = new System.Text.StringBuilder();

	void Awake()
	{
		// Without a template, or with a template lacking TextFieldHeader, initialized stays false
		// and every Add returns -1. The pool size comes from UserSettingManager.
		if(templateObject == null) return;

		if(templateObject.GetComponent<TextFieldHeader>() == null) return;

		controlPool.Init(gameObject.name, templateObject, SingletonMonoBehaviour<UserSettingManager>.Instance.expGoldUIPoolSize, gameObject, false);

		initialized = true;
		index = 0;
	}

	public int Add(Vector3 _pos, float _value, float duration)
	{
		// Mathf.Round sends halves to the even integer, so 12.5 shows "12" and 13.5 shows "14".
		return Add(_pos, Mathf.Round(_value).ToString(), duration);
	}

	public int Add(Vector3 _pos, string _value, float duration)
	{
		if(!initialized) return -1;

		GameObject go = controlPool.Get();
		if(go == null) return -1;

		InitChildObject(go);
		go.transform.localPosition = _pos + offset;

		controlRef.Add(index, go);
		
		builder.Length = 0;
		// Text is "[color]prefix value": color "ffcc00", prefix "+" and value "25" give
		// "[ffcc00]+25".
		builder.Append("[");
		builder.Append(color);
		builder.Append("]");
		builder.Append(prefix);
		builder.Append(_value);

		go.GetComponent<TextFieldHeader>().SetValue(this, index, builder.ToString(), duration);

		// Returns the handle and then advances it, so each Add gets a new handle; -1 means nothing
		// was shown.
		return index++;
	}
	
	public void Remove(int _index)
	{
		if(controlRef.ContainsKey(_index))
		{
			GameObject go = controlRef[_index];
			// The handle is dropped even when its object was already destroyed; only a live object
			// goes back to the pool.
			controlRef.Remove(_index);
			if(go == null) return;

			controlPool.Remove(go);
		}
	}
	
	public void UpdatePosition(int _index, Vector3 _pos)
	{
		if(controlRef.ContainsKey(_index))
		{
			GameObject go = controlRef[_index];
			if(!go) return;
			go.transform.localPosition = _pos + offset;
		}
	}

	private void InitChildObject(GameObject child)
	{
		Transform tr = child.transform;
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
	}
}
