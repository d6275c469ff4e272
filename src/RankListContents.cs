/*
 * Displays one row of a ranking list and reports clicks to whichever ranking screen is active. The
 * OnSetRank overloads fill the labels for personal and team rankings, and the OnSetWorldRaidRank
 * overloads fill them for world raid rankings; all of them use OnSetRankIcon for the rank sprites.
 * Which values go into the labels depends on the selected ranking type, which is compared as a
 * localized string from UIRankManager.
 */
using UnityEngine;
using KritikaMobile.Network.Model;

public class RankListContents : MonoBehaviour {

    /// <summary>
    /// Row position in the list; index 0 is the row that OnSetRank may select automatically.
    /// </summary>
    public int index;
    public GameObject iconSelected;
    public CharacterMasterLevel masterLevel;
    public UISprite iconRank;
    public UISprite iconRankBg;
    public UILabel labelRank;
    public UILabel labelLevel;
    public UILabel labelCharName;
    public UILabel labelPower;

    /// <summary>
    /// Ranking data of the row; OnClick uses its name to open world raid details.
    /// </summary>
    public RankingModel info;
    public RankTeamModel infoTeamArena;

    private bool selectFlag = false;

    void Start () {

    }

    // Update is called once per frame
    void Update () {
	
    }

    /// <summary>
    /// Clicking an already selected row does nothing. The sound component is added on first use.
    /// UIRankManager and UISelectWorldRaidManager are each notified only if initialized, and the
    /// world raid manager only when info is set.
    /// </summary>
    void OnClick() {
        if(IsSelected == false)
        {
            if (!gameObject.GetComponent<UISoundController>()) { gameObject.AddComponent<UISoundController>(); }
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
            gameObject.GetComponent<UISoundController>().Play();
            // 순위 조회 리스트 직접 클릭 시 그 유저 정보로 창 띄우기
            if(UIRankManager.IsInit)
                UIRankManager.Instance.UI_OnSeletedRankList(this);
            if(UISelectWorldRaidManager.IsInit){
                if(info != null)
                    UISelectWorldRaidManager.Instance.CharacterDetailInfo(info.name);	    
            }
    	}
    }

    /// <summary>
    /// The setter keeps iconSelected visible exactly while the row is selected.
    /// </summary>
    public bool IsSelected
    {
        get { return selectFlag; }
        set
        {
            selectFlag = value;
            iconSelected.SetActive(selectFlag);
        }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the first row is auto-selected on the TotalRank
    /// tab for any type, and on the MasterRank tab for any type except Team Arena.
    /// </summary>
    public void OnSetRank(RankingModel _data) {
        info = _data;
        if(UIRankManager.Instance.UI_GetSelectedTabMenuType() == DetailRankingController.TabMenuType.TotalRank
           || UIRankManager.Instance.UI_GetSelectedTabMenuType() == DetailRankingController.TabMenuType.MasterRank && UIRankManager.Instance.UI_GetSelectedRankingType() != RankingController.RankType.TeamArena )
        {
            if(index == 0)
                UIRankManager.Instance.UI_OnSeletedRankList(this);
        }

        OnSetRankIcon(_data.rank);
        // Fighting Power and Tower Trial always show the rank; other types show "0" for a ranker
        // with zero points.
        if (UIRankManager.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Status.FightingPower")
            || UIRankManager.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Challenge.TowerTrial")) {
            labelRank.text = _data.rank.ToString();
        }
        else {
            labelRank.text = (_data.point == 0) ? "0" : _data.rank.ToString();
        }
        // Tower Trial shows the reached floor and the formatted clear duration in place of level
        // and power.
        labelLevel.text = (UIRankManager.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Challenge.TowerTrial")) ? _data.floor.ToString() : _data.level.ToString();
        labelPower.text = (UIRankManager.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Challenge.TowerTrial")) ? StaticFunctions.GetHourMinSec(_data.duration) : _data.power.ToString();
        labelCharName.text = _data.name;

        // Master Level writes the rank label again, so it shows the rank even at zero points, and
        // it shows the account level widget; other types hide that widget.
        if (UIRankManager.Instance.UI_GetStringSelectedRankingType() == Locale.Locale.Localize("UI.Status.MasterLevel"))
        {
            labelRank.text = _data.rank.ToString();
            if (masterLevel != null)
            {
                masterLevel.gameObject.SetActive(true);
                masterLevel.OnSetData(Locale.Locale.Localize("UI.Hall.CharacterMasterLevel"), _data.accountLevel);
            }
        }
        else
        {
            if (masterLevel != null)
            {
                masterLevel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Team rows show the first character's name and level, with power as the sum of all three
    /// members formatted with group separators. For example, 1200 + 3400 + 5000 gives "9,600" in
    /// cultures that group with commas. Only the TotalRank tab auto-selects the first row.
    /// </summary>
    public virtual void OnSetRank(RankTeamModel _data) {
        infoTeamArena = _data;
        if(UIRankManager.Instance.UI_GetSelectedTabMenuType() == DetailRankingController.TabMenuType.TotalRank && index == 0)
            UIRankManager.Instance.UI_OnSeletedRankList(this);
        OnSetRankIcon(_data.rank);
        labelRank.text = (_data.point == 0) ? "0" : _data.rank.ToString();
        labelLevel.text = _data.character1.level.ToString();
        labelPower.text = (_data.character1.power + _data.character2.power + _data.character3.power).ToString("N0");
        labelCharName.text = _data.character1.name;
        
        if (masterLevel != null)
        {
            masterLevel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A zero-point ranker shows "-" as rank; the power label becomes "points (count)".
    /// </summary>
    public void OnSetWorldRaidRank(RankingModel _data) {
        info = _data;
        OnSetRankIcon(_data.rank);
        labelRank.text = (_data.point == 0) ? "-" : _data.rank.ToString();
        labelPower.text = string.Format("{0} ({1})", Locale.Locale.GetFormattedNumber(_data.point), _data.count.ToString());
        labelCharName.text = _data.name;
    }

    /// <summary>
    /// Builds the row for the current player; info is created with the player's own name so OnClick
    /// can still open details. A null rankingInfo shows dashes. The rank and icon come from rank on
    /// the TotalRank tab and from rankLeague on the LeagueRank tab, and stay unchanged when the
    /// world raid manager is not initialized.
    /// </summary>
    public void OnSetWorldRaidRank(WRRankingInfoModel _data) {
        info = new RankingModel();
        info.name = PlayerManager.Instance.currentCharacterInfo.name;
        labelCharName.text = info.name;

        if(_data.rankingInfo == null) {
            labelRank.text = "-";
            labelPower.text = "-";
            return;
        }

		if (UISelectWorldRaidManager.IsInit) {
            if (UISelectWorldRaidManager.Instance.selectedType == UISelectWorldRaidManager.TabMenuType.TotalRank)
            {
                OnSetRankIcon(_data.rankingInfo.rank);
                labelRank.text = (_data.rankingInfo.point == 0) ? "-" : _data.rankingInfo.rank.ToString();
            }
            else if(UISelectWorldRaidManager.Instance.selectedType == UISelectWorldRaidManager.TabMenuType.LeagueRank)
            {
                OnSetRankIcon(_data.rankingInfo.rankLeague);
                labelRank.text = (_data.rankingInfo.point == 0) ? "-" : _data.rankingInfo.rankLeague.ToString();
            }
		}
        labelPower.text = string.Format("{0}({1})", Locale.Locale.GetFormattedNumber(_data.rankingInfo.point), _data.rankingInfo.count.ToString());
    }

    /// <summary>
    /// Ranks 1 to 3 get their own icon and background, and ranks 4 to 9 a shared icon with no
    /// background. Any other value, such as 0 or 10 and above, hides both, so rank 10 shows no
    /// icon.
    /// </summary>
    protected void OnSetRankIcon(int rank) {
        iconRank.gameObject.SetActive(true);
        iconRankBg.gameObject.SetActive(true);

        if (rank == 1) {
            iconRank.spriteName = "icon_ranking_01";
            iconRankBg.spriteName = "bg_no1";
        }
        else if (rank == 2) {
            iconRank.spriteName = "icon_ranking_02";
            iconRankBg.spriteName = "bg_no2";
        }
        else if (rank == 3) {
            iconRank.spriteName = "icon_ranking_03";
            iconRankBg.spriteName = "bg_no3";
        }
        else if (rank > 3 && rank < 10) {
            iconRank.spriteName = "icon_ranking_04";
            iconRankBg.gameObject.SetActive(false);
        }
        else {
            iconRank.gameObject.SetActive(false);
            iconRankBg.gameObject.SetActive(false);
        }
    }
}
