/*
 * Fills one result row: it looks up the item's static data by id for the slot, shows the name, and
 * shows a gold amount only for GOLD.
 */
using UnityEngine;
using Lobby.GambleBox.UIStruct;
/**
 * 갬블에서 뽑힌 아이템이 한줄로 나오는 스크립트
 */

public class GambleItemListContents : MonoBehaviour
{
    public UILabel itemName;
    public UILabel itemDesc;
    public ItemSlot itemSlot;

    public void OnSetData(ResultOfGambleBox _data)
    {
        var tmpItemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[_data.ItemId];
        itemSlot.SetItemInfo(MessageData.Data("itemInfo", tmpItemData));
        itemName.text = _data.Name;
        if (_data.ItemId == "GOLD")
        {
            // The localized text is a format string; the won count fills its first placeholder.
            itemDesc.text = string.Format(Locale.Locale.Localize("UI.GambleBox.Item.GetGold"), _data.Count);
        }
        else
        {
            itemDesc.text = string.Empty;
        }
    }
}
