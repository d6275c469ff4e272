/*
 * Runs the avatar tutorial's steps. Each stepN shows the shared prefab's pointer or every overlay,
 * or waits for the Inventory or Shop screen to load. Step8 also marks a shop entry with one of the
 * listed weapon icons as the touch target. The controller is cached in steps 3, 5 and 7; steps 8,
 * 9, 10, 14 and 15 use the cached value, so a caching step must have run first.
 */
using UnityEngine;
using System.Collections.Generic;
public class TutoAvatar : MonoBehaviour, ITutorial 
{
	/// <summary>
	/// Icon sprite names that mark the shop entry to target; a button matching any one of them is
	/// accepted.
	/// </summary>
	private string[] weaponSpriteNameArray = new string[] {"Cash_Weapon_Scythe_128A", "Eq_KS_010", "Eq_SM_010", "Eq_SK_010", "Eq_EC_010"};
	private TutorialPrefabController tutorial;
	private List<string> weaponSpriteNameList;

	private void searchCloneObject()
	{
		// Rebuilt from the array on every search, then the scan stops at the first
		// ShopListContents button whose icon is listed; if none matches, no target is set.
		weaponSpriteNameList = new List<string>(weaponSpriteNameArray);
		GameObject[] buttons = GameObject.FindGameObjectsWithTag(TagManager.UIButton);
		foreach(GameObject button in buttons)
		{
			if(button.GetComponent<ShopListContents>() != null)
			{
				string spriteName = button.GetComponent<ShopListContents>().iconType.spriteName;
				if(weaponSpriteNameList.Contains(spriteName))
				{
					SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(button);
					return;
				}
			}
		}
	}
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	private void step3()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
        tutorial.ShowPointerWithShadow();
	}
	
	private void step4()
	{
		StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("Inventory"));
	}
	
	private void step5()
	{
		// Fetches the controller again after the Inventory screen load started in step4, rather
		// than keeping the one cached in step3.
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	private void step6()
	{
		StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("Shop"));
	}
	
	private void step7()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	private void step8()
	{
		tutorial.ShowPointerWithShadow();
		searchCloneObject();
	}
	
	private void step9()
	{
		tutorial.ShowPointerWithShadow();
	}
	
	private void step10()
	{
		tutorial.ShowAll();
	}

	private void step14()
	{
		tutorial.ShowPointerWithShadow();
	}

	private void step15()
	{
		tutorial.ShowAll();
	}

	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.AvatarTutorial);
	}
}
