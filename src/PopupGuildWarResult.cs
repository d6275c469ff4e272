/*
 * Shows the result of the last guild war. Init returns without showing anything when the result is
 * INVALID. Otherwise it shows the popup, turns on the win, draw or lose object, and fills both
 * guilds' level, name and score labels. It then writes the guild coins for that outcome, taken
 * from SCORE, into a localized line.
 */
using UnityEngine;
using Lobby;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;

public class PopupGuildWarResult : PopupWindow
{
    // 지난 대전 결과 (GuildWarInfoModel.prevBattleResult). 0 은 대전 기록 없음.
    public enum RESULT { INVALID = 0, WIN = 1, LOSE = 2, DRAW = 3 }

    // 결과별로 얻는 길드 코인.
    public enum SCORE { LOSE = 0, DRAW = 1, WIN = 3 }

    //승
    [SerializeField]
    private GameObject win;

    //무
    [SerializeField]
    private GameObject draw;

    //패
    [SerializeField]
    private GameObject lose;

    [SerializeField]
    private UILabel playerGuildLevel;

    [SerializeField]
    private UILabel playerGuildName;

    [SerializeField]
    private UILabel playerGuildScore;

    [SerializeField]
    private UILabel opponentGuildLevel;

    [SerializeField]
    private UILabel opponentGuildName;

    [SerializeField]
    private UILabel opponentGuildScore;    

    [SerializeField]
    private UILabel guildWarResultLabel;


    public void Init(int result, int playerScore, int opponentScore, string playerName, int playerLevel, string opponentName, int opponentLevel)
    {
        if(result == (int)RESULT.INVALID)
            return;
        
        int gainedGuildCoin = 0;

        Show();

        // Only LOSE and DRAW are tested. Any other nonzero code, including values outside the
        // enum, takes the win branch and shows 3 coins.
        if(result == (int)RESULT.LOSE)
        {
            gainedGuildCoin = (int)SCORE.LOSE;
            lose.SetActive(true);
        }
        else if(result == (int)RESULT.DRAW)
        {
            gainedGuildCoin = (int)SCORE.DRAW;
            draw.SetActive(true);   
        }
        else
        {
            gainedGuildCoin = (int)SCORE.WIN;
            win.SetActive(true);
        }

        playerGuildLevel.text = playerLevel.ToString();
        playerGuildName.text = playerName;
        playerGuildScore.text = playerScore.ToString();

        opponentGuildLevel.text = opponentLevel.ToString();
        opponentGuildName.text = opponentName;
        opponentGuildScore.text = opponentScore.ToString();

        // The coin amount is the enum value passed into the localized format. A draw passes 1 and
        // a loss passes 0.
        guildWarResultLabel.text = string.Format(Locale.Locale.Localize("UI.GuildWar.Result.Score"), gainedGuildCoin);
    }
}
