using UnityEngine;

public class TutoEliteStage : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;
	
	/// <summary>
	/// The first UI button whose mode entry is STAGEMODE becomes the only valid touch target; if
	/// none is found, no target is set.
	/// </summary>
	void searchCloneObject()
	{
		GameObject[] gObjs = GameObject.FindGameObjectsWithTag("UI_Button");
		foreach(GameObject gObj in gObjs)
		{
			if(gObj.GetComponent<ModeListContents>() != null && gObj.GetComponent<ModeListContents>().type == ModeListController.StageModeType.STAGEMODE)
			{
				TutorialManager.Instance.SetCorrectTouchTarget(gObj);
				break;
			}
		}
	}
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	void step4()
	{
		// The controller is fetched again here and at step9 because the prefab is reloaded after
		// each scene load.
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
		
		searchCloneObject();
	}

	void step5()
	{
		// Later steps wait until the SelectStageMode scene has finished loading.
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("SelectStageMode"));
	}
	
	void step9()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	void step10()
	{
		tutorial.ShowAll();
	}
	
	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.EliteStageTutorial);
	}
}
