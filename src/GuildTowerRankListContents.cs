/*
 * Fills one row of the guild tower damage ranking from a GuildTowerBattleMemberModel: a medal icon
 * and background for the top three, the rank number, the member's level and name, and damage with
 * its count. Index is the zero-based row set by the list controller, and SelectedTabType chooses
 * between best single damage and total damage.
 */
using System;
using System.Text;
using UnityEngine;
using KritikaMobile.Network.Model;
using StaticData;

public class GuildTowerRankListContents : MonoBehaviour
{
    public UISprite iconGuildTowerRank;
    public UISprite iconGuildTowerRankBg;
    public UILabel labelRank;
    public UILabel labelGuildMemberName;
    public UILabel labelDamage;
    public TabType SelectedTabType;
    public enum TabType
    {
        MaxDamage,
        TotalDamage
    }

    private int index;
    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    private bool selectFlag;
    public bool IsSelected
    {
        get { return selectFlag; }
        set { selectFlag = value; }
    }

    public void OnSetData(GuildTowerBattleMemberModel _info)
    {
        // Shared buffer from the UIStringBuilder singleton, so Length is reset before each use.
        StringBuilder builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

        // icon
        iconGuildTowerRank.gameObject.SetActive(index + 1 < 4);
        // Only indexes 0-2 (ranks 1-3) get a medal; index 1 gives icon_ranking_02.
        if (iconGuildTowerRank.gameObject.activeSelf)
        {
            builder.Length = 0;
            builder.Append("icon_ranking_0");
            builder.Append(index + 1);
            iconGuildTowerRank.spriteName = builder.ToString();
        }

        // ranking bg
        iconGuildTowerRankBg.gameObject.SetActive(index + 1 < 4);
        // Same rule for the background: index 0 gives bg_no1.
        if (iconGuildTowerRankBg.gameObject.activeSelf)
        {
            builder.Length = 0;
            builder.Append("bg_no");
            builder.Append(index + 1);
            iconGuildTowerRankBg.spriteName = builder.ToString();
        }

        // Guild Rank
        labelRank.text = (index + 1).ToString();

        // Gulid Member Lev & Name
        StringBuilder guildMemLevNameTxt = new StringBuilder();
        guildMemLevNameTxt.AppendFormat("{0} {1}", string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.characterLevel.ToString()), _info.characterName.ToString());
        labelGuildMemberName.text = guildMemLevNameTxt.ToString();

        // Guild Damage
        string rankText = (SelectedTabType == TabType.MaxDamage) ? Locale.Locale.GetFormattedNumber(_info.maxDamage) : Locale.Locale.GetFormattedNumber(_info.damage);
        // Example: on the total tab with totalCount 7, the text is the formatted damage followed
        // by " (7)".
        builder.Length = 0;
        builder.Append(rankText);
        builder.Append(" (");
        builder.Append(_info.totalCount);
        builder.Append(")");

        labelDamage.text = builder.ToString();
    }
}
