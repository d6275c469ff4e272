/*
 * At start, removes the background effect, decoration mesh and water objects that the user
 * settings turn off, skipping any that are unassigned.
 */
using UnityEngine;

public class EnvironmentController : MonoBehaviour {
	public GameObject bgEffect;
	public GameObject decoMesh;
	public GameObject water;

	// Use this for initialization
	void Start () {
		if(!SingletonMonoBehaviour<UserSettingManager>.Instance.showBGEffect && bgEffect != null) {
			// Removed at once rather than at the end of the frame.
			DestroyImmediate(bgEffect);
		}
		
		if(!SingletonMonoBehaviour<UserSettingManager>.Instance.showDecoMesh && decoMesh != null) {
			DestroyImmediate(decoMesh);
		}
		
		if(!SingletonMonoBehaviour<UserSettingManager>.Instance.showWater && water != null) {
			DestroyImmediate(water);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
