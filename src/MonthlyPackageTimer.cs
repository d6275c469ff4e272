/*
 * Shows the daily premium karat progress as a title plus an optional "day X of max" label. The
 * remaining days are read from AccountManager once in Init and again every frame in Update while
 * the days label is active.
 */
using UnityEngine;
using System;

using Lobby;

public class MonthlyPackageTimer : MonoBehaviour {
	DateTime lastDate;

	public UILabel labelTitle;

	public UILabel labelDays;

	private int remainDays;

	private void Start() {
		this.Init ();
	}

	public void Init() {
		this.labelTitle.text = Locale.Locale.Localize("UI.Event.MonthlyTitle");
		this.labelTitle.gameObject.transform.localPosition = new Vector3(-67f, 0f, 0f);

		remainDays = AccountManager.Instance.dailyPremiumKaratModule.remainDays;

		this.labelDays.gameObject.SetActive(remainDays > 0);
		if (this.labelDays.gameObject.activeSelf) {
			this.labelTitle.gameObject.transform.localPosition = new Vector3(-67f, 11f, 0f);
			// Turns remaining days into a one-based day index: with a maximum of 30 and 28 days
			// left, the label shows day 3 of 30.
			int remainedDayIdx = StaticData.Constants.DAILY_KARAT_MAX_DAYS + 1 - remainDays;
			this.labelDays.text = string.Format(Locale.Locale.Localize("UI.Event.MonthlyDays"), remainedDayIdx.ToString(), StaticData.Constants.DAILY_KARAT_MAX_DAYS.ToString());
		}
	}

	/// <summary>
	/// Once Init hides the days label, nothing here shows it again.
	/// </summary>
	void Update() {
		if (this.labelDays.gameObject.activeSelf) {
			remainDays = AccountManager.Instance.dailyPremiumKaratModule.remainDays;
			int remainedDayIdx = StaticData.Constants.DAILY_KARAT_MAX_DAYS + 1 - remainDays;
			this.labelDays.text = string.Format(Locale.Locale.Localize("UI.Event.MonthlyDays"), remainedDayIdx.ToString(), StaticData.Constants.DAILY_KARAT_MAX_DAYS.ToString());
		}
	}
}
