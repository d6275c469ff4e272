/*
 * Displays and ticks the current character's stamina. Awake sets the recharge interval from the
 * character's order: 4 minutes for main or sub characters, 10 otherwise. Start passes the stored
 * stamina and next-update time to Set, and FixedUpdate calls UpdateTime while a next-update time
 * is pending. Each elapsed interval adds one point and writes the stamina and the next time back
 * to the character info. Reaching staminaMax stores -1, which stops ticking. All times are in
 * milliseconds.
 */
using UnityEngine;
using System;
using System.Text;
using StaticData;

public class StaminaController : MonoBehaviour {

	const int ADD_STAMINA = 1;

	public UILabel labelStamina;
	public UILabel labelTimeLeft;
	public IncreaseprogressBar staminaGauge;

	private int current;
	private long nextUpdate;
	[HideInInspector] public int overMax = 1000;
	[HideInInspector] public int defaultStamina = 5;

	/// <summary>
	/// Milliseconds. Awake always replaces this value.
	/// </summary>
	private long StaminaChargeInterval = 360000;	// 6분 

		
	void Awake () {	
		
		int order = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.order;
		
		if (SingletonMonoBehaviour<GameUtilManager>.Instance.IsMainCharacter(order))
		{
			StaminaChargeInterval = 240000;	// 4분 메인
			
		}else if (SingletonMonoBehaviour<GameUtilManager>.Instance.IsSubCharacter(order))
		{
			StaminaChargeInterval = 240000;	// 4분 서브 
		}else{
			StaminaChargeInterval = 600000; // 10분 NPC
		}
		
	}

	public void Set (int _current, long _nextUpdate) {
		
		// 스태미너 최대치(구 기본치)에 도달할 경우 업데이트 멈춤.
		if (_current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.staminaMax)
		{
			nextUpdate = -1;
			SetStamina(_current);
			
		}
		else if (_nextUpdate <= 0)
		{
			// Below max but with no timer, a new one is started a full interval from now.
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.nextStaminaUpdateTime = TimeUtil.GetTotalSecondsBySubtract(DateTime.UtcNow) * 1000 + StaminaChargeInterval;
			
			UpdateTime(_current, SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.nextStaminaUpdateTime);
		}
		// 일반적인 상황
		else
			UpdateTime (_current, _nextUpdate);
	}
	
	private void UpdateTime(int _current, long _nextUpdate) {
		
		
		long UtcTime = TimeUtil.GetTotalSecondsBySubtract(DateTime.UtcNow) * 1000;
		
		// At most one point is added per call. Missed intervals are caught up over successive
		// FixedUpdate calls. For example, with interval 240000, next 1000000 and now 1500000, the
		// first call yields 1240000 and +1, the next 1480000 and +1, and then 1720000 waits.
		if (UtcTime >= _nextUpdate) // 남은시간이 0이 되었을때
		{
			// 다음 업데이트 시간을 증가시키고
			nextUpdate = _nextUpdate + StaminaChargeInterval;	
			// 스태미너를 1 증가시킨다
			current = _current + ADD_STAMINA;
			
			// 스태미너가 기본치일 경우 게이지를 멈춘다.
			if (current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.staminaMax)
			{
				current = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.staminaMax;
				nextUpdate = -1;
			}

			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.nextStaminaUpdateTime = nextUpdate;
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina = current;

			SetStamina(current);
		}
		else
		{
			nextUpdate = _nextUpdate;
			SetStamina(_current);
		}
	}
	
	private void SetStamina(int _current) {
		current = _current;
		if (labelStamina != null) {
			StringBuilder str = new StringBuilder();
			str.Append(current);
			str.Append("/");
			str.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.staminaMax);
			labelStamina.text = str.ToString();
			
			if(staminaGauge != null)
			{
				// The gauge takes a percentage, for example 3 of 5 gives 60.
				staminaGauge.OnSetGaugeValue((float)current/(float)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.staminaMax * 100);
			}
		}
	}

	void Start () 
	{
		Set (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina,
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.nextStaminaUpdateTime);
	}

	void FixedUpdate () {
		if (nextUpdate > 0) {
			UpdateTime(current, nextUpdate);
			
			if (labelTimeLeft != null && labelTimeLeft.gameObject.activeSelf) 
			{
				TimeSpan time = TimeUtil.GetDateTime (nextUpdate).Subtract(DateTime.Now);
				// Only minutes and seconds are shown, so whole hours are dropped.
				labelTimeLeft.text = string.Format("{0,2}:{1,2}", GetAddZero(time.Minutes), GetAddZero(time.Seconds));
			}
		} 
		else if (labelTimeLeft != null)
		{
			labelTimeLeft.text = string.Empty;
		}
	}

	/// <summary>
	/// Pads single digits, for example 7 becomes "07".
	/// </summary>
	private string GetAddZero(float _num)
	{
		if (_num < 10) 
		{
			return "0" + _num;
		} 
		else
		{
			return _num.ToString();
		}
	}
}
