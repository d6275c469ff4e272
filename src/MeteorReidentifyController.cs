/*
 * Drives the meteor reidentify screen. Init resets the view to a list of Superior meteors that are
 * unequipped or on the current character, and loads prices from static data. Picking one through
 * the list's select callback switches to a detail view for it. Each purchase button compares a
 * cached price with the player's balance, then either shows a not-enough popup or hands the price
 * and meteor category to UIMeteorManager. OnResponseCombine shows the result, resets and reselects
 * the returned meteor, and inventory events keep the mao coin label current.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;
using Lobby.Inventory;

public class MeteorReidentifyController : MonoBehaviour
{
    public UILabel titleRequestSelect;
    public MeteorItemListController meteorItemList;
    public MeteorListManagerController meteorListManager;
    public PopupMeteorCombineResult popupCombineResult;
    public GameObject reidentifyHelp;
    public GameObject reidentifyInfo;
    public UILabel labelCurrentIdentify;
    public UILabel labelAfterIdentify;
    public UILabel labelTarget;
    public GameObject CombineToolTip;
    public UILabel CombineToolTipLabel;
    public GameObject Tooltip2;
    public GameObject materialList;
    public UIButton buttonMaoCoin;
    public GameObject popupReidentifyControl;

    public UILabel labelUseTicket;
    public UILabel labelUseCash;
    public UILabel labelUseMaoCoin;
    public UILabel labelReidentiryAll;
    public UILabel labelReidentiryClass;
    public UILabel labelMaoCoinInfo;
    public ItemSlot itemSlot;

    /// <summary>
    /// Mao coin price of one reidentify, read from the MeteorIdentify constants section in Init;
    /// zero until Init runs.
    /// </summary>
    int maoCoin = 0;
    /// <summary>
    /// Meteor chosen in SelectedEventDelegate; Init clears it, so OnResponseCombine must read it
    /// before calling Init.
    /// </summary>
    public SlotData target = null;
    private UISoundController soundController;

    /// <summary>
    /// Fallback prices shown until Init finds a CASH or ReidentifyValuation_Ticket entry in the
    /// price table; a category missing from the table keeps its fallback.
    /// </summary>
    private int ticketValue = 3;
    private int cashValue = 390;

    public void Awake()
    {
        // Paired with the removal in OnDestroy so the singleton stops calling UpdateKeyItem once
        // this controller is destroyed.
        SingletonMonoBehaviour<InventoryManager>.Instance.HandlerUpdateAccountKeyItem += UpdateKeyItem;
    }

    public void OnDestroy()
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.HandlerUpdateAccountKeyItem -= UpdateKeyItem;
    }

    /// <summary>
    /// Returns the screen to meteor selection: 4 by 4 list, help instead of details, popups hidden,
    /// select callback rewired and target cleared. It also serves as the cancel and post-combine
    /// reset.
    /// </summary>
    public void Init()
    {
        titleRequestSelect.text = Locale.Locale.Localize("UI.Meteor.Reidentify.SelectMeteor");

        meteorItemList.startPos.y = 152f;
        meteorItemList.ChangeDisplay(4, 4);

        reidentifyInfo.SetActive(false);
        reidentifyHelp.SetActive(true);

        SetReidentifyDefaultFilter();

        popupReidentifyControl.SetActive(false);
        Tooltip2.SetActive(false);
        labelTarget.text = string.Empty;

        meteorItemList.selectEventListener = SelectedEventDelegate;

        target = null;

        // Added only once, so repeated Init calls reuse the same sound controller.
        if (soundController == null)
        {
            soundController = gameObject.AddComponent<UISoundController>();
        }

        // Only the first identify entry's first price table is read, so both must exist. If a
        // category appears more than once, the last match wins.
        foreach (var price in SingletonMonoBehaviour<StaticDataManager>.Instance.MeteorPriceTable.MeteorIdentifyList[0].MeteorPriceTableList[0].MeteorCategoryPriceList)
        {
            if (price.PriceCategory == ItemData.PriceCategoryType.CASH)
            {
                cashValue = price.Price;
            }
            else if (price.PriceCategory == ItemData.PriceCategoryType.ReidentifyValuation_Ticket)
            {
                ticketValue = price.Price;
            }
        }

        // Expects a MeteorIdentify section in the mao coin list; its Count is the per-use price
        // checked in OnclickButtonMaoCoin.
        maoCoin = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.MeteorIdentify).Count;

        labelUseTicket.text = string.Empty + ticketValue;
        labelUseCash.text = string.Empty + cashValue;
        // The balance label starts from the inventory count here; afterwards UpdateKeyItem keeps
        // it current.
        labelMaoCoinInfo.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN).ToString();
    }

    /// <summary>
    /// Lists Superior meteors that are unequipped or equipped by the current character; when
    /// SetFilter reports zero matches, the combine tooltip shows the no-meteor message.
    /// </summary>
    void SetReidentifyDefaultFilter(int page = 0)
    {
        var cnt=meteorListManager.SetFilter((item) =>
        {
            return (string.IsNullOrEmpty(item.MeteorEquippedCharacterId) || item.MeteorEquippedCharacterId == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id) && item.itemData.Grade == ItemData.ItemGrade.Superior;
        }, 0);

        if (cnt == 0)
        {
            CombineToolTip.SetActive(true);
            CombineToolTipLabel.text = Locale.Locale.Localize("UI.Meteor.Reidentify.NoMeteor");
        }
    }


    /// <summary>
    /// Stores the pick as target, narrows the list to 4 by 2 at y 120 and fills the detail panel.
    /// Normal meteors get skill-option text and an enabled mao coin button; special meteors get
    /// opal-option text and a greyed, disabled button with no price.
    /// </summary>
    void SelectedEventDelegate(SlotData obj)
    {
        target = obj;

        var startPos = meteorItemList.startPos;
        meteorItemList.startPos = new Vector2(startPos.x, 120);

        meteorItemList.ChangeDisplay(4, 2);

        materialList.SetActive(false);

        // A predicate that rejects every item leaves the list empty while the detail view is open;
        // Init restores the Superior filter.
        meteorListManager.SetFilter((item) =>
        {
            return false;
        });
        popupReidentifyControl.SetActive(true);

        reidentifyInfo.SetActive(true);
        reidentifyHelp.SetActive(false);
        Tooltip2.SetActive(true);

        var builder = new System.Text.StringBuilder();
        builder.Append(obj.itemData.Name);
        builder.Append(" ");
        // The level appears only from 1 upward: level 3 gives "Name +3", and level 0 gives the
        // name followed by a trailing space.
        builder.Append(obj.level < 1 ? string.Empty : "+" + obj.level);

        labelTarget.text = builder.ToString();

        if (obj.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_NORMAL)
        {
            // Reads itemSkillId[0], so the selected meteor needs at least one skill id.
            labelCurrentIdentify.text = Locale.Locale.Localize("UI.Meteor.IdentifySkill." + obj.itemSkillId[0]);
            labelAfterIdentify.text = Locale.Locale.Localize("UI.Meteor.Reidentify.AfterSkillOption");

            // Only child labels named Label_Desc get the info message; other tooltip labels keep
            // their text.
            UILabel[] labels = Tooltip2.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                if (l.name == "Label_Desc")
                {
                    l.text = Locale.Locale.Localize("UI.Meteor.Reidentify.InfoMessage");
                }
            }

            labelReidentiryAll.text = Locale.Locale.Localize("UI.Enhance.SelectReidentify2");
            string classType = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
            labelReidentiryClass.text = string.Format(Locale.Locale.Localize("UI.Enhance.SelectReidentify3").ToString(),classType);

            // Re-enables and recolours the button because an earlier special meteor selection may
            // have greyed it.
            buttonMaoCoin.isEnabled = true;
            UILabel[] arr = buttonMaoCoin.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in arr)
            {
                l.color = new Color(0.996f, 0.964f, 0.474f, 1f);
            }
            UISprite[] spr = buttonMaoCoin.GetComponentsInChildren<UISprite>();
            foreach (UISprite s in spr)
            {
                s.color = new Color(1f, 1f, 1f, 1f);
            }
            labelUseMaoCoin.text = maoCoin.ToString();
        }

        else if (obj.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_SPECIAL)
        {
            labelCurrentIdentify.text = Locale.Locale.Localize("UI.Meteor.IdentifySkill." + obj.itemSkillId[0]);
            labelAfterIdentify.text = Locale.Locale.Localize("UI.Meteor.Reidentify.AfterOpalOption");

            UILabel[] labels = Tooltip2.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                if (l.name == "Label_Desc")
                {
                    l.text = Locale.Locale.Localize("UI.Meteor.Reidentify.InfoMessage2");
                }
            }

            labelReidentiryAll.text = Locale.Locale.Localize("UI.Enhance.SelectReidentify4");
            labelReidentiryClass.text = string.Empty;

            // Mao coin reidentify is not offered for special meteors, so every child label and
            // sprite is tinted the same dark grey.
            buttonMaoCoin.isEnabled = false;
            UILabel[] arr = buttonMaoCoin.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in arr)
            {
                l.color = new Color(0.235f, 0.235f, 0.235f, 1f);
            }
            UISprite[] spr = buttonMaoCoin.GetComponentsInChildren<UISprite>();
            foreach (UISprite s in spr)
            {
                s.color = new Color(0.235f, 0.235f, 0.235f, 1f);
            }
            labelUseMaoCoin.text = string.Empty;
        }

        // The purchase handlers read the meteor category from itemSlot.itemSlotInfo, so they
        // depend on this call having run.
        itemSlot.SetItemSlotInfo(obj);

        soundController.prefabName = "Sound/Prefab/UI/Button_Click";
        soundController.Play();
    }


    public void ClickCancel()
    {
        Init();
    }

    /// <summary>
    /// Every purchase handler ensures a sound controller exists, plays the click, compares the
    /// price with the balance, then shows a not-enough popup and stops, or opens the reidentify
    /// popup.
    /// </summary>
    public void OnClickButtonTicket()
    {
        if (!GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();
        GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        GetComponent<UISoundController>().Play();

        // A balance equal to the price is enough: with ticketValue 3, a count of 2 shows the
        // not-enough popup while a count of 3 proceeds.
        if (ticketValue > SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET))
        {
            SingletonMonoBehaviour<UIMeteorManager>.Instance.popupType = UIMeteorManager.PopupType.NotEnoughTicket;
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Enhance.NotEnoughReidentifyValuationTicket"), 100);
            return;
        }

        SingletonMonoBehaviour<UIMeteorManager>.Instance.ShowReidentifyPop(UIMeteorManager.PopupType.ReidentifyValuationTicket, ticketValue, itemSlot.itemSlotInfo.itemData.EquipInfo.Category);
    }

    void Update()
    {
        if (popupCombineResult.gameObject.activeSelf)
            popupCombineResult.CheckInput();
    }

    public void OnclickButtonCash()
    {
        if (!GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();
        GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        GetComponent<UISoundController>().Play();

        if (cashValue > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
        {
            SingletonMonoBehaviour<UIMeteorManager>.Instance.popupType = UIMeteorManager.PopupType.NotEnoughCash;
            // Unlike the ticket and mao coin cases, the not-enough-cash popup uses the two-button
            // layout.
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), 100);
            return;
        }

        SingletonMonoBehaviour<UIMeteorManager>.Instance.ShowReidentifyPop(UIMeteorManager.PopupType.ReidentifyWithCash, cashValue, itemSlot.itemSlotInfo.itemData.EquipInfo.Category);
    }

    public void OnclickButtonMaoCoin()
    {
        if (!GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();
        GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        GetComponent<UISoundController>().Play();

        if (maoCoin > SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN))
        {
            SingletonMonoBehaviour<UIMeteorManager>.Instance.popupType = UIMeteorManager.PopupType.NotEnoughMaoCoin;
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughMaoCoin"), 100);
            return;
        }

        SingletonMonoBehaviour<UIMeteorManager>.Instance.ShowReidentifyPop(UIMeteorManager.PopupType.ReidentifyWithMaoCoin, maoCoin, itemSlot.itemSlotInfo.itemData.EquipInfo.Category);
    }

    void SendPopupNo()
    {
    }

    /// <summary>
    /// Passes the old target and the returned slot to the result popup before Init clears target;
    /// swapping these calls would pass null. The reselect then shows the returned meteor's new
    /// state.
    /// </summary>
    public void OnResponseCombine(SlotData slot)
    {
        popupCombineResult.Show();
        popupCombineResult.Init(target, slot);
        Init();
        SelectedEventDelegate(slot);
    }

    /// <summary>
    /// Events for other keys are ignored; the mao coin label takes the value carried by the event.
    /// </summary>
    public void UpdateKeyItem(KeyValuePair<string, int> keyItem)
    {
        if (keyItem.Key == StaticData.StaticdataConstants.MAO_COIN)
        {
            labelMaoCoinInfo.text = keyItem.Value.ToString();
        }
    }
}
