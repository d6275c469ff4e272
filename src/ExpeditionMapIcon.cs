/*
 * Shows one stage marker on the expedition map. Setting Index writes the one-based, two-digit
 * stage number and shows one of the connector lines, and OnSetData picks the stage icon from the
 * reward box level. OnShowReward pops in the reward box icon and a shrinking background, which
 * hides itself when its tween ends; OnHideReward hides the box again.
 */
using UnityEngine;
using KritikaMobile.Network.Model;
using StaticData;
using System;
using System.Collections.Generic;
using System.Text;

public class ExpeditionMapIcon : MonoBehaviour {
	public UISprite iconIndex, iconReward, iconRewardBg;
	public UILabel labelIndex;
	private GameObject line;
	public List<GameObject> lines = new List<GameObject>();

	private GambleBox.GambleBoxLevel rewardType;
	private int index;
	/// <summary>
	/// Setting Index writes index + 1 with padding, so 4 shows "05", and updates the connector
	/// lines.
	/// </summary>
	public int Index {
		get {
			return index;
		}
		set {
			index = value;
			labelIndex.text = GetAddZero(index + 1);
			OnSetLine(index);
		}
	}

	private bool selectFlag;
	public bool IsSelected {
		get {
			return selectFlag;
		}
		set {
			selectFlag = value;
		}
	}
	private StringBuilder builder = new StringBuilder();

	// Use this for initialization
	void Start() {

	}
	
	// Update is called once per frame
	void Update() {
	}

	public void OnSetData(StaticData.Expedition.StageInfo _info) {
		// RewardImagePath must hold a GambleBoxLevel name. The sprite number is the level's value
		// plus 1.
		rewardType = (GambleBox.GambleBoxLevel)Enum.Parse(typeof(GambleBox.GambleBoxLevel), _info.RewardImagePath);
		iconIndex.spriteName = "icon_mapstage_0" + ((int)rewardType + 1).ToString();
		iconIndex.MakePixelPerfect();
	}

	private void OnSetLine(int _index) {
		for (int i = 0, max = lines.Count; i < max; i++) {
			lines[i].SetActive(Mathf.FloorToInt(_index%lines.Count) == i);
			if (_index == SingletonMonoBehaviour<StaticDataManager>.Instance.expeditionStageTable.StageList.Count - 1) {
				lines[i].SetActive(false);
			}
		}
	}

	/*=================================================================
	 * 미니맵에서 확인 할 수 있는 이펙트 관련
	 * ================================================================*/
	public void OnShowReward() {
		iconReward.gameObject.SetActive(true);
		iconReward.gameObject.transform.localScale = Vector3.zero;
		builder.Length = 0; builder.Append("icon_box_"); builder.Append(rewardType.ToString().ToLower());
		iconReward.spriteName = builder.ToString();
		if (iconReward.gameObject.GetComponent<TweenScale>() == null) iconReward.gameObject.AddComponent<TweenScale>();
		TweenScale twScale = iconReward.gameObject.GetComponent<TweenScale>();
		twScale.ResetToBeginning();
		twScale.from = new Vector3(1.6f, 1.6f, 1f);
		twScale.to = Vector3.one;
		twScale.style = UITweener.Style.Once;
		twScale.method = UITweener.Method.BounceIn;
		twScale.duration = 0.6f;
		twScale.Play(true);

		iconRewardBg.gameObject.SetActive(true);
		iconRewardBg.gameObject.transform.localScale = Vector3.one;
		if (iconRewardBg.gameObject.GetComponent<TweenScale>() == null) iconRewardBg.gameObject.AddComponent<TweenScale>();
		TweenScale twScale2 = iconRewardBg.gameObject.GetComponent<TweenScale>();
		twScale2.ResetToBeginning();
		twScale2.from = new Vector3(0.8f, 0.8f, 1f);
		twScale2.to = new Vector3(0.4f, 0.4f, 1f);
		twScale2.style = UITweener.Style.Once;
		twScale2.method = UITweener.Method.EaseIn;
		twScale2.duration = 1.4f;
		// Registered as one-shot, so the handler is removed after firing and repeated calls do not
		// stack it.
		EventDelegate.Add(twScale2.onFinished, HideRewardBg, true);
		twScale2.Play(true);
	}

	private void HideRewardBg() {
		iconRewardBg.gameObject.SetActive(false);
		iconRewardBg.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
	}

	public void OnHideReward() {
		iconReward.gameObject.SetActive(false);
	}

	/// <summary>
	/// Pads values below 10 with one leading zero: 7 becomes "07" and 12 stays "12".
	/// </summary>
	private string GetAddZero(int _num) {
		if (_num < 10) return "0" + _num.ToString(); else return _num.ToString();
	}

	/*=================================================================
	 * 스팟 클릭
	 * ================================================================*/
	private void OnClick() {
	}
}
