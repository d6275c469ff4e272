/*
 * Builds and drives modal popups from Resources prefabs. The static Show methods instantiate a
 * prefab and attach it under a parent found by name. They then call Init for size, depth, message
 * and reply target, and an OnSet method for button layout, labels and colours; if the parent is
 * not found, the instance is left unconfigured. A click plays a sound. It then either routes by
 * button name to scenes (inventory-full layout) or runs the stored callbacks, falling back to
 * messages sent to sendMessageTarget, and finally destroys the popup. Enable and disable keep the
 * popup registered for the back key, which hides it.
 */
using UnityEngine;
using System;
using System.Text;
using StaticData;

public class Popup : MonoBehaviour, IBackKeyResponse
{
	/// <summary>
	/// Member names must match the button GameObject names exactly, because
	/// HandleOnClickButtonEvent parses the clicked object's name into this enum.
	/// </summary>
	public enum ButtonType
	{
		Button_Confirm,
		Button_Close,
		Button_Ok,
		Button_Yes,
		Button_No,
		Button_Hide,
	}

	public enum PopupType
	{
		None,
		/// <summary>
		/// InvenFull makes clicks route by the names Button_0, Button_1 and Button_2 instead of
		/// through ButtonType.
		/// </summary>
		InvenFull,
	}

	public enum PopupSetType
	{
		ZeroButton,
		OneButton,
		TwoButton,
		TwoButtonReversed,
	}

	// 버튼 구성 (팝업 depth 자리에 정수로도 넘긴다)
	public enum PopupButtonType
	{
		OK,
	}

	public delegate void CallbackFunc();

	public GameObject	sendMessageTarget;
	public UILabel		labelMessage;
	public UILabel		labelTitle;

	//노드 버튼
	public UILabel		labelConfirmButton;

	//YesNo 버튼
	public UILabel		labelYesButton;
	public UILabel		labelNoButton;
	public UISprite		imageYesButton;
	public UISprite		imageNoButton;
	public UISprite		bgYesButton;
	public UISprite		bgNoButton;

	public UIButton		buttonYes;
	public UIButton		buttonNo;
	public GameObject	buttonHide;
	public UISprite		background;

	public GameObject	oneButton;
	public GameObject	twoButton;
	public GameObject	twoButtonReversed;

	public GameObject	threeButton;

	/// <summary>
	/// When set, callbackFirst replaces the confirm/yes message and callbackSecond replaces the
	/// close/no message.
	/// </summary>
	public CallbackFunc callbackFirst;
	public CallbackFunc	callbackSecond;

	public Vector2 Size = new Vector2( 500, 300 );
	public string message = "UI.Message";
	/// <summary>
	/// A non-empty title switches the confirm reply from SendPopupOk to SendPopupTitleOk, with the
	/// title as its argument.
	/// </summary>
	public string title = string.Empty;
	private PopupType popupType = PopupType.None;
	
	// Use this for initialization
	public void Init()
	{
		SetMessage( message );
	}

	/// <summary>
	/// Panel depth and background size are applied only when those components exist.
	/// </summary>
	public void Init( int sizeX, int sizeY, string message, int depth, GameObject p)
	{
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if (panel != null)
			panel.depth = depth;

		if (background != null)
		{
			background.width = sizeX;
			background.height = sizeY;
		}

		sendMessageTarget = p;
		SetMessage(message);
	}

	public void Init( string message, int depth, GameObject p)
	{
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if (panel != null)
			panel.depth = depth;
		
		sendMessageTarget = p;
		SetMessage(message);
	}

	/// <summary>
	/// Uses a fixed depth of 20 and a 550 by 300 background.
	/// </summary>
	public void Init( string message, GameObject p)
	{
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if (panel != null)
			panel.depth = 20;
		
		if (background != null)
		{
			background.width = 550;
			background.height = 300;
		}
		
		sendMessageTarget = p;
		SetMessage(message);
	}

	/// <summary>
	/// Deactivating first fires OnDisable, which removes the popup from the back-key stack at once,
	/// since Destroy only takes effect at the end of the frame.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void SetMessage( string msg )
	{
		message = msg;
		// Text whose first dot-separated part is "UI" is treated as a locale key. "UI.Message" is
		// localized, while "Hello" or a bare "UI" is shown as given. Both branches wrap the text
		// in the same colour tag pair.
		string[] lang = message.Split('.');
		
		StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		str.Length = 0;
		if (lang.Length > 1 && lang[0] == "UI")
		{
			str.Append("[322314]");
			str.Append( Locale.Locale.Localize( msg ) );
			str.Append("[-]");
			labelMessage.text =str.ToString(); 
		}
		else
		{
			str.Append("[322314]");
			str.Append( msg );
			str.Append("[-]"); 
			labelMessage.text = str.ToString();
		}
	}

	/// <summary>
	/// Plays the click sound and handles the inventory-full buttons itself, passing every other
	/// click to HandleOnClickButtonEvent. It destroys the popup at the end unless a level check
	/// returned early.
	/// </summary>
	private void OnClickButtonEvent( GameObject _go )
	{	 
		if(!gameObject.GetComponent<UISoundController>())
			gameObject.AddComponent<UISoundController>();
		
		string soundclick = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().prefabName = soundclick;
		gameObject.GetComponent<UISoundController>().Play();

		if (popupType == PopupType.InvenFull)
		{
			if (_go.name == "Button_0")
			{
				LoadScence(StaticdataConstants.SCENE_INVENTORY);
			}
			else if (_go.name == "Button_1")
			{
				// Combine is gated by the current character's level. If it is too low, this popup
				// closes, a one-button notice named "PopupCombine" replaces it, and no scene
				// loads.
				if ((int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < Constants.OPEN_COMBINE_LEVEL)
				{
					Hide();
					StringBuilder str = new StringBuilder();
					str.Length = 0;
					str.Append("[e10702][");
					str.Append(Locale.Locale.Localize("UI.Lobby.Combine"));
					str.Append("][-]");
					
					StringBuilder levelBuilder = new StringBuilder();
					levelBuilder.Length = 0;
					levelBuilder.Append("[e10702]");
					levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
					levelBuilder.Append (Constants.OPEN_COMBINE_LEVEL);
					levelBuilder.Append("[-]");
					
					string combineMessage = string.Format( Locale.Locale.Localize("UI.Tutorial.CloseButton.Combine"), str.ToString(), levelBuilder.ToString());
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 550, 300, combineMessage, 20, "Combine");
					return;
				}
				else
				{
					LoadScence(StaticdataConstants.SCENE_COMBINE);
				}
			}
			else if (_go.name == "Button_2")
			{
				// The pet gate uses the highest level among all the account's characters, starting
				// from 0 when the list is empty.
				int charLevel = 0;
				foreach (CharInfo info in SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList)
				{
					if (charLevel < (int)info.level)
						charLevel = (int)info.level;
				}

				if (charLevel < Constants.OPEN_PET_LEVEL)
				{
					Hide();
					StringBuilder str = new StringBuilder();
					str.Length = 0;
					str.Append("[e10702][");
					str.Append(Locale.Locale.Localize("UI.Lobby.Pet"));
					str.Append("][-]");
					
					StringBuilder levelBuilder = new StringBuilder();
					levelBuilder.Length = 0;
					levelBuilder.Append("[e10702]");
					levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
					levelBuilder.Append (Constants.OPEN_PET_LEVEL);
					levelBuilder.Append("[-]");

					string PetMessage = string.Format( Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), str.ToString(), levelBuilder.ToString());
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 550, 300, PetMessage, 20, "Pet");
					return;
				}
				else
				{
					LoadScence(StaticdataConstants.SCENE_PET);
				}
			}
		}
		else
			HandleOnClickButtonEvent(_go);

		Hide();
	}

	protected virtual void HandleOnClickButtonEvent(GameObject _go)
	{
		// Enum.Parse throws if the clicked object's name is not a ButtonType member, so every
		// button handled here needs such a name.
		switch (( ButtonType )Enum.Parse( typeof( ButtonType ), _go.name ))
		{
		case ButtonType.Button_Confirm:
		case ButtonType.Button_Yes:
			// Confirm and Yes prefer callbackFirst. Otherwise the target gets SendPopupOk, or
			// SendPopupTitleOk with the title when one was set.
			if (callbackFirst != null)
				callbackFirst();
			else 
				if (title == string.Empty)
				sendMessageTarget.QuietSendMessage("SendPopupOk");
			else
				sendMessageTarget.QuietSendMessage("SendPopupTitleOk", title);
			break;
		case ButtonType.Button_Close:
		case ButtonType.Button_No:
			if (callbackSecond != null)
				callbackSecond();
			else
			sendMessageTarget.QuietSendMessage("SendPopupNo");
			break;
		case ButtonType.Button_Hide:
			Hide();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Convenience overload with no title, so the object is named just "Popup".
	/// </summary>
	public static void ShowPopup( PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth = 20 )
	{
		ShowPopup(type, parent, sizeX, sizeY, message, depth, string.Empty);
	}
	
	public static void ShowPopup( PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth, string _title )
	{
		// The prefab is created first, but it is configured only when parent names an object that
		// GameObject.Find can find (it finds only active objects). Otherwise the popup stays at
		// the scene root with its prefab defaults.
		GameObject go = Instantiate( Resources.Load( "UI/Popup" ) ) as GameObject;
		
		if( !string.IsNullOrEmpty( parent ) )
		{
			GameObject p = GameObject.Find( parent );
			if( p != null )
			{
				go.transform.parent = p.transform;
				go.transform.localScale = Vector3.one;
				StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
				str.Length = 0;
				// The name is "Popup" plus the title, e.g. "PopupCombine", which lets HidePopup
				// find it again by name.
				str.Append("Popup");
				str.Append(_title);
				go.name = str.ToString();
				go.GetComponent<Popup>().Init(sizeX, sizeY, message, depth, p );
				// The layout is set before the title because OnSetPopupTitle overwrites the
				// yes-button label that the layout wrote.
				go.GetComponent<Popup>().OnSetPopuptype(type);
				
				if (_title.Length > 0)
				{
					go.GetComponent<Popup>().OnSetPopupTitle(_title);		//돈 모자라다는 팝업뜰때 상황에 맞는 타이틀 뜨게(캐시,골드 구입창으로넘어가게)
				}
			}
		}
				
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3( 0, 0, 0 );
	}

	public static void ShowElixirResultPopup( PopupSetType type, int prevStamina, int resultStamina)
	{
		// Always attaches under "Root Panel" and configures the PopupElixirResult component
		// instead of Popup.
		GameObject go = Instantiate( Resources.Load( "UI/PopupElixirResult" ) ) as GameObject;
		GameObject	rootPanelObj = GameObject.Find("Root Panel");
		
		if( rootPanelObj != null )
		{
			go.transform.parent = rootPanelObj.transform;
			go.transform.localScale = Vector3.one;
			go.GetComponent<PopupElixirResult>().Init( prevStamina, resultStamina, rootPanelObj);
			go.GetComponent<PopupElixirResult>().OnSetPopuptype(type);
		}
		
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3( 0, 0, 0 );
	}

	public static void ShowBuyPopup( PopupSetType type, string parent, string message, int depth, string _title )
	{
		GameObject go = Instantiate( Resources.Load( "UI/PopupBuy" ) ) as GameObject;
		
		if( !string.IsNullOrEmpty( parent ) )
		{
			GameObject	parentObj = GameObject.Find( parent );
			if( parentObj != null )
			{
				go.transform.parent = parentObj.transform;
				go.transform.localScale = Vector3.one;
				StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
				str.Length = 0;
				str.Append("Popup");
				str.Append(_title);
				go.name = str.ToString();
				// Uses the Init overload that keeps the prefab's background size, then fixes the
				// two buttons to Buy and Cancel.
				go.GetComponent<Popup>().Init(message, depth, parentObj );
				go.GetComponent<Popup>().OnSetBuyPopupType();
				
				if (_title.Length > 0)
				{
					go.GetComponent<Popup>().OnSetPopupTitle(_title);		//돈 모자라다는 팝업뜰때 상황에 맞는 타이틀 뜨게(캐시,골드 구입창으로넘어가게)
				}
			}
		}
		
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3( 0, 0, 0 );
	}

	/*
	 * Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, message, 20, string.Empty, "버튼이름", "button_yellow", "버튼이름2", "button_blue", CallbackFunc callback1, CallbackFunc callback2);
	 * 
	 * 위처럼 하면 멀로 버튼 생성할지 정할수있다.
	 * Popup의 Message의 언어이름,버튼1이름,버튼1 배경,버튼2이름,버튼2배경으로 사용한다.
	 * 뒤 Callback1,Callback2는 선택사항이며 기능을 추가해주면된다. (Popup에 설정되어있지 않고 외부에서 추가로 설정해줌으로써 뒤에 기능을 사용할수있다.)
	 * */
	public static void ShowPopup( PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth, string _title, string _buttonYes, string _buttonYesSprite, string _buttonNo, string _buttonNoSprite, CallbackFunc callback1 = null, CallbackFunc callback2 = null)
	{
		GameObject go = Instantiate( Resources.Load( "UI/Popup" ) ) as GameObject;
		
		if( !string.IsNullOrEmpty( parent ) )
		{
			GameObject p = GameObject.Find( parent );
			if( p != null )
			{
				go.transform.parent = p.transform;
				StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
				str.Length = 0;
				str.Append("Popup");
				str.Append(_title);
				go.name = str.ToString();
				Popup pop = go.GetComponent<Popup>();
				pop.Init(sizeX, sizeY, message, depth, p );
				pop.OnSetPopuptype(type);
				// The sprite arguments only set optional icon images, and the button backgrounds
				// stay red and blue. Callbacks are stored only when the parent was found.
				pop.OnSetPopupInfo(_title, _buttonYes, _buttonYesSprite, _buttonNo, _buttonNoSprite);
				pop.callbackFirst = callback1;
				pop.callbackSecond = callback2;
			}
		}
		
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3( 0, 0, 0 );
	}

	public static GameObject ShowPopup( PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth, string _title, string _buttonYes, string _buttonNo, CallbackFunc callback1 = null, CallbackFunc callback2 = null)
	{
		GameObject go = Instantiate( Resources.Load( "UI/Popup" ) ) as GameObject;
		
		if( !string.IsNullOrEmpty( parent ) )
		{
			GameObject p = GameObject.Find( parent );
			if( p != null )
			{
				go.transform.parent = p.transform;
				StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
				str.Length = 0;
				str.Append("Popup");
				str.Append(_title);
				go.name = str.ToString();
				Popup pop = go.GetComponent<Popup>();
				pop.Init(sizeX, sizeY, message, depth, p );
				pop.OnSetPopuptype(type);
				pop.OnSetPopupInfo(_title, _buttonYes, _buttonNo);
				pop.callbackFirst = callback1;
				pop.callbackSecond = callback2;
			}
		}
		
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3( 0, 0, 0 );

		// Returned so callers can adjust or destroy the popup themselves.
		return go;
	}

	public void OnSetPopuptype(PopupSetType type)
	{
		// The three-button group is always turned off here, and OnSetInventoryFull turns it back
		// on afterwards.
		if (threeButton != null)
			threeButton.SetActive(false);

		///타입에 따라서 버튼 갯수에 차이를 둔다.
		switch(type)
		{
		// ZeroButton hides the one- and two-button groups. The other cases only switch their own
		// group on and leave the rest as they are.
		case PopupSetType.ZeroButton:
			oneButton.SetActive(false);
			twoButton.SetActive(false);
			break;
		case PopupSetType.OneButton:
			oneButton.SetActive(true);
			labelConfirmButton.text = Locale.Locale.Localize("UI.Common.Confirm");
			break;
		case PopupSetType.TwoButton:
			twoButton.SetActive(true);
			labelYesButton.text = Locale.Locale.Localize("UI.Common.Yes");
			labelNoButton.text = Locale.Locale.Localize("UI.Common.No");
			
			//Y/N 팝업창일 경우 배경과 글씨 색을 지정한다.
			SetButtonTextColor("button_red", buttonYes, bgYesButton, labelYesButton);
			SetButtonTextColor("button_blue", buttonNo, bgNoButton, labelNoButton);
			break;
		case PopupSetType.TwoButtonReversed:
			twoButtonReversed.SetActive(true);
			break;
		default:
			break;
		}
	}

    public void OnSetBuyPopupType()
    {
        twoButton.SetActive(true);
        labelYesButton.text = Locale.Locale.Localize("UI.Shop.Buy"); 			//구입이도  	  여기에 추가로 사용할 Text Set
        labelNoButton.text = Locale.Locale.Localize("UI.Common.Cancel"); 		//취소도

        //Y/N 팝업창일 경우 배경과 글씨 색을 지정한다.
        SetButtonTextColor("button_red", buttonYes, bgYesButton, labelYesButton);
        SetButtonTextColor("button_blue", buttonNo, bgNoButton,  labelNoButton);
	}

	public void OnSetPopupTitle(string _title)
	{
		// The title is used as a locale key under "UI.Lobby.", so "Pet" reads "UI.Lobby.Pet". This
		// method also relabels the yes button.
		title = _title;
		StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		str.Length = 0;
		str.Append("UI.Lobby.");
		str.Append(_title);
		labelTitle.text = Locale.Locale.Localize(str.ToString());
		labelYesButton.text = Locale.Locale.Localize("UI.DailyQuestList.Button.ACCEPTED");
	}

	//Popup의 Message의 언어이름,버튼1이름,버튼1 배경,버튼2이름,버튼2배경으로 사용한다.
	public void OnSetPopupInfo(string _title, string _buttonYes, string _buttonYesSprite, string _buttonNo, string _buttonNoSprite)
	{
		// Icons are shown only for non-empty sprite names, so empty strings keep the prefab's icon
		// state.
		OnSetPopupInfo(_title, _buttonYes, _buttonNo);
		
		if (!string.IsNullOrEmpty(_buttonYesSprite))
		{
			imageYesButton.gameObject.SetActive(true);
			imageYesButton.spriteName = _buttonYesSprite;
		}
		
		if (!string.IsNullOrEmpty(_buttonNoSprite))
		{
			imageNoButton.gameObject.SetActive(true);
			imageNoButton.spriteName = _buttonNoSprite;
		}
	}

	/// <summary>
	/// Unlike the other overloads, this one takes the background sprite names from the caller and
	/// leaves the title alone.
	/// </summary>
	public void OnSetPopupInfo(string _buttonYes, string _buttonBgYesSprite, string _buttonNo, string _buttonBgNoSprite)
	{
		popupType = PopupType.None;
		labelYesButton.text = _buttonYes;
		labelNoButton.text = _buttonNo;
		SetButtonTextColor(_buttonBgYesSprite, buttonYes, bgYesButton, labelYesButton);
		SetButtonTextColor(_buttonBgNoSprite, buttonNo, bgNoButton, labelNoButton);
	}

	//s생성 할 Popup 창의 Title 을 Set하고 버튼에 글씨를 적어줌으로서  버튼 1개는 yes 버튼이 2개는 no 버튼이 되어 글씨가 남겨진다.
	public void OnSetPopupInfo(string _title, string _buttonYes, string _buttonNo)
	{
		// Resetting popupType sends later clicks through HandleOnClickButtonEvent. An empty title
		// keeps the previous one, and the title text is shown as given, not localized.
		popupType = PopupType.None;
		if (!string.IsNullOrEmpty(_title))
		{
			title = _title;
			labelTitle.text = _title;
		}

		labelYesButton.text = _buttonYes;
		labelNoButton.text = _buttonNo;

		//Y/N 팝업창일 경우 배경과 글씨 색을 지정한다.
		SetButtonTextColor("button_red", buttonYes, bgYesButton, labelYesButton);
		SetButtonTextColor("button_blue", buttonNo, bgNoButton, labelNoButton);
	}

	//현재 두개의 버튼의 색만 바꿀수 있도록 해놨는데 각각의 버튼 색을 변경하고 싶다면 yellow 버튼은 buttonYes 를 red 버튼은 buttonNo만 뒤에 버튼 종류를 입력해주면된다.
	private void SetButtonTextColor(string bgName, UIButton _button, UISprite _bg, UILabel _label)		//버튼의 이름과 버튼 객체들을 받아온다.
	{
		_button.normalSprite = bgName;	//버튼의 배경 이미지를 변경  예)  button_Red
		_bg.spriteName = bgName;
		

		//버튼의 종류에 따라서 버튼 글씨의 색과 아웃라인 색을 다르게 설정해준다.
		string[] spliteBG = bgName.Split('_');
		switch(spliteBG[1])
		{
		case "red":
			_label.color = new Color(255 / 255f, 205 / 255f, 160 / 255f);	//글씨의 색
			_label.effectColor = new Color(62 / 255f, 11 / 255f, 11 / 255f);	//아웃라인의 색 (RGB를 255로 나눠서 계산한것)
			break;
		case "blue":
			_label.color = new Color(160 / 255f, 254 / 255f, 255 / 255f);		//글씨의 색
			_label.effectColor = new Color(11 / 255f, 19 / 255f, 62 / 255f);	//아웃라인의 색
			break;
		case "yellow":
			_label.color = new Color(255 / 255f, 240 / 255f, 160 / 255f);		//글씨의 색
			_label.effectColor = new Color(62 / 255f, 57 / 255f, 11 / 255f);	//아웃라인의 색
			break;
		} 
	}

	public void OnSetCloseButton(bool _isClose)
	{
		buttonHide.SetActive(_isClose);
		// Places the close button at the background's right edge, at a fixed height. With a width
		// of 550, x is 275.
		buttonHide.transform.localPosition = new Vector3( background.width * 0.5f, 288, 0f );
	}

	public static void HidePopup( string _name )
	{
		GameObject go = GameObject.Find(_name);
		if( go )
		{
			// Deactivated before Destroy for the same back-key reason as in Hide.
			go.SetActive(false);
			Destroy(go);
		}
	}

	public static void ShowShop(UIShopManager.ShopListType type)
	{
		string requestMessage = string.Empty;
		// Only Cash and Gold have message keys.
		switch(type)
		{
		case UIShopManager.ShopListType.Cash:
			requestMessage = "UI.SelectStage.NotEnoughRequestCash";
			break;
		case UIShopManager.ShopListType.Gold:
			requestMessage = "UI.SelectStage.NotEnoughRequestGold";
			break;
		}

		// Yes opens the functional list for the same shop type. No has no callback, so it falls
		// back to sending SendPopupNo to "Root Panel".
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, Locale.Locale.Localize(requestMessage), 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
		                delegate() {  PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", type, 100); }, null);		
	}

	public static void ShowPopupInventoryFull( string parent )
	{
		GameObject	go = Instantiate( Resources.Load( "UI/Popup" ) ) as GameObject;
		if( !string.IsNullOrEmpty( parent ) )
		{
			GameObject	p = GameObject.Find( parent );
			if( p != null )
			{
				go.transform.parent = p.transform;
				go.transform.localScale = Vector3.one;
				
				StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
				str.Length = 0;
				str.Append("Popup");
				go.name = str.ToString();
				// This Init overload fixes depth 20 and a size of 550 by 300.
				go.GetComponent<Popup>().Init( "UI.SelectStage.SelectOpenSlot", p );
				go.GetComponent<Popup>().OnSetInventoryFull();
			}
		}
		
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3( 0, 0, 0 );
	}

	public void OnSetInventoryFull()
	{
		// Must be set before any click so that OnClickButtonEvent routes by name. The ZeroButton
		// call also hides threeButton, which is why it is re-enabled afterwards.
		popupType = PopupType.InvenFull;
		OnSetCloseButton(true);
		OnSetPopuptype(PopupSetType.ZeroButton);
		
		if (threeButton != null)
		{
			threeButton.SetActive(true);
			UIButton[] buttons = threeButton.GetComponentsInChildren<UIButton>();

			foreach (var button in buttons)
			{
				UISprite		btnSprite	= button.gameObject.GetComponentInChildren<UISprite>();
				UILabel			btnLabel	= button.gameObject.GetComponentInChildren<UILabel>();

				SetButtonTextColor("button_red", button, btnSprite, btnLabel);

				// These names match the branches in OnClickButtonEvent: Button_0 for inventory,
				// Button_1 for combine and Button_2 for pet.
				if(button.name == "Button_0")
				{
					btnLabel.text = Locale.Locale.Localize("UI.Lobby.Inventory");
				}
				if(button.name == "Button_1")
				{
					btnLabel.text = Locale.Locale.Localize("UI.Lobby.Combine");
				}
				if(button.name == "Button_2")
				{
					btnLabel.text = Locale.Locale.Localize("UI.Lobby.Pet");
				}
			}
		}
	}

	private void LoadScence(string _scene)
	{
		SceneLoader.Load( _scene );
	}

	/// <summary>
	/// Pushing on enable and removing on disable keeps the popup registered with the back-key
	/// manager only while it is active.
	/// </summary>
	private void OnEnable()
	{
		PushStack();
	}

	private void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup( this );
	}

	public void RemoveStack()
	{
		// Removal is skipped when the manager is not initialised.
		if( SingletonMonoBehaviour<BackKeyManager>.IsInit )
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup( this );
	}

	public void BackKeyResponse()
	{
		Hide();
	}
}
