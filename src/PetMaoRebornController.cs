/*
 * Shows a pet rebirth popup with two paths: paying cash, or spending MAO_COIN tickets to rebirth
 * with one chosen status. Init must run first. It resets the toggles, prices the rebirth from the
 * pet's grade, snapshots whether the account has enough cash, and lists the pet's positive stats
 * as selectable names. ClickStatus turns a toggle's name into an index into that list. ClickReborn
 * and ClickMaoReborn check their own requirements and show a Yes/No popup. On Yes, the request
 * goes to UIPetManager or InventoryManager and the window hides.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using Lobby;
using StaticData;
using ItemData = StaticData.ItemData;
using System.Text;
using System.Linq;

public class PetMaoRebornController : PopupWindow
{
    #region Inspector
    /// <summary>
    /// Labels are filled in order with the pet's positive stats, so label i shows statusList[i];
    /// unused labels are blanked.
    /// </summary>
    public List<UILabel> statusNameList;
    public UILabel rebornDescLabel;
    public UILabel rebornCashCountLabel;
    public UILabel maoCoinCountLabel;
    public UILabel maoCoinRequireLabel;
    public List<UIToggle> statusToggleList;
    public GameObject maoCoinHelp;
    #endregion

    /// <summary>
    /// Holds the Status field names of the pet's positive stats, in GetFields order; ClickStatus
    /// indexes into it and the chosen entry is sent with the MAO_COIN request.
    /// </summary>
    private List<string> statusList;
    private Lobby.Inventory.SlotData pet;
    private string currentStatus;

    /// <summary>
    /// Set once in Init; ClickReborn reads this snapshot rather than re-checking the account's
    /// cash.
    /// </summary>
    private bool isCashEnough = false;

    public void Init(Lobby.Inventory.SlotData _pet)
    {
        this.Show();
        this.pet = _pet;
        this.currentStatus = string.Empty;

        // Every toggle is cleared along with currentStatus, so no selection carries over from an
        // earlier pet.
        foreach (UIToggle toggle in this.statusToggleList)
            toggle.Set(false, false);

        // The grade enum is used directly as the index, so cashList needs an entry for every grade
        // value; a grade of 2 reads cashList[2].
        var cashPrice = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.petRebornCashList.cashList[(int)this.pet.itemData.Grade];
        this.rebornDescLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.Revive"), this.pet.itemData.Name.Localize(), cashPrice);
        this.rebornCashCountLabel.text = cashPrice.ToString();
        this.isCashEnough = SingletonMonoBehaviour<AccountManager>.Instance.Cash >= cashPrice;

        this.statusList = new List<string>();
        var infos = typeof(StaticData.ClassData.Status).GetFields();
        string[] words = null;
        float statValue = 0;
        int i = 0;
        foreach (var info in infos)
        {
            // FieldInfo.ToString gives "Type Name", so words[1] is the field name. The unboxing
            // cast requires each field to be a float.
            words = info.ToString().Split(' ');
            statValue = (float)info.GetValue(this.pet.TotalItemStatus);
            if (statValue > 0)
            {
                // Precondition: the pet has no more positive stats than there are labels, since i
                // indexes statusNameList directly.
                statusList.Add(words[1]);
                statusNameList[i++].text = Locale.Locale.Localize("UI.Status." + words[1]);
            }
        }

        for (; i < statusNameList.Count; i++)
            statusNameList[i].text = string.Empty;

        this.maoCoinCountLabel.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN).ToString();
        // The required count comes from the first MAO_COIN section whose type is PetReborn and
        // whose grade matches the pet.
        this.maoCoinRequireLabel.text = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == StaticData.ConstantsData.MaoCoinType.PetReborn && o.Grade == this.pet.itemData.Grade).Count.ToString();
    }

    public void ClickStatus(GameObject go)
    {
        // Toggle objects are named with a numeric index before the first dot, e.g. "2.x" gives 2.
        // An index past the pet's stats selects nothing, so ClickMaoReborn refuses until a valid
        // toggle is picked.
        var nameWords = go.name.Split('.');
        int index = int.Parse(nameWords[0]);
        this.currentStatus = index < this.statusList.Count ? this.statusList[index] : string.Empty;
    }

    public void ClickReborn()
    {
        if (this.isCashEnough == false)
        {
            // popupType is recorded on the pet manager before the two-button notice is shown.
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughRequestCash;
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 490, 300, "UI.SelectStage.NotEnoughRequestCash", 20);
            return;
        }

        // The confirmation reuses the Init description text; requestReborn runs only from the Yes
        // callback.
        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, this.rebornDescLabel.text, 100, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
            () =>
            {
                this.requestReborn();
            },
            null);
    }

    public void ClickMaoReborn()
    {
        if (string.IsNullOrEmpty(this.currentStatus))
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Pet.MaoCoin.Reborn.Status.NotSelected"), 20);
            return;
        }

        // Unlike cash, the ticket count is read live here and compared with the same grade-matched
        // section as Init.
        if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN) < SingletonMonoBehaviour<StaticDataManager>.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == StaticData.ConstantsData.MaoCoinType.PetReborn && o.Grade == this.pet.itemData.Grade).Count)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Common.NotEnough.MaoCoin"), 20);
            return;
        }

        StringBuilder builder = new StringBuilder();
        // NGUI colour tags wrap the required count so it shows in red inside the localized confirm
        // message.
        builder.Append("[ff0000]");
        builder.Append(this.maoCoinRequireLabel.text);
        builder.Append("[-]");

        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.Pet.MaoCoin.Reborn.Confirm"), builder.ToString()), 100, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
            () =>
            {
                this.requestMaoReborn();
            },
            null);
    }

    public void ClickMaoHelp()
    {
        this.maoCoinHelp.SetActive(true);
    }

    public void HideMaoHelp()
    {
        this.maoCoinHelp.SetActive(false);
    }

    private void requestMaoReborn()
    {
        // The pet and the selected status field name go to InventoryManager, and the window closes
        // without waiting for a reply.
        SingletonMonoBehaviour<InventoryManager>.Instance.RequestMaoRebornPet(this.pet, this.currentStatus);
        Hide();
    }

    private void requestReborn()
    {
        // The pet is stored on the result popup before the revive request is sent by UniqueId.
        SingletonMonoBehaviour<UIPetManager>.Instance.popupPetEnhanceResult.SelectedItemData = this.pet;
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetRevive(this.pet.UniqueId);
        Hide();
    }
}
