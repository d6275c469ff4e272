/*
 * Loads the tutorial prefab. The force method shows the pointer with shadow on the current
 * controller, and Remove records completion under the type name.
 */
using UnityEngine;

public class TutoGambleBoxRe1 : MonoBehaviour, ITutorial
{
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	public void ForceToSelectGamebleBox()
	{
		TutorialManager.Instance.currentPrefabController.ShowPointerWithShadow();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(this.GetType().ToString());
	}
}
