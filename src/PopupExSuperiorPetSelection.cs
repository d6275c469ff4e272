using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using KritikaMobile.Network.Model;
using Locale;
using Lobby;
using Lobby.Inventory;
using UnityEngine;

/// <summary>
/// Popup for buying a +20 or plain superior pet (packages 100 and 99) or the superior pet ticket; a
/// parent pane shows the offers and a child pane lists pets to pick from.
/// </summary>
public class PopupExSuperiorPetSelection : PopupWindow
{
    public UIGrid grid;
    public ItemSlot superiorPet20;
    public ItemSlot superiorPet;
    public ItemSlot superiorTicket;
    public UILabel labelPurchasePeriod;
    public UILabel superiorPet20Name;
    public UILabel superiorPetName;
    public UILabel priceLabelSuperior20;
    public UILabel priceLabelSuperior;
    public UILabel priceLabelSuperiorTicket;
    public GameObject parent;
    public GameObject child;
    public GameObject disableButton20;
    public GameObject disableButton;

    private readonly string SuperiorTicketProductId = "etherealpetticket";
    public List<ItemSlot> petList = new List<ItemSlot>();
    private List<SlotData> superiorPetList;
    private System.Text.StringBuilder builder = new System.Text.StringBuilder();
    private Dictionary<string, string> pidDictionary = new Dictionary<string, string>();

    /// <summary>
    /// True while at least one of packages 99 and 100 has not been bought; a package missing from
    /// the dictionary counts as still available.
    /// </summary>
    public static bool IsSuperiorPetSelectionAvailable()
    {
        bool is99Available = true;
        var accountManager = AccountManager.Instance;
        if (accountManager.productPackageController.dic.ContainsKey(99))
        {
            if (accountManager.productPackageController.dic[99].count > 0)
                is99Available = false;
        }

        bool is100Available = true;
        var accountManager1 = AccountManager.Instance;
        if (accountManager1.productPackageController.dic.ContainsKey(100))
        {
            if (accountManager1.productPackageController.dic[100].count > 0)
                is100Available = false;
        }
        
        return is99Available || is100Available;
    }

    private void Start()
    {
        /* 앱스토어에서 ProductId로 Product의 정보를 가져옴 */
        var _products = new List<StaticData.InAppPurchaseProduct>();
        // The order of this list matters: index 0 is the +20 package (100), index 1 the plain
        // package (99), index 2 the ticket, and the lookups below use those indexes.
        _products.Add(StaticData.StaticDataManager.Instance.inAppPurchaseInfo.ProductList.Find(o => o.packageId == "100"));
        _products.Add(StaticData.StaticDataManager.Instance.inAppPurchaseInfo.ProductList.Find(o => o.packageId == "99"));
        _products.Add(StaticData.StaticDataManager.Instance.inAppPurchaseInfo.ProductList.Find(o => o.Id == SuperiorTicketProductId));

        var inAppDescriptions = RalratiaManager.Instance.inAppDescription;
        // A description matches when its pid equals the product's id on any store, so one entry
        // covers every platform.
        var inAppSuperiorPet20DescriptionData = inAppDescriptions.Find(obj => obj.pid == _products[0].pidAndroid ||
                                                                               obj.pid == _products[0].pidiOs ||
                                                                               obj.pid == _products[0].pidTStore);
        var inAppSuperiorPetDescriptionData = inAppDescriptions.Find(obj => obj.pid == _products[1].pidAndroid ||
                                                                              obj.pid == _products[1].pidiOs ||
                                                                              obj.pid == _products[1].pidTStore);
        var inAppSuperiorTicketDescriptionData = inAppDescriptions.Find(obj => obj.pid == _products[2].pidAndroid ||
                                                                                obj.pid == _products[2].pidiOs ||
                                                                                obj.pid == _products[2].pidTStore);

        // With no description the price shows as unavailable and the purchase state is not
        // checked, so the disable button keeps its prefab state.
        if (inAppSuperiorPet20DescriptionData == null)
        {
            priceLabelSuperior20.text = "Not Available";
        }
        else
        {
            priceLabelSuperior20.text = StaticFunctions.GetCurrency(inAppSuperiorPet20DescriptionData.paymentCode) + inAppSuperiorPet20DescriptionData.price;
            setPurchaseState(100, disableButton20);
        }
        if (inAppSuperiorPetDescriptionData == null)
        {
            priceLabelSuperior.text = "Not Available";
        }
        else
        {
            priceLabelSuperior.text = StaticFunctions.GetCurrency(inAppSuperiorPetDescriptionData.paymentCode) + inAppSuperiorPetDescriptionData.price;
            setPurchaseState(99, disableButton);
        }
        if (inAppSuperiorTicketDescriptionData == null)
        {
            priceLabelSuperiorTicket.text = "Not Available";
        }
        else
        {
            priceLabelSuperiorTicket.text = StaticFunctions.GetCurrency(inAppSuperiorTicketDescriptionData.paymentCode) + inAppSuperiorTicketDescriptionData.price;
        }
        StaticData.ItemData item = StaticData.StaticDataManager.Instance.itemInfo["PetSummonBox_Superior_Ticket"];
        SlotData data = new SlotData(item);
        superiorTicket.SetItemSlotInfo(data);

        // The period text gets 0 for a package whose disable button is shown (already bought) and
        // 1 otherwise; this must run after setPurchaseState has set those buttons.
        labelPurchasePeriod.text = string.Format(Locale.Locale.Localize("UI.Shop.ExSuperiorPet.Period"), disableButton20.activeSelf ? 0 : 1, disableButton.activeSelf ? 0 : 1);
    }

    /// <summary>
    /// Shows the disable overlay once the package count is above zero; it never hides it again.
    /// </summary>
    private void setPurchaseState(int packageId, GameObject disable)
    {
        if (AccountManager.Instance.productPackageController.dic.ContainsKey(packageId))
        {
            if (AccountManager.Instance.productPackageController.dic[packageId].count > 0)
                disable.SetActive(true);
        }
    }

    public void InitSuperiorPet20()
    {
        initPidDictionary();
        initPet(20);
    }

    public void InitSuperiorPet()
    {
        initPidDictionary();
        initPet(0);
    }
    
    /// <summary>
    /// Rebuilt on every init, because Add would throw on duplicate keys if it reused the old
    /// dictionary. Buy20Superior and BuySuperior index into it, so a pet id not listed here throws.
    /// </summary>
    private void initPidDictionary()
    {
        pidDictionary = new Dictionary<string, string>();
        pidDictionary.Add("Pet_001_Superior", "etherealpet_baphomet");
        pidDictionary.Add("Pet_002_Superior", "etherealpet_maureen");
        pidDictionary.Add("Pet_003_Superior", "etherealpet_alice");
        pidDictionary.Add("Pet_004_Superior", "etherealpet_draco");
        pidDictionary.Add("Pet_005_Superior", "etherealpet_walpurga");
        pidDictionary.Add("Pet_006_Superior", "etherealpet_gretel");
        pidDictionary.Add("Pet_007_Superior", "etherealpet_tyranis");
        pidDictionary.Add("Pet_008_Superior", "etherealpet_inque");
        pidDictionary.Add("Pet_009_Superior", "etherealpet_moloch");
    }
    
    /// <summary>
    /// Builds the list of every superior PET item at level 1 and fills petList slots in order;
    /// petList must hold at least as many slots as there are such items.
    /// </summary>
    private void initPet(int enhanceLevel)
    {
        parent.SetActive(false);
        child.SetActive(true);
        superiorPetList = new List<SlotData>();
        foreach (var val in StaticData.StaticDataManager.Instance.itemInfo.Values)
        {
            if (val.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET && val.Grade == StaticData.ItemData.ItemGrade.Superior)
            {
                var data = new SlotData(val);
                data.level = 1;
                superiorPetList.Add(data);
            }
        }
        foreach (var val in superiorPetList)
            val.enhanceLevel = enhanceLevel;

        for (int i = 0; i < superiorPetList.Count; i++)
        {
            petList[i].gameObject.SetActive(true);
            petList[i].SetItemSlotInfo(superiorPetList[i]);
            petList[i].IsSelected = false;
            // Marks the slot already chosen for this tier so the selection stays visible when the
            // list is reopened.
            if (enhanceLevel == 20)
            {
                if (superiorPet20.gameObject.activeSelf)
                {
                    if (petList[i].itemSlotInfo.itemData.Id == superiorPet20.itemSlotInfo.itemData.Id)
                    {
                        petList[i].IsSelected = true;
                    }
                }
            }
            else if (enhanceLevel == 0)
            {
                if (superiorPet.gameObject.activeSelf)
                {
                    if (petList[i].itemSlotInfo.itemData.Id == superiorPet.itemSlotInfo.itemData.Id)
                    {
                        petList[i].IsSelected = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Back from the pet list returns to the offer pane; back from the offer pane closes the popup.
    /// </summary>
    public override void BackKeyResponse()
    {
        if (child.activeSelf)
        {
            child.gameObject.SetActive(false);
            parent.gameObject.SetActive(true);
        }
        else
        {
            Close();
        }
    }
    
    public void Close()
    {
        if (UIPetManager.IsInit) UIPetManager.Instance.ShowPetKaratPackage();
        Destroy(gameObject);
    }

    public void ClickConfirm()
    {
        parent.SetActive(true);
        child.SetActive(false);
    }

    /// <summary>
    /// The pet's enhance level decides which offer it fills: 20 goes to the +20 slot, any other
    /// value to the plain slot. Its name gets "+20" appended, e.g. "Alice+20".
    /// </summary>
    public void PetSelected(ItemSlot pet)
    {
        builder.Length = 0;
        builder.Append((string)pet.itemSlotInfo.itemData.Name);
        if (pet.itemSlotInfo.enhanceLevel == 20)
        {
            superiorPet20.gameObject.SetActive(true);
            superiorPet20.SetItemSlotInfo(pet.itemSlotInfo);
            builder.Append("+20");
            superiorPet20Name.text = builder.ToString();
        }
        else
        {
            superiorPet.gameObject.SetActive(true);
            superiorPet.SetItemSlotInfo(pet.itemSlotInfo);
            superiorPetName.text = builder.ToString();
        }
        foreach (var val in petList)
        {
            if (val.gameObject.activeSelf)
            {
                val.IsSelected = false;
            }
        }
        // Only the first slot with a matching item id is marked as selected.
        petList.Find(o => o.itemSlotInfo.itemData.Id == pet.itemSlotInfo.itemData.Id).IsSelected = true;
    }
    
    public void Buy20Superior()
    {
        if (!superiorPet20.gameObject.activeSelf)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Shop.ExSuperiorPet.Not.Selected"), 110);
            return;
        }
        // The +20 product id is the plain pet id with "20" appended, e.g. "etherealpet_alice20".
        buy(pidDictionary[superiorPet20.itemSlotInfo.itemData.Id]+"20");
    }
    
    public void BuySuperior()
    {
        if (!superiorPet.gameObject.activeSelf)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Shop.ExSuperiorPet.Not.Selected"), 110);
            return;
        }
        buy(pidDictionary[superiorPet.itemSlotInfo.itemData.Id]);
    }
    
    public void BuyTicket()
    {
        buy(SuperiorTicketProductId);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed while enabled so a purchase result closes this popup; OnDisable removes the
        // handler again.
        RalratiaManager.Instance.OnPurchase += purchaseFinished;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        RalratiaManager.Instance.OnPurchase -= purchaseFinished;
    }

    /// <summary>
    /// Closes on both success and failure.
    /// </summary>
    private void purchaseFinished(bool isSuccess)
    {
        Destroy(gameObject);
    }
    
    private void buy(string iapId)
    {
        var targetIAPProduct = StaticData.StaticDataManager.Instance.inAppPurchaseInfo.ProductList.Find(o => o.Id == iapId);
        // Always uses the Android pid, whatever the platform.
        string _productId = targetIAPProduct.pidAndroid;
        RalratiaManager.Instance.Buy(_productId);
    }
}
