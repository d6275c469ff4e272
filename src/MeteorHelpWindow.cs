using UnityEngine;
using System.Collections.Generic;


public class MeteorHelpWindow : PopupWindow
{
    public List<GameObject> tabContents;
    [HideInInspector] public MeteorHelpWindow.TabMenuType selectedType = TabMenuType.Meteor;
    public List<UIToggle> tabs = new List<UIToggle>();
    public enum TabMenuType
    {
        Meteor,
        Enhance,
        Combine,
        Evolution,
        Get,
        Weekly,
    }

    void Start()
    {
        int i = 0;
        foreach(var tab in tabs)
        {
            if(tab != null)
            {
                // Each non-null tab gets the enum name matching its position among non-null tabs,
                // so tabs must be listed in TabMenuType order; the counter skips null entries.
                tab.gameObject.GetComponent<TabButtonController>().Type = System.Enum.GetName(typeof(TabMenuType), i).ToString();
                ++i;
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }
        
        // Every page starts hidden so that only the default page shows below.
        foreach(var content in tabContents)
        {
            content.SetActive(false);
        }

        tabContents[(int)TabMenuType.Meteor].SetActive(true);
        tabs[(int)TabMenuType.Meteor].value = true;
    }

    /// <summary>
    /// onChange fires both when a toggle turns on and when it turns off, so only the toggle that
    /// became on switches the page.
    /// </summary>
    private void OnSelectTab()
    {
        if (UIToggle.current.value)
        {
            string str = UIToggle.current.GetComponent<TabButtonController>().Type;            
            OnSetPage(str);            
        }
    }

    private void OnSetPage(string _selectedTabType)
    {
        // The name written in Start is turned back into the enum value here.
        selectedType = (TabMenuType)System.Enum.Parse(typeof(TabMenuType), _selectedTabType);


        foreach (GameObject con in tabContents)
        {
            con.SetActive(false);
        }

        // A type with no matching page leaves all pages hidden, for example Weekly (5) when
        // tabContents holds five pages.
        if ((int)selectedType < tabContents.Count )
        {
            tabContents[(int)selectedType].SetActive(true);
        }
    }
}
