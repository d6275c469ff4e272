/*
 * Fills three labels with one guild member's rank, name and supplies count. Index is only stored
 * and does not affect what is displayed.
 */
using UnityEngine;

public class GuildSuppliesRankListContents : MonoBehaviour 
{
	public UILabel labelRank;
	public UILabel labelName;
	public UILabel labelSupplies;
	
	int index;
	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}
	
	public void OnSetData(PopupGuildSupplies.SuppliesGuildMember member)
	{
		labelRank.text = member.rank.ToString();
		labelName.text = member.member.name;
		labelSupplies.text = member.member.supplies.ToString();
	}
}
