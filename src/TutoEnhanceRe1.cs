/*
 * Loads the tutorial prefab. selectHideMenu caches the current controller and shows the pointer,
 * and Remove records completion under this class's type name.
 */
using UnityEngine;

public class TutoEnhanceRe1 : MonoBehaviour, ITutorial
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
