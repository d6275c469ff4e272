/*
 * Rebuilds the result list: it removes the old rows, creates one row from the ItemList template
 * for each result in order, and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.GambleBox.UIStruct;
/**
 * UI상에 뽑힌 아이템을 생성 시키는 스크립트
 */

[RequireComponent(typeof(UIGrid))]
public class GambleItemListController : MonoBehaviour
{
    public GameObject ItemList;
    private UIGrid grid;
    private List<GameObject> ItemListData = new List<GameObject>();
    public void OnSetListData(List<ResultOfGambleBox> resultOfGambleBox)
    {
        OnResetGrid();
	
	    // Looked up on every call; a MissingComponentException is thrown if no grid is found.
	    grid = GetComponent<UIGrid>();

        if (grid == null)
        {
            throw new MissingComponentException("UIGrid Not Found");
        }


        for (int i = 0; i < resultOfGambleBox.Count; i++)
        {
            GameObject ItemListTmp = Instantiate(this.ItemList) as GameObject;

            ItemListTmp.transform.parent = transform;
            // Set after parenting so every row ends up at unit local scale under this grid.
            ItemListTmp.transform.localScale = Vector3.one;
            ItemListTmp.GetComponent<GambleItemListContents>().OnSetData(resultOfGambleBox[i]);
            ItemListData.Add(ItemListTmp);
        }

        grid.Reposition();
    }

    private void OnResetGrid()
    {
        GambleItemListContents[] gambleItemObjs = gameObject.GetComponentsInChildren<GambleItemListContents>();

        foreach (GambleItemListContents gambleItemObj in gambleItemObjs)
        {
            // Destroys the rows at once so the new rows are the only children when the grid
            // repositions.
            DestroyImmediate(gambleItemObj.gameObject);
        }
    }
}
