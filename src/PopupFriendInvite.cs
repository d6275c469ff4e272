/*
 * Opens the friend-invite popup under a named parent. Its Facebook button either reports how many
 * days remain before another invite or starts a Facebook user request.
 */
using UnityEngine;

public class PopupFriendInvite : PopupWindow {

	void Start() {
	
	}
	
	void Update() {
	
	}

	/// <summary>
	/// Shows the popup friend invite.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public static void ShowPopupFriendInvite(string parent) {
		// The instance is always created, but it is named, parented, reset and shown only when the
		// parent name is non-empty and an object with that name exists.
		GameObject popupFriend = Instantiate (Resources.Load ("UI/PopupFriendInvite")) as GameObject;
		if(!string.IsNullOrEmpty(parent)) {
			GameObject go = GameObject.Find(parent);
			if(go != null) {
				popupFriend.name = "PopupFriendInvite";
				popupFriend.transform.parent = go.transform;
				popupFriend.transform.localScale = Vector3.one;
				popupFriend.transform.localPosition = new Vector3(0, 0, 0);
				popupFriend.GetComponent<PopupFriendInvite>().Show();
			}
		}
	}

	#region PressedButton method group.

	public void OnPressedButtonClosed() {
		Hide ();
	}

	public void OnPressedGoFacebook() {
		Hide ();

		int remainDays = SingletonMonoBehaviour<AccountManager>.Instance.dailyKaratModuleWeek.remainDays;
		// While days remain, the lobby manager's popup type is set to Error, or the shop manager's
		// if the lobby is not initialised. Then the one-button message, filled with the remaining
		// days, is shown.
		if(remainDays > 0) {
			if(SingletonMonoBehaviour<UILobbyManager>.IsInit) {
				SingletonMonoBehaviour<UILobbyManager>.Instance.popupType = UILobbyManager.PopupType.Error;
			} else if(SingletonMonoBehaviour<UIShopManager>.IsInit) {
				SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.Error;
			}
			string content = string.Format(Locale.Locale.Localize("UI.Friend.FacebookInviteIng"), remainDays.ToString());
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, content, 20);
		} else {
			SingletonMonoBehaviour<RalratiaManager>.Instance.bWaitInvite = true;
			SingletonMonoBehaviour<RalratiaManager>.Instance.GetFacebookUser ();
		}
	}

	#endregion
}
