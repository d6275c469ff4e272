/*
 * Drives one pet summon button. SetPrice looks up the box's static price data and the account's
 * ticket count for a button type, then shows either a ticket count or a price, with a matching
 * icon. OnSetData stores the box info, which setTicketCount updates and a click forwards to
 * UIPetManager. SetDiscountRatio stores the ratio applied to the Middle cash price and copies it
 * to UIPetManager for some types. One StringBuilder is reused for every label. Call OnSetData
 * before SetPrice, because the Low and Middle ticket paths write into the stored info.
 */
using UnityEngine;
using System;
using System.Text;

using Lobby.GambleBox.UIStruct;

public class SummonsButton : MonoBehaviour, IDiscountRatio, ITicketAvailable
{
	/// <summary>
	/// Told through SetSummonsButtonEnable after every discount change.
	/// </summary>
	public PetSummonsController parent;

	public string Id;
	/// <summary>
	/// Overlay shown while the button is disabled; when it is unassigned, SetEnable changes
	/// nothing, not even IsEnable.
	/// </summary>
	public UISprite spriteDisable;	

	public UILabel labelPrice;
	public UILabel label_Count;
	public UISprite spriteIcon;

	/// <summary>
	/// Set by SetPrice and read by SetDiscountRatio to choose which manager ratio to update; it is
	/// serialized, so a value set in the inspector holds until SetPrice runs.
	/// </summary>
	[SerializeField]
	private PetSummonsController.ButtonType summonType;

	public bool IsEnable { get { return isEnable; } }
	private bool isEnable = true;

	/// <summary>
	/// Shared by every label formatter here; each one resets Length to 0 first so text from an
	/// earlier call doesn't carry over.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	public void SetEnable(bool isEnable)
	{
		if(spriteDisable == null)
		{
			return;
		}
		this.isEnable = isEnable;

		// The overlay is visible exactly when the button is disabled.
		spriteDisable.enabled = !isEnable;
	}
	/// <summary>
	/// A positive ticket count always wins and shows "count/1" with that box's ticket icon.
	/// Otherwise Low shows the gold price and Middle shows the discounted cash price, each only
	/// when static data was found. The remaining types show an owned count over the box's
	/// RequiredItemCount with their own icon.
	/// </summary>
	public void SetPrice(PetSummonsController.ButtonType buttonType)
	{
		summonType = buttonType;
		var getData = getGambleBoxData(buttonType);
		var itemCount = getTicketCount(buttonType);

		switch (buttonType)
		{
		case PetSummonsController.ButtonType.Button_Low:
			if(itemCount > 0)
			{
				// Only Low and Middle pass true, so only they write the ticket count back into
				// info.
				setTicketCount(itemCount, "PetSummonBox_Low_Ticket", true);
			}
			else if (getData != null)
			{
				// The gold price is shown as stored, with no discountRatio applied.
				setGambleBoxData(getData.RequiredGold.ToString(), "icon_GOLD");
			}
			break;
		case PetSummonsController.ButtonType.Button_Middle:
			if (itemCount > 0)
			{
				setTicketCount(itemCount, "PetSummonBox_Middle_Ticket", true);
			}
			else if (getData != null)
			{
				// The cash price is scaled and floored: RequiredCash 301 at ratio 0.5 gives
				// floor(150.5) = 150. The ratio is whatever was last set (1 by default), and
				// SetDiscountRatio alone does not redraw this label.
				setGambleBoxData(Mathf.FloorToInt(getData.RequiredCash * discountRatio).ToString(), "icon_CASH");
			}
			break;
		case PetSummonsController.ButtonType.Button_Rare:
			if (itemCount > 0)
			{
				setTicketCount(itemCount, "PetSummonBox_Rare_Ticket", false);
			}
			else
			{
				// The fallback reads a count under a second key, not the one getTicketCount
				// checked, and passes it along with getData, which may be null.
				var ItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Rare_Ticket");
				setGambleBoxData(getData, ItemCount, "icon_petsummons_00");
			}
			break;
		case PetSummonsController.ButtonType.Button_Legendary:
			if (itemCount > 0)
			{
				setTicketCount(itemCount, "PetSummonBox_Legendary_Ticket", false);
			}
			else
			{
				var ItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Legendary_Ticket");
				setGambleBoxData(getData, ItemCount, "icon_petsummons_01");
			}
			break;
		case PetSummonsController.ButtonType.Button_Superior:
			if (itemCount > 0)
			{
				setTicketCount(itemCount, "PetSummonBox_Superior_Ticket", false);
			}
			else
			{
				var ItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Ticket");
				setGambleBoxData(getData, ItemCount, "icon_petsummons_02");
			}
			break;
		case PetSummonsController.ButtonType.Button_Superior_Attack:
			if (itemCount > 0)
			{
				setTicketCount(itemCount, "PetSummonBox_Attack_Superior_Ticket", false);
			}
			else
			{
				var ItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Attack_Ticket");
				setGambleBoxData(getData, ItemCount, "ticket_petgamble_Attack_Superior");
			}
			break;
		case PetSummonsController.ButtonType.Button_Superior_Defense:
			if (itemCount > 0)
			{
				setTicketCount(itemCount, "PetSummonBox_Defence_Superior_Ticket", false);
			}
			else
			{
				var ItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Defense_Ticket");
				setGambleBoxData(getData, ItemCount, "ticket_petgamble_Defence_Superior");
			}
			break;
		case PetSummonsController.ButtonType.Button_Superior_Ability:
			if (itemCount > 0)
			{
				setTicketCount(itemCount, "PetSummonBox_Ability_Superior_Ticket", false);
			}
			else
			{
				var ItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Ability_Ticket");
				setGambleBoxData(getData, ItemCount, "ticket_petgamble_Ability_Superior");
			}
			break;
		}
	}

	/// <summary>
	/// Maps a button type to its box Id and looks it up in the static box list; List.Find returns
	/// null when no entry has that Id, and a type not listed here also yields null.
	/// </summary>
	private StaticData.GambleBox getGambleBoxData(PetSummonsController.ButtonType type)
	{
		StaticData.GambleBox getData = null;

		if(type == PetSummonsController.ButtonType.Button_Low)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Low");
		}
		else if (type == PetSummonsController.ButtonType.Button_Middle)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Middle");
		}
		else if (type == PetSummonsController.ButtonType.Button_Rare)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Rare");
		}
		else if (type == PetSummonsController.ButtonType.Button_Legendary)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Legendary");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior_Attack)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Attack");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior_Defense)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Defense");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior_Ability)
		{
			getData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Ability");
		}

		return getData;
	}
	/// <summary>
	/// Same mapping, this time to the account's ticket count under each box's ticket key; a type
	/// not listed gives 0, which sends SetPrice into its price branch.
	/// </summary>
	private int getTicketCount(PetSummonsController.ButtonType type)
	{
		int getCount = 0;

		if (type == PetSummonsController.ButtonType.Button_Low)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Low_Ticket");
		}
		else if (type == PetSummonsController.ButtonType.Button_Middle)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Middle_Ticket");
		}
		else if (type == PetSummonsController.ButtonType.Button_Rare)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Rare_Ticket");
		}
		else if (type == PetSummonsController.ButtonType.Button_Legendary)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Legendary_Ticket");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Ticket");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior_Attack)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Attack_Ticket");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior_Defense)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Defense_Ticket");
		}
		else if (type == PetSummonsController.ButtonType.Button_Superior_Ability)
		{
			getCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Ability_Ticket");
		}

		return getCount;
	}

	/// <summary>
	/// Shows the held count over one (3 tickets gives "3/1"), swaps in the ticket sprite resized to
	/// its native size, then asks UIPetManager to refresh its sale event.
	/// </summary>
	private void setTicketCount(int ticketCount, string spriteName, bool updateKeyOrTicketCount)
	{
		builder.Length = 0;
		builder.Append(ticketCount);
		builder.Append("/1");
		labelPrice.text = builder.ToString();
		spriteIcon.spriteName = spriteName;
		spriteIcon.MakePixelPerfect();

		if (updateKeyOrTicketCount)
		{
			// Needs info from OnSetData; with info still null this assignment throws.
			info.KeyOrTicketCount = ticketCount;
		}

		SingletonMonoBehaviour<UIPetManager>.Instance.UpdateSaleEvent();
	}

	/// <summary>
	/// Price path for Low and Middle: plain price text and a currency icon, with no count.
	/// </summary>
	private void setGambleBoxData(string price, string spriteName)
	{
		labelPrice.text = price;
		spriteIcon.spriteName = spriteName;
		spriteIcon.MakePixelPerfect();
	}

	/// <summary>
	/// Builds "owned/required", so 4 owned of 10 required gives "4/10". With no box data the label
	/// keeps its previous text, but the icon still changes.
	/// </summary>
	private void setGambleBoxData(StaticData.GambleBox gambleBoxData, int pieceCount, string spriteName)
	{
		if (gambleBoxData != null)
		{
			builder.Length = 0;
			builder.Append(pieceCount);
			builder.Append ("/");
			builder.Append(gambleBoxData.RequiredItemCount);
			labelPrice.text = builder.ToString();

			// Searches inactive children too, and fills the sale label only when it is still
			// empty, so a value already there is kept.
			var sale = GetComponentInChildren<CaratSaleEventController>(true);
			if (sale != null && string.IsNullOrEmpty(sale.priceLabel.text))
			{
				sale.priceLabel.text = gambleBoxData.RequiredItemCount.ToString();
			}
		}
		spriteIcon.spriteName = spriteName;
		spriteIcon.MakePixelPerfect();
	}

	/// <summary>
	/// Box info from OnSetData; read on click and updated by setTicketCount.
	/// </summary>
	private Lobby.GambleBox.UIStruct.GambleBox info;

	private GambleBoxController.BoxKeyId boxKeyId;

	/// <summary>
	/// With no keys or tickets held and a cash price set (anything but -1), the count label shows
	/// only the cash price, e.g. "500". Otherwise it shows held over required, so 2 held of 10
	/// gives "2/10".
	/// </summary>
	public void OnSetData(Lobby.GambleBox.UIStruct.GambleBox _info)
	{
		info = _info;

		string keyOrTicketString = string.Empty;

		int price = info.RequiredItemCount;

		// Enum.Parse throws if KeyOrTicketId isn't a BoxKeyId name, so bad data stops here before
		// any label changes.
		boxKeyId = (GambleBoxController.BoxKeyId)Enum.Parse(typeof(GambleBoxController.BoxKeyId), info.KeyOrTicketId);

		if (info.KeyOrTicketCount == 0 && info.PriceForCash != -1)
		{
			price = info.PriceForCash;
		}
		else
		{
			builder.Length = 0;
			builder.Append(_info.KeyOrTicketCount);
			builder.Append("/");
			keyOrTicketString = builder.ToString();
		}

		// label_Count is optional; without it only the stored fields change.
		if (label_Count != null)
		{
			label_Count.text = keyOrTicketString + price.ToString();
		}
	}

	private void OnClickButton()
	{
		// Passes the stored info, this button's local position and the current ratio; info stays
		// null until OnSetData runs.
		SingletonMonoBehaviour<UIPetManager>.Instance.OnClickBox(info, transform.localPosition, discountRatio);
	}

	/// <summary>
	/// Stores the ratio for later price display and clicks, then copies it to UIPetManager. Middle
	/// sets PetDiscountRatio; Rare, Legendary and Superior set PetSummonStoneDiscountRatio; other
	/// types set neither. The choice follows summonType, as last set by SetPrice.
	/// </summary>
	public void SetDiscountRatio(float discountRatio)
	{
		this.discountRatio = discountRatio;

		if (summonType == PetSummonsController.ButtonType.Button_Middle)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.PetDiscountRatio = discountRatio;
		}
		else if (summonType == PetSummonsController.ButtonType.Button_Rare ||
				 summonType == PetSummonsController.ButtonType.Button_Legendary ||
				 summonType == PetSummonsController.ButtonType.Button_Superior)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio = discountRatio;
		}

		parent.SetSummonsButtonEnable();
	}

	public float GetDiscountRatio()
	{
		return discountRatio;
	}

	/// <summary>
	/// 1 means no discount, the value used until SetDiscountRatio is called.
	/// </summary>
	private float discountRatio = 1f;

	public bool IsTicketAvailable()
	{
		// An ordinal, case-sensitive match: sprites set by setTicketCount contain "Ticket", while
		// the lowercase "ticket_petgamble_" fallback icons and the gold and cash icons do not.
		return spriteIcon.spriteName.Contains("Ticket");
	}
}
