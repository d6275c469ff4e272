/*
 * Loads the tutorial prefab. selectHideMenu caches the current controller and shows the pointer,
 * and Remove records completion under the class type name.
 */
using UnityEngine;

public class TutoIdentificationAndValuationLobby : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	void selectHideMenu()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(this.GetType().ToString());
	}
}
