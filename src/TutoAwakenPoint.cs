/*
 * Runs the awaken-point tutorial. The controller is cached in step6 and fetched again in step15
 * after the Skill screen load begun in step14. Steps 7 and 13 use the cached controller.
 */
using UnityEngine;

public class TutoAwakenPoint : MonoBehaviour, ITutorial 
{
	private TutorialPrefabController tutorial;

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	private void step6()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	private void step7()
	{
		tutorial.ShowAll();
	}

	/// <summary>
	/// Closes the awakening popup and advances the tutorial directly instead of waiting for a
	/// touch.
	/// </summary>
	private void step12()
	{
		PopupAwakenBase.GetAwakeningPopup().Hide();
		SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
	}

	private void step13()
	{
		tutorial.ShowPointerWithShadow();
	}

	private void step14()
	{
		StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("Skill"));
	}

	private void step15()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowAll();
	}


	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.AwakenPointTutorial);
	}
}
