/*
 * Builds and maintains a scrolling table of skill slot widgets and shows details for whichever
 * slot is picked. Each public `OnSetListData` overload sets `classType`, the master flag and the
 * mod dictionary, then hands a list of `SkillInfo` to `OnSetListDataInternal`. That method
 * destroys the old slots and instantiates one per base skill, folding later versions of a base
 * skill into the slot already made for it. Slot-position badges, selection highlighting and the
 * detail box are then driven through the `SkillSlot` components kept in `skillSlotList`. The most
 * recent `OnSetListData` call decides which static-data table and which modifier levels every
 * later lookup uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using StaticData;
using UnityEngine;

[RequireComponent(typeof(UITable))]
public class SkillListController : MonoBehaviour 
{
    /// <summary>
    /// Prefab cloned once for each distinct base skill; it must carry a `SkillSlot` component.
    /// </summary>
    public GameObject SkillSlot;

    private UITable table;

    /// <summary>
    /// Cleared on every rebuild and set again only by `OnChangeSelectSkillSlot`.
    /// </summary>
    public string selectSkillId = string.Empty;

    /// <summary>
    /// Slot objects this controller instantiated and parents under itself; each rebuild destroys
    /// them all before creating new ones.
    /// </summary>
    private List<GameObject> skillSlotList = new List<GameObject>();

    /// <summary>
    /// Keyed by skill id; an entry's `additionalLevel` is added to the displayed level, and a
    /// missing key or null dictionary means `INITIAL_ADDITIONAL_LEVEL_0`.
    /// </summary>
    private Dictionary<string, StaticData.SkillInfoPerLevel> modSkillDic;

    public GameObject selectedSkillInfoBox;

    /// <summary>
    /// Either "Master" or a class name, used as the first key into the static skill table and into
    /// `GetSkillSpec`.
    /// </summary>
    private string classType;

    /// <summary>
    /// Assigned only by the seven-argument `OnSetListData`; the index-based `OnSelectSkillSlot`
    /// rebuilds skill info from it, so that overload relies on this list being set first.
    /// </summary>
    private List<CharInfo.Skill> skillList;

    /// <summary>
    /// When true, `GetBaseSkillObject` matches nothing, so each list entry gets its own slot.
    /// </summary>
    private bool isMasterSkill = false;

    private CharInfo selectedCharInfo = null;

    /// <summary>
    /// Read by each child `SkillSlot` while it fills itself; when left null, the slot falls back to
    /// the player's current character.
    /// </summary>
    public CharInfo SelectedCharInfo
    {
        get { return selectedCharInfo; }
        set { selectedCharInfo = value; }
    }

    /// <summary>
    /// Only stores the class and modifiers for later lookups; it neither rebuilds the list nor
    /// changes `isMasterSkill`.
    /// </summary>
    public void SetGuildWarOpponentInfo(string classStr, Dictionary<string, StaticData.SkillInfoPerLevel> _modSkillDic)
    {
        this.modSkillDic = _modSkillDic;
        classType = classStr;
    }
    
    /// <summary>
    /// With `isAccount` true the class key becomes "Master" and no slot-position badges are set;
    /// otherwise the current character's class and its equipped skill slots are used.
    /// </summary>
    public void OnSetListData( List<SkillContainer.SkillInfo> _list, bool isAccount, Dictionary<string, StaticData.SkillInfoPerLevel> _modSkillDic)
    {
        this.isMasterSkill = isAccount;
        classType = isAccount ? "Master" : SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;
        this.modSkillDic = _modSkillDic;

        OnSetListDataInternal(_list);

        if (!isAccount)
        {
            List<string> currentSkillList = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList;
            OnSetCurrnetSlotNum(currentSkillList);
        }
    }

    /// <summary>
    /// Rebuilds every slot from `_list` in order and then re-lays out the table and scroll view.
    /// Example: if entries 0 and 1 share a `BaseSkillId` and entry 1 has level 2, entry 0 creates
    /// the slot and entry 1 overwrites it, so `skillSlotList` holds one object whose slot index is
    /// 1.
    /// </summary>
    private void OnSetListDataInternal(List<SkillContainer.SkillInfo> _list)
    {
        this.table = GetComponent<UITable>();
        if (this.table == null)
        {
            // The `RequireComponent` attribute normally adds a `UITable`, but this guards against
            // it having been removed.
            throw new MissingComponentException("UITable Not Found");
        }

        foreach (GameObject go in this.skillSlotList)
        {
            // `DestroyImmediate` removes the objects now rather than at the end of the frame, so
            // the `Reposition` call below no longer counts them among the table's children.
            GameObject.DestroyImmediate(go);
        }

        this.skillSlotList.Clear();
        this.selectSkillId = string.Empty;

        for (int i = 0; i < _list.Count; ++i)
        {
            // A non-null result means an earlier entry with the same base skill already owns a
            // slot.
            GameObject baseSkillObject = this.GetBaseSkillObject(_list[i].id);
            if (baseSkillObject == null)
            {
                GameObject go = GameObject.Instantiate(this.SkillSlot) as GameObject;
                go.transform.parent = this.transform;
                go.transform.localScale = Vector3.one;

                // An empty dictionary is treated the same as a null one, so no key lookup is
                // attempted.
                if (this.modSkillDic == null || this.modSkillDic.Count < 1)
                {
                    go.GetComponent<SkillSlot>().OnSetData(i, _list[i], Constants.INITIAL_ADDITIONAL_LEVEL_0);
                }
                else
                {
                    go.GetComponent<SkillSlot>().OnSetData(i, _list[i], this.modSkillDic.ContainsKey(_list[i].id) ? this.modSkillDic[_list[i].id].skillModInfo.additionalLevel : Constants.INITIAL_ADDITIONAL_LEVEL_0);
                }
                this.skillSlotList.Add(go);
            }
            else
            {
                // A level-0 entry never replaces the data of a slot that already exists for its
                // base skill.
                if (_list[i].level > 0)
                {
                    // A null mod dictionary gives the initial additional level here as well.
                    baseSkillObject.GetComponent<SkillSlot>().OnUpdateData(i, _list[i], this.modSkillDic != null && this.modSkillDic.ContainsKey(_list[i].id) ? this.modSkillDic[_list[i].id].skillModInfo.additionalLevel : Constants.INITIAL_ADDITIONAL_LEVEL_0);
                }
            }
        }

        this.table.Reposition();
        // Requires the table's parent to hold a `UIScrollView`; without one this line throws a
        // `NullReferenceException`.
        this.table.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }
    
    /// <summary>
    /// Returns the first slot whose skill shares a `BaseSkillId` with `id`, found by looking both
    /// skills up in the static table under `classType`. In master mode it always returns null.
    /// </summary>
    private GameObject GetBaseSkillObject (string id)
    {
        if (this.isMasterSkill)
        {
            return null;
        }
        StaticData.Skill skillDataNew = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[this.classType][id];
        foreach (GameObject go in this.skillSlotList)
        {
            StaticData.Skill skillDataOld = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[this.classType][go.GetComponent<SkillSlot>().skillId];
            if (skillDataNew.BaseSkillId == skillDataOld.BaseSkillId)
            {
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Follows the chain of awakened versions that the current character's skill container reports
    /// for `id`. If the first version has a slot, that slot is returned; otherwise the search
    /// recurses on that version's id. It returns null once a skill has no further version.
    /// </summary>
    private GameObject GetAwakeningSkillObject(string id)
    {
        List<SkillContainer.SkillInfo> list = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(id);
        if (list.Count > 0)
        {
            foreach (GameObject go in this.skillSlotList)
            {
                if (go.GetComponent<SkillSlot>().skillId == list[0].id)
                {
                    return go;
                }
            }
            return this.GetAwakeningSkillObject(list[0].id);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Indexes into `skillSlotList`, which has one entry per base skill and so can be shorter than
    /// the list passed to `OnSetListData`; an out-of-range index yields null.
    /// </summary>
    public SkillSlot GetSkillSlot(int index)
    {
        if (index < 0 || index >= this.skillSlotList.Count)
        {
            return null;
        }
        return this.skillSlotList[index].GetComponent<SkillSlot>();
    }

    /// <summary>
    /// A base-skill match is tried before the awakening chain.
    /// </summary>
    private GameObject GetSkillObject(string id)
    {
        GameObject go = this.GetBaseSkillObject(id);
        if (go != null)
        {
            return go;
        }
        go = this.GetAwakeningSkillObject(id);
        return go;
    }

    /// <summary>
    /// Always non-master: the class comes from the current character, and equipped-slot badges are
    /// always refreshed afterwards.
    /// </summary>
    public void OnSetListData(List<SkillContainer.SkillInfo> _list, Dictionary<string, StaticData.SkillInfoPerLevel> _modSkillDic)
    {
        this.isMasterSkill = false;
        classType = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;
        this.modSkillDic = _modSkillDic;

        OnSetListDataInternal(_list);

        List<string> list = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList;
        OnSetCurrnetSlotNum(list);
    }

    /// <summary>
    /// For each slot, the scan of `_current` unmarks the slot on every mismatch and stops at the
    /// first match, so a slot ends up marked only if its id is in the list. Example: with
    /// `_current` = ["A","B"], slot "B" is unmarked at j=0 and then marked at j=1, which shows "2".
    /// If `_current` is empty the inner loop never runs, and earlier marks are left as they were.
    /// </summary>
    public void OnSetCurrnetSlotNum(List<string> _current)
    {
        for (int i = 0, count = this.skillSlotList.Count; i < count; i++ )
        {
            for (int j = 0, countJ = _current.Count; j < countJ; j++)
            {
                SkillSlot skillSlot = this.skillSlotList[i].GetComponent<SkillSlot>();
                if (skillSlot.skillId == _current[j])
                {
                    skillSlot.OnSetCurrentNum(true, j);
                    break;
                }
                else
                {
                    skillSlot.OnSetCurrentNum(false, 0);
                }
            }
        }
    }

    /// <summary>
    /// Highlights every slot whose id equals `_skillId`, clears the rest, and tells
    /// `UISkillManager` once for each match, passing the caller's index.
    /// </summary>
    public void OnChangeSelectSkillSlot(int _index, string _skillId)
    {
        selectSkillId = _skillId;

        for (int i = 0; i < this.skillSlotList.Count(); i++)
        {
            SkillSlot skillSlot = this.skillSlotList[i].GetComponent<SkillSlot>();
            if (skillSlot.skillId == _skillId)
            {
                skillSlot.IsSelected = true;
                SingletonMonoBehaviour<UISkillManager>.Instance.UI_SelectSkillSlot(_index);
            }
            else
            {
                skillSlot.IsSelected = false;
            }
        }
    }

    public void OnUpdateSkillInfo(int index, SkillContainer.SkillInfo _info)
    {
        // A level-1 update is routed by base skill, so it finds the slot of any skill sharing that
        // base and gives the slot the new id. At other levels only slots whose id matches exactly
        // are updated. If nothing matches, nothing changes.
        if (_info.level == 1)
        {
            GameObject go = this.GetBaseSkillObject(_info.id);
            if (go != null)
            {
                go.GetComponent<SkillSlot>().OnUpdateData(index, _info, this.modSkillDic != null && this.modSkillDic.ContainsKey(_info.id) ? this.modSkillDic[_info.id].skillModInfo.additionalLevel : Constants.INITIAL_ADDITIONAL_LEVEL_0);
            }
        }
        else
        {
            for(int i = 0, count = this.skillSlotList.Count; i < count; ++i )
            {
                SkillSlot skillSlot = this.skillSlotList[i].GetComponent<SkillSlot>();
                if (skillSlot.skillId == _info.id)
                {
                    skillSlot.OnUpdateData(index, _info, this.modSkillDic != null && this.modSkillDic.ContainsKey(_info.id) ? this.modSkillDic[_info.id].skillModInfo.additionalLevel : Constants.INITIAL_ADDITIONAL_LEVEL_0);
                }
            }
        }
    }

    /// <summary>
    /// Converts raw character skills into `SkillInfo` at `targetLevel` before rebuilding. Master
    /// mode delegates the whole conversion to the account's skill container.
    /// </summary>
    public void OnSetListData(int targetLevel, ClassData.Status charStatus, List<CharInfo.Skill> _list, List<string> _slotList, Dictionary<string, StaticData.SkillInfoPerLevel> _modSkillDic, ClassData.ClassType _classType, bool _isMaster)
    {
        this.isMasterSkill = _isMaster;
        classType = this.isMasterSkill ? "Master" : _classType.ToString();
        this.modSkillDic = _modSkillDic;
        this.skillList = _list;

        List<SkillContainer.SkillInfo> skillInfoList = null;

        if (this.isMasterSkill)
        {
            skillInfoList = SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.GetSkillInfoList(this.skillList);
        }
        else
        {
            skillInfoList = new List<SkillContainer.SkillInfo>();
            foreach (CharInfo.Skill skillInfo in this.skillList)
            {
                // Skills below level 1 get no slot.
                if (skillInfo.skillLevel < 1)
                {
                    continue;
                }
                else
                {
                    // A skill is skipped when the list also holds its awakened version, so only
                    // the later version reaches the table.
                    if (SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.IsAwakenVersionExist(skillInfo.skillId, classType.ToString(), skillList))
                        continue;

                    SkillContainer.SkillInfo data = null;
                    if (this.isMasterSkill)
                    {
                        StaticData.MasterSkill skillStaticData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.masterSkill[skillInfo.skillId];
                        data = AccountSkillContainer.BuildSkillInfo(targetLevel, skillStaticData, this.skillList);
                    }
                    else
                    {
                        StaticData.Skill skillStaticData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[classType][skillInfo.skillId];
                        // The trailing `0f` is passed as is to the builder, which is given the
                        // full `skillList` as context.
                        data = SkillModule.StaticFunctions.BuildSkillInfo(targetLevel,charStatus, skillStaticData, this.skillList, 0f);
                    }

                    skillInfoList.Add(data);
                }
            }
        }

        OnSetListDataInternal(skillInfoList);

        // Badges are set only when a slot list is supplied; otherwise slots keep whatever marks
        // they had.
        if (!_isMaster && _slotList != null)
        {
            OnSetCurrnetSlotNum(_slotList);
        }
    }

    /// <summary>
    /// Fills the detail box from an already built `SkillInfo`. Character skills get a description
    /// only above `SKILL_LEVEL_0`, using the spec at the base level. Account skills use their
    /// stored current spec.
    /// </summary>
    public void OnSelectSkillSlot(SkillContainer.SkillInfo skillInfo)
    {
        string descStr = string.Empty;

        if (!skillInfo.isAccount)
        {
            if (skillInfo.level > Constants.SKILL_LEVEL_0)
            {
                descStr += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, skillInfo.id, skillInfo.level), skillInfo.type);
            }
        }
        else
        {
            descStr += StaticFunctions.GetSkillDesc(skillInfo.currentSkillSpec, skillInfo.type);
        }

        // Labels are matched by GameObject name, so the box needs children named `Label_SkillName`
        // and `Label_SkillInfo`.
        if (this.selectedSkillInfoBox != null)
        {
            this.selectedSkillInfoBox.SetActive(true);
            UILabel[] labels = this.selectedSkillInfoBox.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                if (label.name == "Label_SkillName")
                {
                    StringBuilder skillName = new StringBuilder();
                    skillName.Append(skillInfo.nameId);
                    skillName.Append(" ");
                    // The localized level format receives one string. Example: level 3 with a
                    // modifier of 2 gives "3 + 2", and level 3 with no modifier entry gives "3".
                    skillName.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), skillInfo.level.ToString() + (this.modSkillDic != null && this.modSkillDic.ContainsKey(skillInfo.id) ? " + " + this.modSkillDic[skillInfo.id].skillModInfo.additionalLevel.ToString() : string.Empty) ));
                    label.text = skillName.ToString();
                }
                else if (label.name == "Label_SkillInfo")
                {
                    label.text = descStr;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the `SkillInfo` for `_skillId` from static data at `targetLevel`, then fills the
    /// same detail box. Unlike the overload above, the description spec here is fetched at the base
    /// level plus the modifier level.
    /// </summary>
    public void OnSelectSkillSlot(int targetLevel, ClassData.Status characterStatus, int _index, string _skillId)
    {
        SkillContainer.SkillInfo skillInfo = null;
        if (this.isMasterSkill)
        {
            skillInfo = AccountSkillContainer.BuildSkillInfo(targetLevel, SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.masterSkill[_skillId], this.skillList);
        }
        else
        {
            StaticData.Skill skillStaticData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[classType][_skillId];
            skillInfo = SkillModule.StaticFunctions.BuildSkillInfo(targetLevel, characterStatus, skillStaticData, this.skillList, 0f);
        }

        string descStr = string.Empty;

        if (!skillInfo.isAccount)
        {
            if (skillInfo.level > Constants.SKILL_LEVEL_0)
            {
                // Example: base level 3 with `additionalLevel` 2 looks up the spec for level 5,
                // while the name label below still shows "3 + 2".
                descStr += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, skillInfo.id, skillInfo.level + (this.modSkillDic != null && this.modSkillDic.ContainsKey(skillInfo.id) ? this.modSkillDic[skillInfo.id].skillModInfo.additionalLevel : Constants.INITIAL_ADDITIONAL_LEVEL_0)), skillInfo.type);
            }
        }
        else
        {
            descStr += StaticFunctions.GetSkillDesc(skillInfo.currentSkillSpec, skillInfo.type);
        }

        if (this.selectedSkillInfoBox != null)
        {
            this.selectedSkillInfoBox.SetActive(true);
            UILabel[] labels = this.selectedSkillInfoBox.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                if (label.name == "Label_SkillName")
                {
                    StringBuilder skillName = new StringBuilder();
                    skillName.Append(skillInfo.nameId);
                    skillName.Append(" ");
                    skillName.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), skillInfo.level.ToString() + (this.modSkillDic != null && this.modSkillDic.ContainsKey(skillInfo.id) ? " + " + this.modSkillDic[skillInfo.id].skillModInfo.additionalLevel.ToString() : string.Empty) ));
                    label.text = skillName.ToString();
                }
                else if (label.name == "Label_SkillInfo")
                {
                    label.text = descStr;
                }
            }
        }
    }

    /// <summary>
    /// Hides the box without clearing its labels; the next selection overwrites them.
    /// </summary>
    public void CloseSelectedSkillInfoBox()
    {
        if (this.selectedSkillInfoBox != null)
        {
            this.selectedSkillInfoBox.SetActive(false);
        }
    }

    /// <summary>
    /// Re-evaluates the level-up and new badge on every slot, for example after point or awakening
    /// counts change.
    /// </summary>
    public void UpdateSkillTooltip()
    {
        foreach (GameObject slotObj in this.skillSlotList)
        {
            slotObj.GetComponent<SkillSlot>().SetStateTooltip();
        }
    }
}
