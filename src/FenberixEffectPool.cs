/*
 * Reuses effect instances through per-name stacks. ValidatePool registers a template from a
 * creation delegate or from the caller, and CreateInstance clones it up to a cap, names each clone
 * after the key and parks it inactive under this object. Pop activates an instance after
 * InitEffect, creating one on demand, and Push returns it to its stack by name. Pools whose
 * template holds a FenberixSoundController are throttled by a per-pool cooldown that Update counts
 * down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FenberixEffectPool : MonoBehaviour
{
	public delegate GameObject CreateDelegate (string name);
	
	/*===============================================================
	 *	Enum & Class 
	 *==============================================================*/	
	private class PoolData
	{
		public GameObject templateObject;
		public Stack<GameObject> pool = new Stack<GameObject>();
		/// <summary>
		/// Counts every instance created for this name, handed-out ones included, unlike
		/// pool.Count; the size caps compare against this.
		/// </summary>
		public int poolSize = 0;
		public bool isSoundPool = false;
		/// <summary>
		/// Seconds left before a sound pool may pop again; Update lowers it every frame, so it can
		/// go negative.
		/// </summary>
		public float soundInterval = 0;
	}
	
	
	/*===============================================================
	 *	Static Member
	 *==============================================================*/
	private static FenberixEffectPool _instance;
	public static int DEFAULT_MAX_EFFECT_POOL_SIZE = 20;
	public static int DEFAULT_MAX_SOUND_POOL_SIZE = 20;
	private static float DEFAULT_SOUND_INTERVAL = 0.1f;
	/// <summary>
	/// Uses a pool already in the scene if one exists, otherwise creates a host GameObject with a
	/// new one.
	/// </summary>
	public  static FenberixEffectPool instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(FenberixEffectPool)) as FenberixEffectPool;
				if(_instance == null) {
					GameObject go = new GameObject("_FenberixEffectPool");
					_instance = go.AddComponent<FenberixEffectPool>();
					_instance.soundInterval = 0;
				}
			}
			return _instance;
		}
	}
		
	public static bool isActive {
		get { return _instance != null; }
	}
	
	/// <summary>
	/// Always returns null, so with this delegate new names fail validation and only pools given an
	/// explicit template can serve.
	/// </summary>
	public static GameObject DefauleCreateFunction(string name)
	{
		GameObject go = null;

		return go;
	}
	
	
	/*===============================================================
	 *	Member
	 *==============================================================*/
	private CreateDelegate CreateFunc = null;
	Dictionary<string, PoolData> pool = new Dictionary<string, PoolData>();
	public float soundInterval {
		get; set;
	}
	
	private int _maxEffectPoolSize = DEFAULT_MAX_EFFECT_POOL_SIZE;
	public  int maxEffectPoolSize {
		set { _maxEffectPoolSize = value; }
	}
	
	/// <summary>
	/// Read from user settings only in Preload, so the _Low template lookup depends on Preload
	/// having run.
	/// </summary>
	private bool useLowQualityEffect;
	
	/*===============================================================
	 *	Public
	 *==============================================================*/
	public bool IsInitCreateFunc()
	{
		return (CreateFunc != null);
	}
	
	public void SetCreateFunc(CreateDelegate func)
	{
		if(func == null)
		{
			CreateFunc = new CreateDelegate(DefauleCreateFunction);
		}
		else
		{
			CreateFunc = func;
		}
	}
	
	
	/// <summary>
	/// Only pools still without instances are filled, so repeated calls add nothing; the looping
	/// NPC mark gets 15 instances past the cap, other names count instances within it.
	/// </summary>
	public void Preload(List<string> l, int count)
	{
		useLowQualityEffect = SingletonMonoBehaviour<UserSettingManager>.Instance.useLowQualityEffect;
		
		foreach(string name in l)
		{
			if(ValidatePool(name))
			{
				if(pool[name].poolSize < 1)
				{
					if(name == "Effect/Prefab/Common/Npc_Mark_Looping_P")
					{
						for (int i = 0; i < 15; ++i) {
							CreateInstance(name, true);
						}
					}
					else
					{
						for(int i = 0; i < count; ++i) {
							CreateInstance(name, false);
						}
					}
				}
			}
		}
	}
	
	public void AddPool(string name, int size)
	{
		if(CreateFunc == null) {
			FenberixLogger.LogError("[FenberixEffectPool.AddPool] Create Function not set.");
			return;
		}
		
		GameObject go = CreateFunc(name);
		if(go != null) {
			AddPool(name, go, size);
		} else {
			FenberixLogger.LogError("[FenberixEffectPool.AddPool] Unable to create prefab objct : " + name); 	
		}
	}
	
	public void AddPool(string name, GameObject obj, int size)
	{
		ValidatePool(name, obj);
		
			for(int i = 0; i < size; ++i)
			{
				CreateInstance(name, false);
			}
	}
		
	/// <summary>
	/// Example: a pop sets the cooldown to 0.1; with 0.03 s frames it is 0.01 after three Update
	/// calls, still blocking, and -0.02 after four, allowing the next pop.
	/// </summary>
	private bool IsAbleToPlay(PoolData pool)
	{
		if(pool.isSoundPool)
		{
			if(pool.soundInterval > 0f) {
				return false;
			}
			pool.soundInterval = DEFAULT_SOUND_INTERVAL;
		}
		
		return true;
	}
	
	private bool CheckSoundPool(GameObject templateData)
	{
		if(templateData == null) {
			return false;
		}
		
		if(templateData.GetComponent<FenberixSoundController>() != null) {
			return true;
		}
		
		foreach(Transform t in templateData.transform)
		{
			if(CheckSoundPool(t.gameObject)) {
				return true;
			}
		}
		
		return false;
	}
	
	public GameObject Pop(string name)
	{
		// Without a delegate only existing pools are served; with one, an unknown name gets a pool
		// built on demand.
		if(CreateFunc == null)
		{
			if(!pool.ContainsKey(name)) {
				return null;
			}
		}
		else if(!ValidatePool(name)) {
			return null;
		}
		
		if(pool[name].pool.Count <= 0)
		{
			// Adds one instance; the stack stays empty when the cap is reached, and the pop then
			// returns null.
			CreateInstance(name, false);
			if(pool[name].pool.Count <= 0)
			{
				return null;
			}
		}
		
		// Throttling runs after the on-demand instance is created, so a refused pop leaves that
		// instance idle in the stack.
		if(!IsAbleToPlay(pool[name])) {
			return null;
		}
		GameObject obj = pool[name].pool.Pop();
		obj.GetComponent<FenberixEffectSystem>().InitEffect();
		obj.SetActive(true);
		
		return obj;
	}
	
	public void Push(GameObject obj)
	{
		if(obj == null) {
			FenberixLogger.LogError("[FenberixEffectPool.Push] Trying to push null object.");
			return;
		}
		
		// Relies on the clone's name still equal to its pool key; Push neither deactivates nor
		// reparents the object.
		if(!pool.ContainsKey(obj.name)) {
			FenberixLogger.LogError("FenberixEffectPool.Push] not exist object in pool : " + obj.name);
			return;
		}
		
		pool[obj.name].pool.Push(obj);
	}
	
	public bool IsExistEffect(string name)
	{
		return pool.ContainsKey(name);
	}
	
	/*===============================================================
	 *	Private
	 *==============================================================*/
	private bool ValidatePool(string name)
	{

			if(!pool.ContainsKey(name))
			{
				PoolData data = new PoolData();
				if(useLowQualityEffect)
				{
					// Forms the _Low name in a shared StringBuilder cleared first; if that
					// template is missing the plain name is used.
					StringBuilder buf = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
					buf.Length = 0;
					buf.Append(name).Append("_Low");
					data.templateObject = CreateFunc(buf.ToString());
				}
				
				if(data.templateObject == null) {
					data.templateObject = CreateFunc(name);
				}
				
				data.isSoundPool = CheckSoundPool(data.templateObject);
				if(data.templateObject == null) {
					FenberixLogger.Log("[FenberixEffectPool.ValidatePool]Unable to create template effect : " + name);
					return false;
				}
				
				pool.Add(name, data);
			}
		
		return true;
	}
	
	private bool ValidatePool(string name, GameObject templateObj)
	{
		if(!pool.ContainsKey(name))
		{
			PoolData data = new PoolData();
			data.templateObject = templateObj;
			data.isSoundPool = CheckSoundPool(data.templateObject);
			if(data.templateObject == null) {
				FenberixLogger.Log("[FenberixEffectPool.ValidatePool]Unable to create template effect : " + name);
				return false;
			}
			pool.Add(name, data);
		}
		
		return true;
	}
	
	private void CreateInstance(string name, bool ignoreMaxPoolSize)
	{
		if(!ignoreMaxPoolSize)
		{
			// Sound pools cap at DEFAULT_MAX_SOUND_POOL_SIZE, others at _maxEffectPoolSize; with
			// the default 20, a poolSize of 20 adds nothing.
			if(pool[name].poolSize >= (pool[name].isSoundPool ? DEFAULT_MAX_SOUND_POOL_SIZE : _maxEffectPoolSize))
			{
				return;
			}
		}
		// This name is limited to one instance even when the cap is ignored.
		if(name == "Effect/Prefab/Common/Levelup_01" && pool[name].poolSize >= 1)
		{
			return;
		}

	
		GameObject obj = GameObject.Instantiate(pool[name].templateObject) as GameObject;

		if(obj == null) {
			FenberixLogger.LogError("[FenberixEffectPool.CreateInstance] Cannot instantiate effect : " 
				+ pool[name].templateObject.name + ".prefab");
			return;
		}
		
		FenberixEffectSystem sys = obj.GetComponent<FenberixEffectSystem>();
		if(sys == null) {
			Destroy(obj);
			FenberixLogger.LogError("[FenberixEffectPool.CreateInstance] FenberixEffectSystem not found : " 
					+ pool[name].templateObject.name + ".prefab");
			return;
		}
		
		sys.fromPool = true;
		// Renaming to the key drops Unity's (Clone) suffix so Push can find the pool by obj.name.
		obj.name = name;
		obj.transform.parent = this.gameObject.transform;
		obj.SetActive(false);
		pool[name].poolSize++;

		pool[name].pool.Push(obj);
	}
	
	private void Update()
	{
		foreach(KeyValuePair<string, PoolData> p in pool)
		{
			p.Value.soundInterval -= Time.deltaTime;
		}
	}
}
