/*
 * On enable, requests the guild tower list when the player has both a guild and a membership, and
 * hides both guild war icons. During the 12:00 to 23:30 server-time window, accepted members with
 * a guild id request guild war info, and the response shows the attacker icon, the defender icon
 * or both according to the character's role. A countdown passed in through SetGuildTowerTimer is
 * drawn and decremented each frame.
 */
using System;
using System.Text;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class ShortCutButtonGuild : ShortCutButton {
    
	public GameObject iconGuildWarAttacker;
	public GameObject iconGuildWarDefender;
	public GameObject objectGuildTower;
    public UILabel timerLabel;
    /// <summary>
    /// Remaining tower time; Update counts it down and shows it only while it is positive.
    /// </summary>
    private TimeSpan ttime;

    void OnEnable()
    {
        CharInfo info = PlayerManager.Instance.currentCharacterInfo;

        if (info.guildController.myGuild != null && info.guildController.myGuildMember != null)
        {
            PlayerManager.Instance.guildTowerInfo.RequestGuildTowerList();
        }

		// The icons are reset first so they stay hidden if the request fails or is never sent;
		// only the response turns them on.
		iconGuildWarAttacker.SetActive( false );
		iconGuildWarDefender.SetActive( false );
        DateTime dt = TimeUtil.GetServerTime(AccountManager.Instance.timezoneRawOffset);
        DateTime stime = new DateTime(dt.Year, dt.Month, dt.Day, 12, 0, 0);
        DateTime etime = new DateTime(dt.Year, dt.Month, dt.Day, 23, 30, 0);

        // Both bounds are exclusive, so exactly 12:00:00 or 23:30:00 counts as off air.
        bool isOnAir = dt > stime && dt < etime;
        if (info.guildController.myGuildMember != null && info.guildController.myGuildMember.status == GuildMember.StatusType.ACCEPT && isOnAir)
        {

            IsGuildWarOnAir();
        }
    }


    public override void SetGuildTowerTimer(TimeSpan remainS)
    {
        ttime = remainS;
    }

    void Update()
    {
        if (ttime.TotalSeconds > 0)
        {
            if (timerLabel != null)
            {
                StringBuilder buffer = UIStringBuilder.Instance.buffer;
                buffer.Length = 0;
                timerLabel.gameObject.SetActive(true);
                // Frame time is converted to whole milliseconds and subtracted after drawing, so
                // the label shows the value from before this frame's decrement.
                int d = (int)(Time.deltaTime * 1000);
                buffer.Length = 0;
                // Hours include whole days, so the first field can exceed 24; for example, 1 day 2
                // h 5 min 9 s shows as 26:05:09.
                buffer.Append((ttime.Days * 24 + ttime.Hours).ToString("D2"));
                buffer.Append(":");
                buffer.Append(ttime.Minutes.ToString("D2"));
                buffer.Append(":");
                buffer.Append(ttime.Seconds.ToString("D2"));
                timerLabel.text = buffer.ToString();
                ttime = ttime.Subtract(new TimeSpan(0, 0, 0, 0, d));
            }
        }
        else if (timerLabel != null)
        {
            timerLabel.gameObject.SetActive(false);
        }
    }

	private void IsGuildWarOnAir()
    {
        if( PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember != null
            && PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.guildId != -1 )
		{
			NetworkManager.Instance.RequestAuto( "GuildWar/Info", MessageData.Data( "GuildId", PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.guildId ), OnIsGuildWarOnAir, OnGuildWarError );
		}
	}

    private void OnIsGuildWarOnAir( string response )
	{
		GuildWarInfoModel guildWarInfoModel = LitJson.JsonMapper.ToObject<GuildWarInfoModel>( response );

        DateTime dt = TimeUtil.GetServerTime(AccountManager.Instance.timezoneRawOffset);
        DateTime stime = new DateTime(dt.Year, dt.Month, dt.Day, 12, 0, 0);
        DateTime etime = new DateTime(dt.Year, dt.Month, dt.Day, 23, 30, 0);

        // The window is checked again when the response arrives, since it may have closed while
        // the request was pending; if it has closed, the icons stay hidden.
        bool isOnAir = dt > stime && dt < etime;
        if (isOnAir)
        {
            if (PlayerManager.Instance.currentCharacterInfo.guildWarRole == CharInfo.GuildWarRole.Both)
            {
                iconGuildWarAttacker.SetActive(true);
                iconGuildWarDefender.SetActive(true);

            }
            else if (PlayerManager.Instance.currentCharacterInfo.guildWarRole == CharInfo.GuildWarRole.Attacker)
            {
                iconGuildWarAttacker.SetActive(true);
                iconGuildWarDefender.SetActive(false);

            }
            else if (PlayerManager.Instance.currentCharacterInfo.guildWarRole == CharInfo.GuildWarRole.Defender)
            {
                iconGuildWarAttacker.SetActive(false);
                iconGuildWarDefender.SetActive(true);

            }
            else
            {
                iconGuildWarAttacker.SetActive(false);
                iconGuildWarDefender.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Leaves the icons as OnEnable reset them.
	/// </summary>
	private bool OnGuildWarError( GeneralErrorModel errorModel )
	{
		return false;
	}

}
