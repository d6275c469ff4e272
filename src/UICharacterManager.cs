/*
 * Runs the character hall screen. It switches between the create and select panels and shows a 3D
 * preview of the chosen or default character. It also handles name checks, deletion, main/sub
 * order changes, class unlock purchases, the season class labels and the back-key quit prompt.
 * Server calls go through NetworkManager, and their JSON replies are read with LitJson in
 * callbacks. Before each popup the code records a popupType, which SendPopupOk acts on and
 * SendPopupOk or SendPopupNo resets. selectedId and selectedCharacterName, set by
 * OnSelectedMyCharacter, feed the order, select and back actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using KritikaMobile.Network;
using StaticData;
using System.Text;
using KritikaMobile.Network.Model;
using LitJson;

public class UICharacterManager : SingletonMonoBehaviour<UICharacterManager>, IBackKeyResponse
{
	/// <summary>
	/// Holds both local codes (0 to 4, -1) and server codes (2xxxx, 3xxxx). Member names matter:
	/// they are appended to locale keys such as "UI.Hall.CharacterCreate.ErroType." + name, and
	/// UI_ResultCharacterDelete parses the name into a PopupType member, so renaming a member
	/// changes both lookups.
	/// </summary>
	public enum ErrorType
	{
		Success = 0,
		Preexist = 1,
		OutOfForm = 2,
		EmptyName = 3,
		IsNotCheckedName = 4,
		InvalidSlot = 30021,
		NoCharacter = 20013,
		OutOfClass = 30022,
		InvalidLevel = 20026,
		MainAlreadyChanged = 30023,
		CannotDeleteCharacterWithin2Days = 30024,
		GuildExist = 30025,

		NameInvalidLength = 30026,
		NameSpecialCharacter = 30027,
		NameInvalidCharset = 30028,
		NameIncompleteKo = 30029,
		NameInvalidWord = 30030,
		NameDuplication = 30031,
		ClassTypeAlreadyExist = 30032,

		Fail = -1
	}

	/// <summary>
	/// Matched against errorCode in the duplicate-name reply; only this exact string yields
	/// OutOfForm, and every other failure is reported as Preexist.
	/// </summary>
	const string ErrorOutOfForm = "outofform";

	/// <summary>
	/// Each item's toggle is allowed to be off in Init, and items are activated and filled only
	/// once the account has a main character.
	/// </summary>
	public List<CharacterSupportContents> characterSupportContents = new List<CharacterSupportContents>();
	public PopupSeasonClassInfo PopupSeasonClassInfo;
	public PopupUpdateAttendReward popupUpdateAttendReward;
	public GameObject select; // CharacterSelect script
	public CharacterCreate create;
	public GameObject order; // CharacterOrder script
	public UI3DEffectController PlayerIdleEffect;
	public CharacterMasterLevel CharacterMasterLevel;
	public UILabel Label_Title;
	public UILabel Label_Desc;

	public GameObject playerModel;
	public PetMeshController petMesh;
	public GameObject modelDragPanel;

	public GameObject characterComingSoon;

	public enum Mode
	{
		create = 0,
		select = 1,
		QuitGame = 2
	}
	[HideInInspector] public string selectedId = string.Empty;
	[HideInInspector] public string selectedCharacterName = string.Empty;
	
	public List<GameObject> seasonClassIconList = new List<GameObject>();
	public UILabel labelSeasonClassInfo_0;
	public UILabel labelSeasonClassInfo_1;
	/// <summary>
	/// Two slots indexed like the season class list; OnSetSeasonClassInfo replaces the array on
	/// every call, so entries never carry over between refreshes.
	/// </summary>
	[HideInInspector] public CharInfo[] seasonClassCharInfoList = new CharInfo[2];

	/// <summary>
	/// Only one pending popup is tracked, so showing another popup before the first is answered
	/// changes what Ok will do.
	/// </summary>
	[HideInInspector] public PopupType popupType = PopupType.None;
	public enum PopupType
	{
		None = 0,
		Error = 1,
		QuitGame = 2,
		RequestSetOrderMain = 3,
		RequestSetOrderMainToSub = 4,
		CharacterBuyNow = 5,
		NotEnoughLevel = 6,
		CannotDeleteCharacterWithin2Days = 7,
		GuildExist = 8,
		TypeCharacterNameCorrect = 9,
		Fail = 10,
	}

	/// <summary>
	/// Starts at the default Mode.create (0). OnChangeMode returns early when asked for the current
	/// mode, so Init's switch to select runs, while a first request for create would not rebuild
	/// the panel.
	/// </summary>
	Mode currentMode;

	/// <summary>
	/// Built on the first preview and then reused, with only its ClassInfo swapped for later class
	/// types.
	/// </summary>
	PlayerMeshController playerMeshController;
	
	public MediaPlayerFullScreenCtrl androidVideoPlayer;
	public GameObject fullScreenVideo;
	
	/// <summary>
	/// Order slot remembered when a main character is moved onto an occupied slot; read by
	/// SendPopupOk after confirmation.
	/// </summary>
	int targetOrder;

	static Popup.CallbackFunc bop;
	/// <summary>
	/// Shared scratch buffer; every user clears it with Length = 0 before appending, so results
	/// from earlier calls never leak in.
	/// </summary>
	StringBuilder builder = new StringBuilder();
	
	public PopupCharacterDeleteName TypeCharacterNamePop;
	/// <summary>
	/// Both are filled by OnDeleteCheck at the confirmation step, then read by
	/// CheckDeleteCharacterName and by the deletion success message.
	/// </summary>
	private string idForDelete = string.Empty;
	private string nameForDelete = string.Empty;

	/// <summary>
	/// Order matters: the skill list is set before the select list is built, and an open
	/// MatriXClient connection is closed whenever this screen initialises.
	/// </summary>
	public override void Init()
	{
		SingletonMonoBehaviour<AccountManager>.Instance.SetSkillList();

		OnChangeMode(Mode.select);

		OnSetMasterLevel();

		if (SingletonMonoBehaviour<MatriXClient>.Instance.connected)
		{
			SingletonMonoBehaviour<MatriXClient>.Instance.Close(true);
		}

		foreach (CharacterSupportContents content in characterSupportContents)
		{
			// Lets every support toggle be unchecked at once, which OnSetSupportListDeselect needs
			// in order to switch the active one off.
			content.GetComponent<UIToggle>().optionCanBeNone = true;
		}
	}
	
	void Start()
	{
		// The intro video plays only when the tutorial manager exists and its tutorial list is
		// empty.
		if (SingletonMonoBehaviour<TutorialManager>.IsInit && SingletonMonoBehaviour<TutorialManager>.Instance.GetTutorialList().Count == 0)
		{
			fullScreenVideo.SetActive(true);
			androidVideoPlayer.Play("file://" + SingletonMonoBehaviour<VideoManager>.Instance.GetVideoPath("Kritika_Mobile_Intro"));
		}
		
		if (! SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.IsNullOrEmpty())
		{
			SingletonMonoBehaviour<RalratiaManager>.Instance.ShowNotice(false);
		}

		OnSetSeasonClassInfo();

		popupUpdateAttendReward.Show();

		if (SingletonMonoBehaviour<AwakeningManager>.IsInit)
		{
			SingletonMonoBehaviour<AwakeningManager>.Instance.OnCharacterSelect();
		}

		// The flag is stored on DontDestroyOnLoadManager and set before the popup, so the guidance
		// prompt appears at most once for that object's lifetime; its first button calls
		// Login(false).
		if (SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShownHiveGuidance == false)
		{
			SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShownHiveGuidance = true;

			if (SingletonMonoBehaviour<RalratiaManager>.Instance.isGuestInChina())
			{
				Popup.ShowPopup(
					Popup.PopupSetType.TwoButton,
					"Root Panel", 500, 300,
					Locale.Locale.Localize("UI.Start.Hive.Guidance"),
					100,
					string.Empty,
					Locale.Locale.Localize("UI.Start.Hive.Register"),
					Locale.Locale.Localize("UI.Start.Hive.Next"),
					() => { SingletonMonoBehaviour<RalratiaManager>.Instance.Login(false); },
					null
					);
			}
		}
	}
	
	/// <summary>
	/// Builds the preview for an owned character by name. The caller has already confirmed the name
	/// is in characterInfoList; the Find below repeats the lookup and uses the result without a
	/// null check.
	/// </summary>
	IEnumerator loadPlayerModel(string characterName, string classType)
	{
		setPlayerMeshController(classType);
		playerMeshController.setIdleClipName(PlayerMeshController.CREATE_IDLE_CLIP_NAME);

		if (!playerModel.activeSelf)
		{
			playerModel.SetActive(true);
		}

		// The same awakening look setting picks both the mesh data and, further down, the class
		// effect path, so the model and its aura stay consistent.
		playerMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(characterName);

		playerMeshController.LoadPlayerMesh(
			playerModel, 
			SingletonMonoBehaviour<AccountManager>.Instance.GetCurrentBodyMeshPath(characterName),
			SingletonMonoBehaviour<AccountManager>.Instance.GetCurrentWeaponMeshPath(characterName),
			false
			);
		
		// Lolita and LolitaAwakening previews are scaled to 0.9; all other classes are scaled to
		// 0.8.
		if (classType == StaticData.ClassData.ClassType.Lolita.ToString() || classType == StaticData.ClassData.ClassType.LolitaAwakening.ToString())
		{
			playerModel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);			
		}
		else
		{
			playerModel.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		
		modelDragPanel.GetComponent<MouseDragWheelController>().AddTarget(playerMeshController.PlayerMesh.PlayerMesh.transform);
		
		CharInfo charInfo = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Find(obj => obj.name == characterName);
		// Each inventory entry with equipPart 0 gets a hall effect from its item's
		// EquipInfo.EffectPath, drawn at that entry's enhance level.
		foreach (var inven in charInfo.inventory)
		{
			if (inven.equipPart == 0)
			{
				string weaponEffectPath = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[inven.itemId].EquipInfo.EffectPath;
				playerMeshController.LoadEffectInHall(playerModel, classType, inven.enhanceLevel, weaponEffectPath);
			}
		}
		
		string effectPath = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classType].GetEffectPath(StaticFunctions.GetAwakeningLookHideSetting(characterName));
		playerMeshController.LoadClassEffect(playerModel, effectPath);

		playerMeshController.LoadEquipmentEffect(playerModel, 
			SingletonMonoBehaviour<AccountManager>.Instance.GetCurrentAvatarAccesoryEffectPath(characterName),
			StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString()
			);
		
		// The pet model waits until the end of the frame, so it is shown after all of this frame's
		// mesh and effect load calls.
		yield return new WaitForEndOfFrame();
		petMesh.ShowCurrentPetModel(petMesh.gameObject, modelDragPanel);
	}
	
	/// <summary>
	/// Preview for the create screen: the class's base mesh, its non-awakened class effect, and no
	/// equipment effects. No character data is read here.
	/// </summary>
	IEnumerator loadPlayerDefaultModel(string classType)
	{
		setPlayerMeshController(classType);
		playerMeshController.setIdleClipName(PlayerMeshController.CREATE_IDLE_CLIP_NAME);
		
		if (!playerModel.activeSelf)
		{
			playerModel.SetActive(true);
		}
		
		playerMeshController.LoadPlayerMesh(playerModel);
		
		modelDragPanel.GetComponent<MouseDragWheelController>().AddTarget(playerMeshController.PlayerMesh.PlayerMesh.transform);
		
		string effectPath = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classType].GetEffectPath(false);
		playerMeshController.LoadClassEffect(playerModel, effectPath);

		playerMeshController.ClearEquipmentEffect(playerModel);
		
		yield return null;
	}
	
	/// <summary>
	/// Keeps one PlayerMeshController for the whole screen, so the drag target and mesh calls
	/// always act on the same instance.
	/// </summary>
	void setPlayerMeshController(string classType)
	{
		if (playerMeshController == null)
		{
			playerMeshController = new PlayerMeshController(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classType], false, false);
		}
		else
		{
			playerMeshController.ClassInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classType];
		}
	}

	/// <summary>
	/// Both panels are hidden before one is shown. Mode.QuitGame matches no case, so it leaves both
	/// hidden. Both modes use the create description key.
	/// </summary>
	public void OnChangeMode(Mode _mode)
	{
		if (currentMode == _mode)
			return;

		currentMode = _mode;

		create.gameObject.SetActive(false);
		select.SetActive(false);

		switch (_mode)
		{
		case Mode.create:

			Label_Title.text = Locale.Locale.Localize("UI.Hall.CharacterCreate.Title");
			Label_Desc.text = Locale.Locale.Localize("UI.Hall.CharacterCreate.Title.Desc");
			create.gameObject.SetActive(true);
			OnSetCreateData();

			break;
		case Mode.select:

			Label_Title.text = Locale.Locale.Localize("UI.Hall.CharacterSelect.Title");
			Label_Desc.text = Locale.Locale.Localize("UI.Hall.CharacterCreate.Title.Desc");
			select.SetActive(true);
			OnSetSelectList();

			break;
		}
	}

	/// <summary>
	/// isReload is passed through to CharacterSelect unchanged. Support items are activated only
	/// when a main character exists; otherwise they keep their current state.
	/// </summary>
	private void OnSetSelectList(bool isReload = true)
	{
		select.GetComponent<CharacterSelect>().OnSetData(SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList, selectedCharacterName, isReload);
		
		foreach (var content in characterSupportContents)
		{
			if (SingletonMonoBehaviour<AccountManager>.Instance.ExistMainCharacter())
			{
				content.gameObject.SetActive(true);
				content.OnSetData(SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList);
			}
		}
	}

	private void LoadLobby()
	{
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY, null);
	}

	/// <summary>
	/// LoadLobby is passed as the completion callback, so the lobby scene loads only after
	/// SelectCharacter finishes.
	/// </summary>
	public void OnSelectCharacter(string _id)
	{
		SingletonMonoBehaviour<SceneInitializationManager>.Instance.SelectCharacter(_id, LoadLobby);
	}
	
	/// <summary>
	/// Reads the CheckDelete reply. errorCode 0 shows the two-day rule popup, 1 shows the guild
	/// popup, and any other code shows a confirmation for the character with that id. Only that
	/// last path stores idForDelete and nameForDelete.
	/// </summary>
	private void OnDeleteCheck(string _id, string response)
	{
		DeleteCharacterModel data = JsonMapper.ToObject<DeleteCharacterModel>(response);
		
		if(data.errorCode == 0)
		{
			popupType = PopupType.CannotDeleteCharacterWithin2Days;
			Popup.ShowPopup(Popup.PopupSetType.OneButton,
				"Root Panel", 500, 300,
				Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.CannotDeleteCharacterWithin2Days"),
				15);
		}
		else if(data.errorCode == 1)
		{
			popupType = PopupType.GuildExist;
			Popup.ShowPopup(Popup.PopupSetType.OneButton,
				"Root Panel", 500, 300,
				Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.GuildExist"),
				15);
		}
		else
		{
			popupType = PopupType.Error;
			
			CharInfo deleteCharacter = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Find(obj => obj.id == _id);
			idForDelete = _id;
			nameForDelete = deleteCharacter.name;
			// The name is wrapped in NGUI colour tags ([FF6E00] ... [-]) before being inserted
			// into the localized text.
			string msg = string.Format(Locale.Locale.Localize("UI.Hall.CharacterSelect.deleteCharacter"), "[FF6E00]'" + deleteCharacter.name + "'[-]");

			// popupType is Error here, so Ok on this popup does nothing in SendPopupOk; deletion
			// runs elsewhere, for example through CheckDeleteCharacterName with the stored id.
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Panel_Select", 500, 300, msg, 15);

			// The sound component is added on first use and its prefab is reassigned before each
			// Play; several click handlers below repeat this pattern.
			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
			gameObject.GetComponent<UISoundController>().Play();
		}
	}
	
	/// <summary>
	/// _id is captured by the callback so OnDeleteCheck knows which character the reply refers to;
	/// the account id and character id are sent as request arguments.
	/// </summary>
	public void OnDeleteButtonClick(string _id)
	{
		NetworkManager.Instance.Request(
			"Player/Character/CheckDelete",
			MessageData.Data(),
			delegate(string response)
			{
				OnDeleteCheck(_id, response);
			},
			new object[]
			{
				SingletonMonoBehaviour<AccountManager>.Instance.id,
				_id
			});
	}

	public void UI_TypeName()
	{
		TypeCharacterNamePop.Show();
	}

	/// <summary>
	/// Spaces are removed only from the typed text, and the comparison is exact and case-sensitive.
	/// For example, "Ab c" matches a stored name "Abc", but "abc" does not. On a mismatch, Ok
	/// reopens the name prompt through the TypeCharacterNameCorrect case.
	/// </summary>
	public void CheckDeleteCharacterName(string typedName)
	{
		if (typedName.Replace(" ", string.Empty).Equals(nameForDelete))
		{
			SingletonMonoBehaviour<AccountManager>.Instance.DeleteCharacter(idForDelete);
		}
		else
		{
			popupType = PopupType.TypeCharacterNameCorrect;
			Popup.ShowPopup(Popup.PopupSetType.OneButton,
				"Root Panel", 500, 300,
				Locale.Locale.Localize("UI.Hall.CharacterSelect.typeNameFail"),
				20);
		}
	}

	public void UI_RequestCharacterDelete(string _id)
	{
		SingletonMonoBehaviour<AccountManager>.Instance.DeleteCharacter(_id);
	}

	/// <summary>
	/// On success the message uses nameForDelete, the selection is cleared, and the list is
	/// rebuilt. On failure the ErrorType name also names the PopupType; for example, GuildExist
	/// sets PopupType.GuildExist and looks up "UI.Hall.CharacterCreate.ErroType.GuildExist".
	/// </summary>
	public void UI_ResultCharacterDelete(bool isSuccess, ErrorType errorType)
	{
		if (isSuccess)
		{
			string msg = string.Format(Locale.Locale.Localize("UI.Hall.CharacterSelect.deleteCharacterComplete"), "'" + this.nameForDelete + "'"); 
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, msg, 20);
			OnCharacterListDeselect();
			OnSetSelectList();
		}
		else 
		{
			popupType = (PopupType)Enum.Parse(typeof(PopupType), errorType.ToString());
			Popup.ShowPopup(Popup.PopupSetType.OneButton,
				"Root Panel", 500, 300, Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType." + errorType.ToString()), 20);
		}
	}

	private void OnSetCreateData()
	{
		create.GetComponent<CharacterCreate>().OnSetData();
	}

	public void OnCreate(string _name, StaticData.ClassData.ClassType _class)
	{
		SingletonMonoBehaviour<SceneInitializationManager>.Instance.CreateCharacter(_name, _class);
	}

	/// <summary>
	/// The name is sent both in the message data and as a request argument; the reply is handled by
	/// UI_OnRequestCheckCharacterName.
	/// </summary>
	public void UI_RequestCheckCharacterName(string _name)
	{
		NetworkManager.Instance.Request("Player/Character/DuplicateCheck", 
			MessageData.Data("CharacterName", _name),
			UI_OnRequestCheckCharacterName,
			new object[]{ SingletonMonoBehaviour<AccountManager>.Instance.id, _name } );
	}

	private void UI_OnRequestCheckCharacterName(string response)
	{
		CheckDuplicationNameModel data = JsonMapper.ToObject<CheckDuplicationNameModel>(response);
		
		if (data.success)
		{
			UI_ResultCheckCharacterName(ErrorType.Success);
		}
		else if (data.errorCode != null && data.errorCode == ErrorOutOfForm)
		{
			UI_ResultCheckCharacterName(ErrorType.OutOfForm);
		}
		else
		{
			UI_ResultCheckCharacterName(ErrorType.Preexist);
		}
	}

	/// <summary>
	/// isCheckedName is reset to false first, so only a Success result leaves the name marked as
	/// checked. The Success and Preexist messages insert selectedCharacterName rather than the name
	/// that was sent.
	/// </summary>
	public void UI_ResultCheckCharacterName(ErrorType _errorType)
	{
		string msg = string.Empty;

		create.GetComponent<CharacterCreate>().isCheckedName = false;
		
		switch (_errorType)
		{
			case ErrorType.Success: 
				msg = string.Format(Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.Success"), selectedCharacterName);
				create.GetComponent<CharacterCreate>().isCheckedName = true;
			break;
			case ErrorType.OutOfForm:
				msg = Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.OutOfForm");		
			break;
			case ErrorType.Preexist:
				msg = string.Format(Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.Preexist"), selectedCharacterName);
			break;
			case ErrorType.EmptyName:
				msg = Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.EmptyName");
			break;
			case ErrorType.IsNotCheckedName:
				msg = Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.IsNotCheckedName");
				break;
		}

		popupType = PopupType.Error;
		Popup.ShowPopup(Popup.PopupSetType.OneButton, 
            "Panel_Create", 500, 300, 
			msg, 15);
    }

	/// <summary>
	/// A failure builds the key "UI.Hall.CharacterCreate.ErroType." + error name; for example,
	/// NameDuplication becomes "...ErroType.NameDuplication". On success the tutorial hook runs and
	/// the screen returns to the select list.
	/// </summary>
	public void UI_ResultCharacterCreate(ErrorType error)
	{
		if (error != ErrorType.Success)
		{
			builder.Length = 0;
			builder.Append("UI.Hall.CharacterCreate.ErroType.");
			builder.Append(error);

			popupType = PopupType.Error;
			Popup.ShowPopup(Popup.PopupSetType.OneButton,
				"Root Panel", 500, 300, Locale.Locale.Localize(builder.ToString()), 15);
		}
		else
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.OnCreateCharacter();
			OnChangeMode(Mode.select);
		}
    }

	/// <summary>
	/// Switches panels directly instead of through OnChangeMode and sets currentMode by hand, so
	/// the list is rebuilt with isReload false. The preview is then reloaded for the restored name,
	/// and hidden if that name matches no character.
	/// </summary>
	public void OnBackButtonClick()
	{
		if (!string.IsNullOrEmpty(create.prevSelectedCharacterName))
		{
			this.selectedCharacterName = create.prevSelectedCharacterName;
		}

		select.SetActive(true);
		create.gameObject.SetActive(false);
		currentMode = Mode.select;
		OnSetSelectList(false);

		if (!gameObject.GetComponent<UISoundController>()) 
        {
            gameObject.AddComponent<UISoundController>();
        }

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		UI_OnClickCharacterSelectListContent(selectedCharacterName);
	}
	
	/// <summary>
	/// Unlike OnSelectCharacter, this path saves selectedId under "LastPlayedCharacterId" in the
	/// account prefs before loading the lobby.
	/// </summary>
	void OnSelectButtonClick()
	{
		if (!gameObject.GetComponent<UISoundController>()) 
        {
            gameObject.AddComponent<UISoundController>();
        }
		
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		
        // 현재 선택된 캐릭터가 없을 때 메세지 출력
        if (this.selectedId == string.Empty)
        {
            string msg = Locale.Locale.Localize("UI.Hall.CharacterSelect.Title.Desc");
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, msg, 15);
        }
        else
        {
			// last selected character Id save
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("LastPlayedCharacterId", selectedId);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Save();

            SingletonMonoBehaviour<SceneInitializationManager>.Instance.SelectCharacter(this.selectedId, LoadLobby);
        }
    }

	public StaticData.ClassData GetClassInfo(StaticData.ClassData.ClassType classType)
	{
		// Static class data is keyed by the enum member's name string.
		return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classType.ToString()];
	}

	public void OnGetClassInfo(StaticData.ClassData classInfo)
	{
	}
	
	/// <summary>
	/// An empty or unknown name hides the preview instead of starting the coroutine.
	/// </summary>
	public void UI_OnClickCharacterSelectListContent(string characterName)
	{
		CharInfo info = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Find(obj => obj.name == characterName);
		
		if (info == null)
		{
			playerModel.SetActive(false);
		}
		else
		{
			StartCoroutine(loadPlayerModel(characterName, info.classTypeString));
		}
	}
	
	/// <summary>
	/// A null or empty class type hides the preview; otherwise the default model for that class is
	/// loaded.
	/// </summary>
	public void UI_OnClickCreateCharacter(string classType)
	{
		if (!gameObject.GetComponent<UISoundController>()) 
        {
            gameObject.AddComponent<UISoundController>();
        }
		
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		
		if (string.IsNullOrEmpty(classType))
		{
			playerModel.SetActive(false);
		}
		else
		{
			StartCoroutine(loadPlayerDefaultModel(classType));
		}
	}

	private void OnSetMasterLevel()
	{
		// The account level is cast to int, and the master level widget is shown and filled only
		// when that level is above zero.
		int _level = (int)SingletonMonoBehaviour<AccountManager>.Instance.level;
		CharacterMasterLevel.gameObject.SetActive(_level > 0);

		if (CharacterMasterLevel.gameObject.activeSelf)
		{
			CharacterMasterLevel.OnSetData("Master", _level);
		}
	}

	public void OnSelectedMyCharacter(CharacterSelectListContents list)
	{
		this.selectedId = list.characterId;
		this.selectedCharacterName = list.characterName;
		// Stores the id and name first, because the preview and later order or select actions read
		// these fields.
		UI_OnClickCharacterSelectListContent(selectedCharacterName);
	}
	
	/// <summary>
	/// Without a main character, the active support toggle is switched off and the unlock level is
	/// shown in NGUI colour tags. For example, an unlock level of 30 yields "[e10702]30" + the
	/// localized level word + "[-]". Otherwise the character selection is cleared, so a support
	/// item and a character are never both selected.
	/// </summary>
	public void OnClickSupportContents()
	{
		if (SingletonMonoBehaviour<AccountManager>.Instance.ExistMainCharacter() == false)
		{
			OnSetSupportListDeselect();
			popupType = PopupType.NotEnoughLevel;
			
			builder.Length = 0;
			builder.Append("[e10702]");
			builder.Append(SingletonMonoBehaviour<GameUtilManager>.Instance.mainCharacterUnlockLevel);
			builder.Append(Locale.Locale.Localize("UI.Status.Level"));
			builder.Append("[-]");

			string msg = string.Format(Locale.Locale.Localize("UI.Hall.MainAndSub.NotEnoughLevel"), builder.ToString());
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, msg, 15);
		}
		else
		{
			OnCharacterListDeselect();
		}
	}
	
	public void OnCharacterListDeselect()
	{
		this.selectedId = string.Empty;
		this.selectedCharacterName = string.Empty;
		select.GetComponent<CharacterSelect>().OnCharacterListDeselect();
	}
	
	/// <summary>
	/// Turns off whichever toggle is active in NGUI toggle group 2, if there is one.
	/// </summary>
	public void OnSetSupportListDeselect()
	{
		UIToggle toggle = UIToggle.GetActiveToggle(2);

		if (toggle)
		{
			toggle.value = false;
		}
	}
	
	/// <summary>
	/// Order 1 always asks for confirmation to make the selected character main. For other orders,
	/// confirmation is needed only when the selected character is currently main and the target
	/// slot is taken. For example, if the main is selected and order 3 belongs to another
	/// character, the popup names that character and Ok calls UpdateOrder(selectedId, 3).
	/// </summary>
	public void UI_RequestUpdateOrder(int order)
	{
		if (order == 1) 
		{
			popupType = PopupType.RequestSetOrderMain;
			
			builder.Length = 0;
			builder.Append("[FF0000][ ");
			builder.Append(selectedCharacterName);
			builder.Append(" ][-]");
			
			string msg = string.Format(Locale.Locale.Localize("UI.Hall.UpdateOrder.Popup.MainChange"), builder.ToString());
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, msg, 15);
			return;
		}
		else 
		{
			CharInfo curSelectCharacter = SingletonMonoBehaviour<AccountManager>.Instance.GetCharInfo(selectedCharacterName);
			string curCharacterClass = curSelectCharacter.classData.GetBaseClassTypeName();

			if (curSelectCharacter.order == 1)
			{
				CharInfo changeMainCharacterInfo = SingletonMonoBehaviour<AccountManager>.Instance.GetCharInfoByOrder(order);
				if (changeMainCharacterInfo != null)
				{
					popupType = PopupType.RequestSetOrderMainToSub;
					targetOrder = order;
					
					builder.Length = 0;
					builder.Append("[FF0000][ ");
					builder.Append(changeMainCharacterInfo.name);
					builder.Append(" ][-]");
					
					string msg = string.Format(Locale.Locale.Localize("UI.Hall.UpdateOrder.Popup.MainChange"), builder.ToString());
					Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, msg, 15);
				}
				else
				{
					SingletonMonoBehaviour<AccountManager>.Instance.UpdateOrder(this.selectedId, order);
				}
			}
			else
			{
				SingletonMonoBehaviour<AccountManager>.Instance.UpdateOrder(this.selectedId, order);
			}
		}
	}
	
	/// <summary>
	/// On success, both the list and the season labels are refreshed, because the season counts
	/// depend on order. Errors look up "UI.Hall.UpdateOrder.Error." + name. In every case the
	/// support toggle is then switched off.
	/// </summary>
	public void UI_ResultUpdateOrder(ErrorType Error)
	{
		switch(Error)
		{
			case ErrorType.Success: 
			{
				OnSetSelectList();
				OnSetSeasonClassInfo();
			}
			break;
			
			default:
			{
				popupType = PopupType.Error;
				string msg = Locale.Locale.Localize("UI.Hall.UpdateOrder.Error." + Error.ToString());
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, msg, 15);
			}
			break;
		}

		OnSetSupportListDeselect();
	}
	
	/// <summary>
	/// Looks up the unlock mission for create.selectClassType. Cash strictly below OpenCash shows
	/// the shortage popup without setting popupType. Otherwise it asks for confirmation, showing
	/// the class name in red and the price, and Ok calls BuyOpenClassType.
	/// </summary>
	public void BuyOpenClassType()
	{
		StaticData.ClassOpenMissionData.Mission mis = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.classOpenMission.Get(create.selectClassType);
		if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < mis.OpenCash)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton,
				"Root Panel", 500, 300, Locale.Locale.Localize("UI.Socket.Enhance.Error.NotEnoughCash"), 15);
			
			return;
		}
		
		popupType = PopupType.CharacterBuyNow;
		
		builder.Length = 0;
		builder.Append("[FF0000][");
		builder.Append(Locale.Locale.Localize("UI.Class." + create.selectClassType));
		builder.Append("][-]");
		
		string str = builder.ToString();
		string msg = string.Format(Locale.Locale.Localize("UI.Hall.CharacterMission.Confirm"), str, mis.OpenCash.ToString());
		Popup.ShowPopup(Popup.PopupSetType.TwoButton,
			"Root Panel", 500, 300, msg, 15);
	}
	
	public void OnBuyOpenClassType()
	{
	}

	/// <summary>
	/// Sets the two season labels from two counts. sumNum counts characters of a season class that
	/// meet SEASONCLASS_LEVEL_MIN and hold an order from Main to Sub3; DkNum counts those
	/// characters regardless of order. For example, one qualifying Main character matching the
	/// second entry gives sumNum 1 and curNum 1, which selects key "UI.Hall.SeasonClass.Effects2".
	/// </summary>
	private void OnSetSeasonClassInfo()
	{
		int i = 0;
		// The i-th icon uses the i-th season class entry, with sprite names built as "icon_" +
		// upper-case class name and "skill_" + the skill's subType.
		foreach (GameObject go in seasonClassIconList)
		{
			var classInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.seasonClassData.seasonClassList[i];
			var sprites = go.GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in sprites)
			{
				if (sprite.name == "Icon_ClassType")
				{
					sprite.spriteName = "icon_" + classInfo.className.ToString().ToUpper();
				}
				
				if (sprite.name == "Icon_SkillType")
				{
					var skillInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[StaticData.SkillType.SeasonClass.ToString()][classInfo.skillId];
					sprite.spriteName = "skill_" + skillInfo.subType;
				}
			}
			i++;
		}
		
		
		seasonClassCharInfoList = new CharInfo[2];
		int index = 0;
		int sumNum = 0, curNum = 0;
		int DkNum = 0, curDkNum = 0;
		
		// While dailyPremiumKaratModule.remainDays is above -1, every season class gets a built
		// CharInfo at level 70 and DkNum is forced to 2. sumNum stays 0 on this path, so label 0
		// shows Effects0 and label 1 shows IndividualEffects.
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
		{
			foreach (var info in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.seasonClassData.seasonClassList)
			{
				CharInfo charInfo = new CharInfo();
				charInfo.classType = info.className;
				charInfo.level = 70;
				seasonClassCharInfoList[index++] = charInfo;
			}
			DkNum = 2;
		}
		else
		{
			foreach (var charinfo in SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList)
			{
				int j = 0;
				foreach (var info in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.seasonClassData.seasonClassList)
				{
					if (charinfo.classType.IsClassOf(info.className) && charinfo.level >= StaticData.Constants.SEASONCLASS_LEVEL_MIN)
					{
						if (charinfo.order >= (int)CharacterOrder.Main && charinfo.order <= (int)CharacterOrder.Sub3)
						{
							++sumNum;
							curNum = j;
							seasonClassCharInfoList[curNum] = charinfo;
						}
					
						++DkNum;
						curDkNum = j;
					}
					j++;
				}
			}
		}
		
		if (sumNum == 0)
		{
			builder.Length = 0;
			builder.Append("[ff4a4a]");
			builder.Append(Locale.Locale.Localize("UI.Hall.SeasonClass.Effects0"));
			labelSeasonClassInfo_0.text = builder.ToString();
		}
		else if (sumNum == 2)
		{
			builder.Length = 0;
			builder.Append("[fff71f]");
			builder.Append(Locale.Locale.Localize("UI.Hall.SeasonClass.Effects"));
			labelSeasonClassInfo_0.text = builder.ToString();
		}
		else if (sumNum == 1)
		{
			builder.Length = 0;
			builder.Append("[fff71f]");
			builder.Append(Locale.Locale.Localize("UI.Hall.SeasonClass.Effects" + (curNum + 1)));
			labelSeasonClassInfo_0.text = builder.ToString();
		}
		
		if (DkNum == 0)
		{
			builder.Length = 0;
			builder.Append("[ff4a4a]");
			builder.Append(Locale.Locale.Localize("UI.Hall.SeasonClass.IndividualEffects0"));
			labelSeasonClassInfo_1.text = builder.ToString();
		}
		else if (DkNum >= 2)
		{
			builder.Length = 0;
			builder.Append("[fff71f]");
			builder.Append(Locale.Locale.Localize("UI.Hall.SeasonClass.IndividualEffects"));
			labelSeasonClassInfo_1.text = builder.ToString();
		}
		else if (DkNum == 1)
		{
			builder.Length = 0;
			builder.Append("[fff71f]");
			builder.Append(Locale.Locale.Localize("UI.Hall.SeasonClass.IndividualEffects" + (curDkNum + 1).ToString()));
			labelSeasonClassInfo_1.text = builder.ToString();
		}
	}
	
	public void OnShowSeasonClassHelp()
	{
		PopupSeasonClassInfo.Show();
		PopupSeasonClassInfo.Init();
	}
	
	/// <summary>
	/// Runs the action recorded in popupType. Error and NotEnoughLevel do nothing; QuitGame quits
	/// the application; the order cases send UpdateOrder; CharacterBuyNow buys the selected class.
	/// popupType is then reset to None.
	/// </summary>
	void SendPopupOk()
	{
		switch(popupType)
		{
			case PopupType.Error:
		break;
		case PopupType.QuitGame:
			UnityEngine.Application.Quit();
		break;
		case PopupType.RequestSetOrderMain:
			SingletonMonoBehaviour<AccountManager>.Instance.UpdateOrder(selectedId, 1);
		break;
		case PopupType.RequestSetOrderMainToSub:
			SingletonMonoBehaviour<AccountManager>.Instance.UpdateOrder(selectedId, targetOrder);
		break;
			
		case PopupType.CharacterBuyNow:
			SingletonMonoBehaviour<AccountManager>.Instance.BuyOpenClassType(create.selectClassType);
			OnBuyOpenClassType();
		break;
		
		case PopupType.NotEnoughLevel:
		break;

		case PopupType.TypeCharacterNameCorrect:
			TypeCharacterNamePop.Show();
		break;
		}
		
		popupType = PopupType.None;
	}
	
	void SendPopupNo()
	{
		popupType = PopupType.None;
	}
	
	/// <summary>
	/// Registers with BackKeyManager while enabled; OnDisable removes it, and only when
	/// BackKeyManager reports IsInit.
	/// </summary>
	void OnEnable()
	{
		PushStack();
	}
	
	void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}
	
	public void RemoveStack()
	{
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}
	
	/// <summary>
	/// A back key press on this screen asks whether to quit; Ok reaches
	/// UnityEngine.Application.Quit through the QuitGame case.
	/// </summary>
	public void BackKeyResponse()
	{
		popupType = PopupType.QuitGame;
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Back.QuitGame"), 100);
	}
}
