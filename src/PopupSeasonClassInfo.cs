/*
 * Shows season class info with two tabs, MainSub and Individual. Start subscribes OnSelectTab to
 * each tab's onChange, tags the tabs with the enum names and sets the skill and class icons of
 * each entry by position in seasonClassData. Init selects the first tab and shows the MainSub
 * page. A tab change parses the tag back to the enum, and OnSetPage relabels the entries and
 * reinitializes the list controller.
 */
#region

using System.Collections.Generic;
using StaticData;
using UnityEngine;

#endregion

public class PopupSeasonClassInfo : PopupWindow
{
    public enum TabMenuType
    {
        MainSub,
        Individual
    }

    public SeasonClassListController SeasonClassListController;
    public UILabel labelTabInfo;
    public List<GameObject> seasonClassList = new List<GameObject>();
    public List<UIToggle> tabs = new List<UIToggle>();

    private void Start()
    {
        foreach (var tab in tabs)
        {
            if (tab != null)
            {
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }
        // These strings must match the enum names, because OnSelectTab parses them
        // case-sensitively and Enum.Parse throws on a mismatch.
        tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.MainSub.ToString();
        tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Individual.ToString();

        var count = 0;
        foreach (var scObj in seasonClassList)
        {
            // Entry objects pair with seasonClassData entries by position, so there must be at
            // least as many data entries as objects.
            var scInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.seasonClassData.seasonClassList[count];
            var skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["SeasonClass"][scInfo.skillId];
            var sprites = scObj.GetComponentsInChildren<UISprite>();
            foreach (var s in sprites)
            {
                if (s.name == "Icon_SeasonClassSkill")
                {
                    s.spriteName = "skill_" + skill.subType;
                }
                else if (s.name == "Icon_ClassType")
                {
                    // The class icon sprite is "icon_" followed by the class name in upper case.
                    s.spriteName = "icon_" + scInfo.className.ToString().ToUpper();
                }
            }
            count++;
        }
    }

    public void Init()
    {
        tabs[0].value = true;
        tabs[1].value = false;
        OnSetPage(TabMenuType.MainSub);
    }

    private void OnSelectTab()
    {
        // onChange fires for the toggle turning off as well as the one turning on; acting only on
        // the one now on sets the page once per switch.
        if (UIToggle.current.value)
        {
            var str = UIToggle.current.GetComponent<TabButtonController>().Type;
            var type = (TabMenuType) System.Enum.Parse(typeof (TabMenuType), str, false);
            OnSetPage(type);
        }
    }

    private void OnSetPage(TabMenuType _type)
    {
        var count = 0;
        foreach (var scObj in seasonClassList)
        {
            var label = scObj.GetComponentInChildren<UILabel>();
            if (_type == TabMenuType.MainSub)
            {
                var scInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.seasonClassData.seasonClassList[count];
                var skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["SeasonClass"][scInfo.skillId];
                // MainSub shows the skill's nameId directly; Individual uses a position-based key,
                // such as "UI.Hall.SeasonClass_SkillIndividual_2.Name" for the third entry.
                label.text = skill.nameId;
            }
            else
            {
                label.text = Locale.Locale.Localize("UI.Hall.SeasonClass_SkillIndividual_" + count + ".Name");
            }

            count++;
        }

        // 焊惑
        SeasonClassListController.Init(_type);
        // The key ends in the enum name, such as "UI.Hall.SeasonClass.MainSub".
        var info = Locale.Locale.Localize("UI.Hall.SeasonClass." + _type);
        labelTabInfo.text = info;
    }
}
