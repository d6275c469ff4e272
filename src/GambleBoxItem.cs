/*
 * Drives one gamble-box tile: OnSetData fills the tile's icons and its count label from a
 * GambleBox record, and Update counts down the free-open timer for the golden and silver boxes.
 * The tile holds the record, the parsed key id and the latest free flag. OnClickItem passes these
 * to the owning UIGambleManager, so Manager must be set before Update or a click runs.
 */
using UnityEngine;
using Lobby.GambleBox.UIStruct;
using StaticData;
using GambleBox = Lobby.GambleBox.UIStruct.GambleBox;
//Desc:     GambleBoxItem.cs 박스 하나하나 정보 파싱해주는 스크립트

public class GambleBoxItem : MonoBehaviour
{
    public UIGambleManager Manager
    {
        get { return manager; }
        set { manager = value; }
    }
    public string Id;
    public UILabel label_Count;
    public UISprite icon_Cash;
    public UISprite icon_Full;
    public UISprite icon_Card;
    public UISprite icon_Item;
    public GameObject icon_FreeAvailable;
    public GameObject icon_FreeTimer;
    public UILabel label_FreeTimer;

    private UIGambleManager manager;
    private GambleBox info;
    private UIGambleManager.BoxKeyId boxKeyId;
    private bool isFree;


    /// <summary>
    /// Runs only once OnSetData has stored a record, and only for tiles whose Id is "GoldenBox" or
    /// "SilverBox". A negative remaining time means the free open is available now; otherwise the
    /// timer is shown.
    /// </summary>
    void Update()
    {
        if (info != null)
        {
            if (Id == "GoldenBox" || Id == "SilverBox")
            {
                UIGambleManager.LevelType level = Id == "GoldenBox" ? UIGambleManager.LevelType.Golden : UIGambleManager.LevelType.Silver; 
                System.TimeSpan remainTime = manager.GetFreeBoxRemainTime(level);
                if (icon_FreeAvailable != null)
                {
                    icon_FreeAvailable.SetActive(remainTime.TotalMilliseconds < 0);
                }
                if (icon_FreeTimer != null)
                {
                    icon_FreeTimer.SetActive(remainTime.TotalMilliseconds >= 0);
                }
                if (icon_FreeTimer.activeSelf)
                {
                    // Days are folded into the hours so the clock can pass 24; for example, 1 day
                    // 2h 3m 4s is shown as "26:03:04".
                    this.label_FreeTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime.Days * 24 + remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
                }
                // Refreshed every frame, so a click always uses the state from the latest frame.
                isFree = remainTime.TotalMilliseconds < 0;
            }
        }
    }

    /// <summary>
    /// Reset runs first so icons turned on for an earlier record don't stay visible when the tile
    /// is reused.
    /// </summary>
    public void OnSetData(GambleBox _info)
    {
        Reset();
        this.info = _info;

        string countString = string.Empty;

        if (this.gameObject.GetComponent<UIToggle>() != null)
        {
            this.gameObject.GetComponent<UIToggle>().optionCanBeNone = true;
        }
        int count = info.RequiredItemCount;
        // Enum.Parse throws if KeyOrTicketId doesn't match a BoxKeyId name.
        boxKeyId = (UIGambleManager.BoxKeyId)System.Enum.Parse(typeof(UIGambleManager.BoxKeyId), info.KeyOrTicketId);
        // With no keys or tickets and a real cash price (-1 means none), the label shows the cash
        // price next to the cash icon instead of the item count.
        if (info.KeyOrTicketCount == 0 && info.PriceForCash != -1)
        {
            count = info.PriceForCash;
            if (icon_Cash != null)
            {
                icon_Cash.gameObject.SetActive(true);
            }
        }
        else
        {
            string cardSpriteName = string.Empty;
            // Builds an "owned/" prefix, so owning 3 with 1 required reads "3/1". When nothing is
            // owned, the prefix appears only for the silver key in the shop scene.
            countString = (_info.KeyOrTicketCount < 1) ?
                (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP && boxKeyId == UIGambleManager.BoxKeyId.Silver_GambleBox_Key) ? _info.KeyOrTicketCount.ToString() + "/" : string.Empty
                : _info.KeyOrTicketCount.ToString() + "/";
            switch (boxKeyId)
            {
                case UIGambleManager.BoxKeyId.Weapon_GambleBox_Ticket:
                    cardSpriteName = "icon_gamble_weapon";
                    break;
                case UIGambleManager.BoxKeyId.Head_GambleBox_Ticket:
                    cardSpriteName = "icon_gamble_head";
                    break;
                case UIGambleManager.BoxKeyId.Upper_GambleBox_Ticket:
                    cardSpriteName = "icon_gamble_upper";
                    break;
                case UIGambleManager.BoxKeyId.Lower_GambleBox_Ticket:
                    cardSpriteName = "icon_gamble_lower";
                    break;
                case UIGambleManager.BoxKeyId.Glove_GambleBox_Ticket:
                    cardSpriteName = "icon_gamble_hand";
                    break;
                case UIGambleManager.BoxKeyId.Shoes_GambleBox_Ticket:
                    cardSpriteName = "icon_gamble_foot";
                    break;
                case UIGambleManager.BoxKeyId.Golden_GambleBox_Key:
                    cardSpriteName = "key_gold";
                    // The gamble scene shows only the required count for keys, so the owned prefix
                    // is dropped.
                    if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE)
                    {
                        countString = string.Empty;
                    }
                    break;
                case UIGambleManager.BoxKeyId.Silver_GambleBox_Key:
                    cardSpriteName = "key_silver";
                    if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE)
                    {
                        countString = string.Empty;
                    }
                    break;
                case UIGambleManager.BoxKeyId.Socket_Golden_GambleBox_Key:
                    cardSpriteName = "socket_gamble_goldkey";
                    if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE)
                    {
                        countString = string.Empty;
                    }
                    break;
                // These keys leave cardSpriteName empty, so the card icon is shown with a blank
                // sprite name.
                case UIGambleManager.BoxKeyId.Bronze_GambleBox_Key:
                case UIGambleManager.BoxKeyId.Socket_Bronze_GambleBox_Key:
                case UIGambleManager.BoxKeyId.Socket_Silver_GambleBox_Key:
                    if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE)
                    {
                        countString = string.Empty;
                    }
                    break;
                case UIGambleManager.BoxKeyId.Specia_GambleBox_Key:
                    cardSpriteName = _info.imgPath;
                    if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE)
                    {
                        countString = string.Empty;
                    }
                    break;

            }
            if (icon_Card != null)
            {
                icon_Card.gameObject.SetActive(true);
                icon_Card.spriteName = cardSpriteName;
            }
        }
        if (label_Count != null)
        {
            // For example, the cash case gives "" + 300, which shows "300".
            label_Count.text = countString + count;
        }
    }

    /// <summary>
    /// Hides the full, card and cash icons. Each setup turns its own icon back on.
    /// </summary>
    private void Reset()
    {
        if(icon_Full != null)
        {
             icon_Full.gameObject.SetActive(false);
        }
        if (icon_Card != null)
        {
            icon_Card.gameObject.SetActive(false);
        }
        if (icon_Cash != null)
        {
            icon_Cash.gameObject.SetActive(false);
        }
    }

    private void OnClickItem()
    {
        manager.OnClickBox(info, transform.localPosition, isFree);

    }
}
