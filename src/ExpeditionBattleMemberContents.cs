/*
 * Drives one combatant's card in an expedition battle view. The card is either a player member
 * filled by OnSetMember or an NPC filled by OnSetNpc, and the side is read from the GameObject
 * name. Attack and Hit each run a small step sequence: a counter starts at -1 and is raised to the
 * first step, and each step starts a coroutine that advances the counter after that step's delay
 * from dicAttack or dicHit. Hit shows the damage, lowers the stored HP and redraws the gauge,
 * while OnSetGaugeHp lets callers set HP directly. MaxHp must be set before any hit, because both
 * HP paths divide by it. OnReset stops coroutines and returns the widgets to their idle state.
 */
using UnityEngine;
using StaticData;
using System.Collections;
using KritikaMobile.Network.Model;
using System.Collections.Generic;
using System.Text;
using System;
using Locale;

public class ExpeditionBattleMemberContents : MonoBehaviour {
	/// <summary>
	/// Seconds each attack step waits before the next one, keyed by the AttackStep name; dicHit
	/// does the same for HitStep. Both are rebuilt in SetMotionTimer.
	/// </summary>
	private Dictionary<string, float> dicAttack = new Dictionary<string, float>();
	private Dictionary<string, float> dicHit = new Dictionary<string, float>();
	public enum AttackStep { AttackShow, AttackDelay, AttackHide, AttackEnd }
	public enum HitStep { HitStart, Hit, HitDelay }
	public enum OpponentType { Member, Npc }

	public GameObject list;
	public UISprite iconClass;
	public UILabel labelLevel, label_0, label_1, label_2, labelDamage, labelExp;
	public GameObject iconHit, iconDie;
	public IncreaseprogressBar gaugeHp;
	public UISprite bgGaugeHp;
	public GameObject bgHit;
	public GameObject awakeningEffect;
	public GameObject superAwakeningEffect;

	// NPC 전용
	public UISprite iconNpc, iconGrade, iconGradeBg;
	public SkillButtonController iconSkill;

	[HideInInspector] public string id;
	[HideInInspector] public CharInfo info;

	// EnemyType
	private OpponentType opponentType;

	private long currentHp, maxHp, totalDamage;
	/// <summary>
	/// Setting MaxHp also refills currentHp and fills the gauge to 100, so assigning it restores
	/// full health.
	/// </summary>
	public long MaxHp {
		get {
			return maxHp;
		}
		set {
			maxHp = value;
			currentHp = value;
			gaugeHp.OnSetGauege(100);
		}
	}

	/// <summary>
	/// The setter adds to the running total instead of replacing it: assigning 300 and then 200
	/// shows 500. The label text is wrapped in an NGUI color tag and closed with "[-]".
	/// </summary>
	public long TotalDamage {
		get {
			return totalDamage;
		}
		set {
			totalDamage += value;
			builder.Length = 0;
			builder.Append("[084384]"); builder.Append(Locale.Locale.Localize("UI.GuildTower.CurrentDamage")); builder.Append(" : "); builder.Append(totalDamage.ToString()); builder.Append("[-]");
			label_2.text = builder.ToString();
		}
	}

	private StaticData.ClassData.ClassType classType;
	private string skillName;
	private long damage;
	private bool isCritical;

	private StringBuilder builder = new StringBuilder();

	/// <summary>
	/// Rebuilds the step timing tables and takes the side from the name prefix before the first
	/// underscore, for example "Npc_2" gives Npc. Enum.Parse throws if the prefix is not a member
	/// of OpponentType.
	/// </summary>
	private void GetInfo() {
		SetMotionTimer();
		string[] objectName = gameObject.name.Split('_');
		opponentType = (OpponentType)Enum.Parse(typeof(OpponentType), objectName[0]);
	}

	public void OnReset() {
		StopAllCoroutines();
		gaugeHp.OnSetGauege(100);
		if (bgGaugeHp != null) bgGaugeHp.spriteName = "guage_hp_arena";
		iconDie.SetActive(false);
		bgHit.SetActive(false);
		// Tweens are added lazily by the step methods, so each GetComponent here may return null
		// on a card that has never animated.
		if (list.GetComponent<TweenPosition>() != null) list.GetComponent<TweenPosition>().ResetToBeginning();
		if (iconHit != null) {
			iconHit.SetActive(false);
			if (iconHit.GetComponent<TweenScale>() != null) iconHit.GetComponent<TweenScale>().ResetToBeginning();
		}
		if (iconSkill != null) {
			iconSkill.gameObject.SetActive(false);
			if (iconSkill.gameObject.GetComponent<TweenScale>() != null) iconSkill.gameObject.GetComponent<TweenScale>().ResetToBeginning();
		}
		if (labelDamage != null) {
			labelDamage.gameObject.SetActive(false);
			if (labelDamage.gameObject.GetComponent<TweenScale>() != null) labelDamage.gameObject.GetComponent<TweenScale>().ResetToBeginning();
		}
		if (labelExp != null) {
			labelExp.gameObject.SetActive(false);
			if (labelExp.gameObject.GetComponent<TweenPosition>() != null) labelExp.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
		}
	}

	/// <summary>
	/// totalDamage is cleared through the field, not through TotalDamage, because the setter would
	/// add instead of reset.
	/// </summary>
	public void OnSetMember(CharInfo _info) {
		id = _info.id;
		info = _info;
		totalDamage = 0;
		gameObject.SetActive(true);
		GetInfo();
		// 유저
		iconClass.spriteName = StaticDataManager.Instance.ClassInfo[_info.classType.ToString()].friendSpriteName;
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());
		label_0.text = _info.name.ToString();
		builder.Length = 0;
		builder.Append("[d73202]"); builder.Append(string.Format(Locale.Locale.Localize("UI.Status.PowerValue"), _info.power.ToString())); builder.Append("[-]");
		label_1.text = builder.ToString();
		builder.Length = 0;
		builder.Append("[084384]"); builder.Append(Locale.Locale.Localize("UI.GuildTower.CurrentDamage")); builder.Append(" : "); builder.Append("0"); builder.Append("[-]");
		label_2.text = builder.ToString();
		if (awakeningEffect != null) awakeningEffect.SetActive(_info.isAwakened);
		if (superAwakeningEffect != null) superAwakeningEffect.SetActive(_info.isSuperAwakened);
	}

	public void OnSetNpc(Expedition.ExpeditionNpc _info) {
		GetInfo();
		iconNpc.gameObject.SetActive(true);
		iconDie.gameObject.SetActive(false);
		if (bgHit != null) bgHit.SetActive(false);
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());
		// Offsets the rank by 8 to get both the localization suffix and the grade. For example,
		// rank 9 gives 1, the key "UI.Expedition.Npc_1" and ItemGrade value 3.
		int rank = (int)_info.rank - 8;
		builder.Length = 0; builder.Append("UI.Expedition.Npc_"); builder.Append(rank);
		label_0.text = Locale.Locale.Localize(builder.ToString());
		ItemData.ItemGrade itemGrade = (ItemData.ItemGrade)(rank + 2);
		iconGrade.spriteName = string.Concat("itemgrade_", itemGrade.ToString());
		iconGrade.MakePixelPerfect();
		iconGradeBg.spriteName = string.Concat("itembg_", itemGrade.ToString());
		// The integer overload of Random.Range excludes its upper bound, so the portrait index is
		// 1 to 19.
		int iconIndex = UnityEngine.Random.Range(1, 20);
		builder.Length = 0; builder.Append("npc_"); builder.Append(StaticFunctions.GetAddZero(iconIndex));
		iconNpc.spriteName = builder.ToString();
		// 속성
		if (_info.attribute1 == NpcAttribute.NONE) {
			label_1.text = string.Empty;
		} else {
			string str = Locale.Locale.Localize("UI.Status." + _info.attribute1.ToString());
			builder.Length = 0; builder.Append(GetAttributeColor(_info.attribute1)); builder.Append(string.Format(Locale.Locale.Localize("UI.Expedition.NpcAttribute_1"), str)); builder.Append("[-]");
			label_1.text = builder.ToString();
		}
		if (_info.attribute2 == NpcAttribute.NONE) {
			label_2.text = string.Empty;
		} else {
			string str = Locale.Locale.Localize("UI.Status." + _info.attribute2.ToString());
			builder.Length = 0; builder.Append(GetAttributeColor(_info.attribute2)); builder.Append(string.Format(Locale.Locale.Localize("UI.Expedition.NpcAttribute_2"), str)); builder.Append("[-]");
			label_2.text = builder.ToString();
		}
		// Stops any attack or hit steps still pending from this card's earlier use.
		StopAllCoroutines();
		if (bgGaugeHp != null) bgGaugeHp.spriteName = "guage_hp_arena";
	}

	private string GetAttributeColor(NpcAttribute _attrubute) {
		switch (_attrubute) {
		case NpcAttribute.PHYSICAL:
			return "[c50000]";
		case NpcAttribute.MAGICAL:
			return "[2b6cb6]";
		default:
			return "[FFFFFF]";
		}
	}

	/// <summary>
	/// The attack steps wait 0.4 s, then 0.2 s, then 0.2 s, so AttackEnd runs about 0.8 s after
	/// Attack. The hit steps wait 0.2 s, 0.4 s and 0.2 s.
	/// </summary>
	private void SetMotionTimer() {
		dicAttack = new Dictionary<string, float>();
		dicAttack.Add(AttackStep.AttackShow.ToString(), 0.4f);
		dicAttack.Add(AttackStep.AttackDelay.ToString(), 0.2f);
		dicAttack.Add(AttackStep.AttackHide.ToString(), 0.2f);
		dicAttack.Add(AttackStep.AttackEnd.ToString(), 0.0f);
		dicHit = new Dictionary<string, float>();
		dicHit.Add(HitStep.HitStart.ToString(), 0.2f);
		dicHit.Add(HitStep.Hit.ToString(), 0.4f);
		dicHit.Add(HitStep.HitDelay.ToString(), 0.2f);
	}

	// 공격
	private int attackCnt = -1;
	/// <summary>
	/// Resets the counter so the first step is 0, AttackShow.
	/// </summary>
	public void Attack() {
		attackCnt = -1;
		OnAttackStep(attackCnt += 1);
	}

	IEnumerator AttackCoroutine(float _delay) {
		yield return new WaitForSeconds(_delay);
		OnAttackStep(attackCnt += 1);
	}

	/// <summary>
	/// The counter is cast straight to AttackStep. AttackEnd starts no coroutine, so the sequence
	/// stops there.
	/// </summary>
	private void OnAttackStep(int _cnt) {
		AttackStep step = (AttackStep)_cnt;
		float delayTime = dicAttack[step.ToString()];
		switch (step) {
		case AttackStep.AttackShow:
			if (list.GetComponent<TweenPosition>() == null) list.AddComponent<TweenPosition>();
			TweenPosition twPositionShow = list.GetComponent<TweenPosition>();
			twPositionShow.ResetToBeginning();
			twPositionShow.from = Vector3.zero;
			// Members slide 90 units right on x and NPCs slide 90 units left.
			twPositionShow.to = new Vector3((opponentType == OpponentType.Member) ? 90.0f : -90.0f, 0.0f, 0.0f);
			twPositionShow.style = UITweener.Style.Once;
			twPositionShow.method = UITweener.Method.BounceIn;
			twPositionShow.duration = delayTime;
			twPositionShow.Play(true);
			StartCoroutine(AttackCoroutine(delayTime));
			break;
		case AttackStep.AttackDelay:
			StartCoroutine(AttackCoroutine(delayTime));
			break;
		case AttackStep.AttackHide:
			TweenPosition twPositionHide = list.GetComponent<TweenPosition>();
			twPositionHide.ResetToBeginning();
			// Starts from the current position, which is the end of the show tween, since that
			// tween lasts 0.4 s and is followed by a 0.2 s delay.
			twPositionHide.from = list.transform.localPosition;
			twPositionHide.to = Vector3.zero;
			twPositionHide.style = UITweener.Style.Once;
			twPositionHide.method = UITweener.Method.BounceOut;
			twPositionHide.duration = 0.2f;
			twPositionHide.Play(true);
			StartCoroutine(AttackCoroutine(delayTime));
			break;
		case AttackStep.AttackEnd:
			list.transform.localPosition = Vector3.zero;
			break;
		}
	}

	// 히트
	private int hitCnt = -1;
	/// <summary>
	/// Stores the attacker and the hit values in fields, because the delayed steps and HitSkill
	/// read them later.
	/// </summary>
	public void Hit(CharInfo _info, string _skill, long _damage, bool _isCritical) {
		info = _info;
		classType = info.classType;
		skillName = _skill;
		damage = _damage;
		isCritical = _isCritical;
		hitCnt = -1;
		OnHitStep(hitCnt += 1);
		if (bgHit != null) bgHit.SetActive(true);
	}

	IEnumerator HitCoroutine(float _delay) {
		yield return new WaitForSeconds(_delay);
		OnHitStep(hitCnt += 1);
	}

	/// <summary>
	/// HitStart waits 0.2 s. Hit shows the damage and skill for 0.4 s. HitDelay hides everything
	/// and starts no coroutine, which ends the sequence.
	/// </summary>
	private void OnHitStep(int _cnt) {
		HitStep step = (HitStep)_cnt;
		float delayTime = dicHit[step.ToString()];
		switch (step) {
		case HitStep.HitStart:
			StartCoroutine(HitCoroutine(delayTime));
			break;

		case HitStep.Hit:
			HitDamage();
			HitSkill(delayTime);
			StartCoroutine(HitCoroutine(delayTime));
			break;

		case HitStep.HitDelay:
			iconHit.SetActive(false);
			labelDamage.gameObject.SetActive(false);
			iconSkill.gameObject.SetActive(false);
			if (bgHit != null) bgHit.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Member cards show a generic hit icon, and NPC cards show the attacker's skill icon. A skill
	/// name of "None" shows neither.
	/// </summary>
	private void HitSkill(float _delay) {
		switch (opponentType) {
		case OpponentType.Member:
			if (skillName == "None") return;
			iconHit.SetActive(true);
			if (iconHit.GetComponent<TweenScale>() == null) iconHit.AddComponent<TweenScale>();
			TweenScale twScale = iconHit.GetComponent<TweenScale>();
			twScale.ResetToBeginning();
			twScale.from = new Vector3(2.0f, 2.0f, 2.0f);
			twScale.to = Vector3.one;
			twScale.style = UITweener.Style.Once;
			twScale.method = UITweener.Method.BounceIn;
			twScale.duration = _delay;
			twScale.Play(true);
			break;

		case OpponentType.Npc:
			if (skillName == "None") return;
			// npc 스킬 입력
			iconSkill.gameObject.SetActive(true);
			// 깡패 npc 체크
			if (skillName == string.Empty || string.IsNullOrEmpty(skillName)) {
				skillName = GetNormalAttackStr();
			} else {
				bool isChangeAttack = false;
				// Looks up the skill by class name and then skill name, and uses its first level
				// entry. If neither physicalApr nor magicalApr is above 0, the icon shows the
				// normal attack instead.
				StaticData.Skill skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[classType.ToString()][skillName];
				SkillInfoPerLevel skillInfo = skill.skillInfoPerLevelList.Length > 0 ? skill.skillInfoPerLevelList[0] : null;
				if (skillInfo != null) {
					if (!(skillInfo.physicalApr > 0) && !(skillInfo.magicalApr > 0))
						isChangeAttack = true;
				}
				// 깡패일경우, 일반공격으로 변경해서 세팅
				if (isChangeAttack) {
					skillName = GetNormalAttackStr();
				}
			}
			// The target info is assigned before OnSetData loads the skill.
			iconSkill.TargetCharInfo = info;
			iconSkill.OnSetData(skillName);
			if (iconSkill.gameObject.GetComponent<TweenScale>() == null) iconSkill.gameObject.AddComponent<TweenScale>();
			TweenScale twScale2 = iconSkill.gameObject.GetComponent<TweenScale>();
			twScale2.ResetToBeginning();
			twScale2.from = new Vector3(1.6f, 1.6f, 1.6f);
			twScale2.to = new Vector3(0.8f, 0.8f, 0.8f);
			twScale2.style = UITweener.Style.Once;
			twScale2.method = UITweener.Method.BounceIn;
			twScale2.duration = _delay;
			twScale2.Play(true);
			break;
		}
	}

	private void HitDamage() {
		labelDamage.gameObject.SetActive(true);
		labelDamage.color = isCritical ? Color.yellow : Color.red;
		// The label always shows a minus sign: a damage of 50 and a damage of -50 both display
		// "-50". Critical hits are yellow and others red.
		labelDamage.text = damage < 0 ? damage.ToString() : string.Format("-{0}", damage.ToString());
		if (labelDamage.gameObject.GetComponent<TweenScale>() == null) labelDamage.gameObject.AddComponent<TweenScale>();
		TweenScale twScale = labelDamage.gameObject.GetComponent<TweenScale>();
		twScale.ResetToBeginning();
		twScale.from = new Vector3(2.0f, 2.0f, 2.0f);
		twScale.to = Vector3.one;
		twScale.style = UITweener.Style.Once;
		twScale.method = UITweener.Method.BounceIn;
		twScale.duration = 0.2f;
		twScale.Play(true);

		// 체력 게이지
		currentHp -= (damage < 0) ? -damage : damage;
		// Passes true so the die icon waits for ShowDie instead of appearing at once.
		OnSetGaugeHp(currentHp, true);
		float pct = (float)currentHp/(float)maxHp*100f;
		if (pct <= 0) StartCoroutine(ShowDie(0.4f));
	}

	private IEnumerator ShowDie(float _delay) {
		yield return new WaitForSeconds(_delay);
		iconDie.SetActive(true);
	}

	/// <summary>
	/// pct is currentHp as a percentage of maxHp. The background sprite switches below 50. The
	/// gauge value is floored but raised to 1 when the floor is 0, so 0.7 shows 1 and exactly 0
	/// also shows 1. Only a negative pct or an already visible die icon sets it to 0. When _isDelay
	/// is false, the die icon follows pct &lt;= 0 right away.
	/// </summary>
	public void OnSetGaugeHp(long _currentHp, bool _isDelay) {
		currentHp = _currentHp;
		float pct = (float)currentHp/(float)maxHp*100f;
		// 체력 50% 이하일 경우
		if (bgGaugeHp != null) {
			bgGaugeHp.spriteName = pct >= 50 ? "guage_hp_arena" : "gauge_NPC";
		}
		int g = Mathf.FloorToInt(pct) == 0 ? 1 : Mathf.FloorToInt(pct);
		gaugeHp.OnSetGauege((pct < 0.0f) ? 0 : g);
		if (iconDie.activeSelf) gaugeHp.OnSetGauege(0);
		if (!_isDelay) iconDie.SetActive((pct <= 0.0f));
	}

	private Vector3 startExpPlusPox = new Vector3(157, -20, 0);
	public void OnShowExpPlus() {
		// Dead, dying or inactive cards show no experience popup.
		if (currentHp <= 0 || iconDie.activeSelf || !gameObject.activeSelf) return;

		labelExp.gameObject.SetActive(true);
		labelExp.text = "+10%";
		if (labelExp.gameObject.GetComponent<TweenPosition>() == null) labelExp.gameObject.AddComponent<TweenPosition>();
		TweenPosition twPosition = labelExp.gameObject.GetComponent<TweenPosition>();
		twPosition.ResetToBeginning();
		twPosition.from = startExpPlusPox;
		twPosition.to = startExpPlusPox + new Vector3(0, 40f, 0);
		twPosition.style = UITweener.Style.Once;
		twPosition.method = UITweener.Method.BounceIn;
		twPosition.duration = 0.2f;
		twPosition.Play(true);
		// The popup stays up for 0.8 s before OnHideExpPlus hides it.
		StartCoroutine(OnHideExpPlus(0.8f));
	}

	/// <summary>
	/// Hides the label and then plays the tween back to the start position. OnShowExpPlus resets
	/// the tween again before each use.
	/// </summary>
	private IEnumerator OnHideExpPlus(float _delay) {
		yield return new WaitForSeconds(_delay);
		labelExp.gameObject.SetActive(false);
		TweenPosition twPosition = labelExp.gameObject.GetComponent<TweenPosition>();
		twPosition.from = startExpPlusPox + new Vector3(0, 40f, 0);
		twPosition.to = startExpPlusPox;
		twPosition.style = UITweener.Style.Once;
		twPosition.method = UITweener.Method.EaseOut;
		twPosition.duration = 0.2f;
		twPosition.Play(true);
	}

	/// <summary>
	/// Builds "&lt;base class name&gt;_NormalAttack" from the classType set by the last Hit. It
	/// reuses the shared builder, so callers must take the string before the builder is filled
	/// again.
	/// </summary>
	private string GetNormalAttackStr() {
		builder.Length = 0;
		builder.Append(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[classType.ToString()].GetBaseClassTypeName());
		builder.Append("_NormalAttack");
		return builder.ToString();
	}

	// 터치
	private void OnClick() {
	}
}
