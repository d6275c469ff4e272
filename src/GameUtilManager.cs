/*
 * Shared game calculations on a singleton that survives scene loads. Inventory lists are converted
 * between network models, slot data and equipment records, field by field. CheckStandard looks up
 * the current character's level bracket in the know-how data, then counts equipped items through
 * CountEquipped, using IsGear and GradeOf, for the chosen rule. The camera fade keeps one
 * coroutine in cameraFadeRoutine and writes its progress into cameraFadeAlpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

/// <summary>
/// 여러 화면이 같이 쓰는 계산: 능력치 모듈, 메인/서브 캐릭터 판정, 인벤토리 모델 변환, 카메라 페이드.
/// </summary>
public class GameUtilManager : SingletonMonoBehaviour<GameUtilManager>
{
	// 메인 캐릭터의 order (서브 캐릭터는 그보다 크고, 0은 지정 안 됨)
	public const int MAIN_CHARACTER_ORDER = 1;

	// 이 레벨에 이른 캐릭터가 있어야 메인/서브 캐릭터를 정할 수 있다.
	public int mainCharacterUnlockLevel = 30;

	/// <summary>
	/// A single shared StatusModule, created with the manager and never replaced here.
	/// </summary>
	public StatusModule statusModule = new StatusModule();

	// 카메라 페이드: 지금 덮고 있는 색과 불투명도(0: 투명, 1: 가림)
	public Color cameraFadeColor = Color.black;
	/// <summary>
	/// Range 0 to 1. A stopped fade leaves any value in between until the next fade or a stop
	/// without keepColor.
	/// </summary>
	public float cameraFadeAlpha = 0f;
	/// <summary>
	/// Holds the running fade so a new fade or a stop can cancel it. It is cleared when the fade
	/// ends by itself.
	/// </summary>
	private Coroutine cameraFadeRoutine;

	public override void Init()
	{
		// Keeps this object, and so the fade state and the module, alive when scenes change.
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Order 0 is neither main nor sub; order 1 is main; 2 or more is sub.
	/// </summary>
	public bool IsMainCharacter(int order)
	{
		return order == MAIN_CHARACTER_ORDER;
	}

	public bool IsSubCharacter(int order)
	{
		return order > MAIN_CHARACTER_ORDER;
	}

	public List<SlotData> ConvertToSlotData(List<InventoryModel> inventory)
	{
		List<SlotData> result = new List<SlotData>();
		if (inventory == null)
		{
			return result;
		}
		foreach (InventoryModel model in inventory)
		{
			result.Add(new SlotData(model));
		}
		return result;
	}

	public List<InventoryModel> ConvertToInventoryModel(List<SlotData> slotDataList)
	{
		List<InventoryModel> result = new List<InventoryModel>();
		if (slotDataList == null)
		{
			return result;
		}
		foreach (SlotData slot in slotDataList)
		{
			// Every field of SlotData that the model carries is copied, so a round trip through
			// ConvertToSlotData keeps it.
			InventoryModel model = new InventoryModel();
			model.id = slot.UniqueId;
			model.itemId = slot.itemData.Id;
			model.level = slot.level;
			// For example, exLevel 2 gives count 3, and exLevel 0 falls back to StackCount.
			model.count = slot.exLevel > 0 ? slot.exLevel + 1 : slot.StackCount;   // 익스 슈페리어는 개수에 초월 단계 + 1 을 싣는다 (SlotData.Set)
			model.equipPart = (int)slot.Part;
			model.enhanceLevel = slot.enhanceLevel;
			model.itemSkillId = slot.itemSkillId;
			model.reidentifyCount = slot.reidentifyCount;
			model.absorbInfo = slot.absorbInfo;
			model.gemSocketItemId = slot.gemSocketItemId;
			model.gemSocketType = slot.gemSocketType;
			model.isLock = slot.isLock;
			model.tabIndex = slot.InventoryTabIndex;
			result.Add(model);
		}
		return result;
	}

	/// <summary>
	/// Only part of the model is copied: reidentifyCount, absorbInfo, gemSocketType, isLock and
	/// tabIndex are not carried into Equipment.
	/// </summary>
	public List<Equipment> ConvertToEquipment(List<InventoryModel> inventory)
	{
		List<Equipment> result = new List<Equipment>();
		if (inventory == null)
		{
			return result;
		}
		foreach (InventoryModel model in inventory)
		{
			Equipment equipment = new Equipment();
			equipment.id = model.id;
			equipment.itemId = model.itemId;
			equipment.level = model.level;
			equipment.count = model.count;
			equipment.equipPart = model.equipPart;
			equipment.enhanceLevel = model.enhanceLevel;
			equipment.itemSkillId = model.itemSkillId;
			equipment.gemSocketItemId = model.gemSocketItemId;
			result.Add(equipment);
		}
		return result;
	}

	/// <summary>
	/// stageId가 들어 있는 에피소드. 없으면 첫 에피소드.
	/// </summary>
	public EpisodeStaticData FromStageToEpisode(string stageId)
	{
		return StaticFunctions.GetEpisodeData(stageId);
	}

	/// <summary>
	/// 현재 캐릭터가 지금 레벨 구간의 노하우 기준(type)을 채웠는지.
	/// </summary>
	public bool CheckStandard(int type)
	{
		CharInfo info = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		if (info == null)
		{
			return false;
		}
		// Brackets include both minLevel and maxLevel. Find returns the first matching bracket.
		KnowHowInfo knowHow = SingletonMonoBehaviour<StaticDataManager>.Instance.knowHowData.knowHowList.Find(o => (int)info.level >= o.minLevel && (int)info.level <= o.maxLevel);
		if (knowHow == null)
		{
			return false;
		}
		StandardInfo standard = knowHow.GetStandard((StandardInfo.StandardType)type);
		if (standard == null)
		{
			return false;
		}

		// Items with equipPart of 0 or more count as equipped. A null inventory gives an empty
		// list, so every count below is 0.
		List<InventoryModel> equipped = info.inventory == null ? new List<InventoryModel>() : info.inventory.FindAll(o => o.equipPart >= 0);
		switch ((StandardInfo.StandardType)type)
		{
			case StandardInfo.StandardType.ENHANCE:
				// Every counted gear piece must reach standard.count enhance levels, and at least
				// GearPartCount such pieces are needed.
				return CountEquipped(equipped, IsGear, o => o.enhanceLevel >= standard.count) >= GearPartCount;
			case StandardInfo.StandardType.SOCKET:
				return CountEquipped(equipped, IsGear, o => o.gemSocketItemId != 0) >= standard.count;
			case StandardInfo.StandardType.METEOR:
				return CountEquipped(equipped, p => p == ItemData.Equip.PartType.METEOR, o => GradeOf(o) >= standard.grade) >= standard.count;
			case StandardInfo.StandardType.PET:
				// Math.Max makes a count of 0 still need one pet.
				return CountEquipped(equipped, p => p == ItemData.Equip.PartType.PET, o => GradeOf(o) >= standard.grade) >= Math.Max(1, standard.count);
			case StandardInfo.StandardType.AVATAR:
				return CountEquipped(equipped, p => p == ItemData.Equip.PartType.AVATAR_WEAPON || p == ItemData.Equip.PartType.AVATAR_BODY || p == ItemData.Equip.PartType.AVATAR_ACCESSORY, o => true) >= standard.count;
			case StandardInfo.StandardType.SUBCHARACTER:
				List<CharInfo> characters = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList;
				// Counts sub characters across the whole account, not only the current one.
				return characters != null && characters.FindAll(o => IsSubCharacter(o.order)).Count >= standard.count;
			case StandardInfo.StandardType.SKILL:
				if (info.skillContainer == null || info.skillContainer.skillList == null)
				{
					return false;
				}
				int levels = 0;
				foreach (CharInfo.Skill skill in info.skillContainer.skillList)
				{
					levels += skill.skillLevel;
				}
				// Levels 3, 5 and 2 sum to 10, which passes a count of 10.
				return levels >= standard.count;
			case StandardInfo.StandardType.GUILD:
				// Only guild membership matters here; the standard's numbers are not read.
				return info.guildMember != null;
			default:
				// 등급 기준: 기준 등급 이상 장비의 비율이 percent 이상
				int gear = CountEquipped(equipped, IsGear, o => true);
				if (gear == 0)
				{
					return false;
				}
				int good = CountEquipped(equipped, IsGear, o => GradeOf(o) >= standard.grade);
				// With 9 gear pieces, of which 6 are at or above the grade, the ratio is 66.7, so
				// percent 60 passes if count is 6 or less. Float math keeps the fraction.
				return good >= standard.count && (good * 100f / gear) >= standard.percent;
		}
	}

	private const int GearPartCount = 9;

	private static bool IsGear(ItemData.Equip.PartType part)
	{
		return part >= ItemData.Equip.PartType.WEAPON && part <= ItemData.Equip.PartType.FINGER;
	}

	private static ItemData.ItemGrade GradeOf(InventoryModel model)
	{
		StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
		// Item ids missing from itemInfo get ItemGrade.Empty.
		return data.itemInfo.ContainKey(model.itemId) ? data.itemInfo[model.itemId].Grade : ItemData.ItemGrade.Empty;
	}

	private static int CountEquipped(List<InventoryModel> equipped, Predicate<ItemData.Equip.PartType> part, Predicate<InventoryModel> condition)
	{
		int count = 0;
		foreach (InventoryModel model in equipped)
		{
			if (part((ItemData.Equip.PartType)model.equipPart) && condition(model))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 화면을 color로 덮거나(isFadeIn false: 어두워짐) 걷는다(isFadeIn true: 밝아짐). delay 뒤에 duration 동안; 끝나면 onComplete.
	/// </summary>
	public void CameraFadeEffect(Color color, bool isFadeIn, float duration, float delay, System.Action onComplete = null)
	{
		// Stops the previous fade first so two coroutines never write cameraFadeAlpha at once.
		// onComplete of the stopped fade is not called.
		StopCameraFadeEffect(true);
		cameraFadeColor = color;
		cameraFadeRoutine = StartCoroutine(CameraFade(isFadeIn ? 1f : 0f, isFadeIn ? 0f : 1f, duration, delay, onComplete));
	}

	/// <summary>
	/// 진행 중인 페이드를 멈춘다. keepColor가 아니면 화면을 걷는다.
	/// </summary>
	public void StopCameraFadeEffect(bool keepColor)
	{
		if (cameraFadeRoutine != null)
		{
			StopCoroutine(cameraFadeRoutine);
			cameraFadeRoutine = null;
		}
		if (!keepColor)
		{
			cameraFadeAlpha = 0f;
		}
	}

	private IEnumerator CameraFade(float from, float to, float duration, float delay, System.Action onComplete)
	{
		// Set before the delay, so the screen jumps to the start value at once and holds it while
		// waiting.
		cameraFadeAlpha = from;
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float elapsed = 0f;
		// elapsed grows only after the frame's yield, so the first frame shows from. A duration of
		// 0 or less skips the loop and sets to directly.
		while (elapsed < duration)
		{
			cameraFadeAlpha = Mathf.Lerp(from, to, elapsed / duration);
			yield return null;
			elapsed += Time.deltaTime;
		}
		cameraFadeAlpha = to;
		// Cleared before onComplete, so a fade started from the callback keeps its own handle.
		cameraFadeRoutine = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
