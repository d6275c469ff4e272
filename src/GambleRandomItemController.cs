/*
 * Rebuilds the reward preview grid: old rows are destroyed, then up to five distinct random
 * entries are picked and added in list order, followed by one row per fixed item and a gold row
 * when gold is non-zero. Each row is a copy of the ItemList prefab filled by
 * GambleRandomItemContents, after which the grid is repositioned and its parent scroll view reset.
 */
#region

using System.Collections.Generic;
using UnityEngine;


#endregion

[RequireComponent(typeof(UIGrid))]
public class GambleRandomItemController : MonoBehaviour
{
	#region STATIC_FIELDS

	#endregion

	#region PUBLIC_FIELDS
	public GameObject ItemList;

	#endregion

	#region PRIVATE_FIELDS
	private UIGrid grid;
	private List<GameObject> ItemListData = new List<GameObject>();
	#endregion

	#region MONOBEHAVIOUR_METHODS

	#endregion

	#region PUBLIC_METHODS
	public void OnSetListData (Lobby.GambleBox.UIStruct.GambleResultItemInfo info)
	{
		OnResetGrid();
		grid = gameObject.GetComponent<UIGrid>();
		
		if ( grid == null )
		{
			throw new MissingComponentException("UIGrid Not Found");
		}

		if ( info.randomItemList.Count > 0 )
		{
			// Slots start at -1 so an unfilled slot never matches a real index, since Random.Range
			// returns 0 to max-1.
			int[] randomIndex = new int[Mathf.Min(5, info.randomItemList.Count)];
			for(int i=0; i<randomIndex.Length; ++i)
			{
				randomIndex[i] = -1;
			}
			for(int i=0; i<randomIndex.Length; ++i)
			{
				// There are at most as many slots as entries, so an unused index always remains
				// and the redraw in GetRandomIndex ends.
				randomIndex[i] = GetRandomIndex(randomIndex, info.randomItemList.Count);
			}

			// Rows follow list order, not draw order: picks 6, 1 and 3 produce rows for 1, 3 and
			// 6.
			for (int i = 0; i < info.randomItemList.Count; ++i)
			{
				for(int j=0; j<randomIndex.Length; ++j)
				{
					if(randomIndex[j] == i)
					{
						GameObject itemGo = Instantiate(ItemList) as GameObject;
						itemGo.transform.parent = transform;
						itemGo.transform.localScale = Vector3.one;
						itemGo.GetComponent<GambleRandomItemContents>().OnSetListData(itemGo, info.randomItemList[i]);
						ItemListData.Add(itemGo);
					}
				}
				
			}
		}

		for (int i = 0; i < info.fixedItemIdList.Count; ++i)
		{
			GameObject itemGo = Instantiate(ItemList) as GameObject;
			itemGo.transform.parent = transform;
			itemGo.transform.localScale = Vector3.one;
			itemGo.GetComponent<GambleRandomItemContents>().OnSetListFixedItemIdList(itemGo, info.fixedItemIdList[i]);
			ItemListData.Add(itemGo);
		}

		if ( info.GoldValue != 0 )
		{
			GameObject itemGo = Instantiate(ItemList) as GameObject;
			itemGo.transform.parent = transform;
			itemGo.transform.localScale = Vector3.one;
			itemGo.GetComponent<GambleRandomItemContents>().OnSetListGoldData(itemGo, info.GoldValue);
			ItemListData.Add(itemGo);
		}
		grid.Reposition();
		
		// The grid's parent must carry a UIScrollView.
		gameObject.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	private void OnResetGrid ()
	{
		GambleRandomItemContents[] arr = gameObject.GetComponentsInChildren<GambleRandomItemContents>();
		foreach ( GambleRandomItemContents target in arr )
		{
			// DestroyImmediate removes the old rows at once, so Reposition later in the same call
			// does not count them.
			DestroyImmediate(target.gameObject);
		}
	}

	/// <summary>
	/// Draws until the value is not already in checkArray, retrying by recursion on each repeat.
	/// </summary>
	private int GetRandomIndex(int[] checkArray, int max)
	{
		int index = Random.Range(0, max);
		for(int i=0; i<checkArray.Length; ++i)
		{
			if(checkArray[i] == index)
			{
				return GetRandomIndex(checkArray, max);
			}
		}
		return index;
	}
	#endregion
}
