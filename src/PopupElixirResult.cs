/*
 * Shows a stamina elixir result: stamina before and after use, and a message built from the elixir
 * count still held and its possession limit.
 */
using UnityEngine;
using StaticData;

public class PopupElixirResult : Popup 
{
	public UILabel previousStamina;
	public UILabel resultStamina;
	
	public void Init(int prevStamina, int result, GameObject p)
	{
		// Stored in the Popup base field so the popup's button messages go to the caller's object.
		sendMessageTarget = p;
		previousStamina.text = prevStamina.ToString();
		resultStamina.text = result.ToString();
		int maxItemCount = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_STAMINA_ELIXIR_STRING].MaxPossessionLimit;
		int currentItemCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterKeyOrTicketCount(StaticData.Constants.ITEM_STAMINA_ELIXIR_STRING);
		// The first placeholder gets the elixir count still held and the second gets the item's
		// MaxPossessionLimit, for example 3 and 10.
		labelMessage.text = string.Format(Locale.Locale.Localize("UI.Common.Stamina_Elixir.Result"),currentItemCount,maxItemCount);
	}			
}
