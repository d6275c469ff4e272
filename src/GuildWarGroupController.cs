/*
 * Fills the guild war header: both guilds' names and levels, a role tip, a remaining-time
 * countdown, score markers, the side-switch button and the push button. OnSet(GuildWarInfoModel)
 * runs first: it stores the model that OnSet(GuildWarLobbyInfoModel) reads, and it rebuilds the
 * own guild name that the lobby overload extends. Several parts read
 * GuildWarManager.Instance.guildWarInfo.warStatus, where 0 enables the tip, timer, scores and push
 * button. UIGuildTowerManager.Instance.isEnemyWarField picks the side-dependent texts and icons.
 */
using UnityEngine;
using System.Collections;
using KritikaMobile.Network.Model;
using System;
using System.Text;
using Locale;

public class GuildWarGroupController : MonoBehaviour
{
    public UILabel labelMyGuildLevel;
    public UILabel labelMyGuildName;
    public UILabel labelMyScore;

    public UILabel labelGuildWarTimer;

    public UILabel labelEnemyGuildLevel;
    public UILabel labelEnemyGuildName;
    public UILabel labelEnemyScore;

    public GameObject myGuildScore;
    public GameObject enemyGuildScore;

    public UIButton buttonSendPush;

    public UISprite iconButtonGuildWarTypeChange;
    public UILabel labelButtonGuildWarTypeChange;
 
    public UILabel labelGuildWarTip;
 
    public GameObject iconMyGuildTitle;
    public GameObject iconEnemyGuildTitle;

    GuildWarInfoModel guildWarInfo;
    GuildWarLobbyInfoModel guildWarLobbyInfo;

    TimeSpan timeSpan;

    StringBuilder builder = new StringBuilder();

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnSet(GuildWarInfoModel _info)
    {
        guildWarInfo = _info;

        builder.Length = 0;
        // The own guild name is wrapped in an NGUI color tag; [-] closes the color.
        builder.Append("[13dbff]");
        builder.Append(guildWarInfo.teamInfos[0].name);
        builder.Append("[-]");
        labelMyGuildName.text = builder.ToString();
        labelMyGuildLevel.text = guildWarInfo.teamInfos[0].level.ToString();
        
        // Enemy labels are left unchanged when only one team is listed.
        if (guildWarInfo.teamInfos.Count == 2)
        {
            labelEnemyGuildName.text = guildWarInfo.teamInfos[1].name;
            labelEnemyGuildLevel.text = guildWarInfo.teamInfos[1].level.ToString();
        }

        // 전쟁 대기 상태에서만 보인다.
        labelGuildWarTip.text = string.Empty;
        if (global::GuildWarManager.Instance.guildWarInfo.warStatus == 0)
        {
            if (global::UIGuildTowerManager.Instance.isEnemyWarField)
            {
                labelGuildWarTip.text = (guildWarInfo.attacker) ? Locale.Locale.Localize("UI.GuildWar.AttackMemberTip") : Locale.Locale.Localize("UI.GuildWar.NotAttackMemberTip");
            }
            else
            {
                labelGuildWarTip.text = (guildWarInfo.defender) ? Locale.Locale.Localize("UI.GuildWar.DefensiveMember") : Locale.Locale.Localize("UI.GuildWar.NotDefensiveMember");
            }
        }

        // remainTime arrives in milliseconds and is shown as hours and minutes.
        timeSpan = TimeSpan.FromMilliseconds(guildWarInfo.remainTime);

        labelGuildWarTimer.text = StaticFunctions.GetFormattedHMTimer(timeSpan);

        // Stops any timer chain left by an earlier OnSet before a new one is started below.
        StopAllCoroutines();
        if (global::GuildWarManager.Instance.guildWarInfo.warStatus == 0)
        {
            StartCoroutine(UpdateTimeLabel(labelGuildWarTimer, timeSpan));
        }
        else
        {
            // Outside status 0 the enemy name, level and timer are blanked.
            labelEnemyGuildName.text= string.Empty;
            labelEnemyGuildLevel.text = string.Empty;
            labelGuildWarTimer.text = string.Empty;
        }

        // The push button needs status 0 and either a master, or a commander whose authority is 0.
        buttonSendPush.gameObject.SetActive(global::GuildWarManager.Instance.guildWarInfo.warStatus == 0
                && (global::PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.grade == (int)global::GuildMember.GradeType.MASTER
               || (global::PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.grade == (int)global::GuildMember.GradeType.COMMANDER
		               && global::PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 0)));
    }

    public void OnSet(GuildWarLobbyInfoModel _info)
    {
        guildWarLobbyInfo = _info;

        // 공격팀 이면서 적진 일 경우 내길드 명 옆에 공격 양 표시
        if (global::UIGuildTowerManager.Instance.isEnemyWarField && guildWarInfo.attacker)
        {
            builder.Length = 0;
            builder.Append("[13dbff]");
            builder.Append(labelMyGuildName.text);
            builder.Append("[-]");
            builder.Append(" ");
            // The count turns red once no battles remain, white otherwise.
            builder.Append(guildWarLobbyInfo.remainBattleCount <= 0 ? "[ff0000]" : "[ffffff]");
            builder.Append(String.Format(Locale.Locale.Localize("UI.GuildWar.AttackCount"), guildWarLobbyInfo.remainBattleCount.ToString(), StaticData.Constants.GUILD_WAR_COUNT_MAX
                , this.ToString()));
            builder.Append("[-]");
            labelMyGuildName.text = builder.ToString();
        }
    }

    // 점수 표시
    public void OnSetGuildScore(int _ourTowerScore, int _ourMemScore, int _theirTowerScore, int _theirMemScore)
    {
        // Member scores include tower scores, so member markers get the difference: tower 2 of
        // member 5 marks 2 towers and 3 members.
        SetGuildScore(myGuildScore, _ourTowerScore, _ourMemScore - _ourTowerScore);
        SetGuildScore(enemyGuildScore, _theirTowerScore, _theirMemScore - _theirTowerScore);

        labelMyScore.text = _ourMemScore.ToString();
        labelEnemyScore.text = _theirMemScore.ToString();

        // Outside status 0 the numbers are blanked, but the markers stay.
        if (global::GuildWarManager.Instance.guildWarInfo.warStatus != 0)
        {
            labelMyScore.text = string.Empty;
            labelEnemyScore.text = string.Empty;
        }
    }

    // 우리진영 <-> 적 진영 변경 업데이트
    public void SetIsEnemyField()
    {
        // The button offers the other side: on the enemy field it shows our forces, and the
        // reverse.
        iconButtonGuildWarTypeChange.spriteName = (UIGuildTowerManager.Instance.isEnemyWarField)
                                                  ? "icon_ourforces"
                                                  : "icon_enemyforces";

        labelButtonGuildWarTypeChange.text = (UIGuildTowerManager.Instance.isEnemyWarField)
                                                 ? Locale.Locale.Localize("UI.GuildWar.OurForce")
                                                 : Locale.Locale.Localize("UI.GuildWar.EnemyField");

        iconMyGuildTitle.SetActive(!UIGuildTowerManager.Instance.isEnemyWarField);
        iconEnemyGuildTitle.SetActive(UIGuildTowerManager.Instance.isEnemyWarField);
    }

    // Out [Tower / Mem]
    void SetGuildScore(GameObject _target, int _deadTowerCnt, int _deadMemCnt)
    {
        UISprite[] sprites = _target.GetComponentsInChildren<UISprite>();

        foreach (UISprite sprite in sprites)
        {
            // Every child sprite name is expected to be a kind and a number joined by '_', such as
            // Tower_0; a name without a number after '_' makes Convert throw.
            string[] splits = sprite.name.Split('_');
            int index = Convert.ToInt32(splits[1]);

            if (splits[0] == "Tower")
            {
                // Markers below the count are filled: count 2 fills Tower_0 and Tower_1 and leaves
                // Tower_2 empty.
                sprite.spriteName = (index < _deadTowerCnt) ? "icon_score_01" : "icon_score_02";
            } 

            if (splits[0] == "Member")
            {
                sprite.spriteName = (index < _deadMemCnt) ? "icon_score_01" : "icon_score_02";
            } 
        }
    }

    /// <summary>
    /// Waits a second, subtracts it, redraws labelGuildWarTimer and starts a fresh copy, with no
    /// end condition. Only StopAllCoroutines in OnSet or disabling the object ends the chain. The
    /// timeLabel parameter is passed along, but the text always goes to labelGuildWarTimer.
    /// </summary>
    public IEnumerator UpdateTimeLabel(UILabel timeLabel, TimeSpan timeSpan)
    {
        yield return new WaitForSeconds(1.0f);
        
        timeSpan -= new TimeSpan(0, 0, 1);

        labelGuildWarTimer.text = StaticFunctions.GetFormattedHMTimer(timeSpan);

        StartCoroutine(UpdateTimeLabel(labelGuildWarTimer, timeSpan));
    }
}
