/*
 * One guild member row in the attacker selection list. OnSetData binds the member, the event
 * handler and a shared list of attacker character IDs, and shows the row as selected when its ID
 * is in that list. OnClickSelect adds to or removes from that same list object, so other rows and
 * the handler see the change, and then tells the handler. Members of grade 0 cannot change the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Locale;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class GuildWarSelectAttackerContents : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelPower;
    public UILabel labelLastPlayTime;
    public UILabel labelLevel;
    public UISprite iconClass;
    public GameObject objectAwakeningEffect;
    public GameObject objectSuperAwakeningEffect;
    public GameObject objectSelectedIcon;
    public GameObject buttonSelect;
    public GameObject buttonRelease;

    private int index;

    private GuildWarSelectAttackerEventHandler eventHandler;
    private List<string> attackerList;

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public bool selected { get; set; }
    public GuildMember info { get; set; }

    public void OnSetData(GuildMember _info, GuildWarSelectAttackerEventHandler _eventHandler, List<string> _attackerList)
    {
        eventHandler = _eventHandler;
        info = _info;
        attackerList = _attackerList;

        labelName.text = _info.name;

        iconClass.spriteName = StaticDataManager.Instance.ClassInfo[_info.classType.ToString()].friendSpriteName;

        // 상위각 캐릭터는 이펙트 추가
        objectAwakeningEffect.SetActive((int)_info.classType >= 100 && (int)_info.classType < 200);
        // Class codes of 200 and up show the super effect, 100 to 199 only the effect above, and
        // codes below 100 show neither.
        objectSuperAwakeningEffect.SetActive((int)_info.classType >= 200);

        labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());

        // The time since last access is shown as absolute day, hour and minute parts. For example,
        // 1 day 3 h 5 m gives "1 3 5" with the localised unit after each number, placed into the
        // "before" text.
        TimeSpan timeSpan = TimeUtil.GetPeriod(_info.lastAccessTime);
        string day = Mathf.Abs(timeSpan.Days).ToString() + Locale.Locale.Localize("UI.Common.Day");
        string hour = Mathf.Abs(timeSpan.Hours).ToString() + Locale.Locale.Localize("UI.Common.Hour");
        string minute = Mathf.Abs(timeSpan.Minutes).ToString() + Locale.Locale.Localize("UI.Common.Minute");
        // The shared buffer is cleared by setting Length to 0 before each use, and copied out with
        // ToString right away.
        StringBuilder loginTime = UIStringBuilder.Instance.buffer;
        loginTime.Length = 0;
        loginTime.AppendFormat(Locale.Locale.Localize("UI.Friend.Before"), (day + " " + hour + " " + minute));
        labelLastPlayTime.text = loginTime.ToString();

        // Selection state comes from the shared list, not from any earlier state of this row.
        if (attackerList.Contains(info.characterId))
        {
            buttonSelect.SetActive(false);
            buttonRelease.SetActive(true);
            objectSelectedIcon.SetActive(true);
            selected = true;
        }
        else
        {
            buttonSelect.SetActive(true);
            buttonRelease.SetActive(false);
            objectSelectedIcon.SetActive(false);
            selected = false;
        }

        labelPower.text = string.Format(Locale.Locale.Localize("UI.Status.PowerValue"), _info.power);
    }

    public void OnClick()
    {
        eventHandler.OnClickDetailInfo(info.name);
    }

    public void OnClickSelect(GameObject objectBtn)
    {
        // 병사는 할 수 없다.
        if (PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 0)
            return;

        // Grade 0 members have already returned above, so no change is made for them.
        string _characterId = info.characterId;

        // The button is told apart by its GameObject name; any name other than "ButtonSelect" is
        // treated as release.
        if (objectBtn.name == "ButtonSelect")
        {
            // 최대치 이상으로는 추가 할 수 없다.
            if (attackerList.Count >= Constants.GUILD_WAR_ATTACKER_MAX)
                return;

            // At the cap, the method returns before this line, so the list, the row and the
            // handler all stay unchanged.
            attackerList.Add(_characterId);

            buttonSelect.SetActive(false);
            buttonRelease.SetActive(true);
            objectSelectedIcon.SetActive(true);
            selected = true;
        }
        else
        {
            // Removing an ID that is not in the list leaves the list unchanged, but the row is
            // still reset and the handler is still called.
            attackerList.Remove(_characterId);

            buttonSelect.SetActive(true);
            buttonRelease.SetActive(false);
            objectSelectedIcon.SetActive(false);
            selected = false;
        }

        eventHandler.OnClick(info);
    }
}
