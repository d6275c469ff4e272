/*
 * Extends the awakening quest list so its complete button is enabled once the share of completed
 * missions reaches a fixed ratio, rechecked after each full list load and each single quest
 * change.
 */
using System.Collections.Generic;
using StaticData;
using UnityEngine;

public class AwakenPointQuestListController : AwakenQuestListController  
{
	public override void OnSetListData( List<AwakenQuest> _list )
	{
		base.OnSetListData( _list );
		
		buttonComplete.isEnabled = isAwakenAvailable();

		UIScrollView scrollView = transform.parent.GetComponent<UIScrollView>();
		if( scrollView != null )
		{
			scrollView.ResetPosition();
		}
	}

	public override void OnSetDataChange( string questId )
	{
		base.OnSetDataChange( questId );
		
		buttonComplete.isEnabled = isAwakenAvailable();
	}

	private bool isAwakenAvailable()
	{
        // Float division, so 3 completed of 5 gives 0.6 rather than 0.
        float completedRatio = (float)completedCount / maxCount;

		return (completedRatio >= StaticData.Constants.AWAKEN_POINT_MISSION_RATIO) ? true : false;
	}

	public bool isQuestCompletedAll()
	{	
		return (completedCount >= maxCount) ? true : false;
	}
}
