using UnityEngine;
using System.Text;

public class PopupFriendSearch : PopupWindow {

	/// <summary>
	/// Button search type.
	/// </summary>
	public enum ButtonSearchType {
		Button_Search,
		Button_Friend
	}

	/// <summary>
	/// input id.
	/// </summary>
	public UIInput inputId;
	/// <summary>
	/// label character name.
	/// </summary>
	public UILabel labelCharacterName;
	/// <summary>
	/// label character class.
	/// </summary>
	public UILabel labelCharacterClass;
	/// <summary>
	/// label character info.
	/// </summary>
	public UILabel labelCharacterInfo;
	/// <summary>
	/// friend info.
	/// </summary>
	public GameObject friendInfo;
	/// <summary>
	/// friend list contents.
	/// </summary>
	public FriendListContents FriendListContents;
	/// <summary>
	/// target friend id.
	/// </summary>
	private string targetFriendId;
	/// <summary>
	/// builder this instance.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	/// <summary>
	/// Raises the click button event event.
	/// </summary>
	/// <param name="_go">Go.</param>
	protected override void OnClickButtonEvent(GameObject _go)
	{
		if(!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// Button names must exactly match ButtonSearchType members; any other name goes to the
		// base handler.
		if(System.Enum.IsDefined(typeof(ButtonSearchType), _go.name)) {
			switch((ButtonSearchType)System.Enum.Parse(typeof(ButtonSearchType), _go.name)) {
			case ButtonSearchType.Button_Search:
				SingletonMonoBehaviour<UILobbyManager>.Instance.FriendFind(inputId.value);
				break;
			case ButtonSearchType.Button_Friend:
				// targetFriendId is empty until a search result arrives, so requesting before that
				// sends an empty id.
				SingletonMonoBehaviour<UILobbyManager>.Instance.FriendRequest(targetFriendId);
				break;
			}
		} else {
			base.OnClickButtonEvent (_go);
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() {
		// Resets the input and shows the localised hint in the label, since the value is empty.
		inputId.activeTextColor = Color.white;
		inputId.defaultText = Locale.Locale.Localize("UI.Friend.InfoSearch");
		inputId.value = string.Empty;
		inputId.label.text = inputId.defaultText;

		friendInfo.SetActive(false);
	}
	
	void Update() {
	
	}

	public void Init() {
		friendInfo.SetActive(false);
	}

	#region PressedButton method group.

	/// <summary>
	/// Raises the pressed button close event.
	/// </summary>
	public void OnPressedButtonClosed()
	{
		Hide();
	}

	#endregion

	#region public method group.

	/// <summary>
	/// Raises the friend find event.
	/// </summary>
	/// <param name="_friend">Characters.</param>
	public void OnFriendFind(string characterId, FriendModel _friend) {
		// friendInfo is activated before its null check, so a null friendInfo throws here.
		targetFriendId = string.Empty;
		friendInfo.SetActive(true);
		targetFriendId = characterId;
		
		if(friendInfo != null) {
			FriendListContents.OnSetData(PopupFriendWindow.TabMenuType.RecommendedFriend, _friend);
			labelCharacterName.text = _friend.name;
			
			// Reuses one builder across results; resetting Length clears the previous text.
			builder.Length = 0;
			builder.Append(Locale.Locale.Localize("UI.Class." + _friend.classType.ToString()));
			builder.Append(" ");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), _friend.level.ToString()) );
			labelCharacterClass.text = builder.ToString();
		}
	}

	/// <summary>
	/// Raises the clear friend search event.
	/// </summary>
	public void OnClearFriendSearch() {
		inputId.defaultText = Locale.Locale.Localize("UI.Friend.InfoSearch");
		inputId.value = string.Empty;
		inputId.label.text = inputId.defaultText;

		friendInfo.SetActive(false);

		labelCharacterName.text = string.Empty;
		labelCharacterClass.text = string.Empty;
	}

	/// <summary>
	/// Gets the select friend name.
	/// </summary>
	/// <returns>The select friend name.</returns>
	public string GetSelectFriendName() {
		// This returns the label text, which is empty after OnClearFriendSearch and still holds
		// the last result otherwise.
		return labelCharacterName.text;
	}

	#endregion
}
