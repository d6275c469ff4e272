/*
 * Runs a ranking detail screen with a total tab and a league tab, five rows per page, a 3D
 * character and pet preview, and equipment slots for the selected character. The ranking kind is
 * read back from UIRankManager as a localized label string and mapped to a
 * RankingController.RankType. OnSetPage then asks RankingController for a list and, for some
 * kinds, for the viewer's own rank. Replies arrive through the ResultList overloads,
 * ResultMyRankInfo, ResultTotalRankInfo and ResultDetailInfo, which fill the row widgets, the rank
 * summary label and the slots. The paging fields and the cached full lists are shared by
 * ResultList, OnChangePage, OnChangePageList and OnSetPageNum.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lobby.Ranking.UIStruct;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using UnityEngine;

public class DetailRankingController : MonoBehaviour
{
	/// <summary>
	/// Tab buttons store these names as strings and OnSetPage turns them back with Enum.Parse, so a
	/// tab's Type must match a member name exactly. Start assigns TotalRank to tabs[0] and
	/// LeagueRank to tabs[1].
	/// </summary>
	public enum TabMenuType {
		LeagueRank,
		TotalRank,
		None,
		MasterRank
    }
    /// <summary>
    /// OnClickButtonEvent parses the clicked GameObject's name into this enum. A button whose name
    /// is not exactly a member name makes Enum.Parse throw ArgumentException.
    /// </summary>
    public enum ButtonType {
		Button_CharInfo,
    }
    public UILabel labelLevel;
    public UILabel labelStatus;
    public UILabel labelName;
    public UILabel labelTeamArenaName;
    public UILabel labelAveragePower;
    /// <summary>
    /// Start and SetRankingTab treat index 0 as the total tab and index 1 as the league tab, so the
    /// list needs at least two toggles.
    /// </summary>
    public List<UIToggle> tabs = new List<UIToggle>();
    /// <summary>
    /// Each slot's GameObject name must contain a '-' followed by a part name. ResultDetailInfo
    /// compares the text after the first '-' with the lowercased equipment part.
    /// </summary>
    public List<ItemSlot> equips = new List<ItemSlot>();
    /// <summary>
    /// Both row lists are indexed from 0 to onePageNum - 1 without a bounds check, so each needs at
    /// least five entries. ranks shows single-character entries and teamArenaRanks shows team
    /// entries; the code shows one list's row at an index while hiding the other's.
    /// </summary>
    public List<RankListContents> ranks = new List<RankListContents>();
    public List<RankListContents> teamArenaRanks = new List<RankListContents>();
    public GameObject myRank;
    public UILabel labelMyRank;
    public GameObject page;
    public GameObject buttonForward;
    public GameObject buttonBack;
    public UILabel labelPage;
    public CharacterMasterLevel characterMasterLevel;
    public GameObject modelDragPanel;
    public GameObject modelParent;
    public PetMeshController petMesh;
    /// <summary>
    /// Created on the first ChangeMeshes call and reused afterwards, with only its ClassInfo
    /// replaced.
    /// </summary>
    private PlayerMeshController modelMeshController;
    public GameObject seasonBackground;
    public Texture seasonBackgroundTexture;

    /// <summary>
    /// Set by OnSetPage. ResultList reads it to decide whether to replace the cached lists and
    /// whether to auto-select the viewer's row. ResultMyRankInfo reads it to choose total or league
    /// rank fields.
    /// </summary>
    [HideInInspector] public TabMenuType selectedType;

    RankingController rankingController = new RankingController();
    /// <summary>
    /// The last RankType passed to RequestList, read when list and own-rank replies arrive.
    /// </summary>
    private RankingController.RankType selectedRank;

    /// <summary>
    /// Prefix for localization keys; it is joined with TabMenuType member names to build the tab
    /// titles.
    /// </summary>
    private string RankTag = "UI.Rank.";

    /// <summary>
    /// currentPage is zero-based and totalPage is the zero-based index of the last page, so the
    /// label shows currentPage + 1 over totalPage + 1.
    /// </summary>
    int currentPage = 0;
    int totalPage = 0;
    /// <summary>
    /// Rows per page, and also the number of row widgets every loop touches.
    /// </summary>
    int onePageNum = 5;
    /// <summary>
    /// Full reply lists kept so OnChangePageList can show later pages without a new request.
    /// </summary>
    List<RankingModel> totalRankList = new List<RankingModel>();
    List<RankTeamModel> totalTeamArenaRankList = new List<RankTeamModel>();

    [HideInInspector] public string selectedCharacterName = string.Empty;
    /// <summary>
    /// Filled by ResultDetailInfo; Button_CharInfo opens the detail popup only once this is
    /// non-null.
    /// </summary>
    CharacterInfoModel selectedCharacterInfoModel = null;

    /// <summary>
    /// Shared by the analytics paths and the page label, and cleared by setting Length to 0 before
    /// each use.
    /// </summary>
    StringBuilder builder = new StringBuilder();

	private void Start()
    {
        // The localized base class name of the current character, placed into the class-rank title
        // of the second tab.
        string classType = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
        tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.TotalRank.ToString();
        tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.LeagueRank.ToString();

        tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(RankTag + TabMenuType.TotalRank.ToString());
        // When the team arena kind is active, the second tab is titled as a league. Otherwise it
        // is titled as a class ranking for the viewer's class.
        tabs[1].gameObject.GetComponent<TabButtonController>().Title =
            SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.ArenaMode.TeamArena") ?
            Locale.Locale.Localize(RankTag + TabMenuType.LeagueRank.ToString()) : string.Format(Locale.Locale.Localize("UI.Rank.ClassRank"), classType);

        // 탭을 선택했을 경우 페이지 설정
        foreach (UIToggle tab in tabs) {
            if (tab != null) {
                // onChange fires for toggles being switched off as well as on; OnSelectTab checks
                // UIToggle.current.value so that only the newly selected tab triggers a request.
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Adds a sound component to the clicked object on first use and plays the click sound, then
    /// dispatches on the object's name.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        if (_go.GetComponent<UISoundController>() == null)
        {
            _go.AddComponent<UISoundController>();
        }
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        ButtonType type = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);

        switch (type)
        {
            case ButtonType.Button_CharInfo:
                {
                    // Closes the equipment tooltip before the character detail popup is opened.
                    if (SingletonMonoBehaviour<UIRankManager>.Instance.popupEquipItemTooltip.gameObject.activeSelf)
                    {
                        SingletonMonoBehaviour<UIRankManager>.Instance.popupEquipItemTooltip.gameObject.SetActive(false);
                    }

                    // Until a detail reply has been stored, the button plays its sound but opens
                    // nothing.
                    if (selectedCharacterInfoModel != null)
                    {
                        SingletonMonoBehaviour<UIRankManager>.Instance.popupCharDetailInfo.gameObject.SetActive(true);
                        SingletonMonoBehaviour<UIRankManager>.Instance.popupCharDetailInfo.OnSetCharacterStatusInfo(selectedCharacterInfoModel);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Records the kind both on UIRankManager and in selectedRank, because ResultList reads
    /// selectedRank when the reply comes back.
    /// </summary>
    public void RequestList(RankingController.InfoType infoType, RankingController.RankType rankType)
    {
        SingletonMonoBehaviour<UIRankManager>.Instance.UI_SetSelectedRankingType(rankType);

        rankingController.RequestRankingList(infoType, rankType);
        selectedRank = rankType;
    }

    /// <summary>
    /// Shows the first page straight from the reply, then resets paging to page 0 and derives the
    /// page count from the cached list.
    /// </summary>
    public void ResultList(List<RankingModel> list)
    {
        // 리스트 빈값일 경우 아이템 리셋, 랭크 리스트 false
        if (list == null || list.Count < 1)
        {
            OnResetEquipItem();
            EnableModelParent(false);
            characterMasterLevel.gameObject.SetActive(false);
            // An empty reply hides the single-entry rows and clears the slots and preview.
            for (int i = 0; i < onePageNum; ++i)
            {
                ranks[i].gameObject.SetActive(false);
            }
            return;
        }

        EnableModelParent(true);
        characterMasterLevel.gameObject.SetActive(true);

        CharInfo info = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;

        for (int i = 0; i < onePageNum; ++i)
        {
            if (i >= list.Count)
            {
                ranks[i].gameObject.SetActive(false);
            }
            else
            {
                // The team row at the same index is hidden so that only the single-entry row
                // remains visible.
                teamArenaRanks[i].gameObject.SetActive(false);
                ranks[i].gameObject.SetActive(true);
                ranks[i].OnSetRank(list[i]);

                // In the league Tower Trial view, a row whose name equals the viewer's character
                // name is selected, which also requests its detail. If several rows match, each is
                // selected in turn and the last one stays selected.
                if(selectedRank == RankingController.RankType.TowerTrial && list[i].name == info.name && selectedType == TabMenuType.LeagueRank)
				{
					OnSeletedRankList(ranks[i]);
				}
            }
        }

        // The cache is replaced for the total view and for league views other than team arena. In
        // any other case totalRankList keeps its earlier content, and the page count below comes
        // from that earlier content.
        if (selectedType == TabMenuType.TotalRank || (selectedType == TabMenuType.LeagueRank && selectedRank != RankingController.RankType.TeamArena))
        {
            totalRankList = new List<RankingModel>();
            totalRankList = list;
        }

        currentPage = 0;
        // The division is done on integers. For example, 12 entries give 12 / 5 = 2, so pages 0 to
        // 2 are shown as "1 / 3". An empty cache gives 0.
        totalPage = Mathf.FloorToInt(totalRankList.Count / onePageNum);

        // On an exact multiple the last page would be empty, so it is dropped: 10 entries give 2,
        // which becomes 1, so pages 0 and 1 are shown as "1 / 2".
        if (totalRankList.Count > 0 && totalRankList.Count % onePageNum == 0)
        {
            totalPage--;
        }

        OnSetPageNum();
    }

    /// <summary>
    /// The team variant of ResultList: it shows team rows and hides single-entry rows at each
    /// index.
    /// </summary>
    public void ResultList(List<RankTeamModel> list)
    {
        // 리스트 빈값일 경우 아이템 리셋, 랭크 리스트 false
        if (list == null || list.Count < 1)
        {
            OnResetEquipItem();
            EnableModelParent(false);
            characterMasterLevel.gameObject.SetActive(false);
            for (int i = 0; i < onePageNum; ++i)
            {
                ranks[i].gameObject.SetActive(false);
            }
            return;
        }

        EnableModelParent(true);
        characterMasterLevel.gameObject.SetActive(true);

        CharInfo info = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;

        for (int i = 0; i < onePageNum; ++i)
        {
            if (i >= list.Count)
            {
                ranks[i].gameObject.SetActive(false);
                // Past the end of the reply, both row kinds at that index are hidden.
                teamArenaRanks[i].gameObject.SetActive(false);
            }
            else
            {
                ranks[i].gameObject.SetActive(false);
                teamArenaRanks[i].gameObject.SetActive(true);
                teamArenaRanks[i].OnSetRank(list[i]);

                // A team entry matching the viewer's first character selects teamArenaRanks[i],
                // the team row.
                if(list[i].character1.name == info.name && selectedType == TabMenuType.LeagueRank)
                {
					OnSeletedRankList(teamArenaRanks[i]);
                }
            }
        }

        // The team cache is replaced only in the total view, but the page count below is always
        // taken from the incoming list.
        if (selectedType == TabMenuType.TotalRank)
        {
            totalTeamArenaRankList = new List<RankTeamModel>();
            totalTeamArenaRankList = list;
        }

        currentPage = 0;
        // For example, 7 teams give 7 / 5 = 1, so pages 0 and 1 are shown as "1 / 2". Exactly 5
        // teams give 1, which is then reduced to 0, a single page.
        totalPage = Mathf.FloorToInt(list.Count / onePageNum);

        if (list.Count > 0 && list.Count % onePageNum == 0)
        {
            totalPage--;
        }

        OnSetPageNum();
    }

    public void RequestDetailInfo(RankingController.InfoType infoType, RankingController.RankType rankType, string charName)
    {
        rankingController.RequestDetailInfo(infoType, rankType, charName);
    }

    /// <summary>
    /// Formats the plain level through the localized level pattern and passes the master level
    /// through unchanged.
    /// </summary>
    public void SetMasterLevel(int level, int masterLevel)
    {
        characterMasterLevel.OnSetData(string.Format(Locale.Locale.Localize("UI.Common.Level"), level.ToString()), masterLevel);
    }

    /// <summary>
    /// Stores the model for the detail popup, updates the level display and fills the equipment
    /// slots from the model's equipment.
    /// </summary>
    public void ResultDetailInfo(CharacterInfoModel charInfoModel)
    {
        selectedCharacterInfoModel = charInfoModel;

        characterMasterLevel.OnSetData(string.Format(Locale.Locale.Localize("UI.Common.Level"), charInfoModel.level.ToString()), charInfoModel.accountLevel);

        // Every slot is hidden first, so slots from the previously shown character disappear
        // unless this character has that part.
        OnResetEquipItem();
        List<SlotData> equipments = DetailInfo.ConvertToSlotData(charInfoModel.equipments);
        for (int i = 0; i < equipments.Count; i++)
        {
            for (int j = 0; j < equips.Count; j++)
            {
                // For example, a slot named "Slot-weapon" matches an item whose Part prints as
                // WEAPON, because the comparison is against the lowercased enum name. A slot name
                // without '-' would make parts[1] throw.
                string[] parts = equips[j].gameObject.name.Split('-');
                if (parts[1] == equipments[i].Part.ToString().ToLower())
                {
                    equips[j].gameObject.SetActive(true);
                    equips[j].SetItemSlotInfo(equipments[i]);
                    // A positive gemSocketItemId is looked up by UniqueId within the same
                    // equipment list; an id of 0 passes null.
                    equips[j].SetSocketCarving((equipments[i].gemSocketItemId > 0) ? equipments.Find((obj) => { return obj.UniqueId == equipments[i].gemSocketItemId; }) : null);
                    equips[j].SetEquip(false);
                    equips[j].SetIsEquip(false);
                }
            }
        }
    }

    /// <summary>
    /// Makes two passes over the equipment. The first pass picks the mesh paths, the weapon
    /// enhancement level and the pet. The second pass picks the character effect path. The results
    /// are then loaded under modelParent.
    /// </summary>
    public void ChangeMeshes(string classTypeString, List<Common.Equipment> equipments)
    {
        if (modelMeshController == null)
        {
            // The class table is indexed by classTypeString here and again for the default meshes
            // below.
            modelMeshController = new PlayerMeshController(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classTypeString], false, false);
        }
        else
        {
            modelMeshController.ClassInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classTypeString];
        }

        //Mesh 초기화
        string weaponMeshPath = string.Empty;
        string armorMeshPath = string.Empty;
        string accessoryMeshPath = string.Empty;
        int enhanceLevel = 0;
        SlotData petSlotData = null;

        foreach (Common.Equipment equipment in equipments)
        {
            StaticData.ItemData item = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[equipment.itemId];
            //무기
            if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
            {
                // An avatar weapon's mesh always wins, whatever order the items come in: it
                // overwrites a real weapon's path, and a later real weapon fills the path only
                // while it is still empty.
                weaponMeshPath = item.EquipInfo.MeshPath;
            }
            else if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.WEAPON)
            {
                if (string.IsNullOrEmpty(weaponMeshPath))
                {
                    weaponMeshPath = item.EquipInfo.MeshPath;
                }

                // The enhancement level always comes from the last real weapon in the list and
                // stays 0 if there is none.
                enhanceLevel = equipment.enhanceLevel;
            }

            //갑옷
            if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY)
            {
                armorMeshPath = item.EquipInfo.MeshPath;
            }

            //장신구
            if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
            {
                // The accessory contributes its effect path, not a mesh path, and the path is
                // passed to LoadEquipmentEffect at the end.
                accessoryMeshPath = item.EquipInfo.EffectPath;
            }

            //펫
            if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
            {
                // If several pet items are present, the last one is shown.
                petSlotData = new SlotData(equipment);
            }
        }

        // With no weapon equipped, the class's default weapon mesh is used.
        if (string.IsNullOrEmpty(weaponMeshPath))
        {
            weaponMeshPath = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classTypeString].GetDefaultWeaponMeshPath(false);
        }

        //갑옷이 없을경우 Null값이 나옴 이를 대체하기 위해 기본갑옷 Path를 가져옴
        if (string.IsNullOrEmpty(armorMeshPath))
        {
            armorMeshPath = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classTypeString].GetDefaultMeshPath(false);
        }

        // The pet model is hidden when no pet is equipped and shown with the drag panel otherwise.
        if (petSlotData == null)
        {
            petMesh.gameObject.SetActive(false);
        }
        else
        {
            petMesh.gameObject.SetActive(true);
            petMesh.ShowPetModel(petSlotData, petMesh.gameObject, modelDragPanel);
        }

        //Mesh 갱신
        modelMeshController.LoadPlayerMesh(modelParent, armorMeshPath, weaponMeshPath, false);
        // The newly loaded mesh transform is registered with the drag controller on the preview
        // panel.
        modelDragPanel.GetComponent<MouseDragWheelController>().AddTarget(modelMeshController.PlayerMesh.PlayerMesh.transform);

        string effect = string.Empty;

        foreach (Common.Equipment equipment in equipments)
        {
            // The first weapon or avatar weapon found supplies the character effect; later matches
            // are ignored.
            if (equipment.equipPart == (int)StaticData.ItemData.Equip.PartType.WEAPON || equipment.equipPart == (int)StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
            {
                effect = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[equipment.itemId].EquipInfo.EffectPath;
                break;
            }
        }

        // Combines the class, the last weapon's enhancement level and the effect path found above.
        modelMeshController.LoadCharacterEffect(modelParent, classTypeString, enhanceLevel, effect);

        modelMeshController.LoadEquipmentEffect(modelParent, accessoryMeshPath);
    }

    private void RequestMyRankInfo(RankingController.RankType _rankType)
    {
        rankingController.RequestMyRankingInfo(_rankType);
    }

    /// <summary>
    /// The own-rank summary is filled when there are points, and always for Tower Trial. The total
    /// view reads rank and cntRank, and the league view reads rankLeague and cntRankLeague. The
    /// percentage is rank / count * 100: rank 3 of 200 gives "1.50", and a zero rank or count gives
    /// "0.00".
    /// </summary>
    public void ResultMyRankInfo(RankingModel _myRankingInfo)
    {
        if (_myRankingInfo.point > 0 || selectedRank == RankingController.RankType.TowerTrial)
        {
            int rank = selectedType == TabMenuType.TotalRank ? _myRankingInfo.rank : _myRankingInfo.rankLeague;
            int cntRank = selectedType == TabMenuType.TotalRank ? _myRankingInfo.cntRank : _myRankingInfo.cntRankLeague;

            float division = rank == 0 || cntRank == 0 ? 0f : ((float)rank / (float)cntRank) * 100f;
            labelMyRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rank.ToString(), division.ToString("f2"));
        }
        else
        {
            // Without points outside Tower Trial, a zero rank and "0.00" are shown.
            labelMyRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "0", "0.00");
        }
    }
    /// <summary>
    /// Uses the same format from bare numbers: rank 25 of 1000 shows "25" and "2.50", and rank 0
    /// shows zeros.
    /// </summary>
    public void ResultTotalRankInfo(int myRank, int totalCount)
    {
        if (myRank == 0)
        {
            labelMyRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "0", "0.00");
        }
        else
        {
            float division = myRank == 0 || totalCount == 0 ? 0f : ((float)myRank / (float)totalCount) * 100f;
            labelMyRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), myRank.ToString(), division.ToString("f2"));
        }
    }

    void OnSelectTab()
    {
        if (UIToggle.current.value)
        {
            string tabType = UIToggle.current.GetComponent<TabButtonController>().Type;
            OnSetPage(tabType);
        }
    }

    /// <summary> 페이징 관련 </summary>
    void OnSetPage(string _selectedTabType)
    {
        // The tab's stored Type string decides the view, so it must parse as a TabMenuType.
        selectedType = (TabMenuType)Enum.Parse(typeof(TabMenuType), _selectedTabType);

        // MonsterWave is the fallback when the stored label matches none of the six kinds below.
        RankingController.RankType rankType = RankingController.RankType.MonsterWave;

        if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.MonsterWave"))
        {
            rankType = RankingController.RankType.MonsterWave;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Challenge.TowerTrial"))
        {
            rankType = RankingController.RankType.TowerTrial;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.Arena"))
        {
            rankType = RankingController.RankType.Arena;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.ArenaMode.TeamArena"))
        {
            rankType = RankingController.RankType.TeamArena;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Status.MasterLevel"))
        {
            rankType = RankingController.RankType.Account;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Status.FightingPower"))
        {
            rankType = RankingController.RankType.Power;
        }

        // The own-rank summary is hidden first and shown again only by the branches that request
        // it.
        myRank.SetActive(false);

        switch (selectedType)
        {
            case TabMenuType.LeagueRank:
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

                // Builds a page-view path from the RankType name and the current page, for example
                // "/Ranking/Arena/League/0".
                builder.Length = 0;
                builder.Append("/Ranking/");
                builder.Append(rankType);
                builder.Append("/League/");
                builder.Append(currentPage);
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView(builder.ToString());

                // Paging controls are hidden for the team arena league view and shown for every
                // other league view.
                page.SetActive(SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() != Locale.Locale.Localize("UI.ArenaMode.TeamArena"));
                myRank.SetActive(true);

                // The league view always requests the viewer's rank, and it sends that request
                // before the list request.
                RequestMyRankInfo(rankType);
                RequestList(RankingController.InfoType.LeagueRank, rankType);
                break;
            case TabMenuType.TotalRank:
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

                builder.Length = 0;
                builder.Append("/Ranking/");
                builder.Append(rankType);
                builder.Append("/ALL/");
                builder.Append(currentPage);
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView(builder.ToString());

                page.SetActive(true);
                RequestList(RankingController.InfoType.TotalRank, rankType);

                // In the total view the own-rank summary is shown only for these four kinds.
                // Fighting power and master level leave it hidden.
                if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.MonsterWave")
                || SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.Arena")
                || SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.ArenaMode.TeamArena")
                || SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Challenge.TowerTrial"))
                {
                    myRank.SetActive(true);
                    RequestMyRankInfo(rankType);
                }
                break;
        }
    }

    /// <summary>
    /// Plays the click sound through this controller's own object. Only the object named
    /// Button_ItemList_Forward pages forward; any other name pages back. The new page is clamped to
    /// 0..totalPage, and an unchanged page causes no refresh.
    /// </summary>
    void OnChangePage(GameObject _go)
    {
        if (gameObject.GetComponent<UISoundController>() == null)
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        int temp = -1;
        if (_go.name == "Button_ItemList_Forward")
        {
            temp = (currentPage < totalPage) ? currentPage + 1 : currentPage;
        }
        else
        {
            temp = (currentPage > 0) ? currentPage - 1 : currentPage;
        }
        if (currentPage != temp)
        {
            currentPage = temp;
            OnSetPageNum();
            OnChangePageList();
        }
    }

    /// <summary>
    /// Shows a slice of the cached list starting at currentPage * onePageNum. For example, page 2
    /// shows entries 10 to 14, and indexes past the end hide both row kinds.
    /// </summary>
    void OnChangePageList()
    {
        bool isTeamArenaPage = SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.ArenaMode.TeamArena");

        int totalRankListCount = isTeamArenaPage ? totalTeamArenaRankList.Count : totalRankList.Count;
        for (int i = 0; i < onePageNum; ++i)
        {
            if (currentPage * onePageNum + i >= totalRankListCount)
            {
                ranks[i].gameObject.SetActive(false);
                teamArenaRanks[i].gameObject.SetActive(false);
            }
            else
            {
                if(isTeamArenaPage)
                {
                    ranks[i].gameObject.SetActive(false);
                    teamArenaRanks[i].gameObject.SetActive(true);
                    teamArenaRanks[i].OnSetRank(totalTeamArenaRankList[currentPage * onePageNum + i]);
                }
                else
                {
                    ranks[i].gameObject.SetActive(true);
                    teamArenaRanks[i].gameObject.SetActive(false);
                    ranks[i].OnSetRank(totalRankList[currentPage * onePageNum + i]);
                }
            }
        }
    }

    /// <summary>
    /// Updates the label and arrows. A single page hides both arrows, the first page shows only
    /// forward, the last page shows only back, and middle pages show both. With totalPage 2, pages
    /// 0, 1 and 2 show forward only, both, and back only.
    /// </summary>
    void OnSetPageNum()
    {
        builder.Length = 0;
        builder.Append(currentPage + 1);
        builder.Append(" / ");
        builder.Append(totalPage + 1);
        
        labelPage.text = builder.ToString();

        if (totalPage == 0)
        {
            buttonForward.SetActive(false);
            buttonBack.SetActive(false);
        }
        else if (currentPage == 0 && totalPage > 0)
        {
            buttonForward.SetActive(currentPage < totalPage);
            buttonBack.SetActive(false);
        }
        else if (currentPage == totalPage && totalPage >= 0)
        {
            buttonForward.SetActive(false);
            buttonBack.SetActive(true);
        }
        else
        {
            buttonForward.SetActive(true);
            buttonBack.SetActive(true);
        }
    }

    void OnResetEquipItem()
    {
        for (int i = 0; i < equips.Count; i++)
        {
            equips[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the first selected row in each row list, marks the given row and requests its detail.
    /// Label mapping here falls back to Account, while OnSetPage falls back to MonsterWave.
    /// </summary>
    public void OnSeletedRankList(RankListContents _list)
    {
        for (int i = 0; i < onePageNum; ++i)
        {
            if (ranks[i].IsSelected)
            {
                ranks[i].IsSelected = false;
                break;
            }
        }

        for (int i = 0; i < onePageNum; ++i)
        {
            if (teamArenaRanks[i].IsSelected)
            {
                teamArenaRanks[i].IsSelected = false;
                break;
            }
        }

        _list.IsSelected = true;
        // Only the league tab asks for league detail; any other selectedType asks for total
        // detail.
        RankingController.InfoType infoType = (selectedType == TabMenuType.LeagueRank) ? RankingController.InfoType.LeagueRank : RankingController.InfoType.TotalRank;

        RankingController.RankType rankType;
        if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.MonsterWave"))
        {
            rankType = RankingController.RankType.MonsterWave;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Challenge.TowerTrial"))
        {
            rankType = RankingController.RankType.TowerTrial;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.Arena"))
        {
            rankType = RankingController.RankType.Arena;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.ArenaMode.TeamArena"))
        {
            rankType = RankingController.RankType.TeamArena;
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Status.FightingPower"))
        {
            rankType = RankingController.RankType.Power;
        }
        else {
            rankType = RankingController.RankType.Account;
        }

        // A team row is looked up by the name of its first character, and a single-entry row by
        // its own name.
        if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.ArenaMode.TeamArena"))
        {
            RequestDetailInfo(infoType, rankType, _list.infoTeamArena.character1.name);
        }
        else
        {
            RequestDetailInfo(infoType, rankType, _list.info.name);
        }
    }

    /// <summary>
    /// Resets selection marks to the first row, resets the name labels, and then configures tabs
    /// and headers for the kind stored on UIRankManager. Fighting power and master level request
    /// the total list directly. Tower Trial, Arena and MonsterWave select the league tab, which
    /// reaches OnSetPage through SetRankingTab.
    /// </summary>
    public void SelectedRankingType(string selectedRankingType)
    {
        for (int i = 0; i < onePageNum; ++i)
        {
            ranks[i].IsSelected = false;
        }
        ranks[0].IsSelected = true;

        labelName.gameObject.SetActive(true);
        labelTeamArenaName.gameObject.SetActive(false);
        labelAveragePower.gameObject.SetActive(false);

        if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Status.FightingPower"))
        {
            SetRankingTab(false, true, false, Locale.Locale.Localize("UI.Status.Level"), Locale.Locale.Localize("UI.Status.FightingPower"));
            RequestList(RankingController.InfoType.TotalRank, RankingController.RankType.Power);
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Status.MasterLevel"))
        {
            SetRankingTab(false, true, false, Locale.Locale.Localize("UI.Status.Level"), Locale.Locale.Localize("UI.Status.MasterLevel"));
            RequestList(RankingController.InfoType.TotalRank, RankingController.RankType.Account);
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Challenge.TowerTrial"))
        {
            SetRankingTab(true, false, true, Locale.Locale.Localize("UI.TowerTrial.Floor"), Locale.Locale.Localize("UI.TowerTrial.Reward.TitleTime"));
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.Arena"))
        {
            SetRankingTab(false, false, true, Locale.Locale.Localize("UI.Status.Level"), Locale.Locale.Localize("UI.Status.FightingPower"));
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.ArenaMode.TeamArena"))
        {
            // Team arena selects the total tab with no header texts, and swaps the single name
            // label for the team name and average power labels.
            SetRankingTab(false, true, false, string.Empty, string.Empty);
            labelName.gameObject.SetActive(false);
            labelTeamArenaName.gameObject.SetActive(true);
            labelAveragePower.gameObject.SetActive(true);
            labelAveragePower.text = Locale.Locale.Localize("UI.Rank.AveragePower");
        }
        else if (SingletonMonoBehaviour<UIRankManager>.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Lobby.MonsterWave"))
        {
            SetRankingTab(false, false, true, Locale.Locale.Localize("UI.Status.Level"), Locale.Locale.Localize("UI.Status.FightingPower"));
        }
        else
        {
            // An unrecognized label is replaced by the fighting power label and handled as
            // fighting power.
            SingletonMonoBehaviour<UIRankManager>.Instance.UI_SetStringSelectedRankingType(Locale.Locale.Localize("UI.Status.FightingPower"));
            SetRankingTab(false, true, false, Locale.Locale.Localize("UI.Status.Level"), Locale.Locale.Localize("UI.Status.FightingPower"));
            RequestList(RankingController.InfoType.TotalRank, RankingController.RankType.Power);
        }
    }

    public void ModelMeshClear()
    {
        if(modelMeshController != null)
        {
            modelMeshController.Clear();
        }
    }

    /// <summary>
    /// The character model and the pet model are switched on and off together.
    /// </summary>
    public void EnableModelParent(bool isEnable)
    {
        modelParent.SetActive(isEnable);
        petMesh.gameObject.SetActive(isEnable);
    }

    public void Set3DBackground()
    {
        seasonBackground.GetComponent<MeshRenderer>().material.mainTexture = seasonBackgroundTexture;
    }

    /// <summary>
    /// tabs[0] is the total tab and tabs[1] the league tab, and they always receive opposite
    /// values. The league tab is shown only when isShowLeagueTab is true.
    /// </summary>
    private void SetRankingTab(bool isMyRank, bool isSelectedTotalTab, bool isShowLeagueTab , string levelText, string statusText)
    {
        myRank.SetActive(isMyRank);
        
        tabs[0].value = isSelectedTotalTab;
        tabs[1].value = !isSelectedTotalTab;
        tabs[1].gameObject.SetActive(isShowLeagueTab);

        labelLevel.text = levelText;
        labelStatus.text = statusText;

        // Selecting the league tab here also runs OnSetPage for the league view directly. The
        // total branch sends no request from this method.
        if(!isSelectedTotalTab)
        {
            OnSetPage(TabMenuType.LeagueRank.ToString());
        }
    }
}
