/*
 * Holds the current character's learned skills and skill slot layouts, and turns static skill data
 * plus the server's skill records into SkillInfo views for the skill UI. Server calls go through
 * NetworkManager.RequestAuto to "Skill/Slots", "Skill/LevelUp" and "Skill/Reset". Their callbacks
 * parse the response, push it into PlayerManager, InventoryManager and AccountManager, recompute
 * the cached power factor and then notify UISkillManager. SetSkillList has to run before the
 * methods that read _skillList. New-skill detection compares ids worked out from static data with
 * a list saved in player prefs by SetNewSkill.
 */
using KritikaMobile.Network;
using StaticData;
using GuideMissionCondition = StaticData.GuideMissionCondition;
using AwakenMission = StaticData.AwakenMission;
using System.Collections.Generic;
using UnityEngine;

public class SkillContainer
{
    #region nested class
    [System.Serializable]
    public class SkillInfo
    {
        /// <summary>
        /// Max is the result GetSkillLearnType gives when a skill has no further level to pay for.
        /// </summary>
        public enum SkillLearnType { Gold, Cash, Account, AwakenPoint, SuperAwakenPoint, Max };

        public string id;
        public SkillBase.SkillType type;
        public int level;
        public string nameId;
        public string descId;
        public string simpleDescId;
        public bool newSkill;
        public bool nextLevelAvailable;
        public bool awakeningAvailable;
        public bool superAwakeningAvailable;
        public bool locked;
        public bool isAccount;
        public bool isAwakening;
        public bool isSuperAwakening;
        public float papr; // 물리 계수
        public float mapr; // 마법 계수
        public List<string> prerequisites;
        public List<string> incompatibles;
        // next
        public int nextLevelGold = -1;
        public int nextLevelCash = -1;
        public int nextLevelPoint = -1;
        public SkillSpec currentSkillSpec = new SkillSpec();
        public SkillSpec nextSkillSpec = new SkillSpec();

        /// <summary>
        /// Picks the payment kind for a skill's next step in a fixed order: account skills first,
        /// then super awakening, then awakening, then plain skills. In each branch, a static skill
        /// without awakenVersionIDs whose next gold or cash is -1 returns Max. Only a plain skill
        /// checks level. For example, at player level 20 with nextSkillSpec.minLevelToLearn 25 it
        /// returns Cash, and at level 25 or above it returns Gold.
        /// </summary>
        public static SkillLearnType GetSkillLearnType(SkillInfo skill)
        {
            if (skill.isAccount)
                return SkillLearnType.Account;

            var classType = PlayerManager.Instance.currentCharacterInfo.classTypeString;

            var skillData = StaticDataManager.Instance.skill[classType];

            if (skill.superAwakeningAvailable || skill.isSuperAwakening)
            {
                // 없는 경우에는 Max 예외처리를 한다.
                if (ListExtension.IsNullOrEmpty(skillData[skill.id].awakenVersionIDs))
                {
                    if (skill.nextLevelGold == -1 || skill.nextLevelCash == -1)
                        return SkillLearnType.Max;
                }

                return SkillLearnType.SuperAwakenPoint;
            }
            else if (skill.awakeningAvailable || skill.isAwakening)
            {
                // 없는 경우에는 Max 예외처리를 한다.
                if (ListExtension.IsNullOrEmpty(skillData[skill.id].awakenVersionIDs))
                {
                    if (skill.nextLevelGold == -1 || skill.nextLevelCash == -1)
                        return SkillLearnType.Max;
                }

                return SkillLearnType.AwakenPoint;
            }
            else
            {
                // 없는 경우에는 Max 예외처리를 한다.
                if (ListExtension.IsNullOrEmpty(skillData[skill.id].awakenVersionIDs))
                {
                    if (skill.nextLevelGold == -1 || skill.nextLevelCash == -1)
                        return SkillLearnType.Max;
                }

                if (PlayerManager.Instance.level < skill.nextSkillSpec.minLevelToLearn)
                {
                    return SkillLearnType.Cash;
                }
                else
                {
                    return SkillLearnType.Gold;
                }
            }
        }
    }

    /// <summary>
    /// Stats for one skill level, filled by StaticFunctions.BuildSkillInfo; descParams may be the
    /// static data's own dictionary, so it must not be modified.
    /// </summary>
    public class SkillSpec
    {
        public float cooldown;
        public float consumeMp;
        public int minLevelToLearn;
        
        public Dictionary<string, DescParam> descParams;
    }
    #endregion
    
    /// <summary>
    /// Set through the classType property and read by UpdatePowerFactor.
    /// </summary>
    StaticData.ClassData.ClassType _classType;
    /// <summary>
    /// Cached result of UpdatePowerFactor; it goes stale after the skill list or inventory
    /// modifiers change until that method runs again.
    /// </summary>
    StatusModule.PowerFactor _powerFactor;
    List<CharInfo.Skill> _skillList;
    /// <summary>
    /// After a slot response this refers to the same list object as skillSlotLists[lastSkillSlot],
    /// so SetSkillSlot edits that inner layout in place.
    /// </summary>
    public List<string> skillSlotList = new List<string>();
    public List<List<string>> skillSlotLists;
    public int lastSkillSlot;
    public int useExpeditionSkillSlot;
    /// <summary>
    /// Ids that can be learned or levelled now, rebuilt by SetNewSkillList and saved to prefs by
    /// SetNewSkill.
    /// </summary>
    List<string> newSkillIdList = new List<string>();
    /// <summary>
    /// Set to true by SetNewSkillList and cleared only through SetNewSkill.
    /// </summary>
    bool _isNewSkill;

    #region Properties
    public ClassData.ClassType classType {
        get { return _classType; }
        set { _classType = value; }
    }

    public StatusModule.PowerFactor powerFactor
    {
        get {
            return _powerFactor;
        }
    }

    public List<CharInfo.Skill> skillList
    {
        get { return _skillList; }
    }
    #endregion Properties

    #region Private

    /// <summary>
    /// The new-skill ids are computed from the incoming list before it replaces _skillList. The
    /// power factor is recomputed on every call.
    /// </summary>
    public void SetSkillList(List<CharInfo.Skill> value, bool setNewSkillList = false)
    {
        if(setNewSkillList)
            SetNewSkillList(value);
        
        _skillList = value;
        UpdatePowerFactor();
    }

    /// <summary>
    /// Pads the layout with empty ids until index exists, then writes the id. For example, with
    /// Count 2 and index 4, entries 2, 3 and 4 are added and entry 4 is set. A negative index is
    /// not padded, so the list indexer throws.
    /// </summary>
    public void SetSkillSlot(int index, string id)
    {
        if (skillSlotList.Count <= index)
        {
            while (skillSlotList.Count <= index)
            {
                skillSlotList.Add(string.Empty);
            }
        }
        
        skillSlotList[index] = id;
    }
    #endregion

    #region 스킬 슬롯 세팅

    /// <summary>
    /// Sends every layout with lastSkillSlot as the selected one; the server's reply is applied in
    /// OnSetSkillSlot.
    /// </summary>
    public void SetSelectedSkillSlot()
    {
        NetworkManager.Instance.RequestAuto("Skill/Slots",
            MessageData.Data("SkillSlots", skillSlotLists, "SelectSlot", lastSkillSlot), OnSetSkillSlot);
    }

    /// <summary>
    /// A null layout set sends no request and changes no local state.
    /// </summary>
    public void SetSkillSlot(List<List<string>> skillSlots, int selectIndex)
    {
        if (skillSlots == null)
            return;

        NetworkManager.Instance.RequestAuto("Skill/Slots",
            MessageData.Data("SkillSlots", skillSlots, "SelectSlot", selectIndex), OnSetSkillSlot);
    }

    /// <summary>
    /// The server's reply replaces local slot state, so local edits count only after a round trip.
    /// lastSkillSlot must be a valid index into the returned layouts.
    /// </summary>
    void OnSetSkillSlot(string response)
    {
        var setSkillSlotModel = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.SetSkillSlotModel>(response);
        skillSlotLists = setSkillSlotModel.skillSlotLists;
        lastSkillSlot = setSkillSlotModel.lastSkillSlot;
        skillSlotList = skillSlotLists[lastSkillSlot];
        UISkillManager.Instance.UI_ResultSetCurrentSkillSlot(setSkillSlotModel.skillSlotLists, setSkillSlotModel.lastSkillSlot);
    }

    #endregion

    #region 스킬 배우기 & 스킬 레벨업
    
    /// <summary>
    /// paymentType is sent as given. skillId is captured in the callback because the level-up
    /// response does not tell which skill changed.
    /// </summary>
    public void LevelUpSkill(string skillId, string paymentType)
    {
        NetworkManager.Instance.RequestAuto("Skill/LevelUp",
            MessageData.Data("SkillId", skillId, "PaymentType", paymentType), response => OnLevelUpSkill(response, skillId),
            OnLevelUpSkillError);
    }

    /// <summary>
    /// Returns true after showing one of the four known level-up errors. A null model or any other
    /// code returns false, leaving the error unhandled here. ResetSkill reuses this handler.
    /// </summary>
    bool OnLevelUpSkillError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
    {
        if (errorModel == null) return false;

        switch (errorModel.ErrorCode)
        {
            case 20021: // 비용
                UISkillManager.Instance.UI_SkillLevelUpError(UISkillManager.ErrorType.NotEnoughGold);
                return true;
            case (int)KritikaMobile.Network.Model.ERROR_CODE.LEVEL_IS_TOO_LOW: // 레벨
                UISkillManager.Instance.UI_SkillLevelUpError(UISkillManager.ErrorType.LowLevel);
                return true;
            case 20022: // 구매
                UISkillManager.Instance.UI_SkillLevelUpError(UISkillManager.ErrorType.NotEnoughCash);
                return true;
            case 20085: // 각성포인트
                UISkillManager.Instance.UI_SkillLevelUpError(UISkillManager.ErrorType.NotEnoughAwakeningPoint);
                return true;
        }
        return false;
    }
    void OnLevelUpSkill(string response, string skillId)
    {
        // Guide mission progress is snapshotted before the response is applied, so the later
        // comparison can tell whether this level-up moved it. Only the first complete condition is
        // checked.
        int beforeCount = 0;
        var guideMission = PlayerManager.Instance.currentCharacterInfo.currentGuidMission;
        if(guideMission != null && !guideMission.isDone)
        {
            if(guideMission.guideMission.CompleteCondition[0] is GuideMissionCondition.SkillLevelup)
            {
                var data = guideMission.guideMission.CompleteCondition[0] as GuideMissionCondition.SkillLevelup;
                beforeCount = data.CountTotal();
            }
            else if(guideMission.guideMission.CompleteCondition[0] is GuideMissionCondition.AwakenSkillLevelup)
            {
                var data = guideMission.guideMission.CompleteCondition[0] as GuideMissionCondition.AwakenSkillLevelup;
                beforeCount = data.CountTotal();
            }
        }

        // Character and skill info are updated first, so the SkillInfo built below reflects the
        // new level.
        var characterModel = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.CharacterModel>(response);
        PlayerManager.Instance.UpdateCharacterInfo(characterModel);
        PlayerManager.Instance.UpdateSkillInfo(characterModel);
        AccountManager.Instance.Cash = characterModel.cash;

        string classType = PlayerManager.Instance.currentCharacterInfo.classTypeString;

        SkillData skillData = StaticDataManager.Instance.skill[classType];

        StaticData.Skill SkillStaticData = skillData[skillId];

        SkillInfo skillInfo = BuildSkillInfo(SkillStaticData); // UI 데이터 변경

        // The level-up response carries full inventory and slot data, so the whole inventory is
        // refreshed.
        InventoryManager.Instance.UpdateInventory(
            characterModel.inventorySlotSize, 
            characterModel.socketCount,
            characterModel.inventorySocketSlotSize,
            characterModel.inventory,
            characterModel.itemSlots);

        // Recomputed after the inventory update because the skill modifier comes from the
        // inventory.
        UpdatePowerFactor();
        PlayerManager.Instance.UpdateGuideMission();
        GooglePlayManager.Instance.OnLearnSkill(characterModel.classType, characterModel.skillList);
        UISkillManager.Instance.UI_ResultLearnSkill(skillInfo);
        PlayerManager.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.AwakenSkillLevelup);
        // A progress message is shown only if progress was below the mission's Max before and the
        // count changed. For example, before 2, Max 3, after 3 shows a message for 3. A before
        // value of 3 with Max 3 shows nothing.
        if (guideMission != null)
        {
            if (guideMission.guideMission.CompleteCondition[0] is GuideMissionCondition.SkillLevelup)
            {
                var data = guideMission.guideMission.CompleteCondition[0] as GuideMissionCondition.SkillLevelup;
                var afterCount = data.CountTotal();
                if (beforeCount < data.Max && beforeCount != afterCount)
                {
                    SystemManager.Instance.AddSystemMessage(data.LocalizePrefix(afterCount));
                    SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
                }
            }
            else if (guideMission.guideMission.CompleteCondition[0] is GuideMissionCondition.AwakenSkillLevelup)
            {
                var data = guideMission.guideMission.CompleteCondition[0] as GuideMissionCondition.AwakenSkillLevelup;
                var afterCount = data.CountTotal();
                if (beforeCount < data.Max && beforeCount != afterCount)
                {
                    SystemManager.Instance.AddSystemMessage(data.LocalizePrefix(afterCount));
                    SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
                }
            }
        }
    }

    /// <summary>
    /// Stats come from the skill book UI's status while UISkillManager is initialised, and from the
    /// player's status otherwise. The learned entry is then found in _skillList by id, and null
    /// means unlearned.
    /// </summary>
    private SkillInfo BuildSkillInfo(StaticData.Skill skillData)
    {
        ClassData.Status status;
        ClassData.ClassType classType = PlayerManager.Instance.currentCharacterInfo.classType;
        // 스킬북이랑 진입한 경우에는 변경된 Status를 사용함
        if (UISkillManager.IsInit == true)
        {
            status = UISkillManager.Instance.playerStatus;
        }
        else
        {
            status = PlayerManager.Instance.PlayerStatus;
        }

        // The bonus is looked up by the base skill's id, not by skillData.id.
        float bonusApr = InventoryManager.Instance.skillModifier.GetModifier(skillData.baseSkill.id);

        return SkillModule.StaticFunctions.BuildSkillInfo(PlayerManager.Instance.level,
                                                         status,
                                                         skillData,
                                                         _skillList,
                                                         bonusApr);
    }
    #endregion

    /// <summary>
    /// Returns one entry per static skill of the current class, learned or not. A null skill list
    /// is replaced with an empty one, so every skill then comes out unlearned.
    /// </summary>
    public List<SkillInfo> GetSkillInfoList()
    {
        if (_skillList == null)
            _skillList = new List<CharInfo.Skill>();

        var retList = new List<SkillInfo>();

        var classType = PlayerManager.Instance.currentCharacterInfo.classTypeString;
        SkillData skillData = StaticDataManager.Instance.skill[classType];

        foreach (var skill in skillData.values)
        {
            var skillInfo = this.BuildSkillInfo(skill as StaticData.Skill);
            if (skillInfo != null)
            {
                retList.Add(skillInfo);
            }
        }

        return retList;
    }
    /// <summary>
    /// Returns an empty list when the id is unknown or has no awaken versions. Otherwise the order
    /// follows awakenVersionIDs.
    /// </summary>
    public List<SkillInfo> GetAwakenVersionSkillList(string skillId)
    {
        var classType = PlayerManager.Instance.currentCharacterInfo.classTypeString;
        SkillData skillData = StaticDataManager.Instance.skill[classType];

        var retList = new List<SkillInfo>();
        if( skillData.IsContain(skillId) && skillData[skillId].awakenVersionIDs.IsNullOrEmpty() == false)
        {
            foreach (var id in skillData[skillId].awakenVersionIDs)
            {
                retList.Add(this.BuildSkillInfo(skillData[id]));
            }
        }

        return retList;
    }

    /// <summary>
    /// Builds info for the root of the prerequisite chain, not for id itself.
    /// </summary>
    public SkillInfo GetBaseSkillInfo(string id)
    {
        return this.BuildSkillInfo(this.GetBaseSkillStaticData(id));
    }

    public SkillInfo GetBaseSkillInfo(string classType,string id)
    {
        return this.BuildSkillInfo(this.GetBaseSkillStaticData(classType, id));
    }

    public StaticData.Skill GetBaseSkillStaticData(string id)
    {
        var classType = PlayerManager.Instance.currentCharacterInfo.classTypeString;
        return this.GetBaseSkillStaticData(classType, id);
    }

    /// <summary>
    /// Follows prerequisites[0] until reaching a skill with no prerequisite or an empty first
    /// entry. For example, if C requires B and B requires A, then C returns A. It returns null when
    /// any id in the chain is missing. The prerequisite data must not loop, or the recursion never
    /// ends.
    /// </summary>
    public StaticData.Skill GetBaseSkillStaticData(string classType,string id)
    {
        SkillData skillData = StaticDataManager.Instance.skill[classType];
        var skill = skillData.IsContain(id) ? skillData[id] : null;

        if (skill == null) return null;

        if (skill.prerequisites.IsNullOrEmpty() == true ||
            string.IsNullOrEmpty(skill.prerequisites[0]))
        {
            return skill;
        }

        return this.GetBaseSkillStaticData(classType, skill.prerequisites[0]);
    }

    /// <summary>
    /// Requires SetSkillList to have run; unlike GetSkillInfoList, this method does not replace a
    /// null list.
    /// </summary>
    public List<CharInfo.Skill> GetActiveSkillList()
    {
        List<CharInfo.Skill> activeSkillList = new List<CharInfo.Skill>();
        foreach(var skill in _skillList)
        {
            if(skill.IsSkillSlotAvailable())
            {
                activeSkillList.Add(skill);
            }
        }
        return activeSkillList;
    }

    public bool IsExistNewSkill()
    {
        return _isNewSkill;
    }

    /// <summary>
    /// Saves the current new-skill ids as acknowledged whatever flag is passed, so the next
    /// SetNewSkillList flags only ids missing from this saved list.
    /// </summary>
    public void SetNewSkill(bool _isNewSkill)
    {
        this._isNewSkill = _isNewSkill;
        PlayerPrefsManager.Instance.Set<List<string>>("NewSkillIdList", newSkillIdList);
    }

    /// <summary>
    /// Rebuilds newSkillIdList in two passes: unlearned skills whose first level the player can
    /// learn, then learned skills whose next level the player can learn. The result is then
    /// compared with the saved list. This method can set _isNewSkill to true but never clears it.
    /// </summary>
    void SetNewSkillList(List<CharInfo.Skill> updateSkillList)
    {
        newSkillIdList.Clear();
        string classType = PlayerManager.Instance.currentCharacterInfo.classTypeString;
        // classType 별 defaultData 전체 보고
        SkillData skillData = StaticDataManager.Instance.skill[classType];

        if (skillData == null)
            return;

        // updateSkillList에 없을 경우 -> skillData의 firstLevel 확인 하고 firstLevel의 minLevel이 현재 레벨보다 낮을 경우 new처리
        foreach (var skill in skillData.values)
        {
            StaticData.Skill staticSkill = skill as StaticData.Skill;
            var targetSkill = updateSkillList.Find(obj => obj.skillId == staticSkill.id);

            if (targetSkill == null)
            {
                // Unlearned awakening skills count only once the character is awakened.
                if (skill.isAwakeningSkill && !PlayerManager.Instance.currentCharacterInfo.isAwakened)
                    continue;

                // Index 0 holds level 1 data, the first thing an unlearned skill would learn.
                var lvInfo = skill.skillInfoPerLevelList[0];

                if (lvInfo != null && lvInfo.minLevelToLearn <= PlayerManager.Instance.level)
                {
                    // The Find check keeps the list free of duplicates.
                    var newId = newSkillIdList.Find(obj => obj == skill.id);

                    if (newId == null)
                    {
                        newSkillIdList.Add(skill.id);
                    }
                }
            }
        }

        // updateSkillList에 있을 경우 -> updateSkillList의 각 스킬 레벨의 skillData에 nextLevelInfo 확인 하고 nextLevel의 minLevel이 현재 레벨보다 낮으면 new처리
        for (int i = 0; i < updateSkillList.Count; ++i)
        {
            StaticData.Skill staticSkill = skillData[updateSkillList[i].skillId];
            if (staticSkill == null)
                continue;

            // Per-level data is indexed from 0, so index skillLevel is the next level. For
            // example, level 3 in a five-entry table reads index 3, which is level 4. At level 5
            // there is no next level, so the skill is not flagged.
            if (staticSkill.skillInfoPerLevelList.Length > updateSkillList[i].skillLevel)
            {
                SkillInfoPerLevel skillInfoPerLevel = staticSkill.skillInfoPerLevelList[updateSkillList[i].skillLevel];
                if (skillInfoPerLevel != null)
                {
                    if (skillInfoPerLevel.minLevelToLearn <= PlayerManager.Instance.level)
                    {
                        var id = newSkillIdList.Find(obj => obj == staticSkill.id);

                        if (id == null)
                        {
                            newSkillIdList.Add(staticSkill.id);
                        }
                    }
                }
            }
        }

        // PlayerPrefsManager에서 "NewSkillIdList" 가져와서 newSkillIdList와 비교하여 차이가 발생하면 isNewSkill = true

        List<string> playerPrefsNewSkillIdList = PlayerPrefsManager.Instance.Get<List<string>>("NewSkillIdList");
        // Any id missing from the saved list marks new skills. A null saved list, meaning nothing
        // has been saved yet, marks them too.
        if(playerPrefsNewSkillIdList != null)
        {
            for (int i = 0; i < newSkillIdList.Count; ++i)
            {
                var findSkillId = playerPrefsNewSkillIdList.Find(obj => obj == newSkillIdList[i]);
                if (findSkillId == null)
                {
                    _isNewSkill = true;
                    break;
                }
            }
        }
        else
        {
            _isNewSkill = true;
        }
    }
    #region Reset Skill

    /// <summary>
    /// Uses the level-up error handler, so the same four error codes are shown to the user.
    /// </summary>
    public void ResetSkill(string skillId)
    {
        NetworkManager.Instance.RequestAuto("Skill/Reset",
            MessageData.Data("SkillId", skillId), OnResetSkill, OnLevelUpSkillError);
    }

    /// <summary>
    /// Works like the level-up callback, but refreshes only the inventory items and touches no
    /// guide mission. The UI is notified only when the skill UI is initialised.
    /// </summary>
    public void OnResetSkill(string response)
    {
        var characterModel = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.CharacterModel>(response);

        PlayerManager.Instance.UpdateCharacterInfo(characterModel);
        PlayerManager.Instance.UpdateSkillInfo(characterModel);

        InventoryManager.Instance.UpdateInventory(characterModel.inventory);
        UpdatePowerFactor();
        AccountManager.Instance.Cash = characterModel.cash;


        if (UISkillManager.IsInit)
        {
            UISkillManager.Instance.UI_OnResetAwakeningSkill();
        }
    }
    #endregion
    /// <summary>
    /// Call this after any change to _skillList, _classType or inventory skill modifiers; callers
    /// read the cached value through powerFactor.
    /// </summary>
    public void UpdatePowerFactor()
    {
        var modifier = InventoryManager.Instance.skillModifier;

        _powerFactor = GameUtilManager.Instance.statusModule.CalculatePowerFactor(_skillList, _classType, modifier);
    }
}
