/*
 * Shows the part slots for one equipment category at a chosen grade, along with the ingredient
 * count that grade needs, and turns the player's slot choice into a box-open request. OnSetData
 * must run first, because it stores the grade, category and held ingredient count that
 * OnMakeButtonClick reads later. On the make button, the selected slot's Id is mapped to a
 * making-box id. If ingredients fall short, the missing amount is priced in cash and the request
 * waits on a confirm popup; otherwise it is sent at once. In both cases the window then plays a
 * click and hides itself.
 */
using UnityEngine;
using System.Collections.Generic;


public class ManufactureBoxPopup : PopupWindow {
    public UILabel IngredientCont;
    public UISprite IngredientIcon;

    private GambleBoxController.QualityType Grade;
    private ManufactureRequiredItemInfo.Parts parts;

    private int neededIngredientCount;
    private int currentIngredientCount;

    public List<ManufactureBoxItem> WeaponItemList = new List<ManufactureBoxItem>();
    public List<ManufactureBoxItem> ArmorItemList = new List<ManufactureBoxItem>();
    public List<ManufactureBoxItem> AccessoryItemList = new List<ManufactureBoxItem>();

    private UIGambleManager manager;

    public UIGambleManager Manager
    {
        get { return manager; }
        set { manager = value; }
    }

    public void OnSetData(ManufactureRequiredItemInfo.Parts _parts, GambleBoxController.QualityType Grade, int currentCnt) {
        this.Show();
        // Stored before OnSetActive, which passes this field rather than the parameter to each
        // visible slot.
        this.Grade = Grade;
        parts = _parts;
        currentIngredientCount = currentCnt;

        // Exactly one of these three calls gets true, so only the slots of the chosen category are
        // shown and filled.
        OnSetActive(WeaponItemList, ManufactureRequiredItemInfo.Parts.weapon == parts);
        OnSetActive(AccessoryItemList, ManufactureRequiredItemInfo.Parts.accessory == parts);
        OnSetActive(ArmorItemList, ManufactureRequiredItemInfo.Parts.armor == parts);

        // A grade outside these four cases leaves neededIngredientCount at the value from the
        // previous call.
        switch (Grade) {
            case (GambleBoxController.QualityType.Low):
                neededIngredientCount = StaticData.Constants.LOW_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
            case (GambleBoxController.QualityType.High):
                neededIngredientCount = StaticData.Constants.HIGH_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
            case (GambleBoxController.QualityType.Special):
                neededIngredientCount = StaticData.Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
            case (GambleBoxController.QualityType.Hero):
                neededIngredientCount = StaticData.Constants.HERO_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
        }
        if (IngredientCont != null) {
            IngredientCont.text = neededIngredientCount.ToString();
        }
        if (IngredientIcon != null) {
            // Hero grade uses the hero material, e.g. armor gives icon_hero_armor_material rather
            // than icon_armor_material.
            if (Grade == GambleBoxController.QualityType.Hero) {
                IngredientIcon.spriteName = "icon_hero_" + parts.ToString() + "_material";
            } else {
                IngredientIcon.spriteName = "icon_" + parts.ToString() + "_material";
            }
        }

    }

    /// <summary>
    /// Shows or hides every slot in the list. Slots being shown also get the grade label and the
    /// power change that UIManufactureManager reports for their Id at this grade's name.
    /// </summary>
    private void OnSetActive(List<ManufactureBoxItem> itemList, bool value) {
        foreach (ManufactureBoxItem item in itemList) {
            item.gameObject.SetActive(value);
            if (value) {
                item.OnSetData(Grade, SingletonMonoBehaviour<UIManufactureManager>.Instance.GetPower(item.Id, Grade.ToString()));
            }
        }
    }

    void OnMakeButtonClick() {
        // Finds the checked toggle in NGUI toggle group 2 and reads the slot Id from it. With no
        // slot checked, an error message is shown and the method stops before any sound or hiding.
        UIToggle toggletab = UIToggle.GetActiveToggle(2);

        if (toggletab == null) {
            UISystemMessage.UI_OnSetMessage("Root Panel", Locale.Locale.Localize("UI.GambleBox.Manufacture.Error.SelectItem"));
            return;
        }

        string itemkey = toggletab.GetComponent<ManufactureBoxItem>().Id;

        string selectBoxId = string.Empty;

        // Maps slot Ids to making-box ids by name, e.g. HAND goes to GloveMakingBox, FINGER to
        // RingMakingBox and MAIN_WEAPON to WeaponMakingBox.
        if (itemkey == "HEAD") {
            selectBoxId = GambleBoxController.BoxId.HeadMakingBox.ToString();
        } else if (itemkey == "UPPER") {
            selectBoxId = GambleBoxController.BoxId.UpperMakingBox.ToString();
        } else if (itemkey == "LOWER") {
            selectBoxId = GambleBoxController.BoxId.LowerMakingBox.ToString();
        } else if (itemkey == "HAND") {
            selectBoxId = GambleBoxController.BoxId.GloveMakingBox.ToString();
        } else if (itemkey == "FOOT") {
            selectBoxId = GambleBoxController.BoxId.ShoeMakingBox.ToString();
        } else if (itemkey == "EAR") {
            selectBoxId = GambleBoxController.BoxId.EaringMakingBox.ToString();
        } else if (itemkey == "NECK") {
            selectBoxId = GambleBoxController.BoxId.NecklaceMakingBox.ToString();
        } else if (itemkey == "FINGER") {
            selectBoxId = GambleBoxController.BoxId.RingMakingBox.ToString();
        } else if (itemkey == "MAIN_WEAPON") {
            selectBoxId = GambleBoxController.BoxId.WeaponMakingBox.ToString();
        }

        // Example: needing 10 with 7 held gives a shortage of 3, which MaterialToCash prices for
        // this box and grade.
        if (neededIngredientCount > currentIngredientCount) {
            int shortageMaterial = neededIngredientCount - currentIngredientCount;
            int requestCash = GambleBoxController.MaterialToCash(selectBoxId, shortageMaterial, Grade);

            // With enough cash, the popup's confirm callback sends the same request as the direct
            // path below: one box at this grade.
            if (SingletonMonoBehaviour<AccountManager>.Instance.Cash >= requestCash) {

                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel",
                    500, 300,
                    string.Format(Locale.Locale.Localize("UI.Manufacture.NotEnoughTicket"), shortageMaterial, Locale.Locale.GetFormattedNumber(requestCash)),
                    101, string.Empty,
                    Locale.Locale.GetFormattedNumber(requestCash),
                    "icon_CASH",
                    Locale.Locale.Localize("UI.Common.No"),
                    null,
                    () => {
                        SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_RequestOpen(selectBoxId, 1, Grade);
                    },
                    null);


            } else {

                // Without enough cash, the same shortage message is shown, but its confirm
                // callback opens a second popup whose callback opens the cash shop list instead of
                // requesting the box.
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel",
                    500, 300,
                    string.Format(Locale.Locale.Localize("UI.Manufacture.NotEnoughTicket"), shortageMaterial, requestCash),
                    101, string.Empty,
                    requestCash.ToString(),
                    "icon_CASH",
                    Locale.Locale.Localize("UI.Common.No"),
                    null,
                    () => {
                        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel",
                        450, 300,
                        Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"),
                        20, string.Empty,
                        Locale.Locale.Localize("UI.Common.Yes"),
                        Locale.Locale.Localize("UI.Common.No"),
                         () => {
                             PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
                         },
                       null);

                    },
                    null);
            }
        } else {
            // Ingredients suffice, so one box is requested right away.
            SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_RequestOpen(selectBoxId, 1, Grade);
        }

        if (!(bool)this.gameObject.GetComponent<UISoundController>()) {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        // Runs right after a popup is queued or the request is sent, so the confirm callbacks fire
        // after this window is already hidden. They capture selectBoxId and read the Grade field
        // when invoked.
        this.OnHide();
    }

    /// <summary>
    /// Plays the button click and hides the window; OnMakeButtonClick also ends here.
    /// </summary>
    private void OnHide() {
        if (!(bool)this.gameObject.GetComponent<UISoundController>()) {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        this.Hide();
    }

}
