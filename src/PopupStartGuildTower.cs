/*
 * Shows the guild tower battle start popup: tower name with a live countdown, description, reward
 * text, remaining entries, boss HP and a damage ranking. Its button clicks become a battle start
 * request, inventory prompts or a push message. Init reads a GuildTowerInfoModel and puts the
 * remaining build time into ttime, which Update counts down every frame while rewriting the name
 * label. Init also chooses the push type the push button would send. The rank tabs wired in Start
 * and the default tab set by Init both go through OnSetRankList, which sorts the model's battle
 * member list in place before handing it to the rank list controller.
 */
using KritikaMobile.Network.Model;
using StaticData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PopupStartGuildTower : PopupWindow
{    
    public enum ButtonType
    {
        Button_Close,
        Button_GameStart,
        Button_SendPush,
    }

    public UISprite                     iconBoss;
    public UISprite                     iconTowerType;
    public UILabel                      labelTowerName;
    public UILabel                      labelTowerDesc;
    public UILabel                      labelMyRank;
    public UILabel                      labelRewardName;
    public UILabel                      labelRewardGsp;
    public UILabel                      labelTowerEncountNum;
    public UILabel                      labelTowerTip;
    public IncreaseprogressBar          bossHpGauge;

    public UIButton                     buttonPush;

    public GuildTowerRankListController GuildTowerRankListController;

    public List<UIToggle>               tabs = new List<UIToggle>();
    /// <summary>
    /// Selects the sort key for the ranking and the damage value shown in the my-rank label.
    /// </summary>
    GuildTowerRankListContents.TabType  selectedTabType;

    GuildTowerInfoModel info;
    GuildTowerData guildTowerData;
    string strRemainTime = "00:00:00";
    string strCurrentFloor = string.Empty;
    /// <summary>
    /// This is counted down by Update each frame. While it stays positive, the name label is
    /// rebuilt with the remaining time.
    /// </summary>
    TimeSpan ttime;
    StringBuilder builder = new StringBuilder();

    List<GuildTowerBattleMemberModel> battleMemberList;

    /// <summary>
    /// Stays BATTLE_START unless Init finds low boss HP or little time left. In that case the push
    /// button is hidden anyway, because bTimeUp stays false.
    /// </summary>
    Guild.PushType currentPushType = Guild.PushType.BATTLE_START;

    
    void Start ()
    {        
        // Each tab's Type is the TabType name at the tab's list index, so the list order must
        // follow the enum's member order. A null entry is skipped but still uses up its index.
        for (int i = 0, loopMax = tabs.Count; i < loopMax; ++i)
        {
            UIToggle tab = tabs[i];
            if (null != tab)
            {
                tab.gameObject.GetComponent<TabButtonController>().Type = Enum.GetName(typeof(GuildTowerRankListContents.TabType), i).ToString();
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }
	}
	
    void Update ()
    {
        // Once ttime reaches zero, only strRemainTime is reset, and the name label keeps whatever
        // text it last had.
        if (ttime.TotalSeconds > 0)
        {
            // Frame time is turned into whole milliseconds, dropping any fraction.
            int deltaTime = (int)(Time.deltaTime * 1000);

            builder.Length = 0;
            // Days are folded into hours so long spans still read as hours; for example, 1 day 2 h
            // 5 m 9 s shows "26:05:09".
            builder.Append((ttime.Days * 24 + ttime.Hours).ToString("D2"));
            builder.Append(":");
            builder.Append(ttime.Minutes.ToString("D2"));
            builder.Append(":");
            builder.Append(ttime.Seconds.ToString("D2"));
            strRemainTime = builder.ToString();

            // The label built below shows the time from before this subtraction.
            ttime = ttime.Subtract(new TimeSpan(0, 0, 0, 0, deltaTime));

            builder.Length = 0;
            builder.Append(strCurrentFloor);
            builder.Append(" ");
            builder.Append(guildTowerData.Name);
            builder.Append("[ff0000] (");
            builder.Append(Locale.Locale.Localize("UI.MailContents.limitTime"));
            builder.Append(strRemainTime);
            builder.Append(")[-]");
            labelTowerName.text = builder.ToString();
        }
        else
        {
            strRemainTime = "00:00:00";
        }            
	}

    public void Init(GuildTowerInfoModel _info)
    {
        info = _info;

        string strTowerId = info.towerInfo.strTowerId;
        // This picks the 0-based FloorList index of the floor in play. If finishFloor <= 0 it is
        // 0; if finishFloor equals floor it is finishFloor - 1; otherwise it is finishFloor. For
        // example, floor 3 with finishFloor 3 gives 2, and floor 3 with finishFloor 2 also gives
        // 2.
        int currentFloor = info.towerInfo.finishFloor <= 0 ? 0 : info.towerInfo.finishFloor == info.towerInfo.floor ? info.towerInfo.finishFloor - 1 : info.towerInfo.finishFloor;        
        string strFloor = (currentFloor + 1).ToString();

        strCurrentFloor = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), (strFloor == "0" ? "--" : strFloor));
        
        guildTowerData = StaticDataManager.Instance.guildTowerData[info.towerInfo.strTowerId];

        builder.Length = 0;
        builder.Append("icon_");
        builder.Append(strTowerId);
        iconTowerType.spriteName = builder.ToString();        

        // The remaining time derives from the tower's battleTime and that floor's BuildTowerTime.
        ttime = GuildTowerInfo.RemainTime(info.towerInfo.battleTime, StaticDataManager.Instance.guildTowerData[strTowerId].FloorList[currentFloor].BuildTowerTime);

        builder.Length = 0;
        builder.Append(strCurrentFloor);
        builder.Append(" ");
        builder.Append(guildTowerData.Name);
        builder.Append("[ff0000] (");
        builder.Append(Locale.Locale.Localize("UI.MailContents.limitTime"));
        // On the first Init this is still the initial "00:00:00". Update replaces it with the
        // countdown on the next frame.
        builder.Append(strRemainTime);
        builder.Append(")[-]");
        labelTowerName.text = builder.ToString();

        string desc = "[decdaf]" + string.Format(Locale.Locale.Localize("UI.GuildTower.StartInfo"), _info.towerInfo.floor.ToString()) + "[-]";
        // The description switches to the build wording whenever finishFloor differs from floor.
        if (_info.towerInfo.finishFloor != _info.towerInfo.floor) desc = "[decdaf]" + string.Format(Locale.Locale.Localize("UI.GuildTower.StartBuildInfo"), _info.towerInfo.floor.ToString()) + "[-]";

        labelTowerDesc.text = desc;

        // First-clear reward text is used while finishFloor is below floor, and repeat-clear text
        // otherwise.
        labelRewardName.text = info.towerInfo.finishFloor < info.towerInfo.floor ? string.Format(Locale.Locale.Localize("UI.SelectStage.FirstClearReward"), (string)strCurrentFloor) : string.Format(Locale.Locale.Localize("UI.SelectStage.RepeatClearReward"), (string)strCurrentFloor);
        labelRewardGsp.text = SingletonMonoBehaviour<UIGuildTowerManager>.Instance.rewardGsp.ToString();

        builder.Length = 0;
        // Remaining entries are the max minus the player's count, clamped at 0. No myInfo counts
        // as unused. For example, a max of 3 with count 1 reads "( 2 / 3 )".
        builder.Append(info.myInfo == null ? Constants.GUILD_TOWER_COUNT_MAX : System.Math.Max(Constants.GUILD_TOWER_COUNT_MAX - info.myInfo.count, 0));
        builder.Append(" / ");
        builder.Append(Constants.GUILD_TOWER_COUNT_MAX);
        builder.Append(" )");
        labelTowerEncountNum.text = "( " + builder.ToString();

        builder.Length = 0;
        builder.Append("UI.GuildTower.Tip.");
        builder.Append(strTowerId);
        labelTowerTip.text = Locale.Locale.Localize(builder.ToString());

        // The guard icon differs when the finished floor equals the current floor.
        iconBoss.spriteName = info.towerInfo.finishFloor == info.towerInfo.floor ? "icon_guard01" : "icon_guard";

        // Boss HP with no battle members is shown as full.
        long max = GuildTowerInfo.GetTotalBossHP(strTowerId, info.towerInfo.floor);
        long current = info.battleMemberList == null ? max : GuildTowerInfo.RemainBossHP(max, info.battleMemberList);
        bossHpGauge.OnSetGauege(current, max, true);
        
        bool bTimeUp = false;        

        // Below 30% HP selects BOSS_DEADLY; for example, 20 of 100 gives 0.2.
        if ((double)current / (double)max < 0.3f)
        {
            currentPushType = Guild.PushType.BOSS_DEADLY;
            bTimeUp = GuildTowerInfo.EnablePush(_info.towerInfo.pushFlag, Guild.PushType.BOSS_DEADLY);
        }

        // This check runs second, so with under two hours left BATTLE_TIMEUP replaces BOSS_DEADLY.
        // It also replaces bTimeUp with the result for the time-up type.
        if (ttime.TotalHours < 2)
        {
            currentPushType = Guild.PushType.BATTLE_TIMEUP;
            bTimeUp = GuildTowerInfo.EnablePush(_info.towerInfo.pushFlag, Guild.PushType.BATTLE_TIMEUP);
        }

        // The push button is visible only when the chosen push type is enabled in pushFlag. The
        // member must also be grade 2, or grade 1 with authority 0.
        if (bTimeUp && (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2 ||
            (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1 &&
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 0))
        )
        {
            buttonPush.gameObject.SetActive(true);
        }
        else
        {
            buttonPush.gameObject.SetActive(false);
        }


        //랭킹
        tabs[0].value = true;
        // Each Init resets the ranking to the first tab and the MaxDamage sort before filling the
        // list.
        selectedTabType = GuildTowerRankListContents.TabType.MaxDamage;

        OnSetRankList();
    }

    void OnClickEvent(GameObject _go)
    {
        if (null == _go.GetComponent<UISoundController>())
        {
            _go.AddComponent<UISoundController>();
        }
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_Close:
                {
                    Hide();
                }

                break;
            case ButtonType.Button_GameStart:  // 게임 시작
                {
                    // The checks run in order: full inventory, then full socket inventory, then
                    // full meteor inventory. Any hit shows its prompt and no battle request is
                    // sent.
                    if (SingletonMonoBehaviour<UIGuildTowerManager>.Instance.isInvenFull)
                    {
                        Popup.ShowPopupInventoryFull("Root Panel");

                        SingletonMonoBehaviour<UIGuildTowerManager>.Instance.popupType = UIGuildTowerManager.PopupType.None;
                    }
                    else if (SingletonMonoBehaviour<UIGuildTowerManager>.Instance.isSocketInvenFull)
                    {
                        SingletonMonoBehaviour<UIGuildTowerManager>.Instance.popupType = UIGuildTowerManager.PopupType.RequestOpenSocketSlot;

                        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
                    }
                    else if (SingletonMonoBehaviour<UIGuildTowerManager>.Instance.isMeteorInvenFull)
                    {                                                

                        // Choosing Yes on the meteor prompt loads the meteor scene.
                        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Meteor.RequestOpenSlot", 16, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), delegate()
                        {
                            SceneLoader.Load(StaticdataConstants.SCENE_METEOR);
                        }, null);
                    }
                    else
                    {
                        //길드 보스전을 진행한다.
                        SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.showGuildWarPage = SingletonMonoBehaviour<UIGuildTowerManager>.Instance.selectedPage;

                        // Starts the battle for StageManager's current stage id after storing the
                        // selected page on the DontDestroyOnLoadManager instance.
                        SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestStartGuildTower(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);                     
                    }
                }

                break;
            case ButtonType.Button_SendPush:
                {
                    // Sends the push type chosen in Init, then hides the button so this popup
                    // cannot send it a second time.
                    SingletonMonoBehaviour<UIGuildTowerManager>.Instance.SendPush(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, currentPushType);

                    OnSendPushMessage();
                }

                break;
            default:
                break;
        }
    }    

    void OnSendPushMessage()
    {        
        buttonPush.gameObject.SetActive(false);
        
    }

    void OnSelectTab()
    {
        // A toggle group raises onChange for the tab turning off as well. Only the tab turning on
        // is handled, by parsing the Type string that Start assigned.
        if (UIToggle.current.value)
        {
            selectedTabType = (GuildTowerRankListContents.TabType)(GuildTowerRankListContents.TabType)System.Enum.Parse(typeof(GuildTowerRankListContents.TabType), UIToggle.current.GetComponent<TabButtonController>().Type);

            OnSetRankList();
        }
    }

    void OnSetRankList()
    {
        // Tab changes can arrive before Init has supplied a model, so nothing happens until then.
        if (info == null)
            return;
        
        // The rank list is hidden when there are no battle members.
        GuildTowerRankListController.gameObject.SetActive(info.battleMemberList != null && info.battleMemberList.Count > 0);
        
        if (info.battleMemberList != null)
        {
            // This sorts descending by maxDamage or damage. The sort is in place, so the model's
            // own list order changes and OnSetSetGuildTowerMyRank reads ranks from it.
            if (selectedTabType == GuildTowerRankListContents.TabType.MaxDamage) info.battleMemberList.Sort((a, b) => b.maxDamage.CompareTo(a.maxDamage));
            else info.battleMemberList.Sort((a, b) => b.damage.CompareTo(a.damage));
        }

        GuildTowerRankListController.SelectedTabType = selectedTabType;
        GuildTowerRankListController.GuildTowerRankListData = info.battleMemberList;
        OnSetSetGuildTowerMyRank();
    }

    /// <summary>
    /// With no myInfo or no member list, the label shows "--" and 0.
    /// </summary>
    void OnSetSetGuildTowerMyRank()
    {
        if (info.myInfo == null || info.battleMemberList == null)
            labelMyRank.text = string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), "--", 0);
        else
        {
            // A rank is the 1-based position in the sorted list of the entry whose characterName
            // matches the current character. The damage shown comes from myInfo. If no entry
            // matches, the label keeps its previous text.
            for (int i = 0, loopMax = info.battleMemberList.Count; i < loopMax; ++i)
            {
                if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name == info.battleMemberList[i].characterName)
                {
                    if (selectedTabType == GuildTowerRankListContents.TabType.MaxDamage)
                        labelMyRank.text = string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), (i + 1), Locale.Locale.GetFormattedNumber(info.myInfo.maxDamage));
                    else labelMyRank.text = string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), (i + 1), Locale.Locale.GetFormattedNumber(info.myInfo.damage));
                }
            }
        }
    }
}
