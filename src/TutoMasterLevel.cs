/*
 * Master-level tutorial: the controller is read at step6 and again after the wait for the Skill
 * screen. step18 makes the skill slot with icon MT_ARMOR the correct touch target, and other steps
 * switch between pointer and full overlay.
 */
using UnityEngine;

public class TutoMasterLevel : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	/// <summary>
	/// Stops at the first UI button whose SkillSlot icon sprite equals the given name; when nothing
	/// matches, no target is set.
	/// </summary>
	void searchCloneObject(string spriteName)
	{
		GameObject[] gObjs = GameObject.FindGameObjectsWithTag("UI_Button");
		foreach(GameObject gObj in gObjs)
		{
			SkillSlot skillSlot = gObj.GetComponent<SkillSlot>();
			if(skillSlot != null && skillSlot.skillIcon.spriteName.Equals(spriteName))
			{
				TutorialManager.Instance.SetCorrectTouchTarget(gObj);
				break;
			}
		}
	}

	void step6()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	void step7()
	{
		tutorial.ShowAll();
	}

	void step13()
	{
		tutorial.ShowPointerWithShadow();
	}

	void step14()
	{
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Skill"));
	}

	void step15()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	void step16()
	{
		tutorial.ShowAll();
	}

	void step18()
	{
		tutorial.ShowPointerWithShadow();
		searchCloneObject("MT_ARMOR");
	}

	void step21()
	{
		tutorial.ShowAll();
	}

    public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.MasterLevelTutorial);
	}
}
