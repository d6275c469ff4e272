/*
 * Runs timed scale and shake effects on a list of objects. While activated, it adds up elapsed
 * time and fires each effect once its delay has passed. Deactivating resets the clock and lets
 * every effect fire again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomTweenController : MonoBehaviour 
{
	private float tick = 0.0f;

	public bool isActivated { get; set; }
	public List<GameObject> tweenObjectList = new List<GameObject>();
	
	public enum EffectType
	{
		SCALE = 0,
		SHAKE,
	}
	
	[System.Serializable]
	public class EffectData
	{
		
		public EffectType type;
		public float delay;
		public float value;
		public float speed;
		
		internal bool activated;
	}
	
	public List<EffectData> effectList = new List<EffectData>();
	
	
	/// <summary>
	/// Start fills this with the local positions of tweenObjectList, in the same order, so shakes
	/// can restore them by index.
	/// </summary>
	List<Vector3> tweenObjectPos = new List<Vector3>();
	
	void Start() 
	{
		foreach(GameObject o in tweenObjectList)
		{
			tweenObjectPos.Add(o.transform.localPosition);
		}
	}
	
	void Update () 
	{
		if(isActivated)
		{
			tick += Time.deltaTime;
			
			foreach(EffectData data in effectList)
			{
				// The activated flag makes each effect fire only once per activation.
				if(tick < data.delay || data.activated == true) continue;
				
				data.activated = true;
				if(data.type == EffectType.SCALE) scaleObjects(data);
				else if(data.type == EffectType.SHAKE) StartCoroutine(shakeObjects(data));
			}
		}
		else
		{
			tick = 0.0f;
			foreach(EffectData data in effectList)
			{
				data.activated = false;
			}
		}
	}
	
	void scaleObjects(EffectData data)
	{
		foreach(GameObject go in tweenObjectList)
		{
			iTween.ScaleTo(go, Vector3.one * data.value, data.speed);
			// The second tween waits speed seconds, then returns the scale to 1. For example,
			// speed 0.5 grows the objects to value over 0.5s, then shrinks them back over the next
			// 0.5s.
			iTween.ScaleTo(go, iTween.Hash( "scale",  Vector3.one, "time",  data.speed,  "delay", data.speed ));
		}
	}
		
	IEnumerator shakeObjects(EffectData data)
	{
		foreach(GameObject go in tweenObjectList)
		{
			iTween.ShakePosition( go, Vector3.one * 0.01f * data.value, data.speed );
		}
		
		yield return new WaitForSeconds(data.speed);
		
		// This relies on tweenObjectList having the same count and order as it had at Start.
		for(int i = 0; i < tweenObjectList.Count; i++)
		{
			tweenObjectList[i].transform.localPosition = tweenObjectPos[i];
		}
	}
}
