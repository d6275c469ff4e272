/*
 * Shows a live five-row ranking of guild tower battle members by maxDamage, with the local player
 * inserted and highlighted. Start copies and sorts the members, appends the player's own entry
 * last, and draws the list. BossDamaged then grows that entry's damage and redraws only the damage
 * column. Each frame, UpdateRank moves the entry up past members with less damage and redraws both
 * columns when its position changes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


public class GuildTowerInGameRankController : MonoBehaviour 
{
	public UILabel labelUserList;
	public UILabel labelDamage;
	public UILabel labelMyDamage;

	/// <summary>
	/// Sorted by maxDamage, highest first, with myInfo kept at index myRank.
	/// </summary>
	List<KritikaMobile.Network.Model.GuildTowerBattleMemberModel> battleMemberList;
	KritikaMobile.Network.Model.GuildTowerBattleMemberModel myInfo;
	int myRank = 0;

	StringBuilder builderUserList = new StringBuilder();
	StringBuilder builderDamage = new StringBuilder();

	public void BossDamaged( long realDamage )
	{
		// maxDamage accumulates the same hits as damage, truncated to int. It is the value the
		// ranking compares.
		myInfo.maxDamage += (int)realDamage;
		myInfo.damage += realDamage;

		UpdateDamageList();
	}

	void UpdateDamageList()
	{
		builderDamage.Remove(0, builderDamage.Length );

		// The window starts four rows above the player so that the player is the last of five
		// rows. With myRank 10, indices 6 to 10 show as ranks 7 to 11. Below index 4, the window
		// starts at the top.
		int index = myRank >= 4 ? myRank - 4 : 0;
		for( int i = 0; index >= 0 && index < battleMemberList.Count && i < 5; ++i, ++index )
		{
			if( index == myRank )
			{
				builderDamage.Append("[00FE01]");
			}

			builderDamage.Append( Locale.Locale.GetFormattedNumber( battleMemberList[index].maxDamage ) );

			if( index == myRank )
			{
				builderDamage.Append("[-]");
			}
			builderDamage.Append("\n");
		}

		labelDamage.text = builderDamage.ToString();
	}

	// Use this for initialization
	void Start () 
	{
		battleMemberList = new List<KritikaMobile.Network.Model.GuildTowerBattleMemberModel>( SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.BattleMemberList );
		battleMemberList.Sort(( x, y ) =>
		                      {
			                        if( x.maxDamage > y.maxDamage ) return -1;
				                    else if( x.maxDamage < y.maxDamage ) return 1;
									else return 0;
		                      });

		myInfo = new KritikaMobile.Network.Model.GuildTowerBattleMemberModel();
		myInfo.damage = 0;
		myInfo.maxDamage = 0;
		myInfo.characterName = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name;

		// The player's entry starts last, so its rank index equals the member count before it is
		// added.
		myRank = battleMemberList.Count;

		battleMemberList.Add( myInfo );


		UpdateRankList();

	}
	
	void UpdateRankList()
	{
		builderUserList.Remove(0, builderUserList.Length );
		builderDamage.Remove(0, builderDamage.Length );

		int index = myRank >= 4 ? myRank - 4 : 0;
		for( int i = 0; index >= 0 && index < battleMemberList.Count && i < 5; ++i, ++index )
		{
			if( index == myRank )
			{
				builderUserList.Append("[00FE01]");
				builderDamage.Append("[00FE01]");
			}


			// The displayed rank is the 1-based list index.
			builderUserList.Append( index + 1 );
			builderUserList.Append(" ");
			builderUserList.Append( battleMemberList[index].characterName );

			builderDamage.Append( Locale.Locale.GetFormattedNumber( battleMemberList[index].maxDamage ) );

			if( index == myRank )
			{
				builderUserList.Append("[-]");
				builderDamage.Append("[-]");
			}

			builderUserList.Append("\n");
			builderDamage.Append("\n");
		}

		labelUserList.text = builderUserList.ToString();
		labelDamage.text = builderDamage.ToString();
	}

	void UpdateRank()
	{
		bool dirty = false;

		while( myRank > 0 )
		{
			// The player moves up only past strictly smaller damage, so on a tie the player stays
			// below the other member.
			if( battleMemberList[myRank - 1].maxDamage < myInfo.maxDamage )
			{
				battleMemberList[myRank] = battleMemberList[myRank - 1];
				--myRank;
				battleMemberList[myRank] = myInfo;

				dirty = true;
			}
			else
			{
				break;
			}
		}

		if( dirty ) UpdateRankList();
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateRank();
	}
}
