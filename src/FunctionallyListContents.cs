/*
 * Shows one shop row: an icon and localized name and description chosen from its ShopListType,
 * plus an optional "(current/max)" count. The count is read by reflection from the UIShopManager
 * singleton. Start fills the icon and text, while OnSetTypeCount must be called separately. Both
 * methods reuse one StringBuilder. Clicking the buy button plays a click sound and asks the
 * manager to open the buying popup for this row's type.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using UnityEngine;

public class FunctionallyListContents : MonoBehaviour 
{
	public enum ButtonType { Button_Buying, }
	public UIShopManager.ShopListType type;

	public UISprite iconType;
	public UILabel labelName;
	public UILabel labelDesc;
	public UILabel labelCount;

	private StringBuilder builder = new StringBuilder();

	void Start () 
	{
		OnSetType();
	}

	void Update ()
	{
	}

	void OnClickButtonEvent(GameObject _go)
	{
		// Adds a UISoundController on first click if none exists, so the calls below always find
		// one.
		if (gameObject.GetComponent<UISoundController>() == false)
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		// Enum.Parse throws ArgumentException unless the clicked object's name is exactly a
		// ButtonType member, which here is only "Button_Buying".
		ButtonType buttonType = (ButtonType)Enum.Parse( typeof(ButtonType), _go.name);
		switch(buttonType)
		{
		case ButtonType.Button_Buying:
			SingletonMonoBehaviour<UIShopManager>.Instance.OnShowBuyingPopup(type);
			break;
		}
	}

	public void OnSetType()
	{
		string imageName = string.Empty;

		if(type == UIShopManager.ShopListType.STAMINA)
		{
			imageName = "icon_stamina";
		}
		if(type == UIShopManager.ShopListType.ARENA_TICKET)
		{
			imageName = "icon_Card_2";
		}
		if(type == UIShopManager.ShopListType.MONSTER_WAVE_TICKET)
		{
			imageName = "icon_Card_1";
		}
		if(type == UIShopManager.ShopListType.Gold)
		{
			imageName = "icon_GOLD";
		}
		if(type == UIShopManager.ShopListType.Cash)
		{
			imageName = "icon_CASH";
		}
		// A type matching none of the branches above leaves imageName as string.Empty.
		iconType.spriteName = imageName;
		iconType.MakePixelPerfect();

		// Clear the shared builder before each key. STAMINA gives "UI.Common.STAMINA" and
		// "UI.Shop.STAMINAInfo".
		builder.Length = 0;
		builder.Append("UI.Common.");
		builder.Append(type);

		labelName.text = Locale.Locale.Localize(builder.ToString());

		builder.Length = 0;
		builder.Append("UI.Shop.");
		builder.Append(type);
		builder.Append("Info");

		labelDesc.text = Locale.Locale.Localize(builder.ToString());
	}

	public void OnSetTypeCount()
	{
		// Gold and Cash have no count, so the label keeps whatever text it already had.
		if(type == UIShopManager.ShopListType.Gold || type == UIShopManager.ShopListType.Cash) return;
		
		// The name before the first underscore picks the UIShopManager fields, e.g. ARENA_TICKET
		// reads currentARENA and maxARENA, STAMINA reads currentSTAMINA. Both must be public
		// instance fields.
		string[] name = type.ToString().Split('_');

		// 현재 보유 갯수
		Int32 current = Convert.ToInt32(typeof(UIShopManager).GetField("current"+name[0]).GetValue(SingletonMonoBehaviour<UIShopManager>.Instance));
		// 최대 허용 갯수
		Int32 max = Convert.ToInt32 (typeof(UIShopManager).GetField("max"+name[0]).GetValue(SingletonMonoBehaviour<UIShopManager>.Instance));

		// For example, current 3 and max 5 give "(3/5)".
		builder.Length = 0;
		builder.Append("(");
		builder.Append(current);
		builder.Append("/");
		builder.Append(max);
		builder.Append(")");

		labelCount.text = builder.ToString();
	}
}
