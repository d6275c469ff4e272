/*
 * Loads the tutorial prefab. step5 shows the pointer on the manager's current controller, and
 * Remove records completion under the class type name.
 */
using UnityEngine;

public class TutoFirstDeath : MonoBehaviour, ITutorial
{

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	void step5()
	{
		TutorialManager.Instance.currentPrefabController.ShowPointerWithShadow();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(this.GetType().ToString());
	}
}
