/*
 * Fills the detail panel for a selected guild shop content: the item tooltip, the lock overlay,
 * the buy buttons and a repurchase line. It reads the content's productInfo, shopData, lock and
 * cooldown state, so the content's SetData must already have found a shop product.
 */
using System;
using System.Collections.Generic;
using Lobby.Shop;
using UIStruct = Lobby.Shop.UIStruct;
using UnityEngine;

public class GuildShopItemInfo : MonoBehaviour
{
	public List<TooltipWindow> tooltips;

	public List<GuildShopBuyButton> buyButtons;

	public List<UILabel> labelRepurchase;

	public GameObject lockObject;

	public GuildShopContent content{ get; set; }

	public UIStruct.Product productInfo{ get; set; }

	public void SetInfo(GuildShopContent _content)
	{
		content = _content;
		// All tooltips are hidden first; the loop below then activates only the first one whose
		// Show accepts the slot.
		foreach (TooltipWindow tooltip in tooltips)
		{
			tooltip.gameObject.SetActive(false);
		}
		productInfo = content.productInfo;
		Lobby.Inventory.SlotData slotData = new Lobby.Inventory.SlotData(productInfo.ItemId);
		slotData.StackCount = 1;
		if (slotData.itemData == null)
		{
			return;
		}
		foreach (TooltipWindow tooltip2 in tooltips)
		{
			if (tooltip2.Show(slotData, null))
			{
				tooltip2.gameObject.SetActive(true);
				break;
			}
		}
		// The panel is locked by guild level, by a cooldown that has not yet ended, or by a
		// CoolTimeHour of 9999 after a purchase.
		lockObject.SetActive(content.locked || content.nextAvailableTime >= TimeUtil.NowUtc() || (content.shopData.CoolTimeHour == 9999 && !content.notPurchased));
		for (int i = 0; i < buyButtons.Count; i++)
		{
			// Each button receives its list position as its price tier index.
			buyButtons[i].SetData(i, productInfo);
		}
		// When buying is available now (not purchased, or the cooldown is over), the interval text
		// is shown, left empty if CoolTimeHour is 9999. Otherwise the remaining time or the
		// no-repurchase text is shown.
		if (content.notPurchased || content.nextAvailableTime < TimeUtil.NowUtc())
		{
			string cooldownText = string.Empty;
			if (content.shopData.CoolTimeHour != 9999)
			{
				cooldownText = string.Format(Locale.Locale.Localize("UI.Guild.Shop.TimeInterval"), content.shopData.CoolTimeHour);
			}
			// Label 0 serves the listed equipment parts, label 1 avatar parts and label 2 every
			// other part; only one label is written per call.
			if (slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.WEAPON || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.HEAD || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.UPPER || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.LOWER || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.HAND || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.FOOT || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.EAR || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.NECK || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.FINGER)
			{
				labelRepurchase[0].text = cooldownText;
			}
			else if (StaticData.ItemData.IsAvatar(slotData.itemData.EquipInfo.Part))
			{
				labelRepurchase[1].text = cooldownText;
			}
			else
			{
				labelRepurchase[2].text = cooldownText;
			}
		}
		else
		{
			string timeLeftText;
			DateTime dateTime = TimeUtil.NowUtc();
			TimeSpan timeSpan = content.nextAvailableTime.Subtract(dateTime);
			// Same folding as the content label: days times 24 plus hours, made non-negative.
			string hours = Mathf.Abs(timeSpan.Days * 24 + timeSpan.Hours).ToString();
			string minutes = Mathf.Abs(timeSpan.Minutes).ToString();
			string seconds = Mathf.Abs(timeSpan.Seconds).ToString();
			timeLeftText = ((content.shopData.CoolTimeHour != 9999 || content.notPurchased) ? string.Format(Locale.Locale.Localize("UI.Guild.Shop.TimeLeft"), hours, minutes, seconds) : Locale.Locale.Localize("UI.Guild.Shop.Purchase.DisableRepurchase"));
			if (slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.WEAPON || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.HEAD || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.UPPER || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.LOWER || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.HAND || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.FOOT || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.EAR || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.NECK || 
			    slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.FINGER)
			{
				labelRepurchase[0].text = timeLeftText;
			}
			else if (StaticData.ItemData.IsAvatar(slotData.itemData.EquipInfo.Part))
			{
				labelRepurchase[1].text = timeLeftText;
			}
			else
			{
				labelRepurchase[2].text = timeLeftText;
			}
		}
	}
}
