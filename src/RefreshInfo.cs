/*
 * Shows a reconnect popup, and once its button is pressed fetches fresh account and character data
 * from the server. It copies cash, pets, tickets, meteors, gold, stamina, wave count and inventory
 * into the shared managers, then reloads the current scene so it is rebuilt from them. If the
 * request fails, the hall scene is loaded instead.
 */
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using Locale;
using LitJson;

public class RefreshInfo : MonoBehaviour
{
	public static void Refresh()
	{
		// The request is sent only from the popup's button callback, so nothing is fetched until
		// the player presses it.
		PopupNotice.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Error.Error"), 120, PopupNotice.type.Reconnect, ()=>
		{
            NetworkManager.Instance.RequestAuto("Common/RefreshInfo", MessageData.Data(), OnRefreshInfo, OnRefreshInfoError);
		});
	}

    public static void OnRefreshInfo(string data)
    {
        RefreshInfoModel responseData = JsonMapper.ToObject<RefreshInfoModel>(data);

        AccountManager.Instance.Cash = responseData.accountModel.cash;

        // All three account lists must be present; if any of them is null, the account inventory
        // keeps its previous contents.
        if (responseData.accountModel.petList != null && responseData.accountModel.petTicketList != null && responseData.accountModel.meteorList != null)
        {
            InventoryManager.Instance.InitInventoryAccount(responseData.accountModel.petSlotSize, responseData.accountModel.petTicketList, responseData.accountModel.petList, responseData.accountModel.meteorList);
        }
        PlayerManager.Instance.currentCharacterInfo.gold = responseData.characterModel.gold;
        PlayerManager.Instance.currentCharacterInfo.stamina = responseData.characterModel.stamina;
        PlayerManager.Instance.currentCharacterInfo.monsterWaveCount = responseData.characterModel.monsterWaveCount;

        // Replaces the list entry whose id matches the current character with a Clone() of the
        // current info; if no id matches, the list is left unchanged.
        for (int i = 0; i < AccountManager.Instance.characterInfoList.Count; i++)
        {
            if (AccountManager.Instance.characterInfoList[i].id == PlayerManager.Instance.currentCharacterInfo.id)
            {
                AccountManager.Instance.characterInfoList[i] = PlayerManager.Instance.currentCharacterInfo.Clone();
                break;
            }
        }

        InventoryManager.Instance.UpdateInventory(responseData.characterModel.inventory);
        
        // The scene is reloaded last, after every manager has been updated, so the reloaded scene
        // reads the new values.
        SceneLoader.Load(Application.loadedLevelName);
    }

	public static bool OnRefreshInfoError( GeneralErrorModel errorModel )
	{
		SceneLoader.Load(StaticdataConstants.SCENE_HALL);
		return true;
	}
}
