using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;

/// <summary>
/// 계정(마스터) 스킬: 배운 스킬 목록, 레벨별 데이터, 레벨업/초기화 요청. 포인트는 AccountManager.point
/// (계정 레벨 - 배운 레벨 수, AccountManager.SetSkillList 가 센다).
/// </summary>
public class AccountSkillContainer
{
	private List<CharInfo.Skill> _skillList = new List<CharInfo.Skill>();
	private List<string> newSkillIdList = new List<string>();
	private List<CharInfo.Skill> newSkillBaseList;
	private bool _isNewSkill;

	private const string NEW_SKILL_KEY = "NewAccountSkillIdList";

	public List<CharInfo.Skill> skillList
	{
		get { return _skillList; }
		set { _skillList = value == null ? new List<CharInfo.Skill>() : value; }
	}

	#region 레벨별 데이터

	/// <summary>
	/// 마스터 스킬의 레벨 구간(SkillInfoPerLevel) 가운데 level 이 들어가는 구간과 그 구간의 첫 레벨.
	/// 한 구간은 minLevelToLearn 부터 levelFactor 계정 레벨마다 한 레벨씩 열린다. 마지막 구간이 끝나면 null.
	/// </summary>
	private static MasterSkillLevelInfo FindLevelInfo(MasterSkill skill, int level, out int firstLevel)
	{
		firstLevel = 1;
		if (skill == null || skill.skillInfoPerLevelList == null || level < 1)
		{
			return null;
		}
		foreach (MasterSkillLevelInfo info in skill.skillInfoPerLevelList)
		{
			if (info.maxLevelToLearn < 0 || info.levelFactor <= 0)
			{
				// 끝이 없는 구간
				return info;
			}
			int levelCount = (info.maxLevelToLearn - info.minLevelToLearn) / info.levelFactor + 1;
			if (level < firstLevel + levelCount)
			{
				return info;
			}
			firstLevel += levelCount;
		}
		return null;
	}

	/// <summary>
	/// 스킬 level 레벨의 데이터 (증가 스테이터스, 설명 값, 배우는 데 필요한 계정 레벨). 그 레벨이 없으면 null.
	/// </summary>
	public static MasterSkillInfoPerLevel GetLevelData(MasterSkill skill, int level)
	{
		int firstLevel;
		MasterSkillLevelInfo info = FindLevelInfo(skill, level, out firstLevel);
		if (info == null)
		{
			return null;
		}
		MasterSkillInfoPerLevel result = new MasterSkillInfoPerLevel();
		result.increaseStatus = info.GetIncreaseStatus(level);
		result.descParam = info.GetDescParam(level);
		result.minLevelToLearn = info.minLevelToLearn + (level - firstLevel) * (info.levelFactor > 0 ? info.levelFactor : 0);
		return result;
	}

	public MasterSkillInfoPerLevel GetSkillLevelData(string skillId, int level)
	{
		MasterSkillData data = SingletonMonoBehaviour<StaticDataManager>.Instance.masterSkill;
		if (data == null || !data.IsContain(skillId))
		{
			return null;
		}
		return GetLevelData(data[skillId], level);
	}

	/// <summary>
	/// 배운 레벨의 데이터. 배우지 않았으면 null.
	/// </summary>
	public MasterSkillInfoPerLevel GetSkillLevelData(string skillId)
	{
		CharInfo.Skill learned = _skillList.Find(obj => obj.skillId == skillId);
		if (learned == null || learned.skillLevel < 1)
		{
			return null;
		}
		return GetSkillLevelData(skillId, learned.skillLevel);
	}

	#endregion

	#region UI 정보

	public static SkillContainer.SkillInfo BuildSkillInfo(int targetLevel, MasterSkill skillData, List<CharInfo.Skill> list)
	{
		SkillContainer.SkillInfo info = new SkillContainer.SkillInfo();
		info.id = skillData.id;
		info.type = skillData.skillType;
		info.nameId = skillData.nameId;
		info.descId = skillData.descId;
		info.simpleDescId = string.Empty;
		info.isAccount = true;
		info.prerequisites = new List<string>();
		info.incompatibles = new List<string>();

		CharInfo.Skill learned = list == null ? null : list.Find(obj => obj.skillId == skillData.id);
		info.level = learned == null ? 0 : learned.skillLevel;
		info.locked = info.level < 1;

		int firstLevel;
		MasterSkillLevelInfo current = FindLevelInfo(skillData, info.level, out firstLevel);
		if (current != null)
		{
			info.currentSkillSpec.descParams = current.GetDescParamDic(info.level);
		}

		MasterSkillInfoPerLevel next = GetLevelData(skillData, info.level + 1);
		MasterSkillLevelInfo nextInfo = FindLevelInfo(skillData, info.level + 1, out firstLevel);
		if (next != null && nextInfo != null)
		{
			info.nextSkillSpec.minLevelToLearn = next.minLevelToLearn;
			info.nextSkillSpec.descParams = nextInfo.GetDescParamDic(info.level + 1);
			info.nextLevelPoint = 1;
			info.nextLevelAvailable = next.minLevelToLearn <= targetLevel;
			// 처음 배울 수 있게 된 스킬은 새 스킬로 보인다.
			info.newSkill = info.level == 0 && info.nextLevelAvailable;
		}
		else
		{
			info.nextLevelPoint = -1;
			info.nextLevelAvailable = false;
		}
		return info;
	}

	public List<SkillContainer.SkillInfo> GetSkillInfoList()
	{
		return GetSkillInfoList(_skillList);
	}

	public List<SkillContainer.SkillInfo> GetSkillInfoList(List<CharInfo.Skill> list)
	{
		List<SkillContainer.SkillInfo> result = new List<SkillContainer.SkillInfo>();
		MasterSkillData data = SingletonMonoBehaviour<StaticDataManager>.Instance.masterSkill;
		if (data == null || data.skillList == null)
		{
			return result;
		}
		int accountLevel = SingletonMonoBehaviour<AccountManager>.Instance.level;
		foreach (MasterSkill skill in data.skillList)
		{
			result.Add(BuildSkillInfo(accountLevel, skill, list));
		}
		return result;
	}

	#endregion

	#region 새 스킬 표시

	/// <summary>
	/// 새 스킬 표시의 기준 (배운 스킬 목록). 세는 것은 표시를 읽을 때 그때의 계정 레벨로 한다 (계정 레벨업은 레벨을 올리기 전에 부른다).
	/// </summary>
	public void SetNewSkill(List<CharInfo.Skill> updateSkillList)
	{
		newSkillBaseList = updateSkillList;
	}

	/// <summary>
	/// 계정 레벨로 새로 배울 수 있게 된 레벨이 있는 스킬을 모은다. 이미 본 목록(PlayerPrefs)에 없는 것이 있으면 새 스킬 표시.
	/// </summary>
	private void CountNewSkill()
	{
		List<CharInfo.Skill> updateSkillList = newSkillBaseList;
		newSkillIdList.Clear();
		MasterSkillData data = SingletonMonoBehaviour<StaticDataManager>.Instance.masterSkill;
		if (data == null || data.skillList == null)
		{
			return;
		}
		int accountLevel = SingletonMonoBehaviour<AccountManager>.Instance.level;
		foreach (MasterSkill skill in data.skillList)
		{
			CharInfo.Skill learned = updateSkillList == null ? null : updateSkillList.Find(obj => obj.skillId == skill.id);
			MasterSkillInfoPerLevel next = GetLevelData(skill, (learned == null ? 0 : learned.skillLevel) + 1);
			if (next != null && next.minLevelToLearn <= accountLevel)
			{
				newSkillIdList.Add(skill.id + "#" + ((learned == null ? 0 : learned.skillLevel) + 1));
			}
		}

		List<string> seen = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<List<string>>(NEW_SKILL_KEY);
		foreach (string id in newSkillIdList)
		{
			if (seen == null || !seen.Contains(id))
			{
				_isNewSkill = true;
				break;
			}
		}
	}

	/// <summary>
	/// 스킬 화면을 열면 false: 지금의 새 스킬 목록을 본 것으로 저장한다.
	/// </summary>
	public void SetNewSkill(bool isNewSkill)
	{
		CountNewSkill();
		_isNewSkill = isNewSkill;
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set<List<string>>(NEW_SKILL_KEY, new List<string>(newSkillIdList));
	}

	public bool IsExistNewSkill()
	{
		CountNewSkill();
		return _isNewSkill;
	}

	#endregion

	#region 레벨업 / 초기화

	/// <summary>
	/// count 레벨 올린다 (-1: 포인트와 계정 레벨이 허락하는 만큼). 포인트나 레벨이 모자라면 보내지 않고 화면에 알린다.
	/// </summary>
	public void LevelUpSkill(string skillId, int count)
	{
		MasterSkillData data = SingletonMonoBehaviour<StaticDataManager>.Instance.masterSkill;
		if (data == null || !data.IsContain(skillId))
		{
			return;
		}
		MasterSkill skill = data[skillId];
		CharInfo.Skill learned = _skillList.Find(obj => obj.skillId == skillId);
		int level = learned == null ? 0 : learned.skillLevel;
		int point = SingletonMonoBehaviour<AccountManager>.Instance.point;
		int accountLevel = SingletonMonoBehaviour<AccountManager>.Instance.level;

		int levels = 0;
		while ((count < 0 || levels < count) && levels < point)
		{
			MasterSkillInfoPerLevel next = GetLevelData(skill, level + levels + 1);
			if (next == null || next.minLevelToLearn > accountLevel)
			{
				break;
			}
			levels++;
		}

		if (levels == 0 || (count > 0 && levels < count))
		{
			if (SingletonMonoBehaviour<UISkillManager>.IsInit)
			{
				UISkillManager.ErrorType error = point < (count < 0 ? 1 : count) ? UISkillManager.ErrorType.NotEnoughPoint : UISkillManager.ErrorType.LowLevel;
				SingletonMonoBehaviour<UISkillManager>.Instance.UI_SkillLevelUpError(error);
			}
			return;
		}

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Skill/Account/LevelUp",
			MessageData.Data("SkillId", skillId, "Count", levels), OnUpdateAccountSkill);
	}

	public void ResetSkill()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Skill/Account/Reset", MessageData.Data(), OnUpdateAccountSkill);
	}

	/// <summary>
	/// 두 요청 모두 계정(AccountModel)을 돌려준다: 스킬 목록과 캐시를 받고 포인트를 다시 센다.
	/// </summary>
	private void OnUpdateAccountSkill(string response)
	{
		if (string.IsNullOrEmpty(response))
		{
			return;
		}
		AccountModel model = JsonMapper.ToObject<AccountModel>(response);
		skillList = model.skillList;
		SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.cash;
		SingletonMonoBehaviour<AccountManager>.Instance.SetSkillList();
		SetNewSkill(_skillList);

		// 초기화는 현재 캐릭터의 골드로 치른다: 응답 계정의 그 캐릭터 골드를 받는다.
		CharInfo current = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		CharacterModel character = (current == null || model.characters == null) ? null : model.characters.Find(obj => obj.id == current.id);
		if (character != null)
		{
			current.gold = character.gold;
		}

		// 마스터 스킬은 캐릭터 스테이터스에 더해진다.
		SingletonMonoBehaviour<PlayerManager>.Instance.updatePlayerStatus = true;

		if (SingletonMonoBehaviour<UISkillManager>.IsInit)
		{
			SingletonMonoBehaviour<UISkillManager>.Instance.UI_OnResetAccountSkill();
		}
	}

	#endregion
}
