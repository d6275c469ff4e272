/*
 * Spawns an effect prefab as a child at an offset and attaches its effect system to this object.
 * On finish, it tells that system to end and then removes every child.
 */
using UnityEngine;

public class UI3DEffectController : MonoBehaviour {
	public GameObject EffectPrefab;

	private GameObject effect = null;
	public Vector3 offset = Vector3.zero;

	public void StartEffect() {
		effect = null;
		// Removes any earlier effect and every other child, so only the new instance remains.
		DestroyChildren();
		if (EffectPrefab != null) {
			effect = GameObject.Instantiate(EffectPrefab) as GameObject;
			effect.transform.parent = transform;
			// The prefab must hold a FenberixEffectSystem in its children, or this throws.
			effect.GetComponentInChildren<FenberixEffectSystem>().Attach(gameObject, true);

			// This is set after parenting, so the offset is relative to this transform.
			effect.transform.localPosition = offset;
		}
	}

	private void DestroyChildren() {
		int _size = transform.childCount;
		for (int i = _size - 1; i >= 0; i--) {
			GameObject.Destroy(transform.GetChild(i).gameObject);
		}
	}

	public void FinishEffect() {
		if (effect != null) {
			if (effect.GetComponentInChildren<FenberixEffectSystem>() != null) {
				effect.GetComponentInChildren<FenberixEffectSystem>().FinishEffect(true);
			}
			effect = null;
		}

		DestroyChildren();
	}
}
