/*
 * Configures one purchase-tier button of a guild shop product. It looks up the product and its
 * item in static data, then sets the title, the enabled state and the visible price block for the
 * tier at the given index. Nothing changes if either lookup fails.
 */
using Lobby.Shop;
using UIStruct = Lobby.Shop.UIStruct;
using UnityEngine;

public class GuildShopBuyButton : MonoBehaviour
{
	public int index;

	public UILabel labelTitle;

	public System.Collections.Generic.List<GameObject> priceInfos;

	public System.Collections.Generic.List<UILabel> labelPrice;

	public System.Collections.Generic.List<UISprite> iconPrice;

	public void SetData(int index, UIStruct.Product productInfo)
	{
		StaticData.GuildShopProduct guildShopProduct = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildShopInfo.ProductList.Find((StaticData.GuildShopProduct obj) => obj.Id == productInfo.ProductId);
		StaticData.ItemData itemData = guildShopProduct == null ? null : SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[guildShopProduct.ItemId];
		if (!(guildShopProduct == null) && !(itemData == null))
		{
			// The tier is shown one-based, so index 1 reads as count 2. For avatar items, or a
			// tier whose AdditionalCashList entry is 9999, only index 0 gets a count title; higher
			// tiers show the disabled text and their button is disabled.
			if (StaticData.ItemData.IsAvatar(itemData.EquipInfo.Part) || (guildShopProduct.AdditionalCashList.Count > index && guildShopProduct.AdditionalCashList[index] == 9999))
			{
				if (index > 0)
				{
					labelTitle.text = Locale.Locale.Localize("UI.Guild.Shop.Purchase.Disable");
					GetComponent<UIButton>().isEnabled = false;
				}
				else
				{
					labelTitle.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.Purchase.Count"), index + 1);
				}
			}
			else
			{
				labelTitle.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.Purchase.Count"), index + 1);
				GetComponent<UIButton>().isEnabled = true;
			}
			// A positive extra cash amount switches to the second price block, which shows cash
			// and GSP together; otherwise only GSP is shown.
			if (guildShopProduct.AdditionalCashList.Count > index && guildShopProduct.AdditionalCashList[index] > 0)
			{
				priceInfos[0].SetActive(false);
				priceInfos[1].SetActive(true);
				labelPrice[1].text = guildShopProduct.AdditionalCashList[index].ToString();
				labelPrice[2].text = guildShopProduct.Gsp.ToString();
			}
			else
			{
				priceInfos[0].SetActive(true);
				priceInfos[1].SetActive(false);
				labelPrice[0].text = guildShopProduct.Gsp.ToString();
			}
		}
	}
}
