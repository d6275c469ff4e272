using UnityEngine;
using System;
using StaticData;

public class PopupTimeLimitPackage : MonoBehaviour, IBackKeyResponse
{
	#region Member
	public GameObject btnBuyKaratProduct;
	public GameObject btnBuyPremiumProduct;
	[SerializeField]
	private UILabel normalKaratRemainLabel;
	[SerializeField]
	private UILabel premiumKaratRemainLabel;
	private InAppPurchaseProduct karatProduct;
	private InAppPurchaseProduct premiumProduct;
	#endregion

	#region Unity Function
	void Awake() 
	{
		foreach (var product in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.inAppPurchaseInfo.ProductList) 
		{
			if (product.Id == "daily_karat")
			{
				karatProduct = product;
			}
			else if (product.Id == "premium_daily_karat")
			{
				premiumProduct = product;
			}
		}
	}
	
	void OnEnable()
	{
		UpdateBuyButton(btnBuyKaratProduct, karatProduct);
		UpdateBuyButton(btnBuyPremiumProduct, premiumProduct);

		PushStack();
	}
	
	void OnDisable()
	{
		RemoveStack();
	}
	#endregion
	
	#region UI Function
	public void OnClose()
	{
		Destroy(gameObject);
	}
	
	public void OnBuyKaratProduct()
	{
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays > -1)
		{
			string attendDaysStr = string.Format(
				Locale.Locale.Localize("UI.Event.AttendDay"), 
				(SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays - 1).ToString()
			);
			string descrip = string.Format(Locale.Locale.Localize("UI.Event.TimeLimitPackage.CaratPackage.RemainDays"), attendDaysStr);
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, descrip, 200);
		}
		else
		{
			if(karatProduct == null) 
			{
				return;
			}
			string pid = null;
#if UNITY_ANDROID
			pid = karatProduct.pidAndroid;
#elif UNITY_IPHONE
			pid = karatProduct.pidiOs;
#endif
			if (pid != null) 
			{
				SingletonMonoBehaviour<RalratiaManager>.Instance.Buy(pid);
			}
			OnClose();
		}
	}
	
	public void OnBuyPremiumProduct()
	{
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
		{
			string attendDaysStr = string.Format(
				Locale.Locale.Localize("UI.Event.AttendDay"), 
				(SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays - 1).ToString()
			);
			string descrip = string.Format(Locale.Locale.Localize("UI.Event.TimeLimitPackage.PremiumPackage.RemainDays"), attendDaysStr);
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, descrip, 200);
		}
		else
		{
			if(premiumProduct == null) 
			{
				return;
			}
			string pid = null;
#if UNITY_ANDROID
			pid = premiumProduct.pidAndroid;
#elif UNITY_IPHONE
			pid = premiumProduct.pidiOs;
#endif
			if (pid != null) 
			{
				SingletonMonoBehaviour<RalratiaManager>.Instance.Buy(pid);
			}
			OnClose();
		}
	}
	#endregion
	
	#region UI Update
	void setBuyButton(int remainDays, GameObject obj, InAppPurchaseProduct product)
	{
		UILabel productionCost = obj.GetComponent<UILabel>();
		UISprite[] sprites = obj.gameObject.GetComponentsInChildren<UISprite>(true);
		
		if (remainDays > -1)
		{
			productionCost.text = Locale.Locale.Localize("UI.Event.TimeLimitPackage.Apply");
			productionCost.color = new Color(210.0f/255.0f, 210.0f/255.0f, 210.0f/255.0f);
			
			foreach (UISprite sprite in sprites)
			{
				if (sprite.gameObject.name.Contains("Gray"))
				{
					sprite.gameObject.SetActive(true);
				}
				else
				{
					sprite.gameObject.SetActive(false);
				}
			}
			
			DateTime now = DateTime.Now;
			now.AddDays((float)remainDays);
			int restHour = ((remainDays * 24) - now.Hour + 5) % 24;
      
			if (product.Id == "daily_karat")
			{
				normalKaratRemainLabel.text = string.Format(Locale.Locale.Localize("UI.Trade.TimeLeft"), remainDays - 1, restHour.ToString("00"));
				normalKaratRemainLabel.gameObject.SetActive(true);
			}
			else if (product.Id == "premium_daily_karat")
			{
				premiumKaratRemainLabel.text = string.Format(Locale.Locale.Localize("UI.Trade.TimeLeft"), remainDays - 1, restHour.ToString("00"));
				premiumKaratRemainLabel.gameObject.SetActive(true);
			}
		}
		else
		{
			KritikaMobile.Network.Model.InAppDescriptionData data = null;
			if (product != null) 
			{
				var desc = SingletonMonoBehaviour<RalratiaManager>.Instance.inAppDescription;
				data = desc.Find(o => o.pid == product.pidAndroid || o.pid == product.pidiOs || o.pid == product.pidTStore);
			}
			
			foreach (UISprite sprite in sprites)
			{
				if (sprite.gameObject.name.Contains("Gray"))
				{
					sprite.gameObject.SetActive(false);
				}
				else
				{
					sprite.gameObject.SetActive(true);
				}
			}
			
			productionCost.color = new Color(1.0f, 1.0f, 100.0f/255.0f);
			if (data != null)
			{
				productionCost.text = StaticFunctions.GetCurrency(data.paymentCode) + data.price;
			}
			else
			{
				productionCost.text = "Not Available";
			}
			
			if (product.Id == "daily_karat")
			{
				normalKaratRemainLabel.gameObject.SetActive(false);
			}
			else if (product.Id == "premium_daily_karat")
			{
				premiumKaratRemainLabel.gameObject.SetActive(false);
			}
		}
	}
	
	void UpdateBuyButton(GameObject obj, StaticData.InAppPurchaseProduct product)
	{
		if (product.Id == "daily_karat" && SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays > -1)
		{
			setBuyButton(SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays, obj, product);
		}
		else if (product.Id == "premium_daily_karat" && SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
		{
			setBuyButton(SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays, obj, product);
		}
		else
		{
			setBuyButton(-1, obj, product);
		}
	}
	#endregion
	
	#region Back Key
	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}
	
	public void RemoveStack()
	{
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}
	
    public void BackKeyResponse()
    {      
		OnClose();
	}
	#endregion
}
