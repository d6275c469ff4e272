/*
 * Guides the player through changing episodes. Step2 caches the controller and targets the stage
 * icon labelled "06", and step7 targets the world icon labelled "Ep.02". The private ShowAll and
 * ShowPointerWithShadow wrappers reuse the controller cached in step2.
 */
using UnityEngine;

public class TutoChangeEpisode : MonoBehaviour, ITutorial 
{
	private TutorialPrefabController tutorial;
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	private void step2()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();

		StageListIconContents[] buttons = Object.FindObjectsOfType<StageListIconContents>();
		foreach(StageListIconContents button in buttons)
		{
			// Exact text match: a label of "6" or " 06" would not be picked, and no target is set
			// if no icon matches.
			if(button.labelBossIndex.text == "06")
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(button.gameObject);
				return;
			}
		}
	}
	
	private void ShowAll()
	{
		tutorial.ShowAll();
    }
	
	private void ShowPointerWithShadow()
	{
		tutorial.ShowPointerWithShadow();
	}

	private void step7()
	{
		tutorial.ShowPointerWithShadow();
		GameObject[] buttons = GameObject.FindGameObjectsWithTag(TagManager.UIButton);
		
		foreach(GameObject button in buttons)
		{
			// Skips UI_Button-tagged objects that are not world list icons before reading their
			// label.
			if(button.GetComponent<WorldListIconContents>() == null) 
				continue;
			if(button.GetComponent<WorldListIconContents>().labelIndex.text.Equals("Ep.02"))
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(button.gameObject);
				return;
			}
		}		
	}

	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.ChangeEpisodeTutorial);
	}
}
