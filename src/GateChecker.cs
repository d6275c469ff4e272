/*
 * Closes the assigned Gate by sending it a Close message while the player is inside this trigger
 * and the current stage's last cleared sector equals ClearedSectorIdToCloseTheGate.
 */
using UnityEngine;

public class GateChecker : MonoBehaviour {
	public GameObject Gate;
	public int ClearedSectorIdToCloseTheGate;

	StageManager stageManager;

	/// <summary>
	/// Must run before any trigger callback, since they read stageManager.
	/// </summary>
	public void Init() {
		stageManager = SingletonMonoBehaviour<StageManager>.Instance;
	}

	void OnTriggerEnter(Collider triggerMaker) {
		if(triggerMaker.tag == "Player") {
			var stageController = stageManager.CurrentStage as StageController;
			if(stageController.lastClearedSector == ClearedSectorIdToCloseTheGate) {
				CloseTheGate();
			}
		}
	}

	void OnTriggerStay(Collider triggerMaker) {
		if(triggerMaker.tag == "Player") {
			var stageController = stageManager.CurrentStage as StageController;
			if(stageController.lastClearedSector == ClearedSectorIdToCloseTheGate) {
				CloseTheGate();
			}
		}
	}

	void CloseTheGate() {
		Gate.SendMessage("Close");
	}
}
