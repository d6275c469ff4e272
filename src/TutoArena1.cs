/*
 * Guides the player to the arena entry in the mode list. Init loads the tutorial prefab,
 * ForceToSelectArena shows the pointer and marks the arena button as the required touch, and
 * Remove records completion under the class's type name.
 */
using UnityEngine;

public class TutoArena1 : MonoBehaviour, ITutorial
{
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	/// <summary>
	/// Stops at the first UI_Button-tagged object whose ModeListContents is of type ARENA; if none
	/// matches, no touch target is set.
	/// </summary>
	private void searchCloneObject()
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag(TagManager.UIButton);
		foreach(GameObject button in buttons)
		{
			if(button.GetComponent<ModeListContents>() != null && button.GetComponent<ModeListContents>().type == ModeListController.StageModeType.ARENA)
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(button);
				return;
			}
		}
	}

	public void ForceToSelectArena()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController.ShowPointerWithShadow();
		searchCloneObject();
	}
	
	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(GetType().ToString());
	}
}
