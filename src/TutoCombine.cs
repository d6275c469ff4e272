/*
 * Walks the player through combining items. Init loads the prefab and lists eight Middle-grade
 * material ids. Steps 12 to 15 each point at a different combine-list slot holding a material not
 * yet targeted. Step17 hides the overlay and its collider for 4.5 seconds before restoring them.
 * The controller is cached in step3 and again in step8; later steps use that cached value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class TutoCombine : MonoBehaviour, ITutorial 
{
	private TutorialPrefabController tutorial;
	/// <summary>
	/// Material ids already used as targets; isNewClone adds to it so steps 12 to 15 each pick a
	/// different item. It is never cleared in this class.
	/// </summary>
	private List<string> oldItemList = new List<string>();
	private List<string> materialItemList = new List<string>();
	
	public void Init()
	{
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
		materialItemList.Add("Eq_LT_HEAD_005_Middle");
		materialItemList.Add("Eq_LT_UPPER_005_Middle");
		materialItemList.Add("Eq_LT_LOWER_005_Middle");
		materialItemList.Add("Eq_LT_FOOT_005_Middle");
		materialItemList.Add("Eq_HA_HEAD_005_Middle");
		materialItemList.Add("Eq_HA_UPPER_005_Middle");
		materialItemList.Add("Eq_HA_LOWER_005_Middle");
		materialItemList.Add("Eq_HA_FOOT_005_Middle");
	}
	
	/// <summary>
	/// A button qualifies only if its parent is named CombineItemList, its equip icon is hidden,
	/// its path icon is shown and its grade sprite matches. isNewClone is tested last because it
	/// records the id, and &amp;&amp; evaluates it only when the other tests already passed.
	/// </summary>
	private void searchCloneObject(string spriteName)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag(TagManager.UIButton);
		foreach(GameObject button in buttons)
		{
			ItemSlot item = button.GetComponent<ItemSlot>();
			if(button.transform.parent.name == "CombineItemList" && !item.iconEquip.activeSelf && item.iconPath.gameObject.activeSelf && item.iconGrade.spriteName == spriteName && isNewClone(item))
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.SetCorrectTouchTarget(button);
				return;
			}
		}
	}

	/// <summary>
	/// Returns false for an id already taken, true (after recording it) for a listed material, and
	/// false otherwise. For example, the first slot holding Eq_LT_HEAD_005_Middle returns true; a
	/// second slot with that id returns false, so the search moves on to another material.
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
	
	private void step3()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}


	private void step4()
	{
		StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.WaitUntilLoadingComplete("Combine"));
	}
	
	private void step8()
	{
		tutorial = SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
	}
	
	private void step9()
	{
		tutorial.ShowAll();
	}
	
	private void step12()
	{
		tutorial.ShowPointerWithShadow();
		searchCloneObject("itemgrade_Middle");
	}
	
	private void step13()
	{
		searchCloneObject("itemgrade_Middle");
	}
	
	private void step14()
	{
		searchCloneObject("itemgrade_Middle");
	}
	
	private void step15()
	{
		searchCloneObject("itemgrade_Middle");
	}
	
	private void step16()
	{
		tutorial.ShowPointerWithShadow();
	}
	
	/// <summary>
	/// As an iterator, its body runs only when started as a coroutine. The default collider is
	/// turned off during the pause and turned back on with the overlay afterwards.
	/// </summary>
	private IEnumerator step17()
	{
		tutorial.HideAll();
		tutorial.DefaultCollider.gameObject.SetActive(false);
		yield return new WaitForSeconds(4.5f);
		tutorial.ShowAll();
		tutorial.DefaultCollider.gameObject.SetActive(true);
	}
	
	public void Remove()
	{
		// RalratiaManager is notified before the completion is recorded.
		SingletonMonoBehaviour<RalratiaManager>.Instance.OnCompleteTutorial();
		SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(TutorialManager.CombineTutorial);
	}
}
