/*
 * Fills the stage player panel from a PlayerController. OnSetPlayerInfo keeps the controller and
 * sets the class sprite, level and name once. It then pushes the first HP and MP values through
 * the same update methods that later callers use for each change. Every gauge gets its value from
 * Percent, so a zero or negative maximum shows an empty bar instead of dividing by zero.
 */
using UnityEngine;

/// <summary>
/// The player panel of the stage screen: class icon, name and level, and the HP, MP and EXP
/// gauges (each a percent of its maximum, with the numbers on the HP and MP labels).
/// </summary>
public class InGamePlayerInfoController : MonoBehaviour
{
	public UISprite iconClass;
	public UILabel labelName;
	public UILabel labelLevel;
	public IncreaseprogressBar hpGauge;
	public IncreaseprogressBar mpGauge;
	public IncreaseprogressBar expGauge;
	public UILabel labelHp;
	public UILabel labelMp;

	private PlayerController playerController;

	public void OnSetPlayerInfo(PlayerController _playerController)
	{
		playerController = _playerController;
		if (playerController == null)
			return;

		if (iconClass != null && playerController.ClassInfo != null)
			iconClass.spriteName = playerController.ClassInfo.ingameSpriteName;

		if (labelLevel != null)
			labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), playerController.Level);

		if (labelName != null && SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
			labelName.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name;

		OnUpdateHpGauge(playerController.TotalHealthPoint, playerController.CurrentHealthPoint);
		OnUpdateMpGauge(playerController.Mana, playerController.CurrentManaPoint);
	}

	private static float Percent(float _max, float _current)
	{
		if (_max <= 0f)
			return 0f;
		// Clamping first keeps the result between 0 and 100: with max 200, current 250 gives 100
		// and current 50 gives 25.
		return Mathf.Clamp(_current, 0f, _max) / _max * 100f;
	}

	public void OnUpdateHpGauge(float _max, float _current)
	{
		if (hpGauge != null)
			hpGauge.OnSetGaugeValue(Percent(_max, _current));
		if (labelHp != null)
			labelHp.text = Mathf.CeilToInt(Mathf.Max(0f, _current)) + "/" + Mathf.CeilToInt(_max);
	}

	public void OnUpdateMpGauge(float _max, float _current)
	{
		if (mpGauge != null)
			mpGauge.OnSetGaugeValue(Percent(_max, _current));
		if (labelMp != null)
			labelMp.text = Mathf.FloorToInt(Mathf.Max(0f, _current)) + "/" + Mathf.FloorToInt(_max);
	}

	public void OnUpdateExpGauge(float _max, float _current)
	{
		if (expGauge != null)
			expGauge.OnSetGaugeValue(Percent(_max, _current));
	}
}
