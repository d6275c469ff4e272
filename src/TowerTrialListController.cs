/*
 * Builds and manages the floor icons on the tower trial screen. Switching tower type sets the
 * current type, destroys the existing icons and asks the trial manager for ranking info. OnSetData
 * creates one icon per towerFloorList entry in order, selects the floor to challenge and positions
 * the list so that floor is in view. Selection is single: OnSelectTowerTrialListContents clears
 * every icon before marking one and passes its floor data to the manager.
 */
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerTrialListController : MonoBehaviour
{
    #region Serialized Members
    [SerializeField]
    private UIScrollView parentScrollView;
    #endregion Serialized Members

    #region Members

    #region Non-serialized
    private TowerTrialListContents selectedTowerTrial;
    private List<TowerTrialListContents> towerTrialList = new List<TowerTrialListContents>();

    #endregion Non-serialized
    #endregion Members

    public void SetPhysicalTowerData()
    {
        SingletonMonoBehaviour<TowerStageManager>.Instance.currentTowerType = TowerStageManager.TowerType.PHYSICAL;
        destroyTowerList();
        
        SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.UI_GetRankingInfo();
    }

    public void SetMagicalTowerData()
    {
        SingletonMonoBehaviour<TowerStageManager>.Instance.currentTowerType = TowerStageManager.TowerType.MAGICAL;
        destroyTowerList();
        
        SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.UI_GetRankingInfo();
    }

    public void OnSetData()
    {
        TowerTrialListContents current = null;
        float height = SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorList.Values.Count * TowerTrialListContents.GAP_Y * 1.5f;

        // The loop counter becomes each icon's Index, so layout order follows the order of
        // towerFloorList.Values.
        int i = 0;
        foreach (OrdealTowerFloorData data in SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorList.Values)
        {
            GameObject go = Instantiate(Resources.Load("UI/TowerTrialIcon")) as GameObject;
            go.name = "TowerTrialList_" + i.ToString();
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.one;
            // Index is assigned before OnSetData because the icon's layout and lock state are
            // computed from it.
            go.GetComponent<TowerTrialListContents>().Index = i;
            go.GetComponent<TowerTrialListContents>().OnSetData(data);

            // The floor to challenge is the first icon when there is no challenge floor yet;
            // otherwise it is the icon whose FloorIndex is challengeFloor + 1. Example:
            // challengeFloor 5 selects floor 6.
            if (SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.challengeFloor < 1 && i == 0)
            {
                current = go.GetComponent<TowerTrialListContents>();
            }
            else if (data.FloorIndex == SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.challengeFloor + 1)
            {
                current = go.GetComponent<TowerTrialListContents>();
            }
            
            towerTrialList.Add(go.GetComponent<TowerTrialListContents>());

            i++;
        }
        
        if (current != null)
        {
            OnSelectTowerTrialListContents(current);
        }

        // The vertical offset depends on the current icon's index. Near the start it is fixed at
        // -430 and near the end at -3230; otherwise it is computed. Example, index 10: -430 - 400
        // - 3 * 40 + 260 = -690.
        float posZ = this.transform.localPosition.y;
        int index = current.Index;

        if (index < 8)
        {
            posZ = -430f;
        }
        else if (index > SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorList.Values.Count - 6)
        {
            posZ = -3230f;
        }
        else
        {
            posZ = -430 - index * TowerTrialListContents.GAP_Y - Mathf.FloorToInt(index / TowerTrialListContents.Unit) * TowerTrialListContents.GAP_Y + 260f;
        }

        this.transform.localPosition = new Vector3(this.transform.localPosition.x, posZ, 1f);

        // The scroll view position and the panel clip offset are reset so the offset set above
        // decides what is visible.
        this.parentScrollView.transform.localPosition = Vector3.zero;
        this.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(250, -260);
        // An enabled SpringPanel is switched off so a running spring does not move the panel away
        // from the position just set.
        if (this.transform.parent.GetComponent<SpringPanel>() != null &&
            this.transform.parent.GetComponent<SpringPanel>().enabled == true)
        {
            this.transform.parent.GetComponent<SpringPanel>().enabled = false;
        }

        // Re-enabled after the rebuild; destroyTowerList turns it off while the icons are
        // replaced.
        this.parentScrollView.restrictWithinPanel = true;
    }

    public void OnSelectTowerTrialListContents(TowerTrialListContents _sel)
    {
        foreach (TowerTrialListContents content in towerTrialList)
        {
            content.IsSelected = false;
        }

        selectedTowerTrial = _sel;
        selectedTowerTrial.IsSelected = true;
        
        SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.OnSetSelectedTowerTial(_sel.info);
    }

    /// <summary>
    /// DestroyImmediate removes the old icons at once, so they do not sit next to icons built again
    /// in the same frame.
    /// </summary>
    private void destroyTowerList()
    {
        parentScrollView.restrictWithinPanel = false;
        if (towerTrialList.IsNullOrEmpty() == false)
        {
            foreach (TowerTrialListContents content in towerTrialList)
            {
                DestroyImmediate(content.gameObject);
            }
        }

        // A fresh list is assigned, so selection clears and later lookups only see the new icons.
        towerTrialList = new List<TowerTrialListContents>();
    }
}
