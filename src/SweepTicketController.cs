/*
 * Shows the monster-wave sweep ticket count against its maximum and switches among three state
 * objects. Init recounts the tickets, then picks a state. Activated wins while the sweep start
 * time plus the configured minutes is still ahead; otherwise the state is Ready when tickets reach
 * the maximum, else Deactivated. While activated, a coroutine refreshes the time left and the bar
 * each second. Entering or leaving Activated is reported to UISelectMonsterWaveManager when it is
 * initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using StaticData;
using UnityEngine;

/// <summary>
/// 몬스터 웨이브 소탕권 위젯 (MaoSupportController 와 같은 꼴). 소탕권이 가득 차면 켤 수 있고, 켜면
/// MONSTERWAVE_SWEEP_DURATION_IN_MIN 분 동안 최대 횟수 소탕(티켓 max)을 쓸 수 있다.
/// </summary>
public class SweepTicketController : MonoBehaviour
{
	public enum State
	{
		// stateObject 목록의 순서와 같다.
		Deactivated,
		Ready,
		Activated
	}

	public UILabel labelItemCount;
	public UILabel labelItemFull;
	public List<GameObject> stateObject;
	public UILabel labelTimeLeft;
	public UISlider progressBar;


	private State currentState;
	private DateTime expireDate;
	private int currentCount;
	private int maxTicket;

	/// <summary>
	/// 소탕이 켜져 있는 동안 true.
	/// </summary>
	public bool activated
	{
		get { return currentState == State.Activated; }
	}

	void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		// Stops any running timer so repeated Init calls never leave two timers updating the
		// labels.
		StopAllCoroutines();
		SetCount();

		expireDate = SingletonMonoBehaviour<AccountManager>.Instance.mwSweepStart.AddMinutes(Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN);
		// Checked before the ticket count, so a running sweep shows as Activated even when tickets
		// are full.
		if (TimeUtil.NowUtc() < expireDate)
		{
			ChangeState(State.Activated);
			StartCoroutine(ActivatedTimer());
		}
		else if (currentCount >= maxTicket)
		{
			ChangeState(State.Ready);
		}
		else
		{
			ChangeState(State.Deactivated);
		}
	}

	/// <summary>
	/// VIP 등급이 바뀌면 소탕권 최대치와 지속 시간이 달라진다.
	/// </summary>
	public void UpdateVipInfo()
	{
		Init();
	}

	private void ChangeState(State state)
	{
		// Captured before the state changes, so the manager is told only on an actual transition
		// into or out of Activated.
		bool wasActivated = activated;
		currentState = state;
		for (int i = 0; i < stateObject.Count; i++)
		{
			stateObject[i].SetActive((int)currentState == i);
		}

		if (currentState == State.Ready)
		{
			labelItemFull.text = CountText();
		}

		if (SingletonMonoBehaviour<UISelectMonsterWaveManager>.IsInit && wasActivated != activated)
		{
			if (activated)
			{
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.OnSweepActivated();
			}
			else
			{
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.OnSweepDeactivated();
			}
		}
	}

	private void SetCount()
	{
		currentCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_MONSTERWAVE_SWEEP_TICKET);
		// The maximum is the item's stack limit plus the VIP bonus, when the VIP table has a row
		// for the current level.
		maxTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[Constants.ITEM_MONSTERWAVE_SWEEP_TICKET].MaxStackCount;

		int vipLevel = (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel;
		if (SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList.Count > vipLevel)
		{
			maxTicket += SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList[vipLevel].AddMWSweepMax;
		}

		// For example, 3 of 5 gives 0.6. A maximum of 0 or less, or a count above the maximum,
		// shows a full bar and skips the division.
		progressBar.value = maxTicket <= 0 || currentCount > maxTicket ? 1f : (float)currentCount / (float)maxTicket;
		labelItemCount.text = CountText();
	}

	private string CountText()
	{
		// Clears the shared builder before use and returns a new string, so the buffer can be
		// reused afterwards.
		StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		buffer.Append("(");
		buffer.Append(currentCount);
		buffer.Append("/");
		buffer.Append(maxTicket);
		buffer.Append(")");
		return buffer.ToString();
	}

	private IEnumerator ActivatedTimer()
	{
		while (true)
		{
			DateTime now = TimeUtil.NowUtc();
			if (now > expireDate)
			{
				// On expiry the count is refreshed before leaving Activated, so the labels show
				// the current ticket total.
				SetCount();
				ChangeState(State.Deactivated);
				yield break;
			}

			TimeSpan remain = expireDate.Subtract(now);
			labelTimeLeft.text = string.Format(Locale.Locale.Localize("UI.SelectStage.MaoSupportLeft"), remain.Hours.ToString(), remain.Minutes.ToString("D2"), remain.Seconds.ToString("d2"));
			// Uses whole minutes only. With a 60-minute duration and 0:30:45 left, the bar reads
			// 30 / 60 = 0.5.
			progressBar.value = (float)(remain.Hours * 60 + remain.Minutes) / Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN;

			yield return new WaitForSeconds(1);
		}
	}
}
