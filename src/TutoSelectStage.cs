using UnityEngine;

/// <summary>
/// Tutorial for picking the second stage on the stage-select screen; from step 20 it runs inside
/// stage RG01_St02, and a restart of that stage resumes it there.
/// </summary>
public class TutoSelectStage : MonoBehaviour, ITutorial
{
	public void Init()
	{
		StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.LoadPrefab());
	}

	/// <summary>
	/// Set one below step 20: the step advance after the stage has loaded lands on step 20.
	/// </summary>
	public void RestartTutorialFromStep20()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.currentStep = 19;
		StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("RG01_St02"));
	}

	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.SelectStage);
	}
}
