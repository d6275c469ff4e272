/*
 * Keeps one pooled HP gauge per string key, plus pooled floating damage labels, under this object.
 * Init must run first; until then, adding gauges and showing damage do nothing. A gauge is taken
 * from the pool on the first add for a key, then found by that key for position and value updates,
 * and returned to the pool on remove.
 */
using UnityEngine;
using System.Collections.Generic;

public class GaugeHpController : MonoBehaviour {
	public GameObject gaugeHp;
	public GameObject damageTxt;
	public GameObject damageCriticalTxt;

	int layer;
	bool isInit = false;
	GameObjectPool gaugeHpPool = new GameObjectPool();
	UILabelObjectPool damageTxtPool = new UILabelObjectPool();
	Dictionary<string, GameObject> gaugeHpDic = new Dictionary<string, GameObject> ();

	void Awake () {
	}
	public void Init(){
		gaugeHpPool.Init(gameObject.name, gaugeHp, 25, gameObject, true);
		damageTxtPool.Init(gameObject.name, damageTxt, SingletonMonoBehaviour<UserSettingManager>.Instance.damageUIPoolSize, gameObject);

		// The layer is cached so that every pooled child is put on the same layer as this object.
		layer = gameObject.layer;

		isInit = true;
	}

	void Start () {
		
	}
	
	void Update () {
	
	}

	public void OnAddHpGauge(string _index, string _type, float _max, float _current){

		if(!isInit) return;

		GameObject obj = null;

		// A repeated key reuses its existing gauge instead of taking another one from the pool.
		if (gaugeHpDic.ContainsKey (_index)) {
			obj = gaugeHpDic[_index];
		} else {
			obj = gaugeHpPool.Get();
			InitChildObject (obj);
			
			gaugeHpDic.Add (_index, obj);
		}
		
		IncreaseprogressBar id = obj.GetComponent<IncreaseprogressBar> ();
		// The value is passed as a percentage: current 30 of max 120 gives 25.
		id.OnSetGaugeValue(_current/_max * 100);
		id.OnSetGaugeType (_type);
		obj.transform.localScale = Vector3.one;
	}


	void InitChildObject(GameObject child){
		Transform newTransform = child.transform;
		newTransform.localPosition = Vector3.zero;
		newTransform.localRotation = Quaternion.identity;
		newTransform.localScale = Vector3.one;
		child.layer = layer;
	}

	void InitChildObject(UILabel child){
		Transform newTransform = child.cachedTransform;
		newTransform.localPosition = Vector3.zero;
		newTransform.localRotation = Quaternion.identity;
		// Labels take FloatingHeader.fontSize as their scale rather than one.
		newTransform.localScale = FloatingHeader.fontSize;
		child.cachedGameObject.layer = layer;
	}

	public void OnRemoveHpGauge(string _index){
		if (gaugeHpDic.ContainsKey (_index)) {
			GameObject obj = gaugeHpDic [_index];

			// A destroyed gauge tests false here, so the method stops early and its key stays in
			// the dictionary.
			if (!obj) {
				return;// call by ragdoll so return nothing
			}

			gaugeHpDic.Remove (_index);
			gaugeHpPool.Remove(obj);
		}
	}

	public void OnUpdateHpGaugePos(string _index, Vector3 _pos){
		if (gaugeHpDic.ContainsKey (_index)) {
			GameObject obj = gaugeHpDic [_index];

			if (!obj) {
				return;// call by ragdoll so return nothing
			}

			// The gauge is placed 100 units left of and 50 units below the given position.
			Vector3 offset = new Vector3(-100, -50, 0);
			obj.transform.localPosition = _pos + offset;
		}
	}

	public void OnUpdateHpGaugeValue(string _index, float _max, float _current){
		if (gaugeHpDic.ContainsKey (_index)) {
			GameObject obj = gaugeHpDic [_index];

			if (!obj) {
				return;// call by ragdoll so return nothing
			}

			obj.GetComponent <IncreaseprogressBar>().OnSetGaugeValue(_current/_max * 100);
		}
	}

	public void OnShowDamage(float _value, Vector3 _pos, FloatingHeader.HeaderType headerType, FloatingHeader.DefType defType){

		if(!isInit) return;

		UILabel damage = damageTxtPool.Get ();
		
		// When the pool hands back no label, this damage is simply not shown.
		if (damage == null) {
			return;
		}
		
		InitChildObject (damage);

		Vector3 offset = new Vector3(-50, 0, 0);
		// Damage text sits 50 units left of the given position.
		damage.transform.localPosition =  _pos+offset;
		damage.GetComponent<FloatingHeader>().OnSetDamageValue(_value, this, headerType, defType);
	}

	public void OnRemoveDamageText(UILabel go){
		damageTxtPool.Remove (go);
	}
}
