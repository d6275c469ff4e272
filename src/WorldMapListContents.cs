/*
 * Shows one world in the map list. OnSetData copies a WorldMapData into public fields that
 * WorldMapListController reads, and sets the icon, the state badge and the labels.
 * OnSetStageInfoVisible switches the details on or off when the selection changes.
 */
using UnityEngine;

public class WorldMapListContents : MonoBehaviour
{
	public UISprite IconStage; // 스테이지 이미지
	public GameObject IconState;
	public GameObject Info; // 스테이지 설명
	public GameObject IconClear; 

	public string stageId;
	public string stageName;
	public int index;
	public UIWorldMapManager.State state;

	public void OnSetData(UIWorldMapManager.WorldMapData data)
	{
		stageId = data.EpisodeId;
		state = data.State;
		stageName = data.Name;
		index = data.index;

		if(IconStage != null)
		{
			IconStage.spriteName = data.stageIconPath;
			// Sets the sprite to its native size before the 1.2 scale enlarges it.
			IconStage.MakePixelPerfect();
			IconStage.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		}

		// CommingSoon has no case here, so its icons stay as the prefab sets them.
		switch (data.State)
		{
			case UIWorldMapManager.State.Lock:
			{
				// Icon
				if (IconState != null)
				{
					IconState.SetActive(true);
					IconState.GetComponent<UISprite>().spriteName = "icon_stagelock";
				}
				if (IconClear != null)
				{
					IconClear.SetActive(false);
				}
				break;
			}
			case UIWorldMapManager.State.Open:
			{
				// Icon
				if (IconState != null)
				{
					IconState.SetActive(true);
					IconState.GetComponent<UISprite>().spriteName = "icon_battle";
				}

				// 최종 스테이지의 진행 갯수 
				if (data.CurrentCount == data.MaxCount)
				{
					// Icon
					if (IconState != null) IconState.SetActive(false);
					if (IconClear != null) IconClear.SetActive(true);
				}
				break;
			}
		}

		if (Info != null)
		{
			UILabel[] array = Info.GetComponentsInChildren<UILabel>();
			foreach (UILabel label in array)
			{
				if (label.name == "Label_Name")
				{
					label.text = data.Name;
				}
				if (label.name == "Label_Cont")
				{
					// Shows progress as counted stages over total, for example "3 / 5".
					label.text = data.CurrentCount.ToString() + " / " + data.MaxCount.ToString();
				}
			}
		}
	}

	public void OnSetStageInfoVisible(bool value)
	{
		Info.SetActive(value);
		// A locked world is drawn at half alpha unless it is the selected one.
		IconStage.alpha = (value||state==UIWorldMapManager.State.Open) ? 1.0f:0.5f;
	}
}
