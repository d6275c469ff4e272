/*
 * Enhance-succession tutorial. The controller is read around the wait for the Enhance screen in
 * steps 3 and 5. Steps 9 and 12 then page through the item list to find a specific middle-grade
 * item, make it the only correct touch target and show the pointer. Other steps switch between the
 * pointer and the full overlay.
 */
using UnityEngine;
using System.Collections;

public class TutoEnhanceSuccession : MonoBehaviour, ITutorial
{
	private TutorialPrefabController tutorial;
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	/// <summary>
	/// Sets the touch target on the first UI button whose ItemSlot shows the given icon sprite and
	/// the itemgrade_Middle grade sprite and whose icon is active. Returns false when nothing
	/// matches.
	/// </summary>
	bool searchCloneObject(string spriteName)
	{
		GameObject[] gObjs = GameObject.FindGameObjectsWithTag("UI_Button");
		foreach(GameObject gObj in gObjs)
		{
			ItemSlot itemSlot = gObj.GetComponent<ItemSlot>();
			if(itemSlot != null && itemSlot.iconPath.spriteName.Equals(spriteName) && itemSlot.iconGrade.spriteName.Equals("itemgrade_Middle") && itemSlot.iconPath.gameObject.activeSelf)
			{
				TutorialManager.Instance.SetCorrectTouchTarget(gObj);
				return true;
			}
		}
		return false;
	}

	void step3()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	void step4()
	{
		StartCoroutine(TutorialManager.Instance.WaitUntilLoadingComplete("Enhance"));
	}

	void step5()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	void step6()
	{
		tutorial.ShowAll();
	}

	IEnumerator step9()
	{
		// Checks up to five pages. When the item is not found, it pages right and waits 0.1 s
		// before the next check. For example, if the item is on the third page, it turns two pages
		// and matches on the third check. The pointer is shown even when all five checks fail.
		for(int i = 0; i < 5; i ++)
		{
			if(searchCloneObject("Eq_UPPER_015") == false) {
				UIEnhanceManager.Instance.itemList.ChangePageRight();
			}
			else {
				break;
			}

			yield return new WaitForSeconds(0.1f);
		}
		tutorial.ShowPointerWithShadow();
	}

	void step10()
	{
		tutorial.ShowAll();
	}

	IEnumerator step12()
	{
		// Same five-page search as step9, for the second item.
		for(int i = 0; i < 5; i ++)
		{
			if(searchCloneObject("Eq_UPPER_020") == false) {
				UIEnhanceManager.Instance.itemList.ChangePageRight();
			}
			else {
				break;
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		tutorial.ShowPointerWithShadow();
	}

	void step13()
	{
		tutorial.ShowAll();
	}

	void step15()
	{
		tutorial.ShowPointerWithShadow();
	}

	void step16()
	{
		tutorial.ShowAll();
	}

	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.EnhanceSuccessionTutorial);
	}
}
