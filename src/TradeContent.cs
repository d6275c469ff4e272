/*
 * Shows one trade offer as a UI row: its result item, a slot per required material, how many of
 * each material the player owns against the amount needed, an optional time-left label and a "new"
 * marker. SetData fills the row and ends by calling UpdateCount. UpdateCount sets the shared
 * available flag. Buy reads that flag and then runs a chain of checks before handing the row to
 * the stored click callback, so SetData must run before either UpdateCount or Buy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using Locale;

public class TradeContent : MonoBehaviour
{
    public delegate void OnClickEvent(TradeContent content);

    public ItemSlot     resultItem;
    public UILabel      labelName;
    public UILabel      labelTimeLeft;
    public List<ItemSlot>   materials;
    public UISprite iconNew;

    public List<UILabel> counts;

    /// <summary>
    /// Callback stored by SetData and invoked by Buy only after every purchase check passes.
    /// </summary>
    OnClickEvent        onClickEvent;
    /// <summary>
    /// Set by UpdateCount to false when any material is short; Buy refuses the purchase while it is
    /// false.
    /// </summary>
    bool                available = true;
    /// <summary>
    /// Reused for every count label; UpdateCount resets its Length before building each one.
    /// </summary>
    readonly System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

    public ItemExchangeModeModel productInfo { get; set; }

    /// <summary>
    /// An empty or null string, or an end date already past, returns without touching the label.
    /// Otherwise, end dates under 60 days away get a days/hours text. For example, 3 days 5 hours
    /// left formats with "3" and "5". Dates 60 or more days away clear the label, and dates at or
    /// past the year cutoff show the no-time-limit text.
    /// </summary>
    void SetExpireDate(string str)
    {
        if (string.IsNullOrEmpty(str))
            return;

        DateTime now    = TimeUtil.NowUtc();
        // ParseExact throws FormatException if the string does not match the fourteen-digit
        // pattern.
        DateTime date   = DateTime.ParseExact(str, "yyyyMMddHHmmss", null);
        if (date > now)
        {
            if (date.Year < 2024)
            {
                TimeSpan span = date.Subtract(now);

                if (span.TotalDays < 60)
                    this.labelTimeLeft.text = string.Format(Locale.Locale.Localize("UI.Trade.TimeLeft"), Mathf.Abs(span.Days).ToString(), Mathf.Abs(span.Hours).ToString());
                else
                    this.labelTimeLeft.text = string.Empty;
            }
            else
            {
                this.labelTimeLeft.text = Locale.Locale.Localize("UI.Trade.NoTimeLimit");
            }
        }
    }

    /// <summary>
    /// Builds a result slot and material slots from the model. Meteor equipment gets level 0 and
    /// everything else level 1, which matches the level 0 filter UpdateCount uses when counting
    /// owned meteors.
    /// </summary>
    public void SetData(ItemExchangeModeModel _product, OnClickEvent _onClickEvent)
    {
        productInfo     = _product;
        onClickEvent    = _onClickEvent;

        var slot = new SlotData(productInfo.itemId);
        slot.StackCount = productInfo.amount;
        slot.enhanceLevel = productInfo.enhanceLevel;
        
        // 메테오는 Level을 0으로 세팅한다
        if(null != slot.itemData.EquipInfo && ItemData.IsMeteorCategory(slot.itemData.EquipInfo.Category) )
            slot.level = 0;
        else
            slot.level = 1;

        resultItem.SetItemSlotInfo(slot);

        labelName.text = slot.itemData.Name;

        this.SetExpireDate(_product.endDate);
        {
            // i advances once per material entry, including empty ones, so each entry stays
            // aligned with its slot. The loop stops once every slot is used, so extra entries are
            // ignored.
            int i = 0;
            foreach (var mat in productInfo.materialList)
            {
                if (string.IsNullOrEmpty(mat.itemId))
                {
                    // An empty item id marks an unused position; its slot is hidden rather than
                    // filled.
                    this.materials[i++].gameObject.SetActive(false);
                }
                else
                {
                    this.materials[i].gameObject.SetActive(true);
                    var matSlot = new SlotData(mat.itemId);
                    // Material slots always show a stack of one; the required amount appears in
                    // the count label instead.
                    matSlot.StackCount = 1;
                    matSlot.enhanceLevel = mat.enhanceLevel;
                    
                    // 메테오는 Level을 0으로 세팅한다
                    if(null != matSlot.itemData.EquipInfo && ItemData.IsMeteorCategory(matSlot.itemData.EquipInfo.Category) )
                        matSlot.level = 0;
                    else
                        matSlot.level = 1;
                    materials[i].SetItemSlotInfo(matSlot);
                    i++;
                }
                if (i >= materials.Count)
                    break;
            }
        }

        this.UpdateCount();
        {
            // The "new" icon is switched on only when this exchange id is absent from the new-list
            // entry keyed by the current shop tab. This code never switches it off.
            if (!SingletonMonoBehaviour<UINewListManager>.Instance.Exist(UINewListManager.ItemExchange + SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex, productInfo.itemExchangeId.ToString()))
                this.iconNew.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Checks run in order and the first failure returns. The order is: materials short, then the
    /// result item would overflow, then any drop-rule item would overflow, then the guild shop
    /// point is bought without an accepted guild membership. Only after all pass is the callback
    /// invoked.
    /// </summary>
    public void Buy()
    {
        if (SingletonMonoBehaviour<UILobbyManager>.IsInit) SingletonMonoBehaviour<UILobbyManager>.Instance.OnPressButtonEvent();
        if (!available)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300,
                            Locale.Locale.Localize("UI.Trade.UnableToBuy"), 100);
            return;
        }
        // Overflow is checked before the drop rule. A result that cannot fit stops the purchase
        // even if a drop-rule item also would not fit.
        if (StaticFunctions.Overflow(productInfo.itemId, productInfo.amount))
        {
            var data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[productInfo.itemId];
            if (data != null)
            {
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300,
                    string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), data.Name.Localize()), 100);
            }
            return;
        }

        // 드랍룰 체크
        if (!string.IsNullOrEmpty(productInfo.dropRuleId))
        {
            var ruleData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[productInfo.dropRuleId];
            if (ruleData != null)
            {
                // The first drop item that would overflow shows its popup and stops the purchase;
                // later items are not checked.
                foreach (var dropData in ruleData.RandomDropInfo.DropItemList)
                {
                    if (StaticFunctions.Overflow(dropData.Id, dropData.Count))
                    {
                        var data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[dropData.Id];
                        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300,
                            string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), data.Name.Localize()), 100);
                        return;
                    }
                }
            }
        }
        
        if (productInfo.itemId == Constants.ITEM_GUILD_SHOP_POINT
            && (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController == null ||
                SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember == null ||
                SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.status != GuildMember.StatusType.ACCEPT))
        {
            UISystemMessage.UI_OnSetMessage("Root Panel", Locale.Locale.Localize("UI.Mail.Message.Guild.NoGuild"));
            return;
        }

        if (onClickEvent != null)
            onClickEvent(this);
    }

    /// <summary>
    /// Sums amounts of every material entry with the same id and enhance level. For example, two
    /// entries of one id at +0 needing 3 and 2 give 5. Owning 4 then counts as short, even though
    /// each label shows its own amount.
    /// </summary>
    int TotalMaterialCount(string id, int enhanceLevel)
    {
        int count = 0;
        foreach (var item in productInfo.materialList)
        {
            if (item.itemId == id && item.enhanceLevel == enhanceLevel)
                count += item.amount;
        }
            
        return count;
    }

    /// <summary>
    /// Recomputes owned counts per material and writes each into the counts label at the same
    /// position. It resets available first, so a single short material leaves it false.
    /// </summary>
    public void UpdateCount()
    {
        int i = 0;
        available = true;
        foreach (var material in productInfo.materialList)
        {
            if (string.IsNullOrEmpty(material.itemId))
            {
                // Skipping still advances i so labels stay aligned with material positions.
                i++;
                continue;
            }
            var item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[material.itemId];

            //--------------------------------------------------------------------
            //--------------------------------------------------------------------
            // 보유중인 Item Type에 따라서 displayCount를 체크한다
            //--------------------------------------------------------------------
            //--------------------------------------------------------------------

            this.strBuilder.Length = 0;

            //--------------------------------------------------------------------
            // Meteor는 특수하므로 별도로 체크
            //      장착중이 아닌것
            //      동일한 강화수치       
            //      메테오만 체크
            //      Lock이 걸려있지 않은 것
            //--------------------------------------------------------------------
            int displayCount = -1;
            // Owned count rules differ by kind. Meteors must be unequipped, at the same enhance
            // level, at level 0 and unlocked. Pets must be unequipped, at the same enhance level
            // and unlocked. Other items must be unequipped and at the same enhance level, and
            // locked copies still count.
            if(item.EquipInfo != null && ItemData.IsMeteorCategory(item.EquipInfo.Category))
            {
                displayCount = StaticFunctions.GetItemCount(item, delegate(SlotData obj) {
                    return obj.itemData.Id == material.itemId && 
                        false == obj.IsEquipped && 
                        (int)obj.enhanceLevel == material.enhanceLevel && 
                        (int)obj.level == 0 && 
                        false == obj.isLock;
                });
            }
            //--------------------------------------------------------------------
            // 펫는 특수하므로 별도로 체크
            //      장착중이 아닌것
            //      Lock이 걸려있지 않은 것
            //--------------------------------------------------------------------
            else if(item.EquipInfo != null && item.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.PET)
            {
                displayCount = StaticFunctions.GetItemCount(item, delegate(SlotData obj) {
                    return obj.itemData.Id == material.itemId && 
                        false == obj.IsEquipped && 
                        (int)obj.enhanceLevel == material.enhanceLevel && 
                        false == obj.isLock;
                });
            }
            else
            {
                displayCount = StaticFunctions.GetItemCount(item, delegate(SlotData obj) {
                    return obj.itemData.Id == material.itemId && 
                        false == obj.IsEquipped && 
                        (int)obj.enhanceLevel == material.enhanceLevel;
                });
            }
            
            // The comparison uses the summed need across duplicate entries, not just this entry's
            // amount.
            if (displayCount < this.TotalMaterialCount(material.itemId, material.enhanceLevel))
            {
                strBuilder.Append("[FF3318]");
                available = false;
            }
            else
                strBuilder.Append("[FCFEFA]");
            // With 7 owned and 5 needed the label reads "[FCFEFA]7/5[-]". For the currency ids the
            // slash goes on a new line under the owned count.
            strBuilder.Append(displayCount);
            if(material.itemId == StaticData.StaticdataConstants.GOLD ||
                material.itemId == StaticData.StaticdataConstants.CASH ||
                material.itemId == "LAPIS")
            {
                strBuilder.Append("\n");
            }
            strBuilder.Append("/");
            strBuilder.Append(material.amount);
            strBuilder.Append("[-]");
            this.counts[i++].text = strBuilder.ToString();
        }
    }
}
