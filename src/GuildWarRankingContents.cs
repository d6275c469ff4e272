/*
 * Displays one ranking row with rank, guild name and points, and shows a trophy for the top ranks.
 * The int and float overloads of OnSetData leave the row untouched.
 */
using System;
using Locale;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class GuildWarRankingContents : MonoBehaviour
{
    public UILabel rankLabel;
    public UILabel contentLabel;
    public UILabel nameLabel;
    public UISprite trophyIcon;
    
    private int index;

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public void OnSetData(int contributionRank)
    {

    }

    public void OnSetData(float guildRank)
    {

    }

    public void OnSetData(GuildWarRankingModel model)
    {
        // The trophy shows for any ranking of 3 or less and is hidden otherwise.
        if (model.ranking <= 3)
        {
            trophyIcon.gameObject.SetActive(true);
        }
        else 
        {
            trophyIcon.gameObject.SetActive(false);
        }
        rankLabel.text = model.ranking.ToString();
        nameLabel.text = model.guildName.ToString();
        contentLabel.text = model.point.ToString();
    }
}
