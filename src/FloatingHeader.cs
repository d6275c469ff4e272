/*
 * Shows one floating damage number. OnSetDamageValue fills the main label and the optional
 * defense-type label, records the resting position, starts a bounce scale tween and arms a
 * lifetime timer. Update advances that timer each frame and steps through the shake offsets for
 * critical hits. Once the lifetime passes the duration, it restores the position and hands the
 * label back to the GaugeHpController passed in. A negative lifetime means idle, so Update does
 * nothing until a value is set.
 */
using UnityEngine;
using System;
using StaticData;

public class FloatingHeader : MonoBehaviour {
	
	public enum HeaderType {
		PLAYER = 0,
		NPC =1,
		CRITICAL = 2,
		DOUBLE_ATTACK = 3,
		LIFE_STEAL = 4,
		MANA_STEAL = 5,
		THORNS = 6,
	}
	
	public enum DefType {
		None = 0,
		Physical = 1,
		Magical = 2,
		Thorns = 3,
	}
	private const float duration = 0.6f;
	private const string DefStringPostFix = "\n";

	public static Vector3[] shakePos = new []{
		new Vector3(0, 15, 0),
		new Vector3(-15, -15, 0),
		new Vector3(15, 15, 0),
		new Vector3(15, -15, 0),
		new Vector3(-15, 15, 0),	
	};
	
	public static Vector3 fontSize = new Vector3(1,1,1);

	private static Vector3 normalSize = new Vector3(1.2f, 1.2f, 1.2f);
	private static Vector3 bigSize = new Vector3(1.8f, 1.8f, 1.8f);

	private const float shakeDelay = 0.04f;

	private GaugeHpController ghc;
	private System.Text.StringBuilder builder = new System.Text.StringBuilder();
	public UILabel label;
	public UILabel labelMtPt;
	public Transform tweenTarget;
	
	private Vector3 basePos;
	
	private float shakeTime;
	private int shakeStep;
	private bool shakeEnabled;
	/// <summary>
	/// Negative means idle; OnSetDamageValue sets it to 0 and Reset sets it back to -1.
	/// </summary>
	private float lifetime = -1;
	void Start()
	{
		if (tweenTarget == null) {
			tweenTarget = transform;
		}
	}
	
	void Update()
	{
		if (lifetime < 0) {
			return;
		}
		
		lifetime += Time.deltaTime;
		// With a 0.6 s duration, the number lasts until the first frame whose accumulated time
		// exceeds 0.6.
		if (lifetime > duration) {
			Reset();
			DestroyObj();
		} else {
			HandleShake();
		}
	}
	
	private void HandleShake()
	{
		if (shakeEnabled) {
			// Five offsets spaced 0.04 s apart fire once lifetime reaches 0.04, 0.08, 0.12, 0.16
			// and 0.20, at most one per frame; the check after the fifth returns the label to
			// basePos.
			if (shakeStep >= shakePos.Length) {
				ResetShake();
			} else if (lifetime >= shakeTime) {
				Shake();
			}
		}
	}
	
	private void Reset()
	{
		lifetime = -1;
		ResetShake();
	}
	
	private void ResetShake()
	{
		shakeEnabled = false;
		shakeStep = 0;	
		tweenTarget.localPosition = basePos;
	}

	private void StartShake()
	{
		shakeEnabled = true;
		shakeStep = 0;	
		shakeTime = shakeDelay;
	}
	
	public void OnSetDamageValue( float _value, GaugeHpController ghc, HeaderType damageType, DefType defType)
	{
		this.ghc = ghc;
		// Rounding comes first, so 0.4 shows 0 and 0.6 shows 1; anything still below 1, including
		// negatives, shows 0.
		_value = Mathf.Round(_value);
		if (_value < 1f) {
			_value = 0;
		}
		
		if (labelMtPt != null) {
			labelMtPt.gameObject.SetActive(false);	
		}
		
		// The secondary label was hidden above and is shown again only for physical or magical
		// hits; the main label gets the same prefix plus a newline from ToDefString.
		if (defType == DefType.Magical || defType == DefType.Physical) {
			if (labelMtPt != null) {
				labelMtPt.gameObject.SetActive(true);
				labelMtPt.text = ToDefString(defType);
				labelMtPt.color = ToColorStr(defType);
			}
		}
		
		label.color = ToColor(damageType);
		label.text = ToDefString(defType) + ((int)_value).ToString();
		lifetime = 0;
		
		// Captured before any shake starts so that ResetShake can return the label to this spot.
		basePos = tweenTarget.localPosition;
		if (damageType == HeaderType.CRITICAL) {
			StartShake();
		}
		
		// The scale restarts from one on each call, so the bounce grows to 1.2, or to 1.8 for
		// critical hits.
		tweenTarget.localScale = Vector3.one;
		TweenScale.Begin(tweenTarget.gameObject, 0.2f, ToLabelSize(damageType)).method = UITweener.Method.BounceOut;
	}
	
	private void Shake()
	{
		tweenTarget.localPosition = basePos + shakePos[shakeStep];
		shakeStep += 1;
		shakeTime += shakeDelay;
	}
	
	private void StartTweenAlpha()
	{
		TweenAlpha ta = tweenTarget.GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.PlayForward();
	}
	
	private Vector3 ToLabelSize( HeaderType _type )
	{
		if (_type == HeaderType.CRITICAL) {
			return bigSize;
		}
		
		return normalSize;
	}
	
	public void DestroyObj()
	{
		if (ghc) {
			ghc.OnRemoveDamageText(label);
		}
	}
	
	private string ToDefString( DefType _type)
	{
		switch (_type) {
			case DefType.Physical:
				// The shared builder is emptied before each use so earlier text does not carry
				// over.
				builder.Length = 0;
				return builder.Append(Locale.Locale.Localize("UI.Stage.Damage.PhysicalDamage")).Append(DefStringPostFix).ToString();
			case DefType.Magical:
				builder.Length = 0;
				return builder.Append(Locale.Locale.Localize("UI.Stage.Damage.MagicalDamage")).Append(DefStringPostFix).ToString();
			default:
				return String.Empty;
		} 
	}
	
	private Color ToColor( HeaderType _type )
	{
		switch( _type )
		{
			case HeaderType.PLAYER:
			case HeaderType.DOUBLE_ATTACK:
				return Color.red;
			case HeaderType.NPC:
				return Color.white;
			case HeaderType.CRITICAL:
				return Color.yellow;
			case HeaderType.LIFE_STEAL:
				return Color.green;
			case HeaderType.MANA_STEAL:
				return Color.cyan;
			case HeaderType.THORNS:
				return Color.magenta;
			default:
				return Color.white;
		}
	}
	
	private Color ToColorStr( DefType _type )
	{
		switch( _type )
		{
			case DefType.Physical:
			case DefType.Magical:
				return new Color(1f, .5372549f, 0.08235294f);
			default:
				return Color.white;
		}
	}
}
