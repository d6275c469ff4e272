/*
 * Drives a single skill slot widget in the skill list. `OnSetData` fills a new slot and
 * `OnUpdateData` reuses one for a newer version of the same skill. Both paths go through
 * `OnSetSkillSlot`, which chooses the icon sprite, level text, tooltip badge, lock and attack-type
 * sprite. Lock and badge logic applies only while `UISkillManager` is initialized; elsewhere the
 * slot is shown smaller and always unlocked. A click plays a sound and reports back to the
 * `SkillListController` on the slot's parent, which must exist.
 */
using System.Text;
using StaticData;
using UnityEngine;

public class SkillSlot : MonoBehaviour
{
    public GameObject slotCurNum;
    public GameObject superAwakenNum;
    public GameObject slotSelected;
    public GameObject slotLock;
    public UISprite skillIcon;
    public UISprite skillTip;
    public UISprite skillType;
    public UILabel labelSkillLevel;
    public UILabel labelSkillCurNum;
    public UILabel labelSuperAwakenNum;
    public UILabel labelTipValue;
    public UISprite iconAwakening;

    /// <summary>
    /// The position the list controller passed in; it is echoed back on click.
    /// </summary>
    public int index;

    public string skillId;

    bool selectFlag;

    /// <summary>
    /// Set only by `OnSetData`, so a slot later reused through `OnUpdateData` keeps its first level
    /// here.
    /// </summary>
    [HideInInspector]
    public int level = -1;

    /// <summary>
    /// Kept for `SetLock`, `SetStateTooltip` and clicks, so `OnSetSkillSlot` must have run before
    /// any of them.
    /// </summary>
    SkillContainer.SkillInfo skillInfo;

    /// <summary>
    /// Reused for icon and label strings by resetting `Length` to 0 before each use.
    /// </summary>
    StringBuilder builder = new StringBuilder();

    public bool IsSelected
    {
        get { return this.selectFlag; }
        set
        {
            this.selectFlag = value;
            OnSetSelectedSkillSlot(this.selectFlag);
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Unlike `OnSetData`, this leaves the position, highlight and tooltip objects as they were and
    /// does not touch `level`.
    /// </summary>
    public void OnUpdateData(int _index, SkillContainer.SkillInfo _skillInfo, int additionalLevel)
    {
        index = _index;
        this.iconAwakening.gameObject.SetActive(_skillInfo.isAwakening || _skillInfo.isSuperAwakening);
        skillId = _skillInfo.id;

        // Any id containing the super-awaken marker gets the super-awaken frame; every other id
        // gets the plain awakening frame. The frame is shown only for awakening or super-awakening
        // skills.
        if (skillId.Contains(Constants.SUPER_AWAKEN))
        {
            this.iconAwakening.spriteName = "bg_SuperAwaken_skill";
        }
        else
        {
            this.iconAwakening.spriteName = "bg_awakening_skill";
        }

        this.OnSetSkillSlot(_skillInfo, additionalLevel);
    }

    public void OnSetData(int _index, SkillContainer.SkillInfo _skillInfo, int additionalLevel)
    {
        // A new slot starts with its position badges, highlight and tooltip hidden; later calls
        // turn them on as needed.
        slotCurNum.SetActive(false);
        this.superAwakenNum.SetActive(false);
        slotSelected.SetActive(false);
        skillTip.gameObject.SetActive(false);
        this.iconAwakening.gameObject.SetActive(_skillInfo.isAwakening || _skillInfo.isSuperAwakening);

        index = _index;
        skillId = _skillInfo.id;
        level = _skillInfo.level;

        if (skillId.Contains(Constants.SUPER_AWAKEN))
        {
            this.iconAwakening.spriteName = "bg_SuperAwaken_skill";
        }
        else
        {
            this.iconAwakening.spriteName = "bg_awakening_skill";
        }

        OnSetSkillSlot(_skillInfo, additionalLevel);
    }

    void OnSetSkillSlot(SkillContainer.SkillInfo _skillInfo, int additionalLevel)
    {
        this.skillInfo = _skillInfo;

        // Full size inside the skill manager screen, and 85% in any other screen that hosts the
        // list.
        float scale = SingletonMonoBehaviour<UISkillManager>.IsInit ? 1.0f : 0.85f;
        this.gameObject.transform.localScale = new Vector3(scale, scale, 1);
        CharInfo info = this.gameObject.transform.parent.gameObject.GetComponent<SkillListController>().SelectedCharInfo;
        CharInfo charInfo = info == null ? SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo : info;

        // Every normal-attack version uses one icon per base class, for example "Skill_" + base
        // class + "_NormalAttack".
        if (_skillInfo.id == "NormalAttack" ||
            _skillInfo.id == "NormalAttack_Awaken" ||
            _skillInfo.id == "NormalAttack_Awaken_Ver01" ||
            _skillInfo.id == "NormalAttack_SuperAwaken_Ver01")
        {
            this.builder.Length = 0;
            this.builder.Append("Skill_");
            this.builder.Append(charInfo.classData.GetBaseClassTypeName().ToString());
            this.builder.Append("_NormalAttack");

            skillIcon.spriteName = this.builder.ToString();
        }
        else
        {
            string skillId = _skillInfo.id;

            // Skills with a non-empty first prerequisite take their icon from the base skill's id,
            // so later versions share the base icon.
            if (_skillInfo.prerequisites != null && _skillInfo.prerequisites.Count > 0 && !string.IsNullOrEmpty(_skillInfo.prerequisites[0]))
            {
                StaticData.Skill skill = charInfo.skillContainer.GetBaseSkillStaticData(charInfo.classTypeString, _skillInfo.id);

                if (skill != null)
                {
                    skillId = skill.id;
                }
            }

            if (_skillInfo.isAccount)
            {
                skillIcon.spriteName = skillId;
            }
            else
            {
                if (_skillInfo.type == SkillBase.SkillType.SPECIAL)
                {
                    skillIcon.spriteName = "Skill_Common_EX";
                }
                else if (_skillInfo.type == SkillBase.SkillType.COMMON)
                {
                    // `LastIndexOf(suffix) == Length - suffixLength` tests whether the id ends
                    // with that suffix. Example: "X_HP" has length 4 and "_HP" is found at 1 = 4 -
                    // 3.
                    if (skillId.LastIndexOf("_HP") == (skillId.Length - 3))
                    {
                        skillIcon.spriteName = "Skill_Common_HP";
                    }
                    else if (skillId.LastIndexOf("_MP") == (skillId.Length - 3))
                    {
                        skillIcon.spriteName = "Skill_Common_MP";
                    }
                    else if (skillId.LastIndexOf("_ARMOR") == (skillId.Length - 6))
                    {
                        skillIcon.spriteName = "Skill_Common_ARMOR";
                    }
                    else if (skillId.LastIndexOf("_Awaken_Passive") == (skillId.Length - 15))
                    {
                        skillIcon.spriteName = "Skill_Common_Awaken_Passive";
                    }
                    else
                    {
                        skillIcon.spriteName = "Skill_" + skillId;
                    }
                }
                else if (_skillInfo.id.Contains("Buff_SuperAwaken"))
                {
                    // Example: "A_Buff_SuperAwaken" splits into three parts and gives
                    // "Skill_A_SuperBuff", while "A_B_Buff_SuperAwaken" splits into four and gives
                    // "Skill_A_B_SuperBuff".
                    string[] superAwakenSkillIconName = _skillInfo.id.Split('_');
                    builder.Length = 0;
                    builder.Append("Skill_");
                    builder.Append(superAwakenSkillIconName[0]);
                    if(superAwakenSkillIconName.Length == 4)
                    {
                        builder.Append("_");
                        builder.Append(superAwakenSkillIconName[1]);
                    }

                    builder.Append("_SuperBuff");
                    skillIcon.spriteName = builder.ToString();
                }
                else
                {
                    skillIcon.spriteName = "Skill_" + skillId;
                }
            }
        }

        // An awakening skill at level 1 with no next level shows "--" in place of the number.
        // Otherwise level 0 shows nothing, and level 3 with a modifier of 2 shows the formatted 3
        // followed by "+2".
        if (_skillInfo.isAwakening && _skillInfo.level == 1 && _skillInfo.nextLevelAvailable == false)
        {
            builder.Length = 0;
            builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), "--"));
            if(additionalLevel > 0)
            {
                builder.Append("+");
                builder.Append(additionalLevel.ToString());
            }
            this.labelSkillLevel.text = builder.ToString();
        }
        else
            this.labelSkillLevel.text = _skillInfo.level == 0 ? string.Empty : string.Format(Locale.Locale.Localize("UI.Common.Level"), _skillInfo.level.ToString()) + (additionalLevel > 0 ? "+" +  additionalLevel.ToString() : string.Empty);

        SetStateTooltip();

        SetLock();

        // The type sprite changes only when either value is non-zero. Positive `papr` wins over
        // positive `mapr`, and if both are zero the previous sprite stays.
        if (_skillInfo.mapr != 0 || _skillInfo.papr != 0)
        {
            builder.Length = 0;
            builder.Append("skillslot_");
            
            if (_skillInfo.papr > 0)
            {
                builder.Append("PTAP");
            }
            else if (_skillInfo.mapr > 0)
            {
                builder.Append("MTAP");
            }
            else
            {
                builder.Append("NONE");
            }
            skillType.spriteName = builder.ToString();
        }
    }

    /// <summary>
    /// A slot is locked when its info says so, or when it is an awakening skill and the current
    /// character is neither awakened nor super-awakened.
    /// </summary>
    void SetLock()
    {
        if (SingletonMonoBehaviour<UISkillManager>.IsInit)
        {
            slotLock.SetActive(this.skillInfo.locked || (this.skillInfo.isAwakening && 
                                                         !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened &&
                                                         !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened));
        }
        else
        { 
            slotLock.SetActive(false);
        }
    }

    /// <summary>
    /// The badge starts hidden and stays hidden unless every gate passes. The gates are: the skill
    /// manager is open; for awakening skills, the character is awakened or super-awakened and has
    /// at least `nextLevelPoint` awakening points for this skill or its next awakened version; and
    /// the matching check applies to super-awakening with ticket counts.
    /// </summary>
    public void SetStateTooltip()
    {
        skillTip.gameObject.SetActive(false);

        if (!SingletonMonoBehaviour<UISkillManager>.IsInit)
            return;

        if (this.skillInfo.isAwakening || this.skillInfo.awakeningAvailable)
        {
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened &&
               !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
            {
                return;
            }

            int AwakeningCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_AWAKENING_POINT);
            if (this.skillInfo.isAwakening && this.skillInfo.nextLevelPoint > AwakeningCount)
                return;
            if (this.skillInfo.awakeningAvailable && 
               SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(this.skillInfo.id).Count > 0 &&
               SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(this.skillInfo.id)[0].nextLevelPoint > AwakeningCount)
                return;
        }

        if (this.skillInfo.isSuperAwakening || this.skillInfo.superAwakeningAvailable)
        {
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
            {
                return;
            }

            int SuperAwakeningCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(Constants.ITEM_SUPER_AWAKENING_POINT);
            if (this.skillInfo.isSuperAwakening && this.skillInfo.nextLevelPoint > SuperAwakeningCount)
                return;
            if (this.skillInfo.superAwakeningAvailable &&
               SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(this.skillInfo.id).Count > 0 && 
               SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(this.skillInfo.id)[0].nextLevelPoint > SuperAwakeningCount)
                return;
        }

        // A buffer shared across the UI, so its contents are only valid until the next writer
        // resets it.
        StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

        // The level-up badge takes priority; awakening skills qualify for it only once they have a
        // level above 0.
        if ((!this.skillInfo.isAwakening && this.skillInfo.nextLevelAvailable) ||
            (this.skillInfo.isAwakening && this.skillInfo.nextLevelAvailable && this.skillInfo.level > 0))
        {
            skillTip.gameObject.SetActive(true);

            skillTip.spriteName = "bg_state_0";

            str.Length = 0;
            // A bracketed hex colour tag that NGUI labels apply to the text that follows it.
            str.Append("[fee93e]");
            str.Append(Locale.Locale.Localize("UI.Skill.LevelUpIcon"));
            labelTipValue.text = str.ToString();
        }
        else if (this.skillInfo.newSkill || this.skillInfo.awakeningAvailable || this.skillInfo.superAwakeningAvailable)
        {
            skillTip.gameObject.SetActive(true);

            skillTip.spriteName = "bg_state_1";

            str.Length = 0;
            str.Append("[5ef157]");
            str.Append(Locale.Locale.Localize("UI.Skill.NewIcon"));
            labelTipValue.text = str.ToString();
        }
    }

    /// <summary>
    /// Positions 0 to 3 use the normal badge and higher ones use the super-awaken badge, each
    /// showing the 1-based number. Example: `_index` 4 shows "5" on the super-awaken badge. Passing
    /// false hides both badges.
    /// </summary>
    public void OnSetCurrentNum(bool _isExit, int _index)
    {
        superAwakenNum.SetActive(false);
        slotCurNum.SetActive(false);
        if (_index > 3)
        {
            this.superAwakenNum.SetActive(_isExit);
            if (_isExit)
            {
                labelSuperAwakenNum.text = (_index + 1).ToString();
            }
        }
        else
        {
            slotCurNum.SetActive(_isExit);
            if (_isExit)
            {
                labelSkillCurNum.text = (_index + 1).ToString();
            }
        }
    }

    public void OnSelectSkillSlot()
    {
        // The sound component is added on the first click and then reused.
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        }
        gameObject.GetComponent<UISoundController>().Play();

        // Outside the skill manager a click opens the detail box directly; inside it, the click
        // changes the list's selection.
        if (!SingletonMonoBehaviour<UISkillManager>.IsInit)
        {
            this.gameObject.transform.parent.gameObject.GetComponent<SkillListController>().OnSelectSkillSlot(skillInfo);
        }
        else
        {
            this.gameObject.transform.parent.gameObject.GetComponent<SkillListController>().OnChangeSelectSkillSlot(index, skillId);
        }
            
    }

    void OnSetSelectedSkillSlot(bool _isSelect)
    {
        slotSelected.SetActive(_isSelect);
    }
}
