/*
 * Meteor tutorial: after the Meteor screen loads, steps 7, 12 and 14 look for low-grade meteors by
 * icon and equipped state, paging through the list until one is found. Remove marks the tutorial
 * done and starts the meteor combine tutorial right away.
 */
using UnityEngine;
using System.Collections;

public class TutoMeteor : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;

	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	/// <summary>
	/// Recursive search. It looks on the current page for a low-grade slot with the given icon
	/// whose equip mark matches isEquipped. If nothing matches and currentPage is below totalPage,
	/// it moves to the next page and searches again. It stops on the last page without setting a
	/// target. For example, with totalPage 3 and the item on page 3, starting from page 1, it calls
	/// NextPage twice and then matches.
	/// </summary>
	void searchCloneObject(bool isEquipped, string iconPath)
	{
		GameObject[] gObjs = GameObject.FindGameObjectsWithTag("UI_Button");
		foreach(GameObject gObj in gObjs)
		{
			if(gObj.GetComponent<ItemSlot>() != null &&
				gObj.GetComponent<ItemSlot>().iconGrade.spriteName == "itemgrade_Low" &&
				gObj.GetComponent<ItemSlot>().iconPath.spriteName == iconPath &&
				gObj.GetComponent<ItemSlot>().iconEquip.activeSelf == isEquipped)
			{
				TutorialManager.Instance.SetCorrectTouchTarget(gObj);
				return;
			}
		}
		MeteorItemListController itemListController = SingletonMonoBehaviour<UIMeteorManager>.Instance.meteorListManager.listController;
		if(itemListController.currentPage >= itemListController.totalPage)
			return;
		
		itemListController.NextPage();
		searchCloneObject(isEquipped, iconPath);
	}

	void step2()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	void step3()
	{
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Meteor"));
	}
	
	void step7()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
		searchCloneObject(false, "Meteor_Normal_AttackPower");
	}
	
	void step9()
	{
		tutorial.ShowAll();
	}

	void step12()
	{
		tutorial.ShowPointerWithShadow();
		searchCloneObject(true, "Meteor_Normal_AttackPower");
	}

	void step14()
	{
		searchCloneObject(false, "Meteor_Normal_Mana");
	}

	IEnumerator step15()
	{
		yield return new WaitForSeconds(0.1f);
	}

	void step17()
	{
		tutorial.ShowAll();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.MeteorTutorial);
		TutorialManager.Instance.StartMeteorCombineTutorial();
	}
}
