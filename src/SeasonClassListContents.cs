/*
 * Fills one row of the season class level table. The first SetData derives the level range from
 * the row index and marks which of the two season class characters fall inside it. The second
 * takes explicit bounds and leaves the marks as they are. Even rows show the background.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class SeasonClassListContents : MonoBehaviour
{
    private int index;
    public GameObject bg;
    public UILabel label_0;
    public UILabel label_1;
    public UILabel label_2;
    /// <summary>
    /// Must hold at least two entries, one for each of the first two seasonClassCharInfoList
    /// characters.
    /// </summary>
    public List<GameObject> selectedList = new List<GameObject>();

    public void SetData(int _index, string _param1, string _param2)
    {
        // The range runs from index*10+5 to index*10+14, except that index 6 ends at 70; index 2
        // gives 25–34 and index 6 gives 65–70.
        label_0.text = string.Format(Locale.Locale.Localize("UI.Hall.SeasonClass.Level"), (_index*10 + 5).ToString(), ((_index + 1)*10 + (_index == 6 ? 0 : 4)).ToString());
        label_1.text = _param1;
        label_2.text = _param2;
        bg.SetActive(_index%2 == 0);

        // Each mark is hidden first, then shown when that character's level lies inside the range
        // inclusively; on row 2, level 34 shows the mark and level 35 does not.
        for (int i = 0, j = 2; i < j; i++)
        {
            selectedList[i].SetActive(false);
            if (SingletonMonoBehaviour<UICharacterManager>.Instance.seasonClassCharInfoList[i] != null)
            {
                selectedList[i].SetActive(_index*10 + 5 <= SingletonMonoBehaviour<UICharacterManager>.Instance.seasonClassCharInfoList[i].level && !((_index + 1)*10 + (_index == 6 ? 0 : 4) < SingletonMonoBehaviour<UICharacterManager>.Instance.seasonClassCharInfoList[i].level));
            }
        }
    }

    public void SetData(int _index, int _min, int _max, string _param1, string _param2)
    {
        label_0.text = string.Format(Locale.Locale.Localize("UI.Hall.SeasonClass.Level"), _min.ToString(), _max.ToString());
        label_1.text = _param1;
        label_2.text = _param2;
        // The selection marks are not touched here, so any state from an earlier call stays.
        bg.SetActive(_index%2 == 0);
    }
}
