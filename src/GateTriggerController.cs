/*
 * Whenever the player enters or stays in this trigger, messages the parent object to Close when
 * isBossExit is set and to Open otherwise.
 */
using UnityEngine;

public class GateTriggerController : MonoBehaviour {
	public bool isBossExit = false;

	void OnTriggerEnter(Collider triggerMaker) {
		if(triggerMaker.tag == "Player") {
			if(isBossExit) {
				transform.parent.SendMessage("Close");
			} else {
				transform.parent.SendMessage("Open");
			}
		}
	}

	void OnTriggerStay(Collider triggerMaker) {
		if(triggerMaker.tag == "Player") {
			if(isBossExit) {
				transform.parent.SendMessage("Close");
			} else {
				transform.parent.SendMessage("Open");
			}
		}
	}
}
