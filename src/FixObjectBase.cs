using UnityEngine;

public class FixObjectBase : MonoBehaviour {
	Transform myTr;
	Vector3 startPosition;

	void Awake() {
		myTr = transform;
	}

	// Use this for initialization
	void Start() {
		startPosition = myTr.position;
	}

	// Update is called once per frame	
	void Update() {
		// Reset in every update and physics step to undo moves made between them.
		myTr.position = startPosition;
	}

	void FixedUpdate() {
		myTr.position = startPosition;		
	}

	void LateUpdate() {
		myTr.position = startPosition;
	}
}
