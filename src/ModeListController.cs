/*
 * Builds the lobby's mode button list. Start creates one ModeButton instance per mode in a fixed
 * order, parents it to this object, sets it up through ModeListContents, and lets the required
 * UIGrid lay the buttons out. modeList and modeTypeList stay parallel by index, which
 * UpdateModeList relies on to re-apply each button's mode. The other methods find buttons by their
 * stored type instead.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network;
using LitJson;

[RequireComponent(typeof(UIGrid))]
public class ModeListController : MonoBehaviour
{
    public enum StageModeType
    {
        STAGEMODE,
        MONSTERWAVE,
        ARENA
    }

    public GameObject ModeButton;
    private UIGrid grid;

    private List<StageModeType> modeTypeList = new List<StageModeType>();
    private List<GameObject> modeList = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        modeTypeList = new List<StageModeType>();
        modeTypeList.Add(StageModeType.STAGEMODE);
        modeTypeList.Add(StageModeType.MONSTERWAVE);
        modeTypeList.Add(StageModeType.ARENA);

        grid = GetComponent<UIGrid>();
        if (grid == null)
        {
            // Thrown so that a missing grid fails at start rather than later at Reposition.
            throw new MissingComponentException("UIGrid Not Found");
        }

        // 초기 데이터 추가 (스테이지 모드, 챌린지 모드, 승급전)
        for (int i = 0; i < modeTypeList.Count; i++)
        {
            GameObject obj = Instantiate(ModeButton) as GameObject;
            obj.transform.parent = transform;
            // Local scale is reset to one after parenting so each button keeps its prefab size
            // under the grid.
            obj.transform.localScale = Vector3.one;
            modeList.Add(obj);
            obj.GetComponent<ModeListContents>().OnSetData(modeTypeList[i]);
        }

        grid.Reposition();  // grid정렬
    }

    public void UpdateModeList()
    {
        for (int i=0; i<modeList.Count; i++)
        {
            modeList[i].GetComponent<ModeListContents>().OnSetData(modeTypeList[i]);
        }
    }

    public void OnHideMonsterWaveCloseBtn(string _type)
    {
        // The string must exactly match an enum member name, such as MONSTERWAVE;
        // System.Enum.Parse throws on any other value.
        StageModeType type = (StageModeType)System.Enum.Parse(typeof(StageModeType), _type);
        foreach(GameObject obj in modeList)
        {
            if (obj.GetComponent<ModeListContents>().type == type)
            {
                obj.GetComponent<ModeListContents>().OnHideCloseButton();
            }
        }
    }

    public void UpdateStamina()
    {
        foreach (var obj in modeList)
        {
            var cont = obj.GetComponent<ModeListContents>();
            if (cont.type == StageModeType.STAGEMODE)
                cont.UpdateStamina();
        }
    }
}
