using System;
using UnityEngine;

/// <summary>
/// 로컬 푸시(기기 알림) 예약. 블랙마켓 재방문 알림과 다음 각성 미션 시작 알림을 플랫폼 서비스
/// (RalratiaManager)에 맡긴다. 환경 설정의 로컬 푸시 알림이 꺼져 있으면 예약을 지운다.
/// </summary>
public class LocalPushManager : SingletonMonoBehaviour<LocalPushManager>
{
	// 로그인 보상 알림(100~102) 다음 번호
	public const int BLACK_MARKET_PUSH_ID = 200;
	public const int AWAKENING_MISSION_PUSH_ID = 201;

	// 블랙마켓은 하루 뒤 다시 오라고 알린다 (초).
	public const int BLACK_MARKET_PUSH_DELAY = 86400;

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	private bool IsLocalPushOn()
	{
		return bool.Parse(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount(PlayerPrefsManager.LocalPushNoticeSetting, "true"));
	}

	/// <summary>
	/// Replaces the black market reminder: one day after this visit.
	/// </summary>
	public void RegisterBlackMarket()
	{
		SingletonMonoBehaviour<RalratiaManager>.Instance.UnregisterLocalPush(BLACK_MARKET_PUSH_ID);
		if (!IsLocalPushOn())
		{
			return;
		}

		SingletonMonoBehaviour<RalratiaManager>.Instance.RegisterLocalPush(
			BLACK_MARKET_PUSH_ID,
			Locale.Locale.Localize("UI.BlackMarket.LocalPush.Title"),
			Locale.Locale.Localize("UI.BlackMarket.LocalPush"),
			BLACK_MARKET_PUSH_DELAY);
	}

	/// <summary>
	/// Replaces the awakening mission reminder with one at nextMissionStart (unix time in ms); a
	/// start that is unset (-1) or already past leaves no reminder.
	/// </summary>
	public void RegisterAwakeningMission(long nextMissionStart)
	{
		SingletonMonoBehaviour<RalratiaManager>.Instance.UnregisterLocalPush(AWAKENING_MISSION_PUSH_ID);
		if (!IsLocalPushOn() || nextMissionStart <= 0)
		{
			return;
		}

		long delaySeconds = (nextMissionStart - TimeUtil.GetCurrentUnixTime()) / 1000;
		if (delaySeconds <= 0)
		{
			return;
		}

		SingletonMonoBehaviour<RalratiaManager>.Instance.RegisterLocalPush(
			AWAKENING_MISSION_PUSH_ID,
			Locale.Locale.Localize("UI.Awaken.LocalPush.Title"),
			Locale.Locale.Localize("UI.Awaken.LocalPush"),
			(int)Math.Min(delaySeconds, int.MaxValue));
	}
}
