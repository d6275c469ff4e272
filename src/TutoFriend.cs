/*
 * Friend tutorial: both force methods show the pointer with shadow on the manager's current
 * controller, OnSelectFriend shows the full overlay, and Remove records completion under the type
 * name.
 */
using UnityEngine;

public class TutoFriend : MonoBehaviour, ITutorial {
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	public void ForceToSelectFriend()
	{
		TutorialManager.Instance.currentPrefabController.ShowPointerWithShadow();
	}
	
	public void ForceToSelectRecommendedFriend()
	{
		TutorialManager.Instance.currentPrefabController.ShowPointerWithShadow();
	}

	public void OnSelectFriend()
	{
		TutorialManager.Instance.currentPrefabController.ShowAll();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(this.GetType().ToString());
	}
}
