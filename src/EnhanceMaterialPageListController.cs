/*
 * Fills the material page grid of the enhance screen and lets the player pick a grade filter for
 * the listed materials. setItemSlotList replaces the base version without calling it, so the
 * base's equip and max-enhance marks are not set here. Instead, each filled slot gets a success
 * chance from static step data or a succession result. ChangeFilter parses the tapped option's
 * name, stores the filter on UIEnhanceManager, asks it to reload materials for the selected item,
 * and then hides the option panel.
 */
using System;
using System.Text;

using UnityEngine;
using StaticData;
using Lobby.Inventory;
using Locale;

/// <summary>
/// Enhance Page 关联
/// 接收或发送Page相关信息
/// </summary>
public class EnhanceMaterialPageListController : EnhancePageListController
{
    //--------------------------------------------------
    // 分类相关
    //--------------------------------------------------
    //自定义显示分类类型
    public enum FilterType
    {
        All,
        Low,
        Middle,
        High,
        Rare,
        Legendary,
        Superior,
        ExSuperior,
    };

    //品级分类菜单
    //库存筛选类型
    public FilterType currentFilterType;
    public GameObject filterOption;
    public UILabel labelChangeFilter;
    protected override void setItemSlotList()
    {
        
        for (int i = 0; i < itemList.Count; i++)
        {
            // Slot i of the current page maps to data index (currentPage-1)*Column*Row+i, so page
            // 2 of a 5x4 grid gives 20+i. Indices past the data clear the slot and hide its
            // chance.
            int dataPos = ((currentPage - 1) * (Column * Row)) + i;
            if (dataPos >= slotDataList.Count)
            {
                itemList[i].GetComponent<ItemSlot>().SetItemNull();
                itemList[i].GetComponent<ItemSlot>().SetEnhanceProbability(false, 0);
            }
            else
            {
                ItemSlot itemSlot = itemList[i].GetComponent<ItemSlot>();
                itemSlot.SetItemSlotInfo(slotDataList[dataPos]);
                ItemSlot selectedItemSlot = SingletonMonoBehaviour<UIEnhanceManager>.Instance.PopupEnhanceSelectedItem.itemSlot;
                if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession)
                {
                    itemSlot.SetResultEnhanceSuccession();
                }
                else
                {
                    // Only the Enhance tab looks the chance up, by the target's enhance level and
                    // this material's grade. Other tabs show 1, a full chance.
                    float value = (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance) ? 
                        SingletonMonoBehaviour<StaticDataManager>.Instance.itemEnhancement.stepDataList[(int)selectedItemSlot.itemSlotInfo.enhanceLevel].Data(itemSlot.itemInfo.Grade).Probability(itemSlot.itemInfo) : 1;

                    if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.rateValue > 100)
                    {
                        // Bonus points above the base chance: with value 0.5 and rateValue 150,
                        // 50*150/100-50 = 25, shown as 50 then +25%.
                        int rate = Mathf.FloorToInt((value * 100) * SingletonMonoBehaviour<UIEnhanceManager>.Instance.rateValue / 100 - (value * 100));
                        StringBuilder sb = new StringBuilder();
                        sb.Append("[c6450d]");

                        // Chances below one percent show as "~1" rather than flooring to 0.
                        if (value < 0.01f)
                            sb.Append("~1");
                        else
                            sb.Append(Mathf.FloorToInt(value * 100));

                        sb.Append("[-][35e0ff]+");
                        sb.Append(rate);
                        sb.Append("%[-]");

                        itemSlot.SetEnhanceProbability(true, sb.ToString());
                    }
                    else
                    {
                        itemSlot.SetEnhanceProbability(true, value);
                    }
                }
            }
        }
    }
    public void ShowChangeFilterPopup()
    {
        filterOption.SetActive(true);
    }
    public void CloseFilterOption()
    {
        filterOption.SetActive(false);
    }
    /// <summary>
    /// go.name must match a FilterType member exactly, because Enum.Parse throws otherwise. The
    /// same name also builds the localization key, which is read before the parse.
    /// </summary>
    public void ChangeFilter(GameObject go)
    {
        labelChangeFilter.text = Locale.Locale.Localize("UI.ItemGrade." + go.name);
        currentFilterType = (FilterType)Enum.Parse(typeof(FilterType), go.name);
        SingletonMonoBehaviour<UIEnhanceManager>.Instance.materialFilterType = currentFilterType;
        SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_GetEnhanceMaterialsByFilter(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedItemData.UniqueId, (int)SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedItemData.enhanceLevel);
        
        CloseFilterOption();
    }
}
