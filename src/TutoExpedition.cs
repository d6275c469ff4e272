/*
 * Leads from the mode list into challenge mode and then into expedition. clickChallengeMode makes
 * the MONSTERWAVE mode button the correct touch target and shows the pointer. Each click method is
 * followed by a wait for its screen, and the controller is read again after each screen change.
 */
using UnityEngine;

public class TutoExpedition : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	/// <summary>
	/// Stops at the first UI button whose ModeListContents type is MONSTERWAVE; when there is none,
	/// no target is set.
	/// </summary>
	void searchCloneObject()
	{
		GameObject[] gObjs = GameObject.FindGameObjectsWithTag("UI_Button");
		foreach(GameObject gObj in gObjs)
		{
			if(gObj.GetComponent<ModeListContents>() != null && gObj.GetComponent<ModeListContents>().type == ModeListController.StageModeType.MONSTERWAVE)
			{
				TutorialManager.Instance.SetCorrectTouchTarget(gObj);
				break;
			}
		}
	}
	
	void clickChallengeMode()
	{
		// The touch target is set before the controller is read and the pointer is shown.
		searchCloneObject();
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	void waitLoadingChallengeMode()
	{
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("ChallengeMode"));
	}
	
	void clickExpedition()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	void waitLoadingExpedition()
	{
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Expedition"));
	}
	
	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.ExpeditionTutorial);
	}
}
