/*
 * Sets up and runs the player character in a stage: it places it, loads its mesh, pet and helper
 * components, and builds its combat stats. Those stats come from the player's status, equipped
 * meteors, socketed opals and season-class passive skills. Each stat property stores a base value
 * in its setter, and its getter adds the shared buffStatus and usually clamps, so buffs show on
 * every read without rewriting the base. Init must set ClassInfo, Level and the season modifier
 * before InitStatus reads them. exMode and the escape commands use the SkillController that Start
 * caches. Damage, death, camera cuts and HP changes are passed on to the stage, battle, score and
 * UI singletons.
 */
using System;
using KritikaMobile.Network.Model;
using SecureTypeForUnity;
using StaticData;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Utils;
using SkillType = StaticData.SkillBase.SkillType;

public class PlayerController : SecureObjectBase, IActionChanged {
    /// <summary>
    /// Pairs a scene material with the color it had when captured, so DarkChange can put that color
    /// back after darkening.
    /// </summary>
    private class MaterialColor {
        public Material material;

        public Color color;

        public MaterialColor(Material material, Color color) {
            this.material = material;
            this.color = color;
        }
    }


    public ClassData ClassInfo;

    private CameraController cameraController;

    /// <summary>
    /// True while DarkChange has darkened the captured materials; restoring only happens when this
    /// is set.
    /// </summary>
    private bool currentDark;

    protected PlayerMeshController playerMeshController;

    protected TeamArenaStageController teamArenaStageController;

    /// <summary>
    /// Cache for GetSkill(99): null or empty means not yet resolved, and "NONE" means no deadly
    /// skill was found.
    /// </summary>
    protected string exSkillId;

    public string emergencyEscapeSkillId;

    protected AutoPlayerAiScript _playerAi;

    protected SkillController _skillController;

    /// <summary>
    /// Base chance plus the buff's chance, with no clamp; the setter writes only the base, so
    /// buffStatus changes show up on the next read.
    /// </summary>
    public override float CriticalChance {
        get {
            return _scriticalChance + buffStatus.CriticalChance;
        }
        set {
            _scriticalChance = value;
        }
    }

    public override float CriticalChanceRateDef {
        get {
            return _scriticalChanceRateDef.getClamped(Clamper.Status.CriticalChanceRateDef);
        }
        set {
            _scriticalChanceRateDef = value;
        }
    }

    /// <summary>
    /// Buff is added before clamping, so the clamp also bounds the buffed total, not just the base.
    /// </summary>
    public override float CriticalDamage {
        get {
            return (_scriticalDamage + buffStatus.CriticalDamage).getClamped(Clamper.Status.CriticalDamage);
        }
        set {
            _scriticalDamage = value;
        }
    }

    public override float CriticalDamageDef {
        get {
            return _scriticalDamageDef.getClamped(Clamper.Status.CriticalDamageDef);
        }
        set {
            _scriticalDamageDef = value;
        }
    }

    public override float AttackDamage {
        get {
            return (_sattackDamage + buffStatus.AttackDamage).getClamped(Clamper.Status.AttackDamage);
        }
        set {
            _sattackDamage = value;
        }
    }

    public override float ReceivingDamageReduction {
        get {
            return (_sreceivingDamageReduction + buffStatus.ReceivingDamageReduction).getClamped(Clamper.Status.ReceivingDamageReduction);
        }
        set {
            _sreceivingDamageReduction = value;
        }
    }

    public override float EscapeSuccessRate {
        get {
            return _sescapeSuccessRate + buffStatus.EscapeSuccessRate;
        }
        set {
            _sescapeSuccessRate = value;
        }
    }

    public override float thorns {
        get {
            return _sthorns.getClamped(Clamper.Status.ThornsDef);
        }
        set {
            _sthorns = value;
        }
    }

    public override float thornsDef {
        get {
            return _sthornsDef.getClamped(Clamper.Status.ThornsDef);
        }
        set {
            _sthornsDef = value;
        }
    }

    public override float ExGaugeBonusRate {
        get {
            return _exGaugeBonusRate.getClamped(Clamper.Status.ExGaugeBonusRate);
        }
        set {
            _exGaugeBonusRate = value;
        }
    }

    public override float AdditionalBuffDuration {
        get {
            return _sadditionalBuffDuration;
        }
        set {
            _sadditionalBuffDuration = value;
        }
    }

    /// <summary>
    /// Gauge runs from 0 to 100 and drives exMode through ActivateExMode.
    /// </summary>
    private SecureFloat _exGauge = 0.0f;
    public float exGauge {
        get {
            return _exGauge;
        }
        // While ex mode is on, any raise is ignored and only decreases get through. Example: in ex
        // mode at 100, setting 60 is stored, but a later 70 is dropped. Values are clamped to
        // 0..100 (150 becomes 100, -5 becomes 0), then ex mode is re-evaluated.
        set {
            if (_exMode && _exGauge < value)
                return;
            _exGauge = Mathf.Min(100.0f, Mathf.Max(0.0f, value));
            ActivateExMode();
        }
    }

    private SecureBool _exMode = false;

    /// <summary>
    /// Reports ex mode only when the SkillController cached in Start has an ex skill whose cooldown
    /// has run out; otherwise it is false even if the gauge flag is set.
    /// </summary>
    public bool exMode {
        get {
            if (_skillController.exSkill != null && _skillController.exSkill.CoolDown <= 0.0f)
                return _exMode;
            else
                return false;
        }
    }

    /// <summary>
    /// Set by the ActivateEscape* methods and cleared by UseEmergencyEscape, so one escape is
    /// allowed per activation.
    /// </summary>
    private SecureBool _emergencyEscapeEnable = false;

    public bool emergencyEscapeEnable {
        get {
            return _emergencyEscapeEnable;
        }
    }

    public AutoPlayerAiScript playerAi {
        get {
            return _playerAi;
        }
    }

    public SkillController skillController {
        get {
            return _skillController;
        }
    }

    public SeasonSkillModifier ssm { get; protected set; }

    private List<MaterialColor> materialColorList = new List<MaterialColor>();

    /// <summary>
    /// Buff totals added on top of the base values by the stat getters above.
    /// </summary>
    public ClassData.Status buffStatus = new ClassData.Status();

    /// <summary>
    /// Only the local player (tag Player or ArenaMate) is moved to the stage's spawn position and
    /// rotation, grounded, and given the stage camera. Every instance caches the AI and
    /// SkillController.
    /// </summary>
    private void Start() {
        if (IsPlayer()) {
            var trans = transform;
            trans.localPosition = StageManager.Instance.CurrentStage.data.PlayerPosition;
            trans.rotation = Quaternion.Euler(Vector3.up * StageManager.Instance.CurrentStage.data.PlayerRotation);
            PutOnGround();
            StageManager.Instance.CurrentStage.InitCamera(gameObject);
        }
        _playerAi = gameObject.GetComponent<AutoPlayerAiScript>();
        _skillController = gameObject.GetComponent<SkillController>();
    }

    /// <summary>
    /// Order matters: ClassInfo and Level feed the mesh controller and the season modifier, and ssm
    /// must exist before InitStatus applies season passives. The HP gauge is registered last, so it
    /// shows the health InitStatus just computed.
    /// </summary>
    public virtual void Init() {
        ClassInfo = PlayerManager.Instance.Player.ClassData;
        Level = PlayerManager.Instance.level;
        playerMeshController = new PlayerMeshController(ClassInfo, false, StaticFunctions.GetAwakeningLookHideSetting(PlayerManager.Instance.currentCharacterInfo.name));
        playerMeshController.setIdleClipName(PlayerMeshController.STAGE_IDLE_CLIP_NAME);
        ssm = SeasonSkillModifier.NewInstance(ClassInfo.ClassTypeName, Level);
        InitStatus();

        playerMeshController.LoadPlayerMesh(gameObject, InventoryManager.Instance.GetCurrentBodyMeshPath(), InventoryManager.Instance.GetCurrentWeaponMeshPath(), true);
        playerMeshController.LoadEquipmentEffect(gameObject, InventoryManager.Instance.GetCurrentAvatarAccessoryPath(), ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());

        SetNaviLineController();
        SetEnemyViewController();
        // The Mao support buff is granted only in normal, non-daily stages when the stage manager
        // has support enabled.
        if (StageManager.Instance.CurrentStageType == StageData.StageType.NORMAL && !StaticFunctions.IsDailyStage(StageManager.Instance.CurrentStageID) && StageManager.Instance.isUsingMaoSupport) {
            SetPlayerMaoBuff();
        }
        initPet();
        StageManager.Instance.SetState(StageManager.StageState.NORMAL);
        UIInGameManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), tag.ToString(), TotalHealthPoint, CurrentHealthPoint);
    }

    /// <summary>
    /// Tower trial, arena, world raid and guild war stages use a pet equipped for that stage type
    /// if there is one, and otherwise fall back to the regular pet.
    /// </summary>
    protected virtual void initPet() {
        if (StageManager.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL || StageManager.Instance.CurrentStageType == StageData.StageType.ARENA
            || StageManager.Instance.CurrentStageType == StageData.StageType.WORLD_RAID || StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_WAR) {
            var specialTypePet = InventoryManager.Instance.GetSpecialTypePet(StageData.StageTypeToPetEquipType(StageManager.Instance.CurrentStageType));
            if (specialTypePet != null) {
                initSpecialTypePet(specialTypePet);
            } else {
                initDefaultPet();
            }
        } else {
            initDefaultPet();
        }
    }

    private void initDefaultPet() {
        // An empty current pet id means no pet is equipped, so nothing is spawned.
        if (InventoryManager.Instance.CurrentPet.Length > 0) {
            GameObject petObj = Instantiate(Resources.Load("Prefabs/Stage/NPC/Pet")) as GameObject;
            petObj.GetComponent<PetController>().PlayerTr = gameObject.transform;
            petObj.GetComponent<PetController>().PetId = InventoryManager.Instance.CurrentPet;
            petObj.GetComponent<PetController>().PetEnhanceLevel = (int)InventoryManager.Instance.EquippedPet.enhanceLevel;
            // Spawns the pet two units behind the player's facing direction.
            petObj.transform.position = gameObject.transform.position - (gameObject.transform.forward * 2.0f);
        }
    }

    private void initSpecialTypePet(Lobby.Inventory.SlotData specialTypePet) {
        GameObject pet = Instantiate(Resources.Load("Prefabs/Stage/NPC/Pet")) as GameObject;
        pet.GetComponent<PetController>().PlayerTr = gameObject.transform;
        pet.GetComponent<PetController>().PetId = specialTypePet.itemData.Id;
        pet.GetComponent<PetController>().PetEnhanceLevel = (int)specialTypePet.enhanceLevel;
        pet.transform.position = gameObject.transform.position - (gameObject.transform.forward * 2.0f);
    }

    private void SetNaviLineController() {
        NaviLineController naviLineController = GetComponent<NaviLineController>();
        // Adds an ArrowNaviLineController only when GetComponent finds no NaviLineController, so
        // calling this again does not stack components.
        if (!naviLineController) {
            gameObject.AddComponent<ArrowNaviLineController>();
        }
    }

    protected void SetEnemyViewController() {
        EnemyViewController enemyViewController = GetComponent<EnemyViewController>();
        if (!enemyViewController) {
            gameObject.AddComponent<EnemyViewController>();
        }
    }

    /// <summary>
    /// Revives in place. When health is at or below 20% of the total (for example 150 of 1000,
    /// which is 0.15), the UI's HP warning call is made with false.
    /// </summary>
    public void ReInit() {
        isDead = false;
        PutOnGround();
        if (CurrentHealthPoint / TotalHealthPoint <= 0.2f) {
            UIInGameManager.Instance.UI_StartHpWarning(false);
        }
    }

    /// <summary>
    /// Captures the materials of every scene object whose name starts with the scene name up to the
    /// first underscore. For example, scene "Forest_01" matches objects named "Forest...". Only
    /// materials with a _Color property are kept, along with their current color, as the restore
    /// point for DarkChange.
    /// </summary>
    private void InitStaticMesh() {
        Stopwatch swMesh1 = Stopwatch.StartNew();
        materialColorList.Clear();

        GameObject[] goerr = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        if (goerr == null)
            return;

        string cmpName = Application.loadedLevelName;
        string splitName = cmpName.Split(new char[] { '_' })[0];

        foreach (GameObject meshObj in goerr) {
            if (meshObj.name.StartsWith(splitName)) {
                Renderer renderer = meshObj.GetComponent<Renderer>();
                if (renderer) {
                    // Renderer.materials returns this renderer's own material instances, so later
                    // color changes affect only these objects.
                    Material[] materials = renderer.materials;
                    if (materials != null) {
                        foreach (Material material in materials) {
                            if (material.HasProperty("_Color")) {
                                PlayerController.MaterialColor materialColor = new PlayerController.MaterialColor(material, material.color);
                                materialColorList.Add(materialColor);
                            }
                        }
                    }
                }
            }
        }
        swMesh1.Stop();
    }

    private void Update() {
        transform.position = transform.position + Vector3.zero;
        InnerUpdate();
    }

    /// <summary>
    /// Works as a latch: the flag turns on only at exactly 100 and off only at exactly 0. In
    /// between it keeps its last state, so a draining gauge stays in ex mode until it empties.
    /// </summary>
    public void ActivateExMode() {
        if (exGauge == 0)
            _exMode = false;
        else if (exGauge == 100)
            _exMode = true;
    }

    /// <summary>
    /// The skill id is used only to look up the cooldown shown on the UI button; it is not stored
    /// here.
    /// </summary>
    public void ActivateEscapeMode(string skillId, float hideDelay) {
        _emergencyEscapeEnable = true;
        UIInGameManager.Instance.UI_OnShowEventSkillButton(hideDelay, Skill.getSkillCoolTime(skillId));
    }

    /// <summary>
    /// Opponents have no button, so the id is stored on both fields, and UseEmergencyEscape later
    /// issues it as a command.
    /// </summary>
    public void ActivateEscapeModeTeamArenaOpponent(string skillId, float hideDelay) {
        emergencyEscapeSkillId = skillId;
        _skillController.defaultEscapeId = skillId;
        _emergencyEscapeEnable = true;
    }

    /// <summary>
    /// The flag is cleared before dispatch. Team arena mates and opponents fire defaultEscapeId as
    /// a HANDLE_COMMAND with no direction. A plain player only notifies the in-game UI, and any
    /// other non-player does nothing beyond clearing the flag.
    /// </summary>
    public void UseEmergencyEscape() {
        _emergencyEscapeEnable = false;
        if (IsPlayer()) {
            if (this is TeamArenaMateController) {
                gameObject.QuietSendMessage(MessageConstants.HANDLE_COMMAND, MessageData.Data("command", skillController.defaultEscapeId, "direction", Vector3.zero));
                UIArenaManager.Instance.UI_OnUseEvadeSkillTeamArena();
            } else {
                UIInGameManager.Instance.UI_OnUseEvadeSkill();
            }
        } else {
            if (this is TeamArenaOpponentController) {
                gameObject.QuietSendMessage(MessageConstants.HANDLE_COMMAND, MessageData.Data("command", skillController.defaultEscapeId, "direction", Vector3.zero));
            }
        }
    }

    public override void OnDieObject() {
        StageManager.Instance.CurrentStage.PlayerDie();
    }

    /// <summary>
    /// Goes through the exGauge setter, so the ex-mode raise block and the 0..100 clamp still apply
    /// to server values.
    /// </summary>
    public void SetExValue(MessageData data) {
        exGauge = data.Get("exGauge").ToFloatSafe();
    }

    /// <summary>
    /// Collects meteor and opal passive bonuses into one keyed table, then applies them in one
    /// pass.
    /// </summary>
    protected void ApplyRemainBonusStatus(List<Lobby.Inventory.SlotData> items) {
        Dictionary<string, float> bonusStatus = new Dictionary<string, float>();

        foreach (Lobby.Inventory.SlotData inven in items) {
            CalculateBonusStatus(bonusStatus, inven);
        }

        ApplyRemainBonusStatus(bonusStatus);
    }

    /// <summary>
    /// Only passive season-class skills count. Their stats are read at the modifier's skillLevel
    /// used directly as the list index, and four status types are folded into the base stats. Any
    /// other type is ignored.
    /// </summary>
    protected void ApplySeasonClassStatus() {
        if (ssm == null || ssm.skillList == null)
            return;

        foreach (var skillId in ssm.skillList) {
            var skill = StaticDataManager.Instance.skill["SeasonClass"].Get(skillId).AsSkill();
            if (skill.skillType != SkillType.PASSIVE)
                continue;
            var increaseStatusList = skill.skillInfoPerLevelList[ssm.skillLevel].increaseStatusList;
            foreach (var incStatus in increaseStatusList) {
                var statusType = incStatus.statusType.ToString();
                switch (incStatus.statusType) {
                case global::StatusType.BONUS_CRITICAL_CHANCE:
                    BonusCriticalChance += incStatus.value;
                    break;
                case global::StatusType.CRITICAL_DAMAGE:
                    // += reads through the getter, which already includes buffs and clamping, then
                    // stores the result as the new base.
                    CriticalDamage += incStatus.value;
                    break;
                case global::StatusType.PT_ATTACK_POWER_RATE:
                    PTAttackPowerRate += incStatus.value;
                    break;
                case global::StatusType.MT_ATTACK_POWER_RATE:
                    MTAttackPowerRate += incStatus.value;
                    break;
                default:
                    break;
                }
            }
        }
    }

    protected void ApplyRemainBonusStatus(List<Common.Equipment> items) {
        Dictionary<string, float> bonusStatus = new Dictionary<string, float>();

        foreach (Common.Equipment i in items) {
            Lobby.Inventory.SlotData inven = new Lobby.Inventory.SlotData(i);
            CalculateBonusStatus(bonusStatus, inven);
        }

        ApplyRemainBonusStatus(bonusStatus);
    }

    /// <summary>
    /// Zeroes the five stats that the dictionary overload of ApplyRemainBonusStatus adds to, giving
    /// a fresh starting point for those bonuses.
    /// </summary>
    public void InitRemainBonusStatus() {
        ExGaugeBonusRate = 0f;
        CriticalChanceRateDef = 0f;
        CriticalDamageDef = 0f;
        thornsDef = 0f;
        AdditionalBuffDuration = 0f;
    }

    /// <summary>
    /// Each key is "&lt;StatusType&gt;#&lt;source&gt;", so the text before '#' is parsed back to
    /// the enum. Enum.Parse throws if that text is not a StatusType name. Entries are summed onto
    /// the five bonus stats, and all other types are skipped.
    /// </summary>
    private void ApplyRemainBonusStatus(Dictionary<string, float> bonusStatus) {
        foreach (KeyValuePair<string, float> data in bonusStatus) {
            var statusKey = data.Key.Split('#')[0];
            switch ((global::StatusType)System.Enum.Parse(typeof(global::StatusType), statusKey)) {
            case global::StatusType.BONUS_EX_GAUGE_RATE:
                ExGaugeBonusRate += data.Value;
                break;
            case global::StatusType.BONUS_CRITICAL_CHANCE_DEF_RATE:
                CriticalChanceRateDef += data.Value;
                break;
            case global::StatusType.BONUS_CRITICAL_DAMAGE_DEF_RATE:
                CriticalDamageDef += data.Value;
                break;
            case global::StatusType.BONUS_THORNS_DEF_RATE:
                thornsDef += data.Value;
                break;
            case global::StatusType.BONUS_BUFF_DURATION:
                AdditionalBuffDuration += data.Value;
                break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Fills bonusStatus from one item. For meteors, only the first item skill is used, at index
    /// level-1, so level 1 reads entry 0. For opals, every item skill is used, at index
    /// enhanceLevel-1. Only passive skills contribute.
    /// </summary>
    private void CalculateBonusStatus(Dictionary<string, float> bonusStatus, Lobby.Inventory.SlotData slotData) {
        if (slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.METEOR) {
            if (slotData.itemSkillId.IsNullOrEmpty()) {
                return;
            }
            var skillMeteor = StaticDataManager.Instance.skill["Meteor"].Get(slotData.itemSkillId[0]).AsSkillMeteor();
            if (skillMeteor == null || skillMeteor.skillType != SkillType.PASSIVE)
                return;

            foreach (var incStatus in skillMeteor.skillInfoPerLevelList[(int)slotData.level - 1].increaseStatusList) {
                // Adding the current entry count makes every meteor key new ("X#Meteor0",
                // "X#Meteor1", ...), so bonuses from several meteors are all summed later.
                string key = incStatus.statusType.ToString() + "#Meteor" + bonusStatus.Count; // always remaining
                if (!bonusStatus.ContainsKey(key)) {
                    bonusStatus.Add(key, incStatus.value);
                }
                else if (bonusStatus[key] < incStatus.value) {
                    bonusStatus[key] = incStatus.value;
                }
            }
        }
        else if (slotData.Part == StaticData.ItemData.Equip.PartType.SOCKET_CARVING && slotData.itemData.Id.Contains("OPAL")) {
            var itemSkillList = StaticDataManager.Instance.itemInfo[slotData.itemData.Id].ItemSkillList;
            foreach (var itemSkill in itemSkillList) {
                var skillOpal = StaticDataManager.Instance.skill["Opal"].Get(itemSkill.skillId).AsSkillOpal();
                if (skillOpal.skillType != SkillType.PASSIVE)
                    continue;
                foreach (var incStatus in skillOpal.skillInfoPerLevelList[(int)slotData.enhanceLevel - 1].increaseStatusList) {
                    // Opal keys carry no counter, so for each status type only the largest value
                    // across all opals is kept. For example, two opals giving 3 and 5 contribute
                    // 5, not 8.
                    string key = incStatus.statusType.ToString() + "#Opal";
                    if (!bonusStatus.ContainsKey(key)) {
                        bonusStatus.Add(key, incStatus.value);
                    }
                    else if (bonusStatus[key] < incStatus.value) {
                        bonusStatus[key] = incStatus.value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Special-pet stages take the total status for that stage's pet equip type; other stages take
    /// the player's status. After the base is copied, item and season bonuses are added, then PvP
    /// adjustments. Current HP and mana are filled last so they match the final totals.
    /// </summary>
    public virtual void InitStatus() {

        ClassData.Status st = new ClassData.Status();
        if (StageManager.Instance.IsSpecialTypePetStage) {
            st = PlayerManager.Instance.GetTotalStatus(StageData.StageTypeToPetEquipType(StageManager.Instance.CurrentStageType));
        }
        else {
            st = PlayerManager.Instance.PlayerStatus;
        }
        CopyStatus(st);

        List<Lobby.Inventory.SlotData> itemList = new List<Lobby.Inventory.SlotData>();
        List<Lobby.Inventory.SlotData> list = InventoryManager.Instance.GetEquipmentList();
        list.AddRange(InventoryManager.Instance.GetSocketedOpalItems());
        foreach (Lobby.Inventory.SlotData inven in list) {
            // An opal counts only if some item in the same list has gemSocketItemId equal to the
            // opal's UniqueId and a real part. This means the opal is socketed into equipped gear.
            if (inven.Part == StaticData.ItemData.Equip.PartType.SOCKET_CARVING && inven.itemData.Id.Contains("OPAL")) {
                Lobby.Inventory.SlotData equipment = list.Find(o => o.gemSocketItemId == inven.UniqueId);
                if (equipment != null && equipment.Part != StaticData.ItemData.Equip.PartType.NONE) {
                    itemList.Add(inven);
                }
            }
            else if (inven.itemData.EquipInfo.Part == ItemData.Equip.PartType.METEOR) {
                itemList.Add(inven);
            }
        }
        ApplyRemainBonusStatus(itemList);
        ApplySeasonClassStatus();

        // Arena and rival battles add one super-armor stack, multiply HP by 20 (5000 becomes
        // 100000) and raise max-level characters by the PvP balance level. Guild war does the same
        // except for the super armor.
        if (StageManager.Instance.CurrentStageType == StageData.StageType.ARENA || StageManager.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE) {
            SSuperArmorFlag = SSuperArmorFlag + 1;
            HealthPoint *= 20f;
            if (Level == StaticData.Constants.MAX_CHARACTER_LEVEL)
                Level += StaticData.Constants.PVP_BALANCE_LEVEL;
        }
        else if (StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_WAR) {
            HealthPoint *= 20f;
            if (Level == StaticData.Constants.MAX_CHARACTER_LEVEL)
                Level += StaticData.Constants.PVP_BALANCE_LEVEL;
        }

        // Set after the PvP multiplier, so the player starts at full, scaled health.
        CurrentHealthPoint = TotalHealthPoint;
        CurrentManaPoint = Mana;

        // Refreshes the skill slot UI of whichever stage or arena UI is initialized, with the
        // stage-specific status.
        if (StageManager.Instance.IsSpecialTypePetStage && UIStageManager.IsInit) {
            UIStageManager.Instance.SetSkillSlot(st);
        }

        if (StageManager.Instance.IsSpecialTypePetStage && UIArenaManager.IsInit) {
            UIArenaManager.Instance.SetSkillSlot(st);
        }

        UIInGameManager.Instance.UI_OnSetPlayerInfo(this);
        UIInGameManager.Instance.UI_StartHpWarning(false);
    }

    /// <summary>
    /// Overwrites every base stat from the given status. Values set only by the remain-bonus pass,
    /// such as ExGaugeBonusRate, are not touched here.
    /// </summary>
    protected void CopyStatus(ClassData.Status status) {
        Armor = status.Armor;
        AttackDamage = status.AttackDamage;
        AttackPower = status.AttackPower;
        CriticalChance = status.CriticalChance;
        CriticalDamage = status.CriticalDamage;
        HealthPoint = status.HealthPoint;
        Mana = status.Mana;
        ReceivingDamageReduction = status.ReceivingDamageReduction;
        MovementSpeed = status.MovementSpeed;
        AttackSpeed = status.AttackSpeed;
        ConsumeManaReduction = status.ConsumeManaReduction;
        CooldownReduction = status.CooldownReduction;
        EscapeSuccessRate = status.EscapeSuccessRate;
        BonusCriticalChance = status.BonusCriticalChance;
        BonusHealthPointRate = status.BonusHealthPointRate;
        PotionRate = status.PotionRate;
        SubExpBonusRate = status.SubExpBonusRate;
        MTAttackPowerRate = status.MTAttackPowerRate;
        PTAttackPowerRate = status.PTAttackPowerRate;
        MTDamageReductionRate = status.MTDamageReductionRate;
        PTDamageReductionRate = status.PTDamageReductionRate;
        aprTypeBalance = status.AprTypeBalance;
    }

    /// <summary>
    /// When InnerDie returns false, nothing here runs, so no death action, score or battle report
    /// happens.
    /// </summary>
    protected override void DieInternal() {
        if (!InnerDie())
            return;

        gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", "Dead", "direction", Vector3.forward));
        isDead = true;

        // Score is updated for any death, but BattleManager is told only when the local player
        // dies.
        ScoreManager.Instance.OnDie();
        if (IsPlayer()) {
            BattleManager.Instance.DiePc();
        }

        // In a stage, the player's death still marks the stage UI as finished.
        if (UIInGameManager.Instance.isStage) {
            UIStageManager.Instance.isClear = true;
        }
    }

    public override string GetActionListId() {
        return ClassInfo.ActionListId;
    }

    /// <summary>
    /// The local player and team arena mates both count as player-side; opponents do not.
    /// </summary>
    public override bool IsPlayer() {
        return gameObject.tag == "Player" || gameObject.tag == "ArenaMate";
    }

    public override ObjectType ObjectBaseType() {
        return ObjectType.Player;
    }

    public virtual List<CharInfo.Skill> GetSkillList() {
        return PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList;
    }

    public virtual List<string> GetSkillSlotList() {
        return PlayerManager.Instance.currentCharacterInfo.skillContainer.skillSlotList;
    }

    public virtual List<ItemData.ItemSkill> GetItemSkillList() {
        if (StageManager.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL || StageManager.Instance.CurrentStageType == StageData.StageType.ARENA
            || StageManager.Instance.CurrentStageType == StageData.StageType.WORLD_RAID || StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_WAR) {
            return PlayerManager.Instance.GetItemSkillList(StageData.StageTypeToPetEquipType(StageManager.Instance.CurrentStageType));
        }
        return PlayerManager.Instance.GetItemSkillList();
    }

    public virtual SkillModifier GetSkillModifier() {
        return PlayerManager.Instance.GetSkillModifier();
    }

    public virtual List<SeasonClassInfoModel> GetSeasonClassList() {
        return PlayerManager.Instance.currentCharacterInfo.seasonClassList;
    }

    /// <summary>
    /// prevActionId is passed as null because the message carries only the new action.
    /// </summary>
    public void ActionChanged(MessageData data) {
        ActionChanged(data.Get("actionId") as string, null);
    }

    /// <summary>
    /// The camera controller is looked up lazily and only for objects tagged Player, so other tags
    /// never drive the camera here. An action with camera info plays the camera path and turns the
    /// ex fog off, with an optional film screen. An action without it stops the path, restores the
    /// fog and hides the film screen.
    /// </summary>
    public void ActionChanged(string actionId, string prevActionId) {
        if (!cameraController && gameObject.tag == "Player") {
            cameraController = GameObject.FindGameObjectWithTag("CameraController").GetComponent<CameraController>();
        }

        if (cameraController) {
            CameraAnimationInfo info = StaticDataManager.Instance.Action[ClassInfo.ActionListId][actionId].CameraAnimationInfo;
            if (info != null) {
                cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_ON_PATH, MessageData.Data("info", info, "move", true));
                PlayerCamera pc = gameObject.GetComponent<PlayerCamera>();
                if (pc)
                    pc.SetExFog(false);
                if (info.showFilmScreen) {
                    UIStageManager.Instance.UI_ShowFilmScreen();
                }
            } else {
                cameraController.TurnOffPath();
                PlayerCamera pc = gameObject.GetComponent<PlayerCamera>();
                if (pc)
                    pc.SetExFog(true);
                UIStageManager.Instance.UI_HideFilmScreen();
            }
        }
    }

    /// <summary>
    /// Reloads the weapon mesh from the inventory's current weapon path.
    /// </summary>
    public void UpdateWeaponMesh() {
        playerMeshController.UpdateWeaponMesh(InventoryManager.Instance.GetCurrentWeaponMeshPath());
    }

    public void UpdateWeaponMesh(string meshPath) {
        if (!string.IsNullOrEmpty(meshPath)) {
            playerMeshController.UpdateWeaponMesh(meshPath);
        }
        else {
            playerMeshController.UpdatePlayerMesh(gameObject, InventoryManager.Instance.GetCurrentWeaponMeshPath(), false);
        }
    }

    public void UpdatePlayerMesh() {
        playerMeshController.UpdatePlayerMesh(gameObject, InventoryManager.Instance.GetCurrentBodyMeshPath(), false);
    }

    public void UpdatePlayerMesh(string meshPath) {
        playerMeshController.UpdatePlayerMesh(gameObject, meshPath, false);
    }

    public void LoadDefaultMesh(ItemData.Equip.PartType partType) {
        switch (partType) {
        case ItemData.Equip.PartType.AVATAR_WEAPON:
        case ItemData.Equip.PartType.AVATAR_BODY:
        case ItemData.Equip.PartType.AVATAR_ACCESSORY:
            return;
        }
    }

    /// <summary>
    /// Darkening replaces every captured material color with the configured dark color. Restoring
    /// writes back the colors captured by InitStaticMesh, and only if currently dark, so repeated
    /// restores do nothing.
    /// </summary>
    private void DarkChange(bool isDark) {
        if (isDark) {
            currentDark = true;
            foreach (MaterialColor material in materialColorList) {
                material.material.color = StaticDataManager.Instance.generalInfo.darkColor.UnityColor;
            }
        } else if (currentDark) {
            foreach (MaterialColor material in materialColorList) {
                material.material.color = material.color;
            }
            currentDark = false;
        }
    }

    /// <summary>
    /// Power is computed by the status module from the buffed and clamped getters, so active buffs
    /// raise the value.
    /// </summary>
    public float Power {
        get {
            return GameUtilManager.Instance.statusModule.GetPower(AttackPower, Armor, CriticalChance, AttackDamage, ReceivingDamageReduction, TotalHealthPoint, Mana,
                PTAttackPowerRate, MTAttackPowerRate, PTDamageReductionRate, MTDamageReductionRate, GetSkillList(), ClassInfo.ClassTypeName, GetSkillModifier());
        }
    }

    /// <summary>
    /// Index 99 is the ex slot: the first skill in the character's list that the class skill data
    /// marks as deadly, resolved to its current version id and cached. Other indices read the slot
    /// list, and an index past its end returns null.
    /// </summary>
    public virtual string GetSkill(int index) {
        string skillId = null;

        if (index == 99) {

            if (string.IsNullOrEmpty(exSkillId)) {
                SkillData skillData = StaticDataManager.Instance.skill[PlayerManager.Instance.currentCharacterInfo.classTypeString];
                foreach (CharInfo.Skill skill in PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList) {

                    if (skillData.IsContain(skill.skillId) && skillData[skill.skillId].isDeadlySkill) {
                        exSkillId = SkillController.GetCurrentSkillVersionId(skill.skillId, skillData, PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList);
                        break;
                    }
                }

                // Storing "NONE" keeps a character with no deadly skill from rescanning on every
                // call.
                if (string.IsNullOrEmpty(exSkillId))
                    exSkillId = "NONE";
            }
            skillId = exSkillId;
        } else if (PlayerManager.Instance.currentCharacterInfo.skillContainer.skillSlotList.Count > index) {
            skillId = PlayerManager.Instance.currentCharacterInfo.skillContainer.skillSlotList[index];
        }
        return skillId;
    }

    /// <summary>
    /// Adds the support buff at level 1, with the player's own object as owner. Nothing happens if
    /// that object has no BuffController.
    /// </summary>
    private void SetPlayerMaoBuff() {
        BuffController buffController = PlayerManager.Instance.Player.PlayerGameObject.GetComponent<BuffController>();
        if (buffController) {
            BuffData buffData = StaticDataManager.Instance.buff["MaoSupportBuff"];
            int buffLevel = 1;
            buffController.AddBuff(MessageData.Data(MessageConstants.BUFF_DATA, buffData, MessageConstants.BUFF_LEVEL, buffLevel, MessageConstants.OWNER, PlayerManager.Instance.Player.PlayerGameObject));
        }
    }

    /// <summary>
    /// Damage is applied first, then the amount that was actually applied is reported to
    /// BattleManager for player-side objects. In team arena this happens only while the arena
    /// manager reports that the round is being logged.
    /// </summary>
    public override int SetDamage(DamageInfo damage, bool isCritical, bool isThorns, FloatingHeader.DefType defType) {
        int tmpAmount = ApplyDamage(damage, isCritical, isThorns, defType);

        if (IsPlayer()) {
            if (StageManager.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA) {
                if (ArenaManager.Instance.isLogingRound())
                    BattleManager.Instance.DamagePc(tmpAmount, damage.attackInfo);
            }
            else {
                BattleManager.Instance.DamagePc(tmpAmount, damage.attackInfo);
            }
        }
        return tmpAmount;
    }

    /// <summary>
    /// Players always report the PVP rank, whatever the stage type.
    /// </summary>
    public override StaticData.NpcData.NPCRankType GetRank() {
        return StaticData.NpcData.NPCRankType.PVP;
    }

    public override string GetDataId() {
        return PlayerManager.Instance.currentCharacterInfo.id;
    }

    private static SeasonSkillModifier NewSeasonSkillModifier(ClassData.ClassType classType, int charLevel) {
        return SeasonSkillModifier.NewInstance(classType, charLevel);
    }
}
