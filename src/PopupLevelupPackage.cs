/*
 * Shows a time-limited level-up package offer for the current character. Start builds a product id
 * from the character's class group and level bracket, looks up its store price and asks the server
 * for the package contents, which fill the item list. Update counts down from the saved start time
 * every frame and hides the popup once the remaining hours exceed the configured window. Clicking
 * starts the store purchase, flags the current scene's manager as purchasing and destroys the
 * popup.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using StaticData;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class PopupLevelupPackage : MonoBehaviour
{
	const string LEVEL_PACK = "levelpack_";
	const string WARRIOR = "Warrior_";
	const string ROGUE = "Rogue_";
	const string SCYTHE = "Scythe_";
	const string MAGE = "Mage_";
	const string SIDECHARACTER = "eclair_";
	const string LOLITA = "noblia_";

	public UILabel priceLabel;
	public UILabel titleLabel;
	public UILabel descriptionLabel1;
	public UILabel descriptionLabel2;

	public PackageItemListController itemListController;
	
	/// <summary>
	/// product stays null if no store entry matches the built id. builder is reused both for that
	/// id and for the countdown text.
	/// </summary>
	InAppPurchaseProduct product;
	StringBuilder builder = new StringBuilder();
	System.DateTime lastDate;

	void Start()
	{
		// Start of the offer window, read from the LevelupPackage preference key; Update measures
		// elapsed time from it.
		lastDate = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<DateTime>("LevelupPackage");
		int level = GetLevelUpPackageLevel();
		titleLabel.text = string.Format(Locale.Locale.Localize("UI.EventPackage.Title"), level);
		descriptionLabel1.text = Locale.Locale.Localize("UI.EventPackage.Info");

		List<ItemData.Equip.CategoryType> sendCategory = new List<ItemData.Equip.CategoryType>();
		ClassData.ClassType sendCharClass = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType;
		// Class values of 100 or more have 100 subtracted so they use the base class's package;
		// for example, 104 becomes 4.
		if ( (int)sendCharClass >= 100 )
		{
			sendCharClass = (ClassData.ClassType)( (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType - 100);
		}
		#region 13.01.21(월) '전사는 레벨팩 네이밍에 따른 예외상황 추가' 수정사항
		// The id is levelpack_, then a class prefix, then the level bracket; a Ripper in bracket
		// 20 gives levelpack_Rogue_20. Unlisted classes return here, before any price or server
		// lookup, so the labels for price and items stay unset.
		builder.Length = 0;
		builder.Append(LEVEL_PACK);
		switch(sendCharClass)
		{
		case ClassData.ClassType.Gradiberserker:
		case ClassData.ClassType.DemonBlade:
		case ClassData.ClassType.BurstBreaker:
			builder.Append(WARRIOR);
			sendCategory.Add(ItemData.Equip.CategoryType.SWORD_TYPE);
			break;
		case ClassData.ClassType.Ripper:
		case ClassData.ClassType.Assassin:
			builder.Append(ROGUE);
			sendCategory.Add(ItemData.Equip.CategoryType.KNIFE_TYPE);
			break;
		case ClassData.ClassType.Scythe_01:
		case ClassData.ClassType.Scythe_03:
			builder.Append(SCYTHE);
			sendCategory.Add(ItemData.Equip.CategoryType.SCYTHE_TYPE);
			break;
		case ClassData.ClassType.ShadowMage:
		case ClassData.ClassType.IceMagician:
			builder.Append(MAGE);
			sendCategory.Add(ItemData.Equip.CategoryType.MAGE_TYPE);
			break;
        case ClassData.ClassType.SideCharacter:
			builder.Append(SIDECHARACTER);
			sendCategory.Add(ItemData.Equip.CategoryType.F_SWORD_TYPE);
			break;
        case ClassData.ClassType.Lolita:
			builder.Append(LOLITA);
			sendCategory.Add(ItemData.Equip.CategoryType.BOMB_TYPE);
			break;
		default:
			return;
		}
		#endregion 

		builder.Append(level);
		string leveluppackageID = builder.ToString();
		foreach (InAppPurchaseProduct item in SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.ProductList)
		{
			if (item.Id == leveluppackageID)
			{
				product = item;
				List<KritikaMobile.Network.Model.InAppDescriptionData> infoList = SingletonMonoBehaviour<RalratiaManager>.Instance.inAppDescription;
				// The description entry may match any of the four platform pids. Without a match,
				// the price reads Not Available.
				KritikaMobile.Network.Model.InAppDescriptionData info = infoList.Find(
					(obj)=>{
						return ((obj.pid == product.pidAndroid) || (obj.pid == product.pidiOs) || (obj.pid == product.pidAmazon) || (obj.pid == product.pidTStore)); 
					}
				);
				if (info != null)
				{
					priceLabel.text = StaticFunctions.GetCurrency(info.paymentCode) + info.price;
				}
				else
				{
					priceLabel.text = "Not Available";
				}
			}
		}
		// The response fills the item list only when it carries pack children.
		NetworkManager.Instance.RequestAuto("Shop/InfoOfCashProduct",
			MessageData.Data("ProductId", SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo[leveluppackageID].productId),
			OnProductInfo);
	}
	
	void OnProductInfo(string response)
	{
		ProductInfoModel rpm = LitJson.JsonMapper.ToObject<ProductInfoModel>(response);
		if (rpm != null && !rpm.productPackChildList.IsNullOrEmpty())
		{
			this.itemListController.SetData(rpm);
		}
	}

	/// <summary>
	/// Remaining time is the window hours minus (now minus lastDate); a 24-hour window with 1.5
	/// hours elapsed shows 22:30:00. Hours come from TotalHours, so values above 24 stay in the
	/// first field. Remaining exceeds the window only when lastDate lies in the future, and only
	/// then does the popup hide.
	/// </summary>
	void Update()
	{
		System.TimeSpan showTime = new System.TimeSpan(StaticData.Constants.LEVELUP_PACKAGE_REMAIN_HOUR, 0, 0);
		System.DateTime time = System.DateTime.Now;
		System.TimeSpan remainTime = showTime - (time - lastDate);
		
		builder.Length = 0;
		int r = (int) (remainTime).TotalHours;
		builder.Append(r.ToString("D2"));
		builder.Append(":");
		builder.Append((remainTime).Minutes.ToString("D2"));
		builder.Append(":");
		builder.Append((remainTime).Seconds.ToString("D2"));
		descriptionLabel2.text = String.Format(Locale.Locale.Localize("UI.EventPackage.RemainTime"), builder.ToString());
		if (remainTime.TotalHours > StaticData.Constants.LEVELUP_PACKAGE_REMAIN_HOUR)
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Buys with product.pidAndroid, so Start must have found a product. The scene name picks which
	/// manager's timer is hidden and flagged as purchasing, and the popup is destroyed right after
	/// the buy request.
	/// </summary>
	void OnClickEvent(GameObject _go)
	{
		string sendPid = product.pidAndroid;
		if (Application.loadedLevelName == "Lobby")
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.levelupPackageTimer.gameObject.SetActive(false);
			SingletonMonoBehaviour<UILobbyManager>.Instance.isLevelupPackagePurchasing = true;
		}
		else if (Application.loadedLevelName == "Shop")
		{
			SingletonMonoBehaviour<UIShopManager>.Instance.LevelupPackageTimer.transform.parent.gameObject.SetActive(false);
			SingletonMonoBehaviour<UIShopManager>.Instance.isLevelupPackagePurchasing = true;
		}
		SingletonMonoBehaviour<RalratiaManager>.Instance.Buy(sendPid);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// In the lobby, the timer is re-initialised before this popup is destroyed.
	/// </summary>
	public void HideLevelupPackage()
	{
		if (Application.loadedLevelName == "Lobby")
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.levelupPackageTimer.Init();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Rounds the level down to a multiple of 5, then caps it: anything above
	/// MAX_LEVELUP_PACKAGE_LEVEL becomes that maximum minus 5. With a maximum of 50, level 37 gives
	/// 35, level 53 gives 50 and level 55 gives 45.
	/// </summary>
	public static int GetLevelUpPackageLevel()
	{
		int level = (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level;
		if (level % 5 != 0)
		{
			level -= (level % 5);
		}
		if (level > StaticData.Constants.MAX_LEVELUP_PACKAGE_LEVEL)
		{
			level = StaticData.Constants.MAX_LEVELUP_PACKAGE_LEVEL - 5;
		}
		return level;
	}
}
