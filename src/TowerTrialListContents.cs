/*
 * Places and labels one floor icon on the tower trial map. Icons follow a snake layout: rows of
 * Unit steps, alternate rows running in opposite directions, and the icon at each multiple of Unit
 * acting as the turn, with a taller collider and a connecting line. OnSetData needs Index to be
 * set first, because position, lines and lock state all come from it. IsSelected toggles the
 * highlight and the challenge icon. A click forwards this icon to the list controller through the
 * trial manager.
 */
using StaticData;
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;

public class TowerTrialListContents : MonoBehaviour
{
    #region constants
    /// <summary>
    /// Unit is the number of icons per row segment, GAP_X the horizontal spacing and GAP_Y the
    /// vertical rise per icon.
    /// </summary>
    [HideInInspector]
    public static readonly int Unit = 3;
    [HideInInspector]
    public static readonly int GAP_X = 115;
    [HideInInspector]
    public static readonly int GAP_Y = 40;
    #endregion constants

    #region Enums

    public enum IconType
    {
        Floor,
        Gate,
    }

    #endregion Enums

	#region Serialized Members

    public GameObject iconLock;
    public GameObject iconReward;
    public GameObject iconChallenge;
    public GameObject selected;
    public UILabel labelIndex;
    public List<GameObject> lines;
    public UISprite bgType;
    public UISprite bgChallengeType;

	#endregion Serialized Members

	#region Members

    #region Non-serialized Members

    [HideInInspector]
    public OrdealTowerFloorData info;

    private StringBuilder builder = new StringBuilder();

    private int index = 0;
    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    private bool isSelected = false;
    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            isSelected = value;
            selected.SetActive(isSelected);
            // The challenge icon shows only on a selected icon that is not locked, so IsSelected
            // should be set after OnSetData has set the lock state.
            iconChallenge.SetActive(isSelected && !iconLock.activeSelf);
        }
    }

    #endregion Non-serialized Members

	#endregion Members

	#region Main Methods

    public void OnSetData(OrdealTowerFloorData _data)
    {
        // 初期位置調整
        BoxCollider box = this.gameObject.GetComponent<BoxCollider>();
        info = _data;
        // modValue is the row and remainder the position within it. Example, index 4: row 1,
        // remainder 1; the row is odd, so posX = (3 - 1) * 115 = 230 and posY = 4 * 40 + 1 * 40 =
        // 200.
        int modValue = index == 0 ? 0 : Mathf.FloorToInt(index / Unit);
        int remainder = index == 0 ? 0 : index % Unit;

        int posX = 0;
        int posY = 0;

        // A remainder of 0 marks a turning icon. Example, index 3: row 1 is odd, so posX = 345 and
        // posY = 3 * 40 + 0 * 40 = 120. Index 6: row 2 is even, so posX = 0 and posY = 240 + 40 =
        // 280.
        if (remainder == 0)
        {
            if (modValue % 2 == 0)
            {
                posX = 0;
                lines[0].SetActive(index == 0);
                lines[3].SetActive(index != 0);
            }
            else
            {
                posX = GAP_X * Unit;
                lines[2].SetActive(true);
            }
            // Turning icons add (modValue - 1) gaps instead of modValue, so they sit between the
            // two rows they join.
            posY = index == 0 ? 0 : index * GAP_Y + ((modValue - 1) * GAP_Y);
            box.size = new Vector3(110, 320, 1);
        }
        else
        {
            if (modValue % 2 == 0)
            {
                posX = remainder * GAP_X;
                lines[0].SetActive(true);
                // The collider centre shifts by 20 up or down with index parity, and the sign
                // flips on odd rows.
                box.center = new Vector3(0, index % 2 == 0 ? -20 : 20, 0);
            }
            else
            {
                posX = (Unit - remainder) * GAP_X;
                lines[1].SetActive(true);
                box.center = new Vector3(0, index % 2 == 0 ? 20 : -20, 0);
            }

            posY = index * GAP_Y + modValue * GAP_Y;
            box.size = new Vector3(110, 160, 1);
        }

        // The last icon hides every connecting line, since nothing follows it.
        if (index == SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorList.Values.Count - 1)
        {
            foreach (GameObject line in lines)
            {
                line.SetActive(false);
            }
        }

        // Each known FloorType maps to a pair of sprites. An unknown type leaves the sprites
        // unchanged.
        if (_data.FloorType == "NONE")
        {
            bgType.spriteName = "icon_floor_00";
            bgChallengeType.spriteName = "icon_floor_select_0";
        }
        else if (_data.FloorType == "PHYSICALMAGICAL")
        {
            bgType.spriteName = "icon_floor_03";
            bgChallengeType.spriteName = "icon_floor_select_3";
        }
        else if (_data.FloorType == "PHYSICAL")
        {
            bgType.spriteName = "icon_floor_01";
            bgChallengeType.spriteName = "icon_floor_select_1";
        }
        else if (_data.FloorType == "MAGICAL")
        {
            bgType.spriteName = "icon_floor_02";
            bgChallengeType.spriteName = "icon_floor_select_2";
        }
        transform.localPosition = new Vector3(posX, posY, 0);

        // アイコン表示変更
        bool isLock = true;
        // Lock rule: with no challenge floor and no cleared floor, only index 0 is open. Otherwise
        // floors up to currentMax + 2 are open, or only up to currentMax + 1 when currentMax ends
        // in 9. Example: currentMax 9 opens floor 10 but locks 11; currentMax 12 opens up to 14.
        int currentMax = SingletonMonoBehaviour<TowerStageManager>.Instance.towerMaxFloor;
        if (SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.challengeFloor < 1 && currentMax < 1)
        {
            isLock = index == 0 ? false : true;
        }
        else if(currentMax % 10 == 9)
        {
            isLock = currentMax + 1 < _data.FloorIndex;
        }
        else
        {
            isLock = currentMax + 2 < _data.FloorIndex;
        }

        iconLock.SetActive(isLock);
        // The reward icon shows on unlocked floors whose flag is not set. Flags are looked up at
        // FloorIndex - 1.
        iconReward.SetActive(!iconLock.activeSelf && !SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorFlags[_data.FloorIndex - 1]);

		// The colour tag placed before the floor number depends only on whether the floor is
		// locked.
		string text = iconLock.activeSelf == true ? "[cecece]" : "[f7fe46]";
		builder.Length = 0;
		builder.Append(text);
		builder.Append(_data.FloorIndex.ToString());
		labelIndex.text = builder.ToString();
    }

    #endregion Main Methods

    #region Callback Methods
    private void OnClick()
    {
        SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.TowerTrialListController.OnSelectTowerTrialListContents(this);
    }
    #endregion Callback Methods

}
