/*
 * Shows a list of team arena war log entries in a popup. SetData destroys the previous rows,
 * creates one prefab row per log under a grid, and stores in player prefs the id of the first log
 * whose type is 1. It then repositions the grid and resets the scroll view. ShowDetailInfo
 * requests a character's info by name; the parsed reply is shown in a detail popup, which is
 * created from Resources when none is assigned. Enabling and disabling the popup registers and
 * unregisters it with the back key manager, so the back key closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;

public class PopupTeamArenaRecord : MonoBehaviour, IBackKeyResponse
{
	public GameObject prefab;
	public UIGrid grid;
	public UILabel labelNoData;
	public PopupCharDetailInfo detailInfo;

	/// <summary>
	/// Rows created by SetData, kept so clearAll can destroy them; Awake creates the list, so it
	/// must run before SetData.
	/// </summary>
	private List<GameObject> items;

	private void Awake()
	{
		items = new List<GameObject>();
	}

	public void SetData(TeamArenaWarLogListModel model)
	{
		// Old rows are cleared even when the new list is null or empty, in which case only the
		// no-data label is shown.
		clearAll();

		if (model.warLogInfoList != null && model.warLogInfoList.Count > 0)
		{
			labelNoData.gameObject.SetActive(false);

			// Only the first log in list order with type 1 sets this; with types [2,1,1] and ids
			// [9,7,5] it stores "7", and with no type-1 log it stores "0".
			long lastWarLogId = 0;

			for (int i = 0; i < model.warLogInfoList.Count; i++)
			{
				GameObject item = (GameObject)Instantiate(prefab);
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;

				TeamArenaRecordItem itemComponent = item.GetComponent<TeamArenaRecordItem>();
				itemComponent.Index = i;
				itemComponent.SetData(model.warLogInfoList[i], this);

				if (model.warLogInfoList[i].type == 1 && lastWarLogId == 0)
				{
					lastWarLogId = model.warLogInfoList[i].warLogId;
				}

				items.Add(item);
			}
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("LastTeamArenaLog", lastWarLogId.ToString());

			grid.Reposition();
			// Expects the grid's parent to carry the UIScrollView.
			grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			labelNoData.gameObject.SetActive(true);
		}
	}

	public void ShowDetailInfo(string name)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Common/CharacterInfo",
			MessageData.Data("Name", name), OnRecvDetailInfo, OnDetailInfoError);
	}

	private void OnRecvDetailInfo(string data)
	{
		CharacterInfoModel model = JsonMapper.ToObject<CharacterInfoModel>(data);
		if (model == null)
			return;

		if (detailInfo == null)
		{
			// The loaded popup is cached in detailInfo, so later replies reuse it instead of
			// loading again.
			GameObject infoObj = Instantiate(Resources.Load("UI/PopupCharDetailInfo")) as GameObject;

			GameObject go = GameObject.Find("Root Panel");
			if (go != null)
			{
				infoObj.transform.parent = go.transform;
			}

			infoObj.transform.localScale = Vector3.one;
			infoObj.transform.localPosition = new Vector3(0, 0, 0);
			infoObj.name = "PopupCharDetailInfo";
			detailInfo = infoObj.GetComponent<PopupCharDetailInfo>();
		}

		if (detailInfo != null)
		{
			detailInfo.gameObject.SetActive(true);
			detailInfo.OnSetCharacterStatusInfo(model);
		}
	}

	private bool OnDetailInfoError(GeneralErrorModel error)
	{
		return false;
	}

	private void clearAll()
	{
		foreach (GameObject item in items)
		{
			GameObject.DestroyImmediate(item);
		}
		items.Clear();
	}

	public void OnClose()
	{
		this.gameObject.SetActive(false);
	}

	#region BackKey

	private void OnEnable()
	{
		PushStack();
	}

	private void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// Skips removal when the manager was never initialized, so disabling does not touch
		// Instance in that state.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	public virtual void BackKeyResponse()
	{
		OnClose();
	}

	#endregion
}
