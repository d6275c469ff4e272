/*
 * Team arena result popup. SetResult counts won and lost rounds, shows win or lose, and sets one
 * icon per round for each side. SetWinPoint shows the point change. It also shows either progress
 * toward the next round-count reward or a reward notice when a threshold is reached exactly.
 * OnHide closes the popup and loads the team opponent scene.
 */
using System;
using System.Collections.Generic;
using StaticData;

public class PopupTeamArenaResult : PopupWindow, IBackKeyResponse {
	
	public UnityEngine.GameObject win;
	public UnityEngine.GameObject lose;
	
	public UILabel playerScore;
	public UILabel opponentScore;
	
	public UnityEngine.GameObject winCash;
	public UILabel rewardLabel;		

	public UILabel labelRoundReward;

	public List<TeamArenaResultIcon> playerList;		
	public List<TeamArenaResultIcon> opponentList;

	public UnityEngine.GameObject popupRoundReward;
	
	public void SetResult(List<bool> roundResultList)
	{	
		Show();

		// True entries are rounds the player won and false entries rounds the opponent won; [true,
		// false, true] gives 2 to 1.
		var info1 = roundResultList.FindAll(o => { bool d = true; return o == d;}).Count;
		var info2 = roundResultList.FindAll(o => {return !o;}).Count;

		playerScore.text = info1.ToString();
		opponentScore.text = info2.ToString();
		
		// On equal counts neither win nor lose is shown.
		win.SetActive(info1 > info2);
		lose.SetActive(info1 < info2);
		
		for(int i = 0; i<roundResultList.Count; ++i)
		{
			// The opponent icon receives the inverse of the player's result for the same round.
			playerList[i].SetIcon(roundResultList[i], true, i);
			opponentList[i].SetIcon(!roundResultList[i], false, i);
		}
        
        // When fewer than three rounds were played, the third slot is marked as a draw. Both icon
        // lists therefore need at least three entries.
        if(roundResultList.Count<3)
        {
        	playerList[2].SetDraw(true);
			opponentList[2].SetDraw(false);
        }
	}

	public void SetWinPoint(int winPoint, int roundCount)
	{		

		// A win point of zero or more also shows the cash object; a negative point is shown in red
		// with it hidden.
		if(winPoint>=0)
		{
			winCash.SetActive(true);
			rewardLabel.text = "[E8D73BFF]       /           "+string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), winPoint);
				
		}
		else
		{
			winCash.SetActive(false);
			rewardLabel.text = "[FF0000]"+ string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), winPoint);

		}

		List<ExstageRewardItem> list =  SingletonMonoBehaviour<StaticDataManager>.Instance.TeamArenaRoundRewardInfo.RewardList[0].ItemList;

		// Reward entries are considered only while roundCount does not exceed the last entry's
		// MinPoint. The first entry with MinPoint >= roundCount is used. With MinPoints 10, 30, 50
		// and roundCount 25, the entry 30 is picked and 5 remaining is shown. With roundCount 30,
		// the reward popup opens. With roundCount 60, nothing changes.
		if(roundCount<=list[list.Count-1].MinPoint)
		{
			for(int i=0; i<list.Count; ++i)
			{
				if(roundCount<=list[i].MinPoint)
				{
					if(roundCount == list[i].MinPoint)
					{

					labelRoundReward.text = string.Empty;
					// The popup is activated before searching its labels, because
					// GetComponentsInChildren without arguments skips inactive objects.
					popupRoundReward.SetActive(true);
					string rewardString = string.Format(Locale.Locale.Localize("UI.Arena.RoundRewardInfo"), list[i].MinPoint, "[E8D73BFF]["+Locale.Locale.Localize( SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[ list[i].DropRuleId].ItemDescription )+"][-]" );

						UILabel[] labels =  popupRoundReward.GetComponentsInChildren<UILabel>();

						foreach(UILabel ul in labels)
						{
							// The target label is found by its object name, so renaming it in the
							// prefab stops this text from being set.
							if(ul.name=="Label_RoundReward")
							{
								ul.text = rewardString;									
							}
						}

					}
					else
					{
						labelRoundReward.text = string.Format(Locale.Locale.Localize("UI.Arena.RoundRewardArchive"), list[i].MinPoint, Locale.Locale.Localize( SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[ list[i].DropRuleId].ItemDescription ),(list[i].MinPoint-roundCount) );
					}
					
					break;
				}

			}

		}
		
	}

	public void HideRoundReward()
	{
		popupRoundReward.SetActive(false);
	}
	
	private void OnHide()
	{
		Hide();
		// Returns to the team opponent scene for the current stage ID.
		SceneLoader.Load(StaticData.StaticdataConstants.ARENA_TEAMOPPONENT, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
	}
	
	public void PushStack() {}

	public void RemoveStack() {}

	public void BackKeyResponse() {}
}
