/*
 * Holds inspector-set language and country strings. Both getters run Init once, lazily, before the
 * first read.
 */
using SecureTypeForUnity;
using StaticData;
using Lobby;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using UnityEngine;
using Locale;

public class LocaleEditorController : SingletonMonoBehaviour<LocaleEditorController> {
	public string _language;
	public string _country;
	bool initialized = false;

	public string language {
		get {
			if (!this.initialized) {
				this.initialized = true;
				this.Init();
			}
			return _language;
		}
	}
	
	public string country {
		get {
			if (!this.initialized) {
				this.initialized = true;
				this.Init();
			}
			return _country;
		}
	}
	
	public override void Init() {

	}
	
	public override void Awake() {
		// Only the first instance runs the base singleton Awake; later ones skip it.
		if(SingletonMonoBehaviour<LocaleEditorController>.IsInit == false) {	
			base.Awake();
		}
	}
}
