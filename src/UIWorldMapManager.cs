/*
 * Drives the world map screen. Init turns each episode in the static data into a WorldMapData
 * entry, giving it a cleared-stage count and an open or locked state from the player's stage
 * licences. It hands the list to the list controller and the count to the button controller. Both
 * controllers report selections back through OnChangeSelect, which plays a sound and sends the
 * same index to both so they stay in step. Escape on Android or in the Windows editor closes the
 * topmost popup or goes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using StaticData;

public class UIWorldMapManager : SingletonMonoBehaviour<UIWorldMapManager>
{
	public enum PopupType
	{
		None,
		Error,
	}

	private enum ButtonType
	{
		Button_GoLobby,
		Button_Help,
	}

	public enum State
	{
		Open,
		Lock,
		CommingSoon,
	}

	public enum ErrorType
	{
		Success = 0,
	}

	public WorldMapListController worldMapListController;
	public WorldMapButtonController worldMapButtonController;
	public GameObject helpPopup;

	/// <summary>
	/// Set by click handlers in both controllers so that the list controller's next mouse release
	/// keeps that selection instead of snapping to the nearest item; that release clears it again.
	/// </summary>
	public bool isButtonClick = false;

	[HideInInspector]
	public PopupType popupType;

	public class WorldMapData
	{
		public string EpisodeId;
		public string Name;
		public State State;
		public int MaxCount;
		public int CurrentCount;
		public string stageIconPath;
		/// <summary>
		/// GetWorldList leaves this at zero; WorldMapListController.OnSetListData sets it to the
		/// entry's position in the list.
		/// </summary>
		public int index;
	}

	//-------------------------------
	// Singleton
	//-------------------------------
	public override void Init()
	{
		List<WorldMapData> worldMapDataList = GetWorldList();

		worldMapButtonController.OnSetListData(worldMapDataList.Count);
		worldMapListController.OnSetListData(worldMapDataList);
	}

	private void Update()
	{
		//-----------------------------------
		// Backボタンをチェック
		//-----------------------------------
		if ((Application.platform == RuntimePlatform.Android) ||
			(Application.platform == RuntimePlatform.WindowsEditor))
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				GameObject go = GameObject.Find("PopupFunctionallyList");
				GameObject selectgo = GameObject.Find("PopupItemBuying");
				// Each Escape press closes one layer, in this order: generic popup, item buying
				// popup, function list popup, help popup. Only when none is open does it act as
				// the lobby button.
				if (popupType != PopupType.None)
				{
					Popup.HidePopup("Popup");
					popupType = PopupType.None;
				}
				else if (selectgo != null)
				{
					selectgo.GetComponent<PopupItemBuying>().Hide();
				}
				else if (go != null)
				{
					go.GetComponent<PopupFunctionallyList>().Hide();
				}
				else if (helpPopup.gameObject.activeSelf)
				{
					helpPopup.gameObject.SetActive(false);
				}
				else
				{
					GameObject lobbyButton = GameObject.Find("Button_GoLobby");
					OnClickButtonEvent(lobbyButton);
				}
			}
		}
	}


	private List<WorldMapData> GetWorldList()
	{
		List<WorldMapData> wordMapDataList = new List<WorldMapData>();

		foreach (EpisodeStaticData data in StaticDataManager.Instance.episodeInfo.Values)
		{
			WorldMapData wordMapData = new WorldMapData();
			wordMapData.EpisodeId = data.Id;
			wordMapData.Name = data.Name;
			wordMapData.CurrentCount = WorldMapProcessCount(data.Id);
			// Open needs just one free or licensed stage, so a world can be Open while
			// CurrentCount is still below MaxCount.
			wordMapData.State = IsWorldMapUnlocked(data.Id) ? State.Open : State.Lock;
			wordMapData.MaxCount = data.stageList.Count;
			wordMapData.stageIconPath = data.EpImagePath;
			wordMapDataList.Add(wordMapData);
		}
		return wordMapDataList;
	}

	/// <summary>
	/// Counts stages that need no licence or whose licence has clearEasy set. For example, five
	/// stages with two free, one licensed and cleared on easy, and two licensed but not cleared
	/// give 3.
	/// </summary>
	private int WorldMapProcessCount(string episodeId)
	{
		int currentCount = 0;

		foreach (string stageId in StaticDataManager.Instance.episodeInfo[episodeId].stageList)
		{
			if (StaticDataManager.Instance.stageInfo[stageId].IsRequireLicense == false
				|| (PlayerManager.Instance.StageLicenseDic.ContainsKey(stageId)
				&& PlayerManager.Instance.StageLicenseDic[stageId].clearEasy))
				currentCount++;
		}

		return currentCount;
	}

	/// <summary>
	/// Unlike the count above, holding a licence is enough here, cleared or not. An episode with no
	/// stages comes out false.
	/// </summary>
	private bool IsWorldMapUnlocked(string episodeId)
	{
		foreach (string stageId in StaticDataManager.Instance.episodeInfo[episodeId].stageList)
		{
			if (StaticDataManager.Instance.stageInfo[stageId].IsRequireLicense == false
				|| PlayerManager.Instance.StageLicenseDic.ContainsKey(stageId))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Stores the episode's first stage id, so the episode needs at least one stage. It then clears
	/// the previous-scene stack before loading stage selection.
	/// </summary>
	public void RequestSelectWorld(string episodeId)
	{
		PlayerPrefsManager.Instance.SetString("SelectedStageId",
			StaticDataManager.Instance.episodeInfo[episodeId].stageList[0]);
		PlayerManager.Instance.ClearPrevSceneStack();
		SceneLoader.Load(StaticdataConstants.SELECT_STAGE, null, false, false, null);
	}

	// ButtonEvent
	public void OnClickButtonEvent(GameObject _go)
	{
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// The clicked object's name must match a ButtonType member exactly, or Enum.Parse throws.
		switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
			case ButtonType.Button_GoLobby:
				{
					SceneLoader.LoadBack();
					break;
				}
			case ButtonType.Button_Help:
				{
					helpPopup.GetComponent<PopupWindow>().Show();
					break;
				}
		}
	}

	/// <summary>
	/// Every selection, whether from a button, a list tap, a drag release or the first selection,
	/// ends here, so both controllers always get the same index.
	/// </summary>
	public void OnChangeSelect(int index)
	{
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/WoldMapSelect";
		gameObject.GetComponent<UISoundController>().Play();

		worldMapButtonController.OnSelectIndex(index);
		worldMapListController.OnSelectIndex(index);
	}

	private void SendPopupOk()
	{
		popupType = PopupType.None;
	}

	private void SendPopupNo()
	{
		popupType = PopupType.None;
	}
}
