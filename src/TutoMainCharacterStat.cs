/*
 * step6 caches the controller and shows the pointer. step8 hides the overlay, calls
 * MatriXClient.Close with true and waits for the Hall screen to load. Remove records the tutorial
 * as done.
 */
using UnityEngine;
using System.Collections;

public class TutoMainCharacterStat : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	void step6()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	IEnumerator step8()
	{
		tutorial.HideAll();
		MatriXClient.Instance.Close(true);
        // Yielding on the nested coroutine keeps step8 running until the wait for Hall ends.
        yield return StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Hall"));
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.MainCharacterStatTutorial);
	}
}
