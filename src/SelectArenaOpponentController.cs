/*
 * Requests an arena opponent from the server, maps the JSON reply into an OpponentModel and hands
 * it to the arena opponent UI. Each successful reply replaces the stored model.
 */
using UnityEngine;
using KritikaMobile.Network.Model;
using LitJson;

public class SelectArenaOpponentController : MonoBehaviour
{
    public OpponentModel arenaOpponentModel;

	// Use this for initialization
    void Start()
    {

    }
	
	
    /// <summary>
    /// isCashUpdate is sent as the request's "Charged" field, while the reply's own charged flag
    /// decides whether the UI deducts cash.
    /// </summary>
    public void LoadOpponent(bool isCashUpdate)
    {
        SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto("Exstage/Arena/GetOpponent", MessageData.Data("Charged", isCashUpdate), OnLoadOpponent, OnLoadOpponentError);
    }

    bool OnLoadOpponentError(GeneralErrorModel errorModel)
    {
        return false;
    }

    void OnLoadOpponent(string data)
    {
        arenaOpponentModel = JsonMapper.ToObject<OpponentModel>(data);
        SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_RequestArenaOppenent(arenaOpponentModel);
        SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_RequestArenaOpponentUpdateTime(arenaOpponentModel.expireTime);
        // The displayed cash drops by one only when the reply is marked charged.
        if (arenaOpponentModel.charged)
        {
            SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_RequestCashDecrement(1);
        }
    }

    public void OnGoLobby()
    {
        // Leaves the arena screen by loading the lobby scene.
        Application.LoadLevel(StaticData.StaticdataConstants.SCENE_LOBBY);
    }

    void OnArenaStartError(GeneralErrorModel errorModel)
    {
        if (errorModel.ErrorCode == 20023) // Not Enough Arena Ticket
        {
            SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("Not Enough Arena Ticket");
        }
    }
}
