/*
 * Shows the customized special-price packages. Start asks the server for their contents and fills
 * the item slots and names. setPrice then collects the matching store products, shows each price
 * and how many of two purchases remain, and covers sold-out entries with an overlay. Buy maps a
 * clicked button to a package index through its name suffix and starts the store purchase.
 */
using UnityEngine;
using KritikaMobile.Network;
using StaticData;
using System;
using System.Collections.Generic;
using Lobby.Inventory;
using KritikaMobile.Network.Model;


public class PopupSuperSalePackage : PopupWindow
{
	[SerializeField]
	List<UILabel> remainCountList;

	[SerializeField]
	List<ItemSlot> itemList;

	[SerializeField]
	List<UILabel> itemNameList;

	[SerializeField]
	List<UILabel> priceList;

	[SerializeField]
	List<GameObject> disableList;

	/// <summary>
	/// Rebuilt by setPrice in static-data order. Index i here must line up with priceList,
	/// disableList and remainCountList, and with the numeric suffix of each buy button's name.
	/// </summary>
	List<InAppPurchaseProduct> productList;

	void Start()
	{
        NetworkManager.Instance.RequestAuto("Shop/ProductItemInfoList",
			MessageData.Data("productType",  "CUSTOMIZED_SPECIAL_PRICE_PACKAGE"),
			OnProductInfo);
	}

	void OnProductInfo(string response)
	{
        ProductItemInfoListModel piilm = LitJson.JsonMapper.ToObject<ProductItemInfoListModel>(response);
        if (piilm != null && !piilm.productItemInfoModelList.IsNullOrEmpty())
		{
            // i runs across all items of all packages, so the slot and name lists are filled flat
            // in response order; more items than slots makes the indexing throw.
            int i = 0;
            foreach (ProductItemInfoModel item in piilm.productItemInfoModelList)
            {
                foreach (KritikaMobile.Network.Model.ProductItem productItem in item.productItemList)
                {
                    SlotData slotData = new SlotData(productItem.itemId);
                    slotData.StackCount = productItem.count;

                    if (productItem.count > 1)
                    {
                        itemNameList[i].text = string.Format(Locale.Locale.Localize("UI.Event.AttendValue"), slotData.itemData.Name.Localize(), productItem.count);    
                    }
                    else
                    {
                        itemNameList[i].text = slotData.itemData.Name.Localize();
                    }

                    itemList[i++].SetItemSlotInfo(slotData);
                }
            }
		}
		// Prices are set even when the response had no package contents.
		setPrice();
	}

	private void setPrice()
	{
		productList = new List<InAppPurchaseProduct>();
		foreach (InAppPurchaseProduct item in SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.ProductList)
		{
			if (item.productType == InAppPurchaseProduct.ProductType.CUSTOMIZED_SPECIAL_PRICE_PACKAGE)
			{
				productList.Add(item);
			}
		}
		List<InAppDescriptionData> infoList = SingletonMonoBehaviour<RalratiaManager>.Instance.inAppDescription;
		for (int i = 0; i < productList.Count; i++)
		{
            // Find runs at once, so the index i captured by the lambda is the current loop value.
            InAppDescriptionData info = infoList.Find(
				(obj)=>{
					return ((obj.pid == productList[i].pidAndroid) || (obj.pid == productList[i].pidiOs) || (obj.pid == productList[i].pidAmazon) || (obj.pid == productList[i].pidTStore)); 
				});
			if (info != null)
			{
				priceList[i].text = StaticFunctions.GetCurrency(info.paymentCode) + info.price;
			}
			else
			{
				priceList[i].text = "Not Available";
			}
			// Each package allows two purchases, and the count already bought, looked up by the
			// numeric packageId, is subtracted. One purchase leaves 1; two or more leave 0 or less
			// and activate the disable overlay.
			int remainCount = 2;
			if (SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic.ContainsKey(Int32.Parse(productList[i].packageId)))
			{
				remainCount -= SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic[Int32.Parse(productList[i].packageId)].count;
			}
			disableList[i].SetActive(remainCount <= 0);
			remainCountList[i].text = string.Format(Locale.Locale.Localize("UI.Package.SuperSale.Remain"), remainCount);
		}
	}

	/// <summary>
	/// The last underscore-separated part of the button name is the index, so Buy_1 maps to 1, and
	/// a visible disable overlay blocks the purchase. A click-sound component is added if it is
	/// missing, then the Android pid is bought and the popup is hidden.
	/// </summary>
	public void Buy(GameObject gameObject)
	{
		string []temp = gameObject.name.Split('_');
		int index = Int32.Parse(temp[temp.Length - 1]);
		if (disableList[index].gameObject.activeSelf == true)
		{
			return;
		}

		if (gameObject.GetComponent<UISoundController>() == null)
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		
		string sendPid = productList[index].pidAndroid;
		SingletonMonoBehaviour<RalratiaManager>.Instance.Buy(sendPid);
		Hide();
	}
}
