/*
 * Drives the socket gemcrafting popup: it shows a target gem, the gem it becomes one step later,
 * the material and essence it needs, the success rate, the gold cost and a table of effects per
 * gem type and level. OnSetData is the entry point; it hides the popup past the last step, or
 * calls showGemcrafting. showGemcrafting loads the step's cost data into the required* fields and
 * fills the slots, and later calls depend on those fields. The material is set or cleared through
 * the two OnSetMaterialData overloads. OnClickEvent checks essence and gold, then sends
 * TargetUniqueId and MaterialUniqueId to UISocketManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.Inventory;

public class PopupSocketGemcrafting : PopupWindow
{
    public GameObject essenceInfo;
    public UILabel essenceDesc;
    public GameObject maxLeft;
    public GameObject maxRight;
    public GameObject maxEssenceInfo;
    public UISprite bgBack;
    public UISprite bgBackLine;
    public UISprite bgBackBox;
    public GameObject iconEssence;
    public GameObject TargetSlot;
    public GameObject MaterialSlot;
    public GameObject ResultSlot;
    public GameObject essenceSlot;
    public GameObject RateGold;
    public UILabel Label_Essence;
    public UILabel Label_Gold;
    public UILabel Label_Effect;
    public GameObject buttonGold;
    /// <summary>
    /// One entry per gem type, in the order getTableIndex returns; only the entry for the current
    /// target's type is active.
    /// </summary>
    [SerializeField] List<GameObject> selectedSocket;
    public List<UILabel> LabelRow1;
    public List<UILabel> LabelRow2;
    public List<UILabel> LabelRow3;
    public List<UILabel> LabelRow4;
    public List<UILabel> LabelRow5;
    public List<UILabel> LabelRow6;
    public List<UILabel> LabelRow7;
    /// <summary>
    /// Unique id of the gem being crafted, set by showGemcrafting and sent with the crafting
    /// request.
    /// </summary>
    private long TargetUniqueId;
    /// <summary>
    /// Unique id of the chosen material; -1 means no material is set, and it is sent as -1 when
    /// none was picked.
    /// </summary>
    private long MaterialUniqueId;
    /// <summary>
    /// Found by name under MaterialSlot in Awake; both OnSetMaterialData overloads use it, so it
    /// stays null if no such child exists.
    /// </summary>
    private UILabel Label_NotEnoughEnhMaterial;
    private int requiredGold;
    private StaticData.ItemData.ItemEssenceType requiredEssenceType;
    private int requiredEssence;
    private int rateValue;
    /// <summary>
    /// Set by OnSetEssenceData and read by the click, essence-count and help-text code; it keeps
    /// its old value when the essence type is None.
    /// </summary>
    private string essenceName = string.Empty;
    private string targetSocketName = string.Empty;
    /// <summary>
    /// Shared scratch buffer; each use sets Length to 0 before appending.
    /// </summary>
    private System.Text.StringBuilder builder = new System.Text.StringBuilder();

    private void Awake()
    {
        UILabel[] findLabels = MaterialSlot.GetComponentsInChildren<UILabel>();
        foreach (UILabel t in findLabels)
        {
            // Compares against the GameObject name, so renaming the label in the scene breaks this
            // lookup.
            if (t.name == "Label_NotEnoughEnhMaterial")
            {
                Label_NotEnoughEnhMaterial = t;
            }
        }

        OnSetGemcraftingHelpPopup();
    }

    public void OnSetData(SlotData slotData, bool isOpal)
    {
        // Counts at or past the number of configured steps hide the popup. For example, with 10
        // steps, a reidentifyCount of 10 hides it and 9 shows it.
        if (slotData.reidentifyCount >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcrafting.stepDataList.Count)
        {
            Hide();
            return;
        }

        Show();

        // For opal gems the popup is shown but its slots and costs are not refreshed.
        if (!isOpal)
        {
            showGemcrafting(slotData);
        }
    }

    private void OnSetGemcraftingHelpPopup()
    {
        // Column j of each row shows the effect at level[j], so the six levels map to six labels
        // per row.
        List<int> level = new List<int> {1, 3, 5, 7, 9, 10};
        StaticData.ItemData itemData = new StaticData.ItemData();
        // A blank item's category is stepped through seven gem categories, starting at ruby, so
        // each pass can ask for that gem's effect.
        itemData.EquipInfo.Category = StaticData.ItemData.Equip.CategoryType.SOCKET_RUBY;
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < level.Count; j++)
            {
                StaticData.ClassData.Status status = GemcraftingStatus.GetGemcraftingEffect(itemData, level[j]);
                // Looks up the stat name using the category's integer value minus 10 as the
                // gemList index. That stat name picks the row the values go into.
                string statusName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcraftingStatus.gemList[(int)itemData.EquipInfo.Category - 10].status;
                string text = string.Empty;

                // Status names that match no case write nothing for that gem.
                switch (statusName)
                {
                    case "Armor":
                        text = status.Armor.ToString();
                        LabelRow1[j].text = text;
                        break;

                    case "CriticalChance":
                        text = status.CriticalChance.ToString();
                        LabelRow2[j].text = text;
                        break;

                    case "Mana":
                        text = status.Mana.ToString();
                        LabelRow3[j].text = text;
                        break;

                    case "HealthPoint":
                        text = status.HealthPoint.ToString();
                        LabelRow4[j].text = text;
                        break;

                    case "AttackPower":
                        text = status.AttackPower.ToString();
                        LabelRow5[j].text = text;
                        break;

                    case "MTDamageReductionRate":
                        // Reduction rates are stored as fractions and shown as percentages; 0.05
                        // becomes 5 and is formatted as "5.00%" or similar, depending on the
                        // locale's "N" format.
                        text = MakeStatusText(status.MTDamageReductionRate * 100f);
                        LabelRow6[j].text = text;
                        break;

                    case "PTDamageReductionRate":
                        text = MakeStatusText(status.PTDamageReductionRate * 100f);
                        LabelRow7[j].text = text;
                        break;
                }
            }

            // Moves to the next enum value; this relies on the seven gem categories being
            // consecutive in the enum.
            itemData.EquipInfo.Category++;
        }
    }

    private string MakeStatusText(float value)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Length = 0;
        builder.Append(Locale.Locale.GetFormattedNumber(value, "N"));
        builder.Append("%");
        return builder.ToString();
    }

    /// <summary>
    /// Maps each of the seven gem categories to 0 through 6 to index selectedSocket; for example,
    /// SOCKET_TOPAZ gives 2. Any other category falls back to 0.
    /// </summary>
    private int getTableIndex(StaticData.ItemData.Equip.CategoryType socketType)
    {
        if (socketType == StaticData.ItemData.Equip.CategoryType.SOCKET_RUBY) return 0;
        if (socketType == StaticData.ItemData.Equip.CategoryType.SOCKET_EMERALD) return 1;
        if (socketType == StaticData.ItemData.Equip.CategoryType.SOCKET_TOPAZ) return 2;
        if (socketType == StaticData.ItemData.Equip.CategoryType.SOCKET_SAPPHIRE) return 3;
        if (socketType == StaticData.ItemData.Equip.CategoryType.SOCKET_ONYX) return 4;
        if (socketType == StaticData.ItemData.Equip.CategoryType.SOCKET_PERIDOT) return 5;
        if (socketType == StaticData.ItemData.Equip.CategoryType.SOCKET_AMETHYST) return 6;
        return 0;
    }

    private void showGemcrafting(SlotData slotData)
    {
        // The result preview is a copy of the target with reidentifyCount raised by one; enhance
        // level and part are kept.
        SlotData resultSlotData = new SlotData(slotData.itemData.Id);
        resultSlotData.reidentifyCount = slotData.reidentifyCount + 1;
        resultSlotData.enhanceLevel = slotData.enhanceLevel;
        resultSlotData.Part = slotData.Part;

        OnSetItemSlot(TargetSlot, slotData);
        OnSetItemSlot(ResultSlot, resultSlotData);

        TargetUniqueId = slotData.UniqueId;
        // Opening a target clears any material chosen earlier.
        MaterialUniqueId = -1;

        StaticData.Gemcrafting.GemcraftingData gemcraftingData = SingletonMonoBehaviour<UISocketManager>.Instance.UI_GetGemcraftingData(slotData.reidentifyCount, slotData.itemData.EquipInfo.Category);
        requiredGold = gemcraftingData.gold;
        // The essence type and amount must be stored before OnSetEssenceData runs, because it
        // sizes the essence slot from requiredEssence.
        requiredEssenceType = getEssenceType(gemcraftingData.essence.type);
        requiredEssence = gemcraftingData.essence.value;
        float rate = gemcraftingData.probability;
        // Enum.Parse throws if the first socket entry's gem string is not a CategoryType name.
        SingletonMonoBehaviour<UISocketManager>.Instance.UI_GetGemcraftingMaterial((StaticData.ItemData.Equip.CategoryType)System.Enum.Parse(typeof(StaticData.ItemData.Equip.CategoryType), gemcraftingData.socketList[0].gem));

        OnSetEssenceData(requiredEssenceType);

        builder.Length = 0;
        builder.Append("[e7e93c]");

        // Rates below 1% show as "~1"; others are floored, so 0.257 shows "25%". rateValue uses
        // the same flooring, so 0.005 stores 0.
        if (rate < 0.01) builder.Append("~1");
        else builder.Append(Mathf.FloorToInt(rate * 100));

        builder.Append("%");
        builder.Append("[-]");
        string _rateColor = builder.ToString();
        rateValue = Mathf.FloorToInt(rate * 100);

        builder.Length = 0;
        builder.Append("[e7e93c]");
        // The colored percentage is placed into the localized rate sentence, which is itself
        // wrapped in the same color tag.
        builder.Append(string.Format(Locale.Locale.Localize("UI.Socket.Enhance.Rate"), _rateColor));
        builder.Append("[-]");

        RateGold.GetComponentInChildren<UILabel>().text = builder.ToString();
        Label_Gold.text = Locale.Locale.GetFormattedNumber(requiredGold);

        builder.Length = 0;
        builder.Append(string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Help.Effect")));
        builder.Append(" : ");
        builder.Append(GemcraftingStatus.GetStatusValue(slotData, true));
        Label_Effect.text = builder.ToString();

        // Hides every socket marker first so that only the current type's marker is left visible.
        foreach (GameObject socket in selectedSocket)
        {
            socket.SetActive(false);
        }

        selectedSocket[getTableIndex(slotData.itemData.EquipInfo.Category)].SetActive(true);
    }

    private StaticData.ItemData.ItemEssenceType getEssenceType(string essenceType)
    {
        switch (essenceType)
        {
            case "DarkEssence":
                return StaticData.ItemData.ItemEssenceType.DarkEssence;
            case "LightEssence":
                return StaticData.ItemData.ItemEssenceType.LightEssence;
            case "NatureEssence":
                return StaticData.ItemData.ItemEssenceType.NatureEssence;
            default:
                return StaticData.ItemData.ItemEssenceType.None;
        }
    }

    // set essence data to essence slot
    private void OnSetEssenceData(StaticData.ItemData.ItemEssenceType essenceType)
    {
        // Fixes the layout each time: the side panels are placed at ±120, the max-essence block is
        // shown, and the backgrounds are widened.
        maxLeft.transform.localPosition = new Vector3(-120, 0, 0);
        maxRight.transform.localPosition = new Vector3(120, 0, 0);
        maxEssenceInfo.SetActive(true);
        bgBack.width = 1050;
        bgBackLine.width = 1010;
        bgBackBox.width = 992;

        // A None type leaves essenceName unchanged, so the lookup below uses the previous name.
        switch (essenceType)
        {
            case StaticData.ItemData.ItemEssenceType.DarkEssence:
                essenceName = "DarkEssence";
                break;
            case StaticData.ItemData.ItemEssenceType.LightEssence:
                essenceName = "LightEssence";
                break;
            case StaticData.ItemData.ItemEssenceType.NatureEssence:
                essenceName = "NatureEssence";
                break;
        }

        StaticData.ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[essenceName];
        SlotData itemSlotData = new SlotData();
        itemSlotData.itemData = itemData;
        // The slot shows the required amount only when enough is owned; otherwise the count is 0
        // and OnSetItemSlot clears the slot. Example: required 5, owned 3 gives 0; owned 7 gives
        // 5.
        itemSlotData.StackCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(essenceName) < requiredEssence ? 0 : requiredEssence;
        OnSetItemSlot(essenceSlot, itemSlotData);
        iconEssence.GetComponent<UISprite>().spriteName = "icon_" + essenceName;

        builder.Length = 0;
        builder.Append("[e7e93c]");
        // The label shows the total essence owned, not the amount required.
        builder.Append(SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(essenceName).ToString());
        Label_Essence.text = builder.ToString();
    }

    /// <summary>
    /// Called when a material is picked: the material's id is recorded for the request and the
    /// shortage label is hidden.
    /// </summary>
    public void OnSetMaterialData(SlotData slotData)
    {
        OnSetItemSlot(MaterialSlot, slotData);
        MaterialUniqueId = slotData.UniqueId;
        Label_NotEnoughEnhMaterial.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the material back to the -1 placeholder and shows the material that would be needed.
    /// The target is read from TargetSlot's ItemSlot, so showGemcrafting must have run first.
    /// </summary>
    public void OnSetMaterialData()
    {
        MaterialUniqueId = -1;

        SlotData targetSlotData = TargetSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo;
        ItemSlot itemSlot = MaterialSlot.GetComponentInChildren<ItemSlot>();
        UILabel[] label = MaterialSlot.GetComponentsInChildren<UILabel>();
        StaticData.Gemcrafting.GemcraftingData gemcraftingData = SingletonMonoBehaviour<UISocketManager>.Instance.UI_GetGemcraftingData(targetSlotData.reidentifyCount, targetSlotData.itemData.EquipInfo.Category);

        foreach (UILabel t in label)
        {
            if (t.name == "Label_MaterialName")
            {
                string addLevel = string.Empty;
                builder.Length = 0;
                builder.Append(string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Material.MoreThan"), 10));
                addLevel = builder.ToString();
                // Builds a locale key from the gem name; for example, "SOCKET_RUBY" becomes
                // "Item.Sck_RUBY_001_Low.Name". The "more than 10" hint goes on a second line.
                t.text = Locale.Locale.Localize("Item." + gemcraftingData.socketList[0].gem.Replace("SOCKET", "Sck") + "_001_Low.Name") + "\n" + addLevel;
                itemSlot.SetItemNull();
            }
        }

        Label_NotEnoughEnhMaterial.gameObject.SetActive(true);
    }

    private void OnPressedButtonClosed()
    {
        Hide();
    }

    /// <summary>
    /// Fills one slot container: labels are matched by child name, then the item slot is set up
    /// according to which container this is.
    /// </summary>
    private void OnSetItemSlot(GameObject target, SlotData slotData)
    {
        ItemSlot itemSlot = target.transform.GetComponentInChildren<ItemSlot>();
        UILabel[] findLabels = target.transform.GetComponentsInChildren<UILabel>();
        foreach (UILabel t in findLabels)
        {
            if (t.name == "Label_ItemName")
            {
                string addLevel = string.Empty;
                builder.Length = 0;
                builder.Append(" Lv.");
                builder.Append(slotData.reidentifyCount);
                addLevel = builder.ToString();
                t.text = (string)slotData.itemData.Name + addLevel;
                if (target != ResultSlot)
                {
                    // Only non-result slots update targetSocketName, so the result preview's "Lv."
                    // name never replaces it.
                    targetSocketName = (string)slotData.itemData.Name + addLevel;
                }
            }

            if (t.name == "Label_MaterialName")
            {
                string addLevel = string.Empty;
                builder.Length = 0;
                builder.Append(string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Material.MoreThan"), 10));
                addLevel = builder.ToString();
                t.text = (string)slotData.itemData.Name + "\n" + addLevel;
                if (target != ResultSlot)
                {
                    targetSocketName = (string)slotData.itemData.Name + addLevel;
                }
            }

            if (t.name == "Label_EssenceCount")
            {
                // Uses the stored requiredEssenceType and requiredEssence, so these must already
                // hold the current step's values when this slot is filled.
                switch (requiredEssenceType)
                {
                    case StaticData.ItemData.ItemEssenceType.DarkEssence:
                        t.text = string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Essence.Dark"), requiredEssence.ToString());
                        break;
                    case StaticData.ItemData.ItemEssenceType.LightEssence:
                        t.text = string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Essence.Light"), requiredEssence.ToString());
                        break;
                    case StaticData.ItemData.ItemEssenceType.NatureEssence:
                        t.text = string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Essence.Nature"), requiredEssence.ToString());
                        break;
                }
            }
        }

        // An essence slot with a stack below 1 (not enough owned) is drawn empty; an essence slot
        // with enough falls through to the last branch.
        if (target == essenceSlot && slotData.StackCount < 1)
        {
            itemSlot.SetItemNull();
        }
        else if (target == ResultSlot)
        {
            itemSlot.SetItemSlotInfo(slotData);
            builder.Length = 0;
            builder.Append(slotData.itemData.IconPath);

            // Result icons add the enhance level to the icon path, so IconPath "x" at level 3
            // gives "x_3". Opal icons use the bare path.
            if (slotData.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
            {
                builder.Append("_");
                builder.Append((int) slotData.enhanceLevel);
            }

            itemSlot.SetSlotSprite(builder.ToString(), null);
            itemSlot.SetEnhance((int) slotData.enhanceLevel);
            itemSlot.itemSlotInfo = slotData;
            itemSlot.labelDefault.text = (string)slotData.itemData.Name;
            itemSlot.socketCarving.gameObject.SetActive(false);
        }
        else
        {
            // Target, material and filled essence slots get the item data and are drawn as not
            // equipped.
            itemSlot.SetItemSlotInfo(slotData);
            itemSlot.SetEquip(false);
            itemSlot.SetIsEquip(false);
        }
    }

    private bool OnErrorNotEnoughLapis()
    {
        // if lapis is not enough, error message active
        if (SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount("LAPIS") < requiredEssence)
        {
            SingletonMonoBehaviour<UISocketManager>.Instance.UI_EnhanceError(UISocketManager.ErrorType.NotEnoughEnhMaterial);
            return true;
        }

        return false;
    }

    public void OnClickEvent(GameObject _go)
    {
        // The clicked object's name must be a ButtonType name, or Enum.Parse throws; only
        // Button_Gemcrafting triggers anything.
        ButtonType type = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);
        switch (type)
        {
            case ButtonType.Button_Gemcrafting:
                // Essence is checked before gold, so when both are short only the essence error is
                // shown.
                if (SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(essenceName) < requiredEssence)
                {
                    SingletonMonoBehaviour<UISocketManager>.Instance.popupType = UISocketManager.PopupType.Error;
                    // The error text key is built from essenceName, such as
                    // "UI.Pet.Management.Enhance.NotEnough.DarkEssence".
                    SingletonMonoBehaviour<UISocketManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnough." + essenceName));
                }
                else if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < requiredGold)
                {
                    SingletonMonoBehaviour<UISocketManager>.Instance.popupType = UISocketManager.PopupType.NotEnoughRequestGold;
                    SingletonMonoBehaviour<UISocketManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
                }
                else
                {
                    SingletonMonoBehaviour<UISocketManager>.Instance.UI_RequestGemcrafting(TargetUniqueId, MaterialUniqueId);
                }
                break;
        }
    }

    public void OnShowEssenceInfo()
    {
        // Other essenceName values leave the previous description text in place.
        switch (essenceName)
        {
            case "DarkEssence":
                essenceDesc.text = Locale.Locale.Localize("UI.Pet.Essence.Dark.Help");
                break;
            case "LightEssence":
                essenceDesc.text = Locale.Locale.Localize("UI.Pet.Essence.Light.Help");
                break;
            case "NatureEssence":
                essenceDesc.text = Locale.Locale.Localize("UI.Pet.Essence.Nature.Help");
                break;
        }

        essenceInfo.SetActive(true);
    }

    public void OnCloseEssenceInfo()
    {
        essenceInfo.SetActive(false);
    }

    /// <summary>
    /// Names match button GameObject names, which OnClickEvent parses into these values.
    /// </summary>
    enum ButtonType
    {
        Button_EnhanceCash,
        Button_EnhanceGold,
        Lock_EnhanceAll,
        Button_Gemcrafting
    }
}
