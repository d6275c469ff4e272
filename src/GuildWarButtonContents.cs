/*
 * Rows for guild war ranking lists. GuildWarButtonContents holds the shared labels and two empty
 * SetData overloads. GuildWarContributionButtonContents fills the contribution overload. On a
 * click while the contribution list is shown, it requests that member's character info and opens
 * UIGuildWarManager's character panel with it.
 */
using System.Text;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Locale;
using StaticData;

public class GuildWarButtonContents : MonoBehaviour
{
	protected const string iconName = "icon_ranking_0";
	public UISprite rankIcon;
	public UILabel rankLabel;
	public UILabel contentsLabel;
	public UILabel nameLabel;

	public virtual void SetData(GuildWarContributionModel data)
	{

	}

	public virtual void SetData(GuildWarRankingModel data)
	{

	}
}

public class GuildWarContributionButtonContents : GuildWarButtonContents
{
	public override void SetData(GuildWarContributionModel data)
	{
		if(data == null)
		{
			// No entry for this player: dashes next to the current character's name.
			rankLabel.text = "-";
			contentsLabel.text = "-";
			nameLabel.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name;
		}
		else
		{
			if(rankIcon != null)
			{
				// Ranks 1-3 get their own medal and higher ranks share one: rank 7 gives
				// icon_ranking_04.
				rankIcon.spriteName = iconName + (data.ranking > 3 ? "4" : data.ranking.ToString());
			}

			rankLabel.text = data.ranking.ToString();
			nameLabel.text = data.memberId;
			
			StringBuilder sb = new StringBuilder();
			// Total and today's points with two decimals, e.g. "12.50 / 3.00".
			sb.Append(data.totalPoint.ToString("0.00"));
			sb.Append(" / ");
			sb.Append(data.todaysPoint.ToString("0.00"));
			contentsLabel.text = sb.ToString();
		}
	}

	void OnClick()
	{
		if (SingletonMonoBehaviour<UIGuildWarManager>.Instance.rankingListController.CurrentRankingList is GuildWarRankingListContribution)
		{
			// The name label is the lookup key, so it has to hold the member id set by SetData.
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto(
				"Common/CharacterInfo", 
				MessageData.Data("Name", nameLabel.text), 
				OnRecvDetailInfo, OnDetailInfoError);
		}
	}

	void OnRecvDetailInfo(string data)
	{
		var characterInfo = JsonMapper.ToObject<CharacterInfoModel>(data);
		
		if(characterInfo == null)
			return;
		
		if (SingletonMonoBehaviour<UIGuildWarManager>.Instance.characterInfo != null)
		{
			SingletonMonoBehaviour<UIGuildWarManager>.Instance.characterInfo.gameObject.SetActive(true);
			SingletonMonoBehaviour<UIGuildWarManager>.Instance.characterInfo.OnSetCharacterStatusInfo(characterInfo);
		}
	}
	
	bool OnDetailInfoError(GeneralErrorModel errorModel)
	{
		// Returns false and does nothing else with the error.
		return false;
	}
}
