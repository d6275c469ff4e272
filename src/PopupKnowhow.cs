/*
 * Runs the know-how popup: a list of help buttons chosen by the character's level, each opening a
 * detail panel or a locked-feature notice. CreateKnowhowPopup instantiates the prefab and calls
 * Init, which fills the unlock levels, picks the KnowHowInfo whose level range holds the current
 * level, and lays out its buttons. A click either shows a locked notice through Popup.ShowPopup or
 * swaps the list for the PopupKnowhowHelp panel. Closing, or the back key, reverses that swap
 * before it hides the popup. Enabling and disabling the object push it onto the BackKeyManager
 * stack and remove it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using StaticData;

public class PopupKnowhow : PopupWindow, IBackKeyResponse
{
	public enum HelpType
	{
		None,
		Lobby,
		Stage
	}
	
	public HelpType helpType;
	public PopupDie die;
	public GuildTowerClearController GuildTowerClearController;
	public List<GameObject> buttonList;
	public GameObject popupButtonList;
	public PopupKnowhowHelp popupHelp;

	private StaticData.KnowHowInfo knowhowInfo;
	private UISoundController soundController;

	/// <summary>
	/// Sprite names indexed by (int)KnowhowType, so the order must follow that enum's 13 members;
	/// Reidentify reuses the enhance icon.
	/// </summary>
	public static string[] IconName = new string[]
	{
		"icon_enhance",
		"button_randombox",
		"icon_manufacture",
		"icon_combine",
		"icon_enhance",
		"icon_Meteo",
		"icon_pet",
		"icon_avatar",
		"icon_character",
		"icon_skill",
		"icon_socket",
		"icon_buff",
		"icon_guild",
	};

	/// <summary>
	/// Unlock level per feature, keyed by KnowhowType names, which are also compared with the names
	/// of clicked button GameObjects. Features absent here get no level lock in this popup, apart
	/// from the separate Pet check.
	/// </summary>
	private Dictionary<string, int> dicOpenLevel = new Dictionary<string, int>();

	StringBuilder builder = new StringBuilder();
	StringBuilder levelBuilder = new StringBuilder();
	#region //// Init

	/// <summary>
	/// Must run once per instance, because the Add calls throw on keys that are already present.
	/// </summary>
	public void Init(HelpType _helpType)
	{
		transform.parent = GameObject.Find("Root Panel").transform;
		transform.localScale = new Vector3(1f, 1f, 1f);
		helpType = _helpType;

		dicOpenLevel.Add(KnowhowType.GambleBox.ToString(), 3);
		dicOpenLevel.Add(KnowhowType.Manufacture.ToString(), 5);
		dicOpenLevel.Add(KnowhowType.Combine.ToString(), 6);
		dicOpenLevel.Add(KnowhowType.Enhance.ToString(), 7);
		dicOpenLevel.Add(KnowhowType.Socket.ToString(), 10);
		dicOpenLevel.Add(KnowhowType.Reidentify.ToString(), 12);
		dicOpenLevel.Add(KnowhowType.Meteor.ToString(), 17);

		// Find returns the first entry whose min and max levels both include the current character
		// level.
		knowhowInfo = StaticDataManager.Instance.knowHowData.knowHowList.Find(info => (int)PlayerManager.Instance.currentCharacterInfo.level >= info.minLevel && (int)PlayerManager.Instance.currentCharacterInfo.level <= info.maxLevel);
		
		#region # audio
		soundController = gameObject.AddComponent<UISoundController>();
		soundController.prefabName = "Sound/Prefab/UI/Button_Click";
		#endregion

		SetButtons();
	}

	private void SetButtons()
	{
		int indexForPosition = 0;
		foreach (var standard in knowhowInfo.standardList)
		{
			// standard.type indexes buttonList and is also cast to KnowhowType, so the list order
			// has to follow the enum.
			GameObject itemObject = buttonList[standard.type];
			itemObject.SetActive(true);

			// Lays the buttons out in two columns, 84 units apart vertically: index 0 sits at
			// (-190, 126) and index 3 at (132, 42).
			itemObject.transform.localPosition = new Vector3(indexForPosition % 2 == 0 ? -190 : 132, -84 * (indexForPosition / 2) + 126, 0);

			KnowhowType type = (KnowhowType)(standard.type);
			// A locked feature gets the button_D background even if its standard is met. Otherwise
			// a standard met per GameUtilManager.CheckStandard turns the button blue, and an unmet
			// one keeps the prefab's sprite.
			if (dicOpenLevel.ContainsKey(type.ToString()) && dicOpenLevel[type.ToString()] > PlayerManager.Instance.level)
			{
				foreach (Transform itemtransform in itemObject.transform)
				{
					if (itemtransform.gameObject.name == "BG_Red")
					{
						itemtransform.gameObject.GetComponent<UISprite>().spriteName = "button_D";
						break;
					}
				}
			}
			else if (GameUtilManager.Instance.CheckStandard(standard.type))
			{
				foreach (Transform itemtransform in itemObject.transform)
				{
					if (itemtransform.gameObject.name == "BG_Red")
					{
						itemtransform.gameObject.GetComponent<UISprite>().spriteName = "button_blue";
						break;
					}
				}
			}

			indexForPosition++;
		}
	}


	#endregion

	#region //// UI Event

	public void OnClickHelpClose()
	{
		// Closes in two steps: from the help panel it returns to the button list, and only from
		// the list does it hide the popup.
		if (popupButtonList.gameObject.activeSelf)
		{
			Hide();
		}
		else
		{
			popupHelp.gameObject.SetActive(false);
			popupButtonList.gameObject.SetActive(true);
		}
	}

	public void OnPressedButtonClosed()
	{
		// Lobby just deactivates the popup, which removes it from the back-key stack through
		// OnDisable. Stage instead hands closing to the death popup or the guild tower clear
		// controller when each applies. None does nothing.
		switch (helpType)
		{
		case HelpType.Lobby:
			gameObject.SetActive(false);
			break;
		case HelpType.Stage:
			if(die != null && die.gameObject.activeSelf)
			{
				die.Closed();
			}
			//guild tower 
			if (GuildTowerClearController != null && StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
			{
				GuildTowerClearController.OnClosed ();
			}
			break;
		}
	}

	public void OnClickButtonEvent(GameObject _go)
	{		
		soundController.Play();
		// Pet is gated by the account's highest level, while the other features compare
		// PlayerManager level against dicOpenLevel.
		if (_go.name == "Pet" && PlayerManager.Instance.accountMaxLevel < Constants.OPEN_PET_LEVEL)
		{

			builder.Length = 0;
			// Wraps the feature name and the required level in colour markup and passes them as
			// the two arguments of the localized notice.
			builder.Append("[e10702][");
			builder.Append(Locale.Locale.Localize("UI.Lobby.Pet"));
			builder.Append("][-]");

			levelBuilder.Length = 0;
			levelBuilder.Append("[e10702]");
			levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
			levelBuilder.Append(" ");
			levelBuilder.Append(Constants.OPEN_PET_LEVEL);
			levelBuilder.Append("[-]");


			string desText = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), builder.ToString(), levelBuilder.ToString());
			
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, desText, 20, "Pet");

			return;
		}
		else if(dicOpenLevel.ContainsKey(_go.name) && dicOpenLevel[_go.name] > PlayerManager.Instance.level)
		{
			// GambleBox maps to Gamble for both the locale keys and the popup name, as in
			// UI.Lobby.Gamble.
			string windowName = _go.name == "GambleBox" ? "Gamble" : _go.name;

			builder.Length = 0;
			builder.Append("[e10702][");
			builder.Append(Locale.Locale.Localize("UI.Lobby."+ windowName));
			builder.Append("][-]");

			levelBuilder.Length = 0;
			levelBuilder.Append("[e10702]");
			levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
			levelBuilder.Append(" ");
			levelBuilder.Append(dicOpenLevel[_go.name]);
			levelBuilder.Append("[-]");

			string desText = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton."+ windowName), builder.ToString(), levelBuilder.ToString());
			
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, desText, 20, windowName);

			return;
		}
		else
		{

		popupButtonList.gameObject.SetActive(false);
		popupHelp.gameObject.SetActive(true);
		// Enum.Parse throws if the button's name is not a KnowhowType member, so button names must
		// match the enum exactly.
		popupHelp.Init((KnowhowType)Enum.Parse(typeof(KnowhowType), _go.name), helpType);

		}
	}

	/// <summary>
	/// Returns true after showing the locked notice when _index names a locked feature whose
	/// Bg_State_ object exists in the scene. A missing object or an unlocked feature returns false.
	/// </summary>
	private bool OnClickCheckOpenLevelState(string _index)
	{
		foreach (KeyValuePair<string, int> pair in dicOpenLevel)
		{
			if (_index == pair.Key)
			{
				GameObject bgState = GameObject.Find("Bg_State_" + pair.Key);
				if (bgState == null)
					continue;

				if (pair.Value > PlayerManager.Instance.level)
				{
					UIInGameManager.Instance.popupType = UIInGameManager.PopupType.OpenLevelCheck;

					string windowName = pair.Key == "GambleBox" ? "Gamble" : pair.Key;

					builder.Length = 0;
					builder.Append("[e10702][");
					builder.Append(Locale.Locale.Localize("UI.Lobby." + windowName));
					builder.Append("][-]");

					levelBuilder.Length = 0;
					levelBuilder.Append("[e10702]");
					levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
					levelBuilder.Append(" ");
					levelBuilder.Append(pair.Value);
					levelBuilder.Append("[-]");

					string desText = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton." + windowName), builder.ToString(), levelBuilder.ToString());

					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, desText, 20, windowName);

					return true;
				}
			}
		}

		return false;
	}
    #endregion

    public static GameObject CreateKnowhowPopup(HelpType helpType)
    {
        // Returns null when the prefab fails to load; Init runs only on an instance that was
        // actually created.
        GameObject load = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>("UI/Panel_Knowhow");
        GameObject knowhowPop = null;

        if (load != null)
        {
            knowhowPop = Instantiate(load) as GameObject;
        }

        if (knowhowPop != null)
        {
            knowhowPop.GetComponent<PopupKnowhow>().Init(helpType);
        }

        return knowhowPop;
    }

    #region // INGAME

    private void OnEnable()
    {
        PushStack();
    }

    private void OnDisable()
    {
        RemoveStack();
    }

    /// <summary>
    /// 팝업을 켜질때 백키스택에 넣어줌
    /// </summary>
    public void PushStack()
    {
        BackKeyManager.Instance.PushPopup(this);
    }

    /// <summary>
    /// 팝업이 꺼질때 백키스택에서 빼줌
    /// </summary>
    public void RemoveStack()
    {
        if (BackKeyManager.IsInit)
        {
            BackKeyManager.Instance.RemovePopup(this);
        }
    }


    /// <summary>
    /// 백키에 의해 호출되는 메서드
    /// </summary>
    public void BackKeyResponse()
    {
        OnClickHelpClose();
    }
    #endregion

    #region // Enhance

    public enum KnowhowType
    {
        Enhance,
        GambleBox,
        Manufacture,
        Combine,
        Reidentify,
        Meteor,
        Pet,
        Avatar,
        SubCharacter,
        Skill,
        Socket,
        Buff,
        Guild,
    }    
    #endregion
}
