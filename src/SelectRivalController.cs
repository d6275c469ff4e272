
/*
 * Requests a rival-battle opponent from the server, parses the JSON reply into an OpponentModel
 * and hands it to the opponent UI. If the reply says the player was charged, it also asks the UI
 * to take one from the cash display. It can also return to the lobby scene and shows a popup for
 * one arena-start error code.
 */
using KritikaMobile.Network;

using KritikaMobile.Network.Model;

using StaticData;

using UnityEngine;

using LitJson;

public class SelectRivalController : MonoBehaviour {

	public OpponentModel opponentModel = null;

	private void Start()
	{
	}

	public void LoadOpponent(bool isCashUpdate)
	{
		// isCashUpdate is sent as the "Charged" field. The reply goes to OnLoadOpponent and
		// failures go to OnLoadOpponentError.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Exstage/RivalBattle/GetOpponent", MessageData.Data(new object[]
		{
			"Charged", 
			isCashUpdate
		}), new NetworkManager.OnResponse(this.OnLoadOpponent), new NetworkManager.OnError(this.OnLoadOpponentError), new object[0]);
	}

	private bool OnLoadOpponentError(GeneralErrorModel errorModel)
	{
		return false;
	}

	private void OnLoadOpponent(string data)
	{
		this.opponentModel = JsonMapper.ToObject<OpponentModel>(data);
		SingletonMonoBehaviour<UIRivalBattleOpponentManager>.Instance.UI_RequestRivalBattleOppenent(this.opponentModel);
		// The decrement follows the server's charged flag, not the isCashUpdate value that was
		// sent.
		if (this.opponentModel.charged)
		{
			SingletonMonoBehaviour<UIRivalBattleOpponentManager>.Instance.UI_RequestCashDecrement(1);
		}
	}

	public void OnGoLobby()
	{
		SceneLoader.Load(StaticdataConstants.SCENE_LOBBY, null);
	}

	private void OnArenaStartError(GeneralErrorModel errorModel)
	{
		if (errorModel.ErrorCode == 20027)
		{
			SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("Not Enough Rival Ticket");
		}
	}
}
