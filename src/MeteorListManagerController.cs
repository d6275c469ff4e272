/*
 * Drives the meteor inventory list: the title shown for the current mode, the category filter, and
 * whether meteors equipped by other characters are listed. The mode setter shows the title object
 * whose index equals the enum value and resets the list layout. ShowAll toggles the
 * other-character flag, and ChangeFilter takes the filter from the clicked object's name; both
 * then re-apply the filter through SetDefaultFilter, which passes a predicate to
 * listController.Reset and keeps the last page. Refresh chooses which page to reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UIControl;
using Lobby.Inventory;
using StaticData;

public class MeteorListManagerController : MonoBehaviour
{
    /// <summary>
    /// The integer value of each mode is the index of its title object in titleModeList, so the
    /// order here must match that list.
    /// </summary>
    public enum InvenMode
    {
        Manage,
        Enhance,
        EnhanceSelectMaterial,
        Combine,
        CombineSelectMaterial,
        Reidentify
    }

    public enum FilterType
    {
        All,
        Special,
        Evolution
    }

    public enum RefreshType
    {
        FIRST_PAGE,
        CURRENT_PAGE,
        LAST_PAGE
    }

    public List<GameObject> titleModeList;
    public MeteorItemListController listController;

    public UILabel labelChangeFilter;
    public UILabel labelShowAllButton;

    public GameObject filterOption;

    private InvenMode _mode;
    public InvenMode mode
    {
        get { return _mode; }
        set
        {
            // Assigning the current mode returns early without resetting the layout. Since _mode
            // starts as Manage, a first assignment of Manage does nothing.
            if (_mode == value)
                return;

            _mode = value;

            for (int i = 0; i < titleModeList.Count; i++)
            {
                if ((int)value == i)
                {
                    titleModeList[i].SetActive(true);
                }
                else
                {
                    titleModeList[i].SetActive(false);
                }
            }
            // Each mode change puts the list back to a 4 by 4 layout starting at y 152.
            listController.startPos.y = 152;
            listController.ChangeDisplay(4, 4);
        }
    }

    private FilterType currentFilterType;

    private bool showOtherCharacterEquip;

    public void ShowAll()
    {
        // The button text follows the flag; Start sets the text that goes with the flag's initial
        // false value.
        showOtherCharacterEquip = !showOtherCharacterEquip;

        SetDefaultFilter();

        if (showOtherCharacterEquip)
        {
            labelShowAllButton.text = Locale.Locale.Localize("UI.Meteor.Button.ShowAll");
        }
        else
        {
            labelShowAllButton.text = Locale.Locale.Localize("UI.Meteor.Button.ShowExceptOtherCharacter");
        }
    }

    public void ShowChangeFilterPopup()
    {
        filterOption.SetActive(true);
    }

    public void ChangeFilter(GameObject go)
    {
        filterOption.SetActive(false);
        // go.name serves both as part of the locale key and as a FilterType member name.
        // Enum.Parse is case-sensitive and throws ArgumentException when no member matches.
        labelChangeFilter.text = Locale.Locale.Localize("UI.Meteor.Filter." + go.name);
        currentFilterType = (FilterType)Enum.Parse(typeof(FilterType), go.name);

        SetDefaultFilter();

        CloseFilterOption();
    }

    /// <summary>
    /// With the flag on, only the category is tested, and All passes a null predicate. With it off,
    /// a meteor must also be unequipped or equipped on the current character, so one worn by
    /// another character is hidden. Only the All path with the flag on then reloads from the first
    /// page.
    /// </summary>
    public void SetDefaultFilter()
    {
        if (showOtherCharacterEquip)
        {
            switch (currentFilterType)
            {
                case FilterType.All:
                    listController.Reset(null, listController.lastPage);
                    Refresh(RefreshType.FIRST_PAGE);
                    break;
                case FilterType.Special:
                    listController.Reset(
                        delegate(SlotData item)
                        {
                            return item.itemData.EquipInfo.Category ==
                                   ItemData.Equip.CategoryType.METEOR_SPECIAL;
                        }, listController.lastPage);
                    break;
                case FilterType.Evolution:
                    listController.Reset(
                        delegate(SlotData item)
                        {
                            return item.itemData.EquipInfo.Category ==
                                   ItemData.Equip.CategoryType.METEOR_EVOLUTION;
                        }, listController.lastPage);
                    break;
            }
        }
        else
        {
            switch (currentFilterType)
            {
                case FilterType.All:
                    listController.Reset(
                        delegate(SlotData item)
                        {
                            // The current character id is read on every call to the predicate, not
                            // captured when the filter is set.
                            return string.IsNullOrEmpty(item.MeteorEquippedCharacterId)
                                   || item.MeteorEquippedCharacterId ==
                                   SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id;
                        }, listController.lastPage);
                    break;
                case FilterType.Special:
                    listController.Reset(
                        delegate(SlotData item)
                        {
                            return (string.IsNullOrEmpty(item.MeteorEquippedCharacterId)
                                    || item.MeteorEquippedCharacterId ==
                                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
                                   && item.itemData.EquipInfo.Category ==
                                   ItemData.Equip.CategoryType.METEOR_SPECIAL;
                        }, listController.lastPage);
                    break;
                case FilterType.Evolution:
                    listController.Reset(
                        delegate(SlotData item)
                        {
                            return (string.IsNullOrEmpty(item.MeteorEquippedCharacterId)
                                    || item.MeteorEquippedCharacterId ==
                                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
                                   && item.itemData.EquipInfo.Category ==
                                   ItemData.Equip.CategoryType.METEOR_EVOLUTION;
                        }, listController.lastPage);
                    break;
            }
        }
    }

    /// <summary>
    /// Lets callers supply their own predicate and passes on whatever Reset returns.
    /// </summary>
    public int SetFilter(UIListController2<SlotData>.CompareFunc compareFunc, int page = 0)
    {
        return listController.Reset(compareFunc, page);
    }

    /// <summary>
    /// FIRST_PAGE calls Refresh with no page, which reloads the list without calling SetPage.
    /// CURRENT_PAGE and LAST_PAGE reload and then jump to currentPage or lastPage.
    /// </summary>
    public void Refresh(RefreshType type)
    {
        switch (type)
        {
            case RefreshType.FIRST_PAGE:
                listController.Refresh();
                break;
            case RefreshType.CURRENT_PAGE:
                listController.RefreshCurrentPage();
                break;
            case RefreshType.LAST_PAGE:
                listController.Refresh(listController.lastPage);
                break;
        }
    }

    void Start()
    {
        labelShowAllButton.text = Locale.Locale.Localize("UI.Meteor.Button.ShowExceptOtherCharacter");
        labelChangeFilter.text = Locale.Locale.Localize("UI.Meteor.Filter.All");
    }

    public void CloseFilterOption()
    {
        filterOption.gameObject.SetActive(false);
    }
}
