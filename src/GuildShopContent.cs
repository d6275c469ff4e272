/*
 * Renders one product cell in the guild shop list and tracks its purchase cooldown. SetData fills
 * the name, grade icons, atlas, price, lock state and new-item badge from static data and the
 * player's guild. It must run first, because the nextAvailableTime setter and Refresh read
 * productInfo and shopData. Assigning nextAvailableTime marks the product as purchased and
 * rewrites the repurchase label, and Refresh reapplies the stored time so the countdown text is
 * redrawn. OnClick forwards to the registered callback, then clears the new badge and saves the
 * seen list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lobby.Shop;
using UIStruct = Lobby.Shop.UIStruct;
using UnityEngine;

public class GuildShopContent : MonoBehaviour
{
	public delegate void OnClickEvent(GuildShopContent content);

	public UISprite iconItem;

	public UISprite iconBG;

	public UISprite iconGrade;

	public UILabel labelName;

	public UILabel labelNextPurchase;

	public GameObject lockObject;

	public GameObject priceGSP;

	public GameObject priceCash;

	public UISprite iconSelected;

	public List<UILabel> labelPrice;

	public GameObject iconNew;

	/// <summary>
	/// Callback passed to SetData; OnClick invokes it with this content when it is not null.
	/// </summary>
	private OnClickEvent onClickEvent;

	private DateTime _nextAvailableTime;

	/// <summary>
	/// Reused to build sprite names; Length is reset to 0 before each name.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	public UIStruct.Product productInfo{ get; set; }

	/// <summary>
	/// True until nextAvailableTime is assigned; Refresh redraws only once it is false.
	/// </summary>
	public bool notPurchased{ get; set; }

	public DateTime nextAvailableTime
	{
		get
		{
			return _nextAvailableTime;
		}
		set
		{
			_nextAvailableTime = value;
			notPurchased = false;
			StaticData.ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[productInfo.ItemId];
			if (itemData == null)
			{
				return;
			}
			// Label priority: a CoolTimeHour of 9999 shows the no-repurchase text. A time already
			// past shows the guild level limit if locked, otherwise the cooldown interval. A
			// future time shows the level limit if locked, otherwise the remaining hours, minutes
			// and seconds.
			if (shopData.CoolTimeHour == 9999)
			{
				labelNextPurchase.text = Locale.Locale.Localize("UI.Guild.Shop.Purchase.DisableRepurchase");
			}
			else if (value < TimeUtil.NowUtc())
			{
				if (locked)
				{
					labelNextPurchase.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.Purchase.GuildLevelLimit"), shopData.RequiredGuildLevel);
				}
				else
				{
					labelNextPurchase.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.TimeInterval"), shopData.CoolTimeHour);
				}
			}
			else
			{
				_nextAvailableTime = value;
				if (locked)
				{
					labelNextPurchase.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.Purchase.GuildLevelLimit"), shopData.RequiredGuildLevel);
					return;
				}
				DateTime dateTime = TimeUtil.NowUtc();
				TimeSpan timeSpan = _nextAvailableTime.Subtract(dateTime);
				// Days are folded into the hours, so 1 day 3 h 5 min 9 s left becomes "27", "5",
				// "9".
				string hours = Mathf.Abs(timeSpan.Days * 24 + timeSpan.Hours).ToString();
				string minutes = Mathf.Abs(timeSpan.Minutes).ToString();
				string seconds = Mathf.Abs(timeSpan.Seconds).ToString();
				labelNextPurchase.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.TimeLeft"), hours, minutes, seconds);
			}
		}
	}

	public StaticData.GuildShopProduct shopData{ get; set; }

	/// <summary>
	/// The lock state is read from the lock object itself, which SetLock toggles.
	/// </summary>
	public bool locked
	{
		get
		{
			return lockObject.activeSelf;
		}
	}

	public void SetLock(bool active)
	{
		lockObject.SetActive(active);
	}

	/// <summary>
	/// GSP always goes to labelPrice[0]. The cash block is shown only when the first
	/// AdditionalCashList entry is positive; when it is hidden, the GSP block is moved to the local
	/// origin.
	/// </summary>
	public void SetPrice(StaticData.GuildShopProduct shopData)
	{
		labelPrice[0].text = shopData.Gsp.ToString();
		if (shopData.AdditionalCashList.Count > 0 && shopData.AdditionalCashList[0] > 0)
		{
			labelPrice[1].text = shopData.AdditionalCashList[0].ToString();
			priceCash.SetActive(true);
		}
		else
		{
			priceCash.SetActive(false);
			priceGSP.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	public void SetData(UIStruct.Product product, int _index, OnClickEvent _onClickEvent)
	{
		productInfo = product;
		onClickEvent = _onClickEvent;
		labelName.text = product.Name;
		StaticData.ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[product.ItemId];
		if (itemData == null)
		{
			return;
		}
		iconGrade.gameObject.SetActive(true);
		builder.Length = 0;
		builder.Append("itemgrade_");
		builder.Append(itemData.Grade);
		iconGrade.spriteName = builder.ToString();
		iconGrade.MakePixelPerfect();
		iconBG.gameObject.SetActive(true);
		builder.Length = 0;
		builder.Append("itembg_");
		builder.Append(itemData.Grade);
		iconBG.spriteName = builder.ToString();
		shopData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildShopInfo.ProductList.Find((StaticData.GuildShopProduct obj) => obj.Id == product.ProductId);
		if (shopData != null)
		{
			// If the player has no guild, SetLock is not called and the lock object keeps whatever
			// active state it already had.
			if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild != null)
			{
				SetLock(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.level < shopData.RequiredGuildLevel);
			}
			if (locked)
			{
				labelNextPurchase.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.Purchase.GuildLevelLimit"), shopData.RequiredGuildLevel);
			}
			else if (shopData.CoolTimeHour != 9999)
			{
				labelNextPurchase.text = string.Format(Locale.Locale.Localize("UI.Guild.Shop.TimeInterval"), shopData.CoolTimeHour);
			}
			if (!string.IsNullOrEmpty(product.AtlasPath))
			{
				string path = $"UI/atlas/{product.AtlasPath}";
				UIAtlas atlas = (UIAtlas)Resources.Load(path);
				iconItem.atlas = atlas;
			}
			else
			{
				string path = "UI/atlas/UI_Atlas_Item";
				UIAtlas atlas = (UIAtlas)Resources.Load(path);
				iconItem.atlas = atlas;
			}
			// Socket items use one sprite per enhance level, e.g. the icon path plus "_" plus 3.
			if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET)
			{
				builder.Length = 0;
				builder.Append(product.IconPath);
				builder.Append("_");
				builder.Append(shopData.EnhanceLevel);
				iconItem.spriteName = builder.ToString();
			}
			else
			{
				iconItem.spriteName = product.IconPath;
			}
		}
		// The price is only set when shopData was found.
		if (shopData != null)
		{
			SetPrice(shopData);
		}
		notPurchased = true;
		List<string> list = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<List<string>>("GuildShopList");
		// The badge is considered only for unlocked products missing from the manager's GuildShop
		// list. If the saved "GuildShopList" preference also lacks the id, the badge is shown and
		// newCount grows; otherwise the id is copied into the manager's list.
		if (!locked && !SingletonMonoBehaviour<UINewListManager>.Instance.Exist(UINewListManager.GuildShop, product.ProductId))
		{
			if (list == null || !list.Contains(product.ProductId))
			{
				iconNew.SetActive(true);
				SingletonMonoBehaviour<UIGuildManager>.Instance.newCount++;
			}
			else
			{
				SingletonMonoBehaviour<UINewListManager>.Instance.AddIfNewItem(UINewListManager.GuildShop, productInfo.ProductId);
			}
		}
	}

	public void Refresh()
	{
		if (!notPurchased)
		{
			nextAvailableTime = _nextAvailableTime;
		}
	}

	public void OnClick()
	{
		if (onClickEvent != null)
		{
			onClickEvent(this);
		}
		Refresh();
		// Clearing the badge undoes the newCount increment from SetData. It also saves the
		// manager's list under "GuildShopList", so later SetData calls keep the badge hidden.
		if (iconNew.activeSelf)
		{
			SingletonMonoBehaviour<UINewListManager>.Instance.AddIfNewItem(UINewListManager.GuildShop, productInfo.ProductId);
			iconNew.SetActive(false);
			SingletonMonoBehaviour<UIGuildManager>.Instance.newCount--;
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set("GuildShopList", SingletonMonoBehaviour<UINewListManager>.Instance.GetList(UINewListManager.GuildShop));
		}
	}
}
