/*
 * The second combine tutorial. Init loads the prefab and lists eight High-grade enchant material
 * ids. Steps 4 to 7 each point at a different combine-list slot holding one of them. Step9 hides
 * the overlay and collider for 4.5 seconds. The controller is cached only in step0, which steps 2,
 * 4, 9 and the search steps' pointer rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
	
public class TutoCombine2 : MonoBehaviour, ITutorial 
{
	private TutorialPrefabController tutorial;
	/// <summary>
	/// Ids already chosen as targets, filled by isNewClone so each search picks a new slot; never
	/// cleared in this class.
	/// </summary>
	private List<string> oldItemList = new List<string>();
	private List<string> materialItemList = new List<string>();
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
		materialItemList.Add("Enchant_Eq_LT_HEAD_005_High");
		materialItemList.Add("Enchant_Eq_LT_UPPER_005_High");
		materialItemList.Add("Enchant_Eq_LT_LOWER_005_High");
		materialItemList.Add("Enchant_Eq_LT_HAND_005_High");
		materialItemList.Add("Enchant_Eq_HA_HEAD_005_High");
		materialItemList.Add("Enchant_Eq_HA_UPPER_005_High");
		materialItemList.Add("Enchant_Eq_HA_LOWER_005_High");
		materialItemList.Add("Enchant_Eq_HA_HAND_005_High");
	}
	
	/// <summary>
	/// Same slot filter as the first combine tutorial, checking the High grade sprite. The
	/// short-circuiting &amp;&amp; calls isNewClone only for buttons that pass every other test, so
	/// only a real target's id is recorded.
	/// </summary>
	private void searchCloneObject(string spriteName)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag(TagManager.UIButton);
		foreach(GameObject button in buttons)
		{
			ItemSlot item = button.GetComponent<ItemSlot>();
			
			if(button.transform.parent.name == "CombineItemList" && !item.iconEquip.activeSelf && item.iconPath.gameObject.activeSelf && 
						item.iconGrade.spriteName == spriteName && isNewClone(item))
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(button);
				return;
			}
		}
	}

	/// <summary>
	/// For example, the first qualifying slot with Enchant_Eq_HA_HAND_005_High returns true and
	/// records the id. Later slots with that id return false, and ids not on the material list
	/// always return false.
	/// </summary>
	private bool isNewClone(ItemSlot item)
	{
		foreach(string oldItemId in oldItemList)
		{
			if(item.itemSlotInfo.itemData.Id == oldItemId)
				return false;
		}
		
		foreach(string materialItemId in materialItemList)
		{
			if(item.itemSlotInfo.itemData.Id == materialItemId)
			{
				oldItemList.Add(materialItemId);
				return true;
			}
		}
		
		return false;
	}
	
	private void step0()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}

	private void step2()
	{
		tutorial.ShowAll();
	}
	
	private void step4()
	{
		tutorial.ShowPointerWithShadow();
		searchCloneObject("itemgrade_High");
	}
	
	private void step5()
	{
		searchCloneObject("itemgrade_High");
	}
	
	private void step6()
	{
		searchCloneObject("itemgrade_High");
	}
	
	private void step7()
	{
		searchCloneObject("itemgrade_High");
	}
	
	/// <summary>
	/// Runs only when started as a coroutine; it restores the overlay and the default collider
	/// together after 4.5 seconds.
	/// </summary>
	private IEnumerator step9()
	{
		tutorial.HideAll();
		tutorial.DefaultCollider.gameObject.SetActive(false);
		yield return new WaitForSeconds(4.5f);
		tutorial.ShowAll();
		tutorial.DefaultCollider.gameObject.SetActive(true);
	}

	public void Remove()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.CombineTutorial2);
	}
}
