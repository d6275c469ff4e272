/*
 * Shows one gamble box tile and works out what opening it costs. OnSetData resets both icons,
 * turns KeyOrTicketId into a BoxKeyId, and picks the count to show: owned keys, required items, or
 * the cash price times discountRatio. It then chooses the key sprite and fills the owned/max
 * label. For Golden and Silver box ids, Update recomputes the free-box cooldown every frame from
 * AccountManager timestamps, toggles the free and countdown icons, and sets isFree. OnClick passes
 * the box, the tile position, isFree and discountRatio to UIGambleBoxManager. SetDiscountRatio
 * must run before OnSetData for the shown price to include the discount.
 */
using Lobby.GambleBox.UIStruct;
using System;
using System.Text;
using UnityEngine;

public class GambleBoxContents : MonoBehaviour, IDiscountRatio, ITicketAvailable
{
	public GambleBoxController.BoxId boxId;

	/// <summary>
	/// Selects which free-box timer GetFreeBoxRemainTime reads.
	/// </summary>
	public StaticData.GambleBox.GambleBoxLevel boxLevel = StaticData.GambleBox.GambleBoxLevel.Special;

	public UILabel labelOwnMaxCount;

	public UILabel labelKeyCount;

	public UILabel labelSpecialBox;

	public UISprite iconBox;

	public UISprite iconCash;

	public UISprite iconKey;

	public GameObject keyOnceInfo;

	public GameObject icon_FreeAvailable;

	public GameObject icon_FreeTimer;

	public UILabel label_FreeTimer;

	private GambleBox info;

	/// <summary>
	/// Stays GOLD when the box is paid in cash, because OnSetData parses only non-cash ids.
	/// </summary>
	private GambleBoxController.BoxKeyId boxKeyId = GambleBoxController.BoxKeyId.GOLD;

	private StringBuilder builder = new StringBuilder();

	private bool isFree;

	/// <summary>
	/// Price multiplier; 1 means full price.
	/// </summary>
	private float discountRatio = 1f;

	private void Update()
	{
		if (info != null && (boxId == GambleBoxController.BoxId.GoldenBox || boxId == GambleBoxController.BoxId.SilverBox))
		{
			TimeSpan freeBoxRemainTime = GetFreeBoxRemainTime(boxLevel);
			if (icon_FreeAvailable != null)
			{
				// A negative remaining time means the cooldown has passed and the box is free now.
				icon_FreeAvailable.SetActive(freeBoxRemainTime.TotalMilliseconds < 0.0);
			}
			if (icon_FreeTimer != null)
			{
				icon_FreeTimer.SetActive(!(freeBoxRemainTime.TotalMilliseconds < 0.0));
			}
			if (icon_FreeTimer.activeSelf)
			{
				builder.Length = 0;
				// Days are folded into hours: 1 day 2 h 5 min 9 s is shown as "26:05:09".
				builder.Append((freeBoxRemainTime.Days * 24 + freeBoxRemainTime.Hours).ToString("D2"));
				builder.Append(":");
				builder.Append(freeBoxRemainTime.Minutes.ToString("D2"));
				builder.Append(":");
				builder.Append(freeBoxRemainTime.Seconds.ToString("D2"));
				label_FreeTimer.text = builder.ToString();
			}
			// Read later by OnClick to tell the manager whether this open is free.
			isFree = freeBoxRemainTime.TotalMilliseconds < 0.0;
			if (keyOnceInfo != null)
			{
				keyOnceInfo.SetActive(!icon_FreeAvailable.activeSelf);
			}
		}
	}

	public void OnSetData(GambleBox _info)
	{
		// Reset hides both icons, so only the branch taken below turns one back on.
		Reset();
		info = _info;
		if (info.KeyOrTicketId != StaticData.StaticdataConstants.CASH)
		{
			// Enum.Parse throws unless KeyOrTicketId matches a BoxKeyId name.
			boxKeyId = (GambleBoxController.BoxKeyId)(int)Enum.Parse(typeof(GambleBoxController.BoxKeyId), info.KeyOrTicketId);
		}
		// Special-level tiles other than SpecialBox show the owned key count; the rest show the
		// required count.
		int shownCount = ((boxLevel == StaticData.GambleBox.GambleBoxLevel.Special && boxId != GambleBoxController.BoxId.SpecialBox) ? info.KeyOrTicketCount : info.RequiredItemCount);
		string iconSpriteName = string.Empty;
		float iconScale = 0.7f;
		float shopIconScale = 0.8f;
		// No keys and a cash price (-1 means none) switches to cash: PriceForCash 301 with ratio
		// 0.5 gives FloorToInt(150.5) = 150.
		if (info.KeyOrTicketCount == 0 && info.PriceForCash != -1)
		{
			shownCount = Mathf.FloorToInt((float)info.PriceForCash * discountRatio);
			if (iconCash != null)
			{
				iconCash.gameObject.SetActive(true);
			}
		}
		else
		{
			string keyIdName = boxKeyId.ToString();
			switch (boxKeyId)
			{
			case GambleBoxController.BoxKeyId.Weapon_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Head_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Upper_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Lower_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Glove_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Shoes_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Earring_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Necklace_GambleBox_Ticket:
			case GambleBoxController.BoxKeyId.Ring_GambleBox_Ticket:
			{
				// The slot comes from the enum name: "Weapon_GambleBox_Ticket" becomes
				// "icon_gamble_weapon", while Glove maps to hand and Shoes to foot.
				string[] nameParts = keyIdName.Split('_');
				string part = nameParts[0];
				if (boxKeyId == GambleBoxController.BoxKeyId.Glove_GambleBox_Ticket)
				{
					part = "hand";
				}
				else if (boxKeyId == GambleBoxController.BoxKeyId.Shoes_GambleBox_Ticket)
				{
					part = "foot";
				}
				builder.Length = 0;
				builder.Append("icon_gamble_");
				builder.Append(part.ToLower());
				iconSpriteName = builder.ToString();
				if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP)
				{
					iconScale = shopIconScale;
				}
				break;
			}
			case GambleBoxController.BoxKeyId.Special_GambleBox_Key:
				iconSpriteName = _info.imgPath;
				break;
			}
			if (iconKey != null)
			{
				iconKey.gameObject.SetActive(true);
				builder.Length = 0;
				builder.Append("icon_");
				builder.Append(info.KeyOrTicketId);
				// With no specific sprite chosen, falls back to "icon_" plus the raw key id.
				iconKey.spriteName = ((iconSpriteName == string.Empty) ? builder.ToString() : iconSpriteName);
				// Sprite size is reset first, then scaled to 0.7, or to 0.8 in the shop scene.
				iconKey.MakePixelPerfect();
				iconKey.transform.localScale = new Vector3(iconScale, iconScale, 1f);
			}
		}
		// The special key skips the itemInfo lookup and uses 0; every other case needs an itemInfo
		// entry for boxKeyId, which is GOLD on the cash path.
		int maxPossession = ((info.KeyOrTicketId == GambleBoxController.BoxKeyId.Special_GambleBox_Key.ToString()) ? 0 : SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[boxKeyId.ToString()].MaxPossessionLimit);
		if (labelOwnMaxCount != null)
		{
			// In the shop, a cash-priced box shows its price instead of owned/max.
			if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP)
			{
				builder.Length = 0;
				builder.Append(_info.KeyOrTicketCount);
				builder.Append("/");
				builder.Append(maxPossession);
				if (info.KeyOrTicketCount == 0 && info.PriceForCash != -1)
				{
					labelOwnMaxCount.text = shownCount.ToString();
				}
				else
				{
					labelOwnMaxCount.text = builder.ToString();
				}
			}
			else
			{
				builder.Length = 0;
				builder.Append(_info.KeyOrTicketCount);
				builder.Append("/");
				builder.Append(maxPossession);
				labelOwnMaxCount.text = builder.ToString();
			}
		}
		if (labelKeyCount != null)
		{
			labelKeyCount.text = shownCount.ToString();
		}
	}

	private void OnClick()
	{
		if (SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
		{
			SingletonMonoBehaviour<UIGambleBoxManager>.Instance.OnClickBox(info, base.transform.localPosition, isFree, discountRatio);
		}
	}

	private TimeSpan GetFreeBoxRemainTime(StaticData.GambleBox.GambleBoxLevel levelType)
	{
		if (levelType == StaticData.GambleBox.GambleBoxLevel.Golden)
		{
			// Golden boxes free up 3 days after the last free open and Silver boxes after 1 day;
			// other levels get 999 days, so they never read as free.
			return SingletonMonoBehaviour<AccountManager>.Instance.lastGoldBoxFree.AddDays(3.0).Subtract(TimeUtil.NowUtc());
		}
		if (levelType == StaticData.GambleBox.GambleBoxLevel.Silver)
		{
			return SingletonMonoBehaviour<AccountManager>.Instance.lastSilverBoxFree.AddDays(1.0).Subtract(TimeUtil.NowUtc());
		}
		return new TimeSpan(999, 0, 0, 0);
	}

	/// <summary>
	/// Stamps the current UTC time so the matching cooldown starts over.
	/// </summary>
	public void UpdateFreeBoxRemainTime(StaticData.GambleBox.GambleBoxLevel levelType)
	{
		if (levelType == StaticData.GambleBox.GambleBoxLevel.Golden)
		{
			SingletonMonoBehaviour<AccountManager>.Instance.lastGoldBoxFree = TimeUtil.NowUtc();
		}
		else if (levelType == StaticData.GambleBox.GambleBoxLevel.Silver)
		{
			SingletonMonoBehaviour<AccountManager>.Instance.lastSilverBoxFree = TimeUtil.NowUtc();
		}
	}

	private void Reset()
	{
		if (labelSpecialBox != null)
		{
			labelSpecialBox.text = ((boxId == GambleBoxController.BoxId.SpecialBox) ? string.Format("[{0}]", Locale.Locale.Localize("UI.GambleBox.SpacialBox")) : string.Empty);
		}
		if (iconKey != null)
		{
			iconKey.gameObject.SetActive(false);
		}
		if (iconCash != null)
		{
			iconCash.gameObject.SetActive(false);
		}
	}

	public void SetDiscountRatio(float discountRatio)
	{
		this.discountRatio = discountRatio;
	}

	public float GetDiscountRatio()
	{
		return discountRatio;
	}

	public bool IsTicketAvailable()
	{
		// True only when OnSetData took the key path and enabled the key icon.
		return iconKey.gameObject.activeSelf;
	}
}
