/*
 * Shows the expedition result popup. Init opens the popup, blocks closing for 1 s, starts the
 * light effect, shows event exp text when present, and animates the clear-area text only when
 * playIndex is above 1. It then turns reward ItemModels into SlotData for the rewardItems slots
 * and lists member names next to their exp gains, one per line. OnHide, also used for the back
 * key, closes the popup, stops the effect and calls UIExpeditionManager.OnBackStart.
 */
using Lobby.Inventory;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PopupExpeditionResult : PopupWindow, IBackKeyResponse
{
	public UILabel labelClearInfo;

	public UILabel labelMembers;

	public UILabel labelExps;

	public UILabel labelEventExp;

	public GameObject fieldLight3;

	public GameObject effectLight3;

	private List<SlotData> rewardItemDataList;

	public List<ExpeditionRewardItem> rewardItems = new List<ExpeditionRewardItem>();

	public List<GameObject> expIconList = new List<GameObject>();

	/// <summary>
	/// Stays false until CannotHide finishes; OnHide is ignored before then.
	/// </summary>
	private bool isCanHide;

	private StringBuilder builder = new StringBuilder();

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Init(int _clearArea, string _eventExp, List<KritikaMobile.Network.Model.ItemModel> _rewardItemDataList, List<int> _expList)
	{
		Show();
		StartCoroutine(CannotHide(1f));
		fieldLight3.SetActive(true);
		effectLight3.SetActive(true);
		effectLight3.GetComponentInChildren<UI3DEffectController>().StartEffect();
		// An empty string hides the event exp label.
		labelEventExp.gameObject.SetActive(_eventExp != string.Empty);
		if (labelEventExp.gameObject.activeSelf)
		{
			labelEventExp.text = _eventExp;
		}
		int playIndex = SingletonMonoBehaviour<UIExpeditionManager>.Instance.playIndex;
		labelClearInfo.text = ((playIndex > 1) ? string.Format(Locale.Locale.Localize("UI.Expedition.ClearInfo"), _clearArea.ToString()) : string.Empty);
		StartCoroutine(ClearMotion(0.2f));
		rewardItemDataList = new List<SlotData>();
		for (int i = 0; i < _rewardItemDataList.Count; i++)
		{
			SlotData slotData = new SlotData();
			// Each reward itemId needs an entry in itemInfo.
			slotData.itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[_rewardItemDataList[i].itemId];
			slotData.StackCount = _rewardItemDataList[i].count;
			slotData.enhanceLevel = _rewardItemDataList[i].enhanceLevel;
			rewardItemDataList.Add(slotData);
		}
		OnSetRewardItem();
		builder.Length = 0;
		for (int j = 0; j < _expList.Count; j++)
		{
			// expIconList and battleMemberListData are indexed by exp position, so each needs at
			// least as many entries as _expList.
			expIconList[j].SetActive(true);
			builder.Append(SingletonMonoBehaviour<UIExpeditionManager>.Instance.battleMemberListData[j].name);
			if (j < _expList.Count - 1)
			{
				builder.Append("\n");
			}
		}
		labelMembers.text = builder.ToString();
		builder.Length = 0;
		for (int k = 0; k < _expList.Count; k++)
		{
			builder.Append("+");
			// Lines are joined without a trailing newline: exps [120, 80] give "+120\n+80".
			builder.Append(_expList[k]);
			if (k < _expList.Count - 1)
			{
				builder.Append("\n");
			}
		}
		labelExps.text = builder.ToString();
	}

	private void OnSetRewardItem()
	{
		for (int i = 0; i < rewardItems.Count; i++)
		{
			// Slots beyond the reward count get null and show as empty.
			SlotData data = ((i < rewardItemDataList.Count) ? rewardItemDataList[i] : null);
			rewardItems[i].OnSetData(i, data);
		}
	}

	private IEnumerator ClearMotion(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		// Starts transparent at 3x scale, fades in over 0.5 s and shrinks to normal over 1 s.
		labelClearInfo.gameObject.GetComponent<UIWidget>().alpha = 0f;
		TweenAlpha.Begin(labelClearInfo.gameObject, 0.5f, 1f).method = UITweener.Method.EaseIn;
		labelClearInfo.gameObject.transform.localScale = new Vector3(3f, 3f, 1f);
		TweenScale.Begin(labelClearInfo.gameObject, 1f, Vector3.one).method = UITweener.Method.BounceIn;
	}

	private IEnumerator CannotHide(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		isCanHide = true;
	}

	public void OnHide()
	{
		if (!isCanHide)
		{
			return;
		}
		Hide();
		fieldLight3.SetActive(false);
		// FinishEffect runs only while the effect object is still active.
		if (effectLight3.activeSelf)
		{
			effectLight3.GetComponentInChildren<UI3DEffectController>().FinishEffect();
			effectLight3.SetActive(false);
		}
		SingletonMonoBehaviour<UIExpeditionManager>.Instance.OnBackStart();
	}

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
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	public void BackKeyResponse()
	{
		OnHide();
	}
}
