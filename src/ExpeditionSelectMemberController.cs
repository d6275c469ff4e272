/*
 * Shows a list of characters in a scroll view and tracks which of them, by list index, the player
 * has picked for an expedition. Assigning ExpeditionSelectMemberData clears the selection and
 * rebuilds the rows. Taps toggle indices in selectedExpeditionMembers, capped at
 * ExpeditionController.MaxExpeditionPlayerCount. Skill-set changes apply to the row at
 * ChangeSkillSelectMemberIndex, so callers set that index first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpeditionSelectMemberController : MonoBehaviour {

    [HideInInspector]
    public List<int> selectedExpeditionMembers = new List<int>();
    public GameObject SelectMemberButton;

    private List<CharInfo> expeditionSelectMemberData = null;
    public List<CharInfo> ExpeditionSelectMemberData
    {
        get { return expeditionSelectMemberData; }
        // The setter always resets the selection and rebuilds the rows, even when the same list is
        // assigned again.
        set { expeditionSelectMemberData = value; OnSetListData();}
    }

    private int changeSkillSelectMemberIndex = 0;
    public int ChangeSkillSelectMemberIndex
    {
        get { return changeSkillSelectMemberIndex; }
        set { changeSkillSelectMemberIndex = value; }
    }

    void Awake()
    {
        // Going through the setter also runs OnSetListData, so the selection starts empty and no
        // rows are built.
        ExpeditionSelectMemberData = null;
    }

    public void OnSetListData()
    {
        selectedExpeditionMembers = new List<int>();
        if (ExpeditionSelectMemberData != null)
        {
            if (ExpeditionSelectMemberData.Count > 0)
            {
                ExpeditionSelectMemberScrollView();
            }
        }
    }

    void ExpeditionSelectMemberScrollView()
    {
        UIScrollViewExternal sv = (UIScrollViewExternal)gameObject.GetComponent<UIScrollViewExternal>();
        if (sv != null)
        {
            sv.RemoveAll();
            // The callback binds a recycled row to a data index and restores its highlight from
            // the selection list, so the highlight survives scrolling.
            sv.Init(ExpeditionSelectMemberData.Count, new UIScrollViewExternal.ChangeIndexDelegate((itemParam, index) =>
            {
                // Indices at or past the data count leave the row untouched.
                if (ExpeditionSelectMemberData.Count > index)
                {
                    itemParam.Target.GetComponent<ExpeditionSelectMemberContents>().Index = index;
                    itemParam.Target.GetComponent<ExpeditionSelectMemberContents>().OnSetData(ExpeditionSelectMemberData[index]);
                    itemParam.Target.GetComponent<ExpeditionSelectMemberContents>().IsSelected = selectedExpeditionMembers.Contains(index);
                }
            }), SelectMemberButton);
            sv.ResetPosition();
        }
    }

    public void OnSelectExpeditionSelectMember(int _index)
    {
        ExpeditionSelectMemberContents[] contentsList = gameObject.GetComponentsInChildren<ExpeditionSelectMemberContents>();

        if (selectedExpeditionMembers.Contains(_index))
        {
            selectedExpeditionMembers.Remove(_index);
        }
        else
        {
            // At the cap, a new pick is ignored, but deselecting still works.
            if (selectedExpeditionMembers.Count >= ExpeditionController.MaxExpeditionPlayerCount)
            {
                return;
            }
            selectedExpeditionMembers.Add(_index);
        }

        // Only rows that currently exist as children are refreshed; rows bound later get their
        // state from the scroll view callback.
        foreach (ExpeditionSelectMemberContents content in contentsList)
        {
            content.IsSelected = selectedExpeditionMembers.Contains(content.Index);
        }
    }

    public void OnChangeSkillSelectMember(int _skillSetNum)
    {
        ExpeditionSelectMemberContents[] contentsList = gameObject.GetComponentsInChildren<ExpeditionSelectMemberContents>();

        foreach (ExpeditionSelectMemberContents content in contentsList)
        {
            if (content.Index == ChangeSkillSelectMemberIndex)
            {
                content.SkillSetNum = _skillSetNum;
            }
        }

        // The skill slot is written to the character data only if that index is selected;
        // otherwise only the row's display changes.
        foreach (int index in selectedExpeditionMembers)
        {
            if (index == ChangeSkillSelectMemberIndex)
            {
                ExpeditionSelectMemberData[index].skillContainer.useExpeditionSkillSlot = _skillSetNum;
            }
        }
    }
}
