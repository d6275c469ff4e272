/*
 * Meteor combine tutorial: Init resets the meteor list to its first page. Steps 6 and 7 make a
 * specific +5 low-grade unequipped meteor the correct touch target, and steps 0 and 1 set up the
 * controller and overlay.
 */
using UnityEngine;

public class TutoMeteorCombine : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
		// The list is reset to its first page here, because this tutorial's search only scans the
		// buttons on the shown page and never turns pages.
		SingletonMonoBehaviour<UIMeteorManager>.Instance.meteorListManager.Refresh(MeteorListManagerController.RefreshType.FIRST_PAGE);
	}

	/// <summary>
	/// A slot matches only if it is low grade, shows the given icon, is not equipped and its
	/// enhance label reads exactly +5; the first match wins.
	/// </summary>
	void searchCloneObject(string iconName)
	{
		GameObject[] gObjs = GameObject.FindGameObjectsWithTag("UI_Button");
		foreach(GameObject gObj in gObjs)
		{
			if(gObj.GetComponent<ItemSlot>() != null &&
				gObj.GetComponent<ItemSlot>().iconGrade.spriteName == "itemgrade_Low" &&
				gObj.GetComponent<ItemSlot>().iconPath.spriteName == iconName &&
				gObj.GetComponent<ItemSlot>().iconEquip.activeSelf == false &&
				gObj.GetComponent<ItemSlot>().labelEnhance.text == "+5")
			{
				TutorialManager.Instance.SetCorrectTouchTarget(gObj);
				break;
			}
		}
	}

	void step0()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	void step1()
	{
		tutorial.ShowAll();
	}

	void step6()
	{
		tutorial.ShowPointerWithShadow();
		searchCloneObject("Meteor_Normal_Armor");
	}

	void step7()
	{
		searchCloneObject("Meteor_Normal_AttackDamage");
	}

    public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.MeteorCombineTutorial);
	}
}
