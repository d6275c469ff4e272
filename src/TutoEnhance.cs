/*
 * Enhance tutorial: Init loads the prefab, step2 caches the controller and shows the pointer,
 * step3 waits for the Enhance screen, and step8 only advances to the next step.
 */
using UnityEngine;

public class TutoEnhance : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	void step2()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	void step3()
	{
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Enhance"));
	}
	
	void step8()
	{
		TutorialManager.Instance.NextStep();
	}
	
	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.EnhanceTutorial);
	}
}
