/*
 * Runs the ranking screen, switching between the ranking selection, the current-season detail view
 * and the last-season view. It forwards list, detail, model and rank results to the
 * DetailRankingController on detailRanking. Start gives the two season tabs localized labels and
 * restores the view named in PlayerManager's previous-scene entry when that entry belongs to this
 * scene. The season tabs then choose views by comparing those labels. While enabled, the manager
 * sits on the BackKeyManager stack, and the back key acts like the lobby button.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using UnityEngine;
using Common;

public class UIRankManager : SingletonMonoBehaviour<UIRankManager>, IBackKeyResponse
{
    public enum ButtonType
    {
        Button_GoLobby,
        Button_Help,
    }

    public GameObject	helpPopup;
    public GameObject   selectRanking;
    public GameObject   lastSeason;
    public GameObject   detailRanking;
    public GameObject   tabSeason;
    public UILabel      labelRankTitle;
    public List<UIToggle> seasonTabs = new List<UIToggle>();
    public PopupCharDetailInfo popupCharDetailInfo;
    public EquipItemTooltip popupEquipItemTooltip;

    /// <summary>
    /// Holds the localized name of the selected ranking, which UI_SelectedRankingType compares
    /// against localized keys.
    /// </summary>
    private string stringRankingType = string.Empty;
    private RankingController.RankType rankingType = RankingController.RankType.Arena;

    [HideInInspector]
    public PopupType popupType;
    [HideInInspector]
    public RankingState currentRankingState;

    public enum RankingState
    {
        SelectRanking,
        DetailRanking,
        LastSeason,
    }

    public enum PopupType
    {
        None,
        Error,
    }

    public override void Init()
    {

    }

    /// <summary>
    /// seasonTabs needs at least two entries: index 0 is the current season and index 1 is the last
    /// season.
    /// </summary>
    private void Start()
    {
        foreach(UIToggle tab in seasonTabs)
        {
            if(tab != null)
                EventDelegate.Add(tab.onChange, OnSelectSeasonTabs);
        }

        seasonTabs[0].gameObject.GetComponent<TabButtonController>().Type = Locale.Locale.Localize("UI.Rank.CurrentSeason");
        seasonTabs[1].gameObject.GetComponent<TabButtonController>().Type = Locale.Locale.Localize("UI.Rank.LastSeason");
        tabSeason.SetActive(false);
        // The stored previous-scene value is parsed as a RankingState name, so it must match a
        // member exactly or Enum.Parse throws. Otherwise 0, which is SelectRanking, is used.
        currentRankingState = (SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Key == Application.loadedLevelName &&
            SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value != null)
            ?
             (RankingState)System.Enum.Parse(typeof(RankingState), SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value)
            :
            0;

        UI_ChangeRankingState(currentRankingState);
    }

    /// <summary>
    /// Plays the click sound on the pressed object, then maps the object's name to ButtonType.
    /// Button names must therefore match the enum members, because any other name makes Enum.Parse
    /// throw.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        if (!_go.GetComponent<UISoundController>()) _go.AddComponent<UISoundController>();
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        ButtonType buttonType = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);
        switch (buttonType)
        {
            case ButtonType.Button_GoLobby:
                SceneLoader.LoadBack();
                break;

            case ButtonType.Button_Help:
                helpPopup.GetComponent<PopupWindow>().Show();
                break;
        }
    }

    public void UI_OnShowPopup(string _type)
    {
        // _type becomes the message text of a one-button popup under Root Panel.
        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, _type, 15);
    }

    /// <summary>
    /// Both popup replies only clear popupType back to None.
    /// </summary>
    private void SendPopupOk()
    {
        popupType = PopupType.None;
    }

    private void SendPopupNo()
    {
        popupType = PopupType.None;
    }

    /// <summary>
    /// The tab row shows only in the two detail views. SelectRanking turns off both 3D model
    /// parents, and DetailRanking turns its own on. LastSeason leaves the model parents alone, so
    /// OnSelectSeasonTabs hides the detail model after calling this.
    /// </summary>
    public void UI_ChangeRankingState(RankingState type)
    {
        switch (type)
        {
            case RankingState.SelectRanking:
                currentRankingState = RankingState.SelectRanking;
                selectRanking.SetActive(true);
                lastSeason.SetActive(false);
                detailRanking.SetActive(false);
                tabSeason.SetActive(false);
                lastSeason.GetComponent<LastSeasonController>().EnableModelParent(false);
                detailRanking.GetComponent<DetailRankingController>().EnableModelParent(false);
                break;

            case RankingState.DetailRanking:
                currentRankingState = RankingState.DetailRanking;
                selectRanking.SetActive(false);
                lastSeason.SetActive(false);
                detailRanking.SetActive(true);
                tabSeason.SetActive(true);
                detailRanking.GetComponent<DetailRankingController>().EnableModelParent(true);
                break;

            case RankingState.LastSeason:
                currentRankingState = RankingState.LastSeason;
                selectRanking.SetActive(false);
                lastSeason.SetActive(true);
                detailRanking.SetActive(false);
                tabSeason.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The three special rankings are matched by localized text, so callers must pass the localized
    /// name. For those, the detail view is forced to TotalRank and the last-season tab is hidden.
    /// All other rankings show both tabs.
    /// </summary>
    public void UI_SelectedRankingType(string type)
    {
        stringRankingType = type;
        if ((stringRankingType == Locale.Locale.Localize("UI.Status.FightingPower") ||
            stringRankingType == Locale.Locale.Localize("UI.Status.MasterLevel") ||
            stringRankingType == Locale.Locale.Localize("UI.Challenge.TowerTrial")
            ))
        {
            detailRanking.GetComponent<DetailRankingController>().selectedType = DetailRankingController.TabMenuType.TotalRank;
            seasonTabs[0].gameObject.SetActive(true);
            seasonTabs[1].gameObject.SetActive(false);
        }
        else
        {
            seasonTabs[0].gameObject.SetActive(true);
            seasonTabs[1].gameObject.SetActive(true);
        }

        UI_ChangeRankingTitle(stringRankingType);
        detailRanking.GetComponent<DetailRankingController>().SelectedRankingType(stringRankingType);
    }

    /// <summary>
    /// This and the following forwarding methods fetch DetailRankingController from detailRanking
    /// on each call and pass their arguments through unchanged.
    /// </summary>
    public void UI_RequestList(RankingController.InfoType infoType, RankingController.RankType rankType)
    {
        detailRanking.GetComponent<DetailRankingController>().RequestList(infoType, rankType);
    }

    public void UI_ResultList(List<RankingModel> list)
    {
        detailRanking.GetComponent<DetailRankingController>().ResultList(list);
    }

    public void UI_ResultList(List<RankTeamModel> list)
    {
        detailRanking.GetComponent<DetailRankingController>().ResultList(list);
    }

    public void UI_ResultDetailInfo(CharacterInfoModel charInfoModel)
    {
        detailRanking.GetComponent<DetailRankingController>().ResultDetailInfo(charInfoModel);
    }

    public void UI_SetMasterLevel(int level, int masterLevel)
    {
        detailRanking.GetComponent<DetailRankingController>().SetMasterLevel(level, masterLevel);
    }

    public void UI_ChangeMeshes(string classTypeString, List<global::Common.Equipment> equipments)
    {
        detailRanking.GetComponent<DetailRankingController>().ChangeMeshes(classTypeString , equipments);
    }

    public void UI_ResultMyRankInfo(RankingModel _myRankingInfo)
    {
        detailRanking.GetComponent<DetailRankingController>().ResultMyRankInfo(_myRankingInfo);
    }

    public void UI_ResultTotalRankInfo(int myRank, int totalCount)
    {
        detailRanking.GetComponent<DetailRankingController>().ResultTotalRankInfo(myRank, totalCount);
    }

    public void UI_OnClickItemSlot(Lobby.Inventory.SlotData _invenItemInfo)
    {     
    }

    public void OnClosePopupEquipItemTooltip()
    {
        popupEquipItemTooltip.gameObject.SetActive(false);
    }

    public void UI_OnSeletedRankList(RankListContents _list)
    {
        detailRanking.GetComponent<DetailRankingController>().OnSeletedRankList(_list);
    }
    public string UI_GetDetailRankingSelectedCharacterName()
    {
        return detailRanking.GetComponent<DetailRankingController>().selectedCharacterName;
    }

    public DetailRankingController.TabMenuType UI_GetSelectedTabMenuType()
    {
        return detailRanking.GetComponent<DetailRankingController>().selectedType;
    }

    public string UI_GetStringSelectedRankingType()
    {
        return stringRankingType;
    }

    public void UI_SetStringSelectedRankingType(string type)
    {
        stringRankingType = type;
    }

    /// <summary>
    /// rankingType starts as Arena and changes only through UI_SetSelectedRankingType.
    /// </summary>
    public RankingController.RankType UI_GetSelectedRankingType()
    {
        return rankingType;
    }

    public void UI_SetSelectedRankingType(RankingController.RankType type)
    {
        rankingType = type;
    }

    public void UI_ChangeRankingTitle(string title)
    {
        labelRankTitle.text = title;
    }

    public RankingState UI_GetCurrentRankingState()
    {
        return currentRankingState;
    }

    /// <summary>
    /// UIToggle fires onChange for the tab turning off as well as the one turning on, and only the
    /// one now on acts. The tab is identified by the localized label Start gave it. Current season
    /// turns on the detail model and its 3D background and turns off the last-season model. Last
    /// season switches views, hides the detail model, swaps the background and requests the top
    /// three.
    /// </summary>
    void OnSelectSeasonTabs()
    {
        if (UIToggle.current.value)
        {
            if (UIToggle.current.GetComponent<TabButtonController>().Type == Locale.Locale.Localize("UI.Rank.CurrentSeason"))
            {
                detailRanking.GetComponent<DetailRankingController>().EnableModelParent(true);
                detailRanking.GetComponent<DetailRankingController>().Set3DBackground();
                lastSeason.GetComponent<LastSeasonController>().EnableModelParent(false);
                UI_ChangeRankingState(RankingState.DetailRanking);
            }
            else if(UIToggle.current.GetComponent<TabButtonController>().Type == Locale.Locale.Localize("UI.Rank.LastSeason"))
            {
                UI_ChangeRankingState(RankingState.LastSeason);
                detailRanking.GetComponent<DetailRankingController>().EnableModelParent(false);
                lastSeason.GetComponent<LastSeasonController>().Change3DBackground();
                lastSeason.GetComponent<LastSeasonController>().RequestLastSeasonTop3();
            }
        }
    }

    /// <summary>
    /// The manager is pushed onto the back key stack on every enable and removed on disable, so the
    /// back key reaches this screen only while it is active.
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
        // Removal is skipped when BackKeyManager does not report IsInit.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    /// <summary>
    /// Finds Button_GoLobby by name and routes it through OnClickButtonEvent, which gives the click
    /// sound and SceneLoader.LoadBack.
    /// </summary>
    public void BackKeyResponse()
    {
        var go = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(go);
    }
}
