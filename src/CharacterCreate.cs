/*
 * Drives the character creation panel. Every button click arrives at OnButtonEvent, which parses
 * the clicked object's name into a ButtonType. It then shows a class's description, shows the
 * placeholder for the empty slot, requests a name check, or attempts creation. Selecting a class
 * stores selectClassType, which OnCreate and OnBuyOpenClassType read later. Creation goes to
 * UICharacterManager only when isCheckedName is set and the typed name still equals the name that
 * was checked. While the panel is enabled it sits on the back-key stack, so the back key routes to
 * UICharacterManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCreate : MonoBehaviour, IBackKeyResponse
{
	/// <summary>
	/// Member names must match the buttons' scene names exactly, because OnButtonEvent converts the
	/// clicked GameObject's name with Enum.Parse. The class entries correspond to the names
	/// CharacterCreateSelectButton builds as "Button_" plus the class name.
	/// </summary>
	public enum ButtonType
	{
		Button_Gradiberserker,
		Button_Ripper,
        Button_Scythe_03,
        Button_ShadowMage,
        Button_Assassin,
        Button_DemonBlade,
        Button_Scythe_01,
        Button_SideCharacter,
        Button_BurstBreaker,
        Button_IceMagician,
        Button_Lolita,
        Button_None,
		Button_NameCheck,
		Button_Create,
	};

	public static readonly string NameErrorInvalidLength = "INVALID_LENGTH";
	public static readonly string NameErrorSpecialCharacter = "SPECIAL_CHARACTER";
	public static readonly string NameErrorInvalidCharset = "INVALID_CHARSET";
	public static readonly string NameErrorIncompleteKo = "INCOMPLETE_KO";
	public static readonly string NameErrorInvalidWord = "INVALID_WORD";
	public static readonly string NameErrorDuplication = "duplication";

	public UILabel Label_Class;
	public UILabel Label_Difficulty;
	public UILabel Label_PlayType;
	public UILabel Label_Desc;

	public UIInput InputText;
	public List<UIToggle> buttons = new List<UIToggle>();
	/// <summary>
	/// Whether the current name passed a check. OnSetData clears it. OnCreate also requires the
	/// checked name to equal the current input, so editing the name after a check blocks creation.
	/// </summary>
	public bool isCheckedName;
    public CharacterMission characterMission;

    public StaticData.ClassData.ClassType selectClassType;

	/// <summary>
	/// Snapshot of UICharacterManager.selectedCharacterName taken when the panel is enabled;
	/// cleared on disable.
	/// </summary>
	public string prevSelectedCharacterName = string.Empty;

    public UILabel labelCheckButton;

	void Start()
	{
		// The input shows the localized placeholder through its label while the value stays empty.
		// CheckName and OnCreate treat both an empty value and a value equal to the placeholder as
		// no name.
		InputText.defaultText = Locale.Locale.Localize ("UI.Hall.CharacterCreate.Input.defaultText");
		InputText.value = string.Empty;
		InputText.label.text = InputText.defaultText;
        characterMission.gameObject.SetActive(false);

        labelCheckButton.text = Locale.Locale.Localize("UI.Hall.CharacterCrate.Button.CheckName");
	}
    
    /// <summary>
    /// Resets the panel to a known state: the Lolita class description, no checked name, and an
    /// empty input showing the placeholder.
    /// </summary>
    public void OnSetData()
	{
        OnSetDesc(StaticData.ClassData.ClassType.Lolita); 
		isCheckedName = false;

		InputText.value = string.Empty;
		InputText.label.text = InputText.defaultText;
	}

    /// <summary>
    /// Hides the lock icon of the first child select button whose classType equals the selected
    /// class, and hides the mission panel. Does nothing if no button matches.
    /// </summary>
    public void OnBuyOpenClassType()
    {
        CharacterCreateSelectButton[] selectBtns = GetComponentsInChildren<CharacterCreateSelectButton>();
        for (int i = 0, max = selectBtns.Length; i < max; ++i)
        {
            if (selectBtns[i].classType == selectClassType)
            {
                selectBtns[i].iconLock.gameObject.SetActive(false);
                characterMission.gameObject.SetActive(false);
                break;
            }
        }
    }

	void OnButtonEvent(GameObject _go)
	{
		// Enum.Parse throws if the object's name is not a ButtonType member, so every object
		// sending this event must be named after one.
		ButtonType type = (ButtonType)System.Enum.Parse (typeof(ButtonType), _go.name);
		
		switch (type)
		{

		case ButtonType.Button_NameCheck:
			CheckName ();
			break;
		case ButtonType.Button_Create:
            // 생성하기 버튼 처리
            if (AccountManager.Instance.IsOpenClassType(this.selectClassType))
			    OnCreate ();
			break;
		case ButtonType.Button_Gradiberserker:
			OnSetDesc(StaticData.ClassData.ClassType.Gradiberserker); 
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.Gradiberserker.ToString() );
			break;
		case ButtonType.Button_Ripper:
            OnSetDesc(StaticData.ClassData.ClassType.Ripper); 
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.Ripper.ToString() );
			break;
        case ButtonType.Button_SideCharacter:
            OnSetDesc(StaticData.ClassData.ClassType.SideCharacter); 
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.SideCharacter.ToString() );
			break;
        case ButtonType.Button_BurstBreaker:
            OnSetDesc(StaticData.ClassData.ClassType.BurstBreaker);
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.BurstBreaker.ToString() );
            break;
        case ButtonType.Button_IceMagician:
            OnSetDesc(StaticData.ClassData.ClassType.IceMagician);
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.IceMagician.ToString() );
            break;
        case ButtonType.Button_ShadowMage:
            OnSetDesc(StaticData.ClassData.ClassType.ShadowMage);
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.ShadowMage.ToString() );
            break;
        case ButtonType.Button_Assassin:
            OnSetDesc(StaticData.ClassData.ClassType.Assassin);
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.Assassin.ToString() );
            break;
        case ButtonType.Button_Scythe_03:
            OnSetDesc(StaticData.ClassData.ClassType.Scythe_03);
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.Scythe_03.ToString() );
            break;
        case ButtonType.Button_DemonBlade:
            OnSetDesc(StaticData.ClassData.ClassType.DemonBlade);
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.DemonBlade.ToString() );
            break;
        case ButtonType.Button_Scythe_01:
            OnSetDesc(StaticData.ClassData.ClassType.Scythe_01);
			UICharacterManager.Instance.UI_OnClickCreateCharacter ( StaticData.ClassData.ClassType.Scythe_01.ToString() );
			break;
        case ButtonType.Button_Lolita:
            OnSetDesc(StaticData.ClassData.ClassType.Lolita);
			UICharacterManager.Instance.UI_OnClickCreateCharacter( StaticData.ClassData.ClassType.Lolita.ToString() );
			break;
        // The empty slot shows placeholder text, disables creation and name checking, and passes
        // null as the class name.
        case ButtonType.Button_None:
            OnSetComingSoonDesc(ButtonType.Button_None.ToString());
			UICharacterManager.Instance.UI_OnClickCreateCharacter( null );
            break;
		}

		// Runs after every click that reaches this point. It adds a UISoundController on first
		// use, then points it at the click sound and plays it.
		if ( !gameObject.GetComponent<UISoundController>() )
		{
			gameObject.AddComponent<UISoundController>();
		}
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";	
		gameObject.GetComponent<UISoundController>().Play();
	}

	

	/// <summary>
	/// Finds the button by scene name, so it must exist and be active. It toggles the collider so
	/// clicks are blocked or allowed, and sets the visual state to match.
	/// </summary>
	void setButtonState(string gameObjectName, bool state)
	{
		GameObject button = GameObject.Find ( gameObjectName );
		button.GetComponent<BoxCollider>().enabled = state;

		if ( state )
		{
			button.GetComponent<UIButton>().SetState( UIButtonColor.State.Normal, false );
		}
		else
		{
			button.GetComponent<UIButton>().SetState( UIButtonColor.State.Disabled, false );
		}
	}

    void OnSetDesc(StaticData.ClassData.ClassType _classType)
	{
		StaticData.ClassData info = UICharacterManager.Instance.GetClassInfo ( _classType );
		this.selectClassType = _classType;

		UICharacterManager.Instance.characterComingSoon.SetActive ( false );
		Label_Class.text = (string)info.ClassTypeLabel;
		Label_Desc.text = (string)info.Description;

        // Builds five stars, filling each while Difficulty exceeds its position. Difficulty 3
        // gives ★★★☆☆; 0 or less gives all empty; 5 or more gives all filled.
        string diffculty = string.Empty;
        for (int i = 0; i < 5; ++i)
        {
            if (info.Difficulty > i)
                diffculty += "★";
            else
                diffculty += "☆";
        }

        string playType = (string)info.PlayType;

		Label_Difficulty.text = string.Format ( Locale.Locale.Localize ( "UI.Hall.CharacterCreate.Difficulty" ).ToString (), diffculty );
		Label_PlayType.text = string.Format ( Locale.Locale.Localize ( "UI.Hall.CharacterCreate.PlayType" ).ToString (), playType );
		characterMission.gameObject.SetActive ( false );

		// A real class re-enables both buttons that OnSetComingSoonDesc disables.
		setButtonState ( "Button_Create", true );
		setButtonState ( "Button_NameCheck", true );
	}

	void OnSetComingSoonDesc( string className )
	{
		UICharacterManager.Instance.characterComingSoon.SetActive ( true );

		Label_Class.text = "??";
		Label_Desc.text = string.Empty;
        Label_Difficulty.text = string.Format(Locale.Locale.Localize("UI.Hall.CharacterCreate.Difficulty").ToString(), "★★★☆☆");
        Label_PlayType.text = string.Format(Locale.Locale.Localize("UI.Hall.CharacterCreate.PlayType").ToString(), "?");
		
		setButtonState ( "Button_Create", false );
		setButtonState ( "Button_NameCheck", false );
	}

	void CheckName()
	{
		// An empty name is reported without a request. Otherwise the name is stored as
		// selectedCharacterName before the request, so OnCreate can later compare it with the
		// input.
		if (InputText.value == InputText.defaultText || InputText.value == string.Empty)
		{
			UICharacterManager.Instance.UI_ResultCheckCharacterName(UICharacterManager.ErrorType.EmptyName);
			return;
		}
		UICharacterManager.Instance.selectedCharacterName =  InputText.value;
		UICharacterManager.Instance.UI_RequestCheckCharacterName ( InputText.value );
	}

	void OnCreate()
	{
		if (InputText.value == InputText.defaultText || InputText.value == string.Empty)
		{
			UICharacterManager.Instance.UI_ResultCheckCharacterName(UICharacterManager.ErrorType.EmptyName);
        }
        else if (false == isCheckedName || UICharacterManager.Instance.selectedCharacterName != InputText.value)
        {
			UICharacterManager.Instance.UI_ResultCheckCharacterName(UICharacterManager.ErrorType.IsNotCheckedName);
        }
        else
        {
			UICharacterManager.Instance.OnCreate ( InputText.value, selectClassType );
        }
	}

	public void SendPopupOk()
	{
	}

	void OnEnable()
	{
		PushStack();
		prevSelectedCharacterName = UICharacterManager.Instance.selectedCharacterName;
	}

	void OnDisable()
	{
		RemoveStack();
		prevSelectedCharacterName = string.Empty;
	}

	public void PushStack()
	{
		BackKeyManager.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// Skips removal when BackKeyManager has not been initialized, unlike PushStack, which uses
		// the instance unconditionally.
		if (false == BackKeyManager.IsInit)
			return; 

		BackKeyManager.Instance.RemovePopup(this);
	}

	public void BackKeyResponse()
	{
		UICharacterManager.Instance.OnBackButtonClick ();
	}
}
