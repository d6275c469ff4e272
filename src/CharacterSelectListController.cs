/*
 * Builds the character select list under a UIGrid on the same object. It removes the old rows,
 * instantiates one ListButton row per CharInfo and then pads with create rows. It also schedules
 * the initial selection by name. Selection always goes through OnSelectCharacterListContents,
 * which stores the chosen id, sets IsSelected on every child row and notifies UICharacterManager
 * of the match. Rows call back into it from their click handler.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Lobby;
using UnityEngine;

#endregion

public class CharacterSelectListController : MonoBehaviour
{
    // 家券晶!
    public CharacterSelectListContents ListButton;
    /// <summary>
    /// Holds the last selected id; selecting the same id again is ignored until this is cleared.
    /// </summary>
    public string selectCharacterId;
    private readonly List<CharacterSelectListContents> ListData = new List<CharacterSelectListContents>();
    /// <summary>
    /// The number of rows the list fills up to with create rows.
    /// </summary>
    private int showListCount = 4;

    private UIGrid grid;

    /// <summary>
    /// _name picks the character that starts selected; "0" or an empty string falls back to the
    /// first character in the list. A MissingComponentException is thrown when no UIGrid is
    /// present.
    /// </summary>
    public void OnSetListData(List<CharInfo> _listData, string _name)
    {
        OnResetGrid();

        grid = GetComponent<UIGrid>();
        if (grid == null)
        {
            throw new MissingComponentException("UIGrid Not Found");
        }

        if (_name == "0" || _name == string.Empty)
        {
            if (_listData.Count > 0)
            {
                _name = _listData[0].name;
            }
        }

        // Null when no character has order 1; each row then skips the added-exp badge.
        var mainInfo = _listData.Find(obj => obj.order == 1);

        for (var i = 0; i < _listData.Count; i++)
        {
            var contents = Instantiate(ListButton);
            contents.transform.parent = transform;
            contents.transform.localScale = Vector3.one;
            contents.OnSetData(_listData[i], mainInfo);
            ListData.Add(contents);
            if (_name == _listData[i].name)
            {
                // Matches by name rather than id, and the selection is deferred through a
                // coroutine instead of being made here.
                StartCoroutine(FirstSelect(_listData[i].id));
            }
        }

        //疙废 困摹 焊沥 蔼. 檬扁 某腐磐 积己扔 救父甸绢龙霸
        var createRowCount = showListCount - _listData.Count;
        // With 2 characters, 4 - 2 gives 2 create rows; with 4 or more characters, the count is at
        // least 1, so one create or full row is always added.
        if (createRowCount <= 0)
        {
            createRowCount = 1;
        }

        for (var i = 0; i < createRowCount; i++)
        {
            var contents = Instantiate(ListButton);
            contents.transform.parent = transform;
            contents.transform.localScale = Vector3.one;
            // Rows show the slots-full content when the character count reaches characterSlotSize;
            // for example, 4 characters with 4 slots makes every padding row full.
            contents.OnSetCreateData(_listData.Count >= SingletonMonoBehaviour<AccountManager>.Instance.characterSlotSize); //open_character_slot gdtable 檬扁 4某腐磐
            ListData.Add(contents);
        }

        if (_listData.IsNullOrEmpty())
        { // 某腐磐啊 绝栏搁 某腐磐 积己 力泅栏肺 UI函版
            // With no characters, the UI switches straight to creation with Gradiberserker
            // preselected and hides the player model.
            SingletonMonoBehaviour<UICharacterManager>.Instance.UI_OnClickCreateCharacter(StaticData.ClassData.ClassType.Gradiberserker.ToString());
            SingletonMonoBehaviour<UICharacterManager>.Instance.playerModel.SetActive(false);
        }

        // Repositioned once, after all character and padding rows are parented.
        grid.Reposition();
    }

    /// <summary>
    /// Waits 0.1 s, then clears selectCharacterId so the same-id guard in
    /// OnSelectCharacterListContents cannot skip the first selection.
    /// </summary>
    private IEnumerator FirstSelect(string _id)
    {
        yield return new WaitForSeconds(0.1f);
        selectCharacterId = string.Empty;
        OnSelectCharacterListContents(_id);
    }

    private void OnResetGrid()
    {
        var compos = gameObject.GetComponentsInChildren<CharacterSelectListContents>();
        foreach (var con in compos)
        {
            NGUITools.Destroy(con.gameObject);
        }
    }

    /// <summary>
    /// Returns early for an unchanged id; otherwise every child row is marked selected or
    /// unselected by comparing its characterId.
    /// </summary>
    public void OnSelectCharacterListContents(string _id)
    {
        if (selectCharacterId == _id)
        {
            return;
        }
        selectCharacterId = _id;

        var compos = gameObject.GetComponentsInChildren<CharacterSelectListContents>();
        foreach (var con in compos)
        {
            if (selectCharacterId == con.characterId)
            {
                con.IsSelected = true;
                SingletonMonoBehaviour<UICharacterManager>.Instance.OnSelectedMyCharacter(con);
            }
            else
            {
                con.IsSelected = false;
            }
        }
    }

    /// <summary>
    /// Clears the stored id as well, so the next selection of any id, including the previous one,
    /// goes through.
    /// </summary>
    public void OnCharacterListDeselect()
    {
        selectCharacterId = string.Empty;
        var compos = gameObject.GetComponentsInChildren<CharacterSelectListContents>();
        foreach (var con in compos)
        {
            con.IsSelected = false;
        }
    }

    /// <summary>
    /// Destroys every row in the same way as OnResetGrid.
    /// </summary>
    private void OnSelectButtonClick()
    {
        var compos = gameObject.GetComponentsInChildren<CharacterSelectListContents>();
        foreach (var con in compos)
        {
            NGUITools.Destroy(con.gameObject);
        }
    }
}
