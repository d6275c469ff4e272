/*
 * Drives the stage-select screen. Button clicks arrive at OnClickButtonEvent, which routes them by
 * the clicked object's name to lobby, game start, striker selection or world map. Buff rows fill
 * buffListData and selectedBuffList, which holds the chosen buff ids. Striker picks resolve a
 * friend into strikerInfo. Both the buff ids and the striker feed the OnStage call made on game
 * start. SelectedStageId and SelecedStageDifficulty are shared state that the stage list rows and
 * the list controller read and write, and SelectedEpisodeName lives directly in the world-map
 * label's text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Mock;
using StaticData;

namespace AssemblyCSharp
{
    public class UIManufactureManager
    {
    }
}

public interface IListControllerListener<T>
{
	void Selected(T obj);
}

public class UISelectStageManager : SingletonMonoBehaviour<UISelectStageManager> {

	public enum ButtonType
	{
		Button_GoLobby,
		Button_GameStart,
		Button_SelectStriker,
		Button_WorldMap,
	}

	public enum PopupType
	{
		Error,
		ClosetButtonStricker
	}

	[HideInInspector]
	public PopupType popupType = PopupType.Error;

	[HideInInspector]
	public StageData.StageDifficultyType SelecedStageDifficulty;

	[HideInInspector]
	public string SelectedStageId;
	
	/// <summary>
	/// Has no backing field, so reading or writing it requires labelWorldMap to be assigned.
	/// </summary>
	[HideInInspector]
	public string SelectedEpisodeName {
		get {
			return labelWorldMap.text;
		}
		set {
			labelWorldMap.text = value;
		}
	}

	private SelectStageController selectStageController;

	[HideInInspector]
	public List<StageBuffUiModel> buffListData = new List<StageBuffUiModel>();

	public PopupSelectStriker PopupSelectStriker;
	
	/// <summary>
	/// Ids of the buffs to apply on game start; UI_OnCotrolStageBuff checks Contains before adding,
	/// so toggling never duplicates an id.
	/// </summary>
	private List<string> selectedBuffList = new List<string>();

	/// <summary>
	/// The friend chosen as striker; set by GetFriendInfo and passed to OnStage on game start.
	/// </summary>
	private Hall.Friend.UIStruct.Striker strikerInfo;

	public GameObject IconStrickerLock;
	public StrikerInfoController StrikerInfo;
	public UILabel labelWorldMap;

	public override void Init ()
	{
		// The SelectStageController is found under the object tagged GameController; if there is
		// no such object the field stays null, and the lobby and game-start buttons depend on it.
		var go = GameObject.FindGameObjectWithTag("GameController");
		if(go)
		{
			this.selectStageController = go.GetComponentInChildren<SelectStageController>();
		}

		// Passing null resolves the striker to the first friend whose Id equals null, or to
		// List.Find's default when none matches, and pushes that result to the striker panel.
		GetFriendInfo (null);

		if(this.labelWorldMap != null)
		{
			this.labelWorldMap.text = SelectedEpisodeName;
		}
	}

	// Use this for initialization
	void Start () {
		// The striker lock icon is shown below level 11; Button_SelectStriker treats an active
		// icon as locked, and its message also cites level 11.
		IconStrickerLock.SetActive( (PlayerManager.Instance.level < 11));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// 버튼 이벤트 처리
	private void OnClickButtonEvent(GameObject _go)
	{
		// The sound component is added on the first click and reused on later clicks.
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}

		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// The clicked object's name must equal a ButtonType member, e.g. "Button_WorldMap";
		// Enum.Parse throws ArgumentException for any other name.
		ButtonType buttonType = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);
		switch(buttonType)
		{
			// 로비로 나가기
			case ButtonType.Button_GoLobby:
			{
				this.selectStageController.OnGoLobby();
			}
			break;
			// 게임 시작하기
			case ButtonType.Button_GameStart:
			{
				// Checks run in order: level requirement, then missing stage or difficulty, then
				// stamina. For example, a stage needing level 20 with a level 15 player shows the
				// license popup before stamina is considered. The level check is skipped when no
				// stage id is set.
				StageStaticData stageInfo = string.IsNullOrEmpty(SelectedStageId) ? null : StaticDataManager.Instance.stageInfo[SelectedStageId];

				if (stageInfo != null && stageInfo.MinimumLevelToGetLicense > PlayerManager.Instance.level)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, "UI.SelectStage.MinimumLevelToGetLicense",16);
				}
				else if (UISelectStageManager.Instance.SelecedStageDifficulty == StageData.StageDifficultyType.NULL ||
				         string.IsNullOrEmpty(SelectedStageId))
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NeedToSelectStage",15);
				}
				else if (stageInfo == null || PlayerManager.Instance.currentCharacterInfo.stamina < stageInfo.Fatigue)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NotEnoughStamina",15);
				}
				else
				{
					// The buff list is handed over as the list object itself, together with the
					// striker chosen at the moment of the click.
					this.selectStageController.OnStage(SelecedStageDifficulty, SelectedStageId, GetSelectedBuffList(), StageData.StageType.NORMAL, strikerInfo);

					string buffToStringList = string.Empty;
					foreach (string item in selectedBuffList)
					{
						buffToStringList += (item + " , ");
					}
				}
			}
			break;
			
			case ButtonType.Button_SelectStriker:
			{

				if(IconStrickerLock.activeSelf)
				{
					// popupType is set before the popup opens so that SendPopupTitleOk can tell
					// this case apart from an error.
					this.popupType = PopupType.ClosetButtonStricker;

					string msg = string.Format (Locale.Locale.Localize ("UI.Tutorial.CloseButton.Stricker"),
					                            "[e10702][" + Locale.Locale.Localize ("UI.Lobby.Stricker") + "][-]",
					                            "[e10702]" + Locale.Locale.Localize ("UI.Status.Level") + " 11[-]");

					UI_OnShowPopup (Popup.PopupSetType.OneButton, msg, 20, "Stricker");
					
					return;
				}

				// The striker candidates are rebuilt from the player's friends each time the popup
				// opens.
				this.PopupSelectStriker.Show();
				this.PopupSelectStriker.Init(GetStrikerList());
			}
			break;
			
			case ButtonType.Button_WorldMap:
			{
				LoadScence (StaticdataConstants.SCENE_WORLDMAP);
			}
			break;
		}
	}

	/// <summary>
	/// 스테이지 추가 아이템 정보
	/// </summary>
	/// <param name="_buffItemList">버프 아이템 리스트</param>
	public void UI_SetStageBuffList(List<BuffItem> _buffItemList)
	{
		BuffShopData data = null;
		StageBuffUiModel stageBuffItemData = null;

		// Each BuffItem id must exist in the buffShop table. Entries are appended to buffListData,
		// so repeated calls add to the rows left by earlier calls.
		foreach (BuffItem item in _buffItemList)
		{
			data = StaticDataManager.Instance.buffShop[item.BuffItemId];

			stageBuffItemData = new StageBuffUiModel();
			stageBuffItemData.UniqueId = data.Id;
			stageBuffItemData.BuffId = data.BuffId;
			stageBuffItemData.BuffTitle = data.BuffTitle;
			stageBuffItemData.BuffDescription = data.BuffDescription;
			stageBuffItemData.Price = data.Price;
			stageBuffItemData.PaymentType = data.PaymentType;
			stageBuffItemData.BuffLevel = data.BuffLevel;
			stageBuffItemData.Count = item.Count;
			stageBuffItemData.UsedBefore = item.UsedBefore;

			// 사용 가능 아이템이면 자동 등록
			if (stageBuffItemData.UsedBefore == true)
			{
				selectedBuffList.Add(stageBuffItemData.UniqueId);
			}

			buffListData.Add(stageBuffItemData);
		}
	}
	
	public List<string> GetSelectedBuffList()
	{
		// Returns the list itself rather than a copy, so later toggles show through to any holder.
		return selectedBuffList;
	}

	public void UI_OnAddStageBuff(int _index)
	{
		// _index is a position in buffListData; the buff is looked up again in buffShop to read
		// its price and payment type.
		BuffShopData data = StaticDataManager.Instance.buffShop[buffListData[_index].UniqueId];

		// 유료 아이템인 경우, 소유 재화에 따른 비용 체크
		if (data.PaymentType.ToString().ToLower() == "gold")
		{
			if (data.Price > PlayerManager.Instance.gold)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NotEnoughGold",15);
			}
		}
		else if (data.PaymentType.ToString().ToLower() == "cash")
		{
			// Cash is read from the mock account model, while gold is read from PlayerManager.
			if (data.Price > MockDatabase.Instance.accountModel.cash)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NotEnoughCash",15);
			}
		}
	}

	public void UI_OnCotrolStageBuff(int _index, bool _isChecked)
	{
		// The Contains checks keep each id at most once and make a repeated check or uncheck
		// harmless.
		if (_isChecked)
		{
			if(selectedBuffList.Contains(buffListData[_index].UniqueId) == false)
			{
				selectedBuffList.Add(buffListData[_index].UniqueId);
			}
		}
		else
		{
			if(selectedBuffList.Contains(buffListData[_index].UniqueId))
			{
				selectedBuffList.Remove(buffListData[_index].UniqueId);
			}
		}

		string buffToStringList = string.Empty;
		foreach (string item in selectedBuffList)
		{
			buffToStringList += (item + " , ");
		}
	}

	private List<Hall.Friend.UIStruct.Striker> GetStrikerList()
	{
		// Builds one Striker per friend of the current character, in friend-list order, into a new
		// list on every call.
		List<Hall.Friend.UIStruct.Striker> strickerList = new List<Hall.Friend.UIStruct.Striker>();

		List<FriendModel> modelList = PlayerManager.Instance.currentCharacterInfo.friendContainer.friendList;
		foreach(FriendModel model in modelList)
		{
			strickerList.Add(new Hall.Friend.UIStruct.Striker(model));
		}

		return strickerList;
	}

	public void UI_OnSetStriker(string _id)
	{
		GetFriendInfo(_id);
	}

	/// <summary>
	/// Behaves like UI_OnSetStriker but closes the selection popup first.
	/// </summary>
	public void UI_SendStriker(string _id)
	{
		this.PopupSelectStriker.Hide();

		GetFriendInfo(_id);
	}

	void GetFriendInfo(string _id)
	{
		// When no StrikerInfo panel is assigned, nothing is resolved and strikerInfo keeps its
		// previous value.
		if(this.StrikerInfo != null)
		{
			strikerInfo = GetStrikerList().Find(delegate(Hall.Friend.UIStruct.Striker obj) {
				return obj.Id == _id;
			});

			this.StrikerInfo.OnSetStrikerInfo(strikerInfo);
		}
	}

	public void OnSetStageDifficultyRewardInfo(int _exp, int _gold, List<Lobby.Inventory.SlotData> _items, int _recommendedPower)
	{
	}
	
	/// <summary>
	/// The three overloads differ in width (450, 500 and 550); the first two use depth 20, and the
	/// last takes the depth and a title from the caller.
	/// </summary>
	public void UI_OnShowPopup(string _type)
	{
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, _type,20);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
	{
		Popup.ShowPopup(_type, "Root Panel", 500, 300, _str, 20);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
	{
		Popup.ShowPopup(_type, "Root Panel", 550, 300, _str, _depth, _title);
	}
	
	void SendPopupOk()
	{
		switch (popupType)
		{
		    case PopupType.Error:
		    {
			}
			break;
		}
	}

	void SendPopupTitleOk (string index)
	{
		// Branches on the popupType that was set before the popup was shown.
		switch (popupType) {
			case PopupType.Error: 
			{
			}
			break;

			case PopupType.ClosetButtonStricker:
			{

			}
			break;
		}
	}
	
	void SendPopupNo()
	{
	}
	
	private void LoadScence(string _scene)
	{
		SceneLoader.Load(_scene, null);
	}
}
