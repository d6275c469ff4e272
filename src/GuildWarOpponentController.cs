/*
 * Builds and runs the guild war defender as an arena opponent from the opponent model held by
 * GuildWarManager. Init must run first, because every other member reads the cached enemy model.
 * Init then sets up stats and the HP gauge through InitStatus, loads the mesh, equipment effects
 * and pet, and places the object on the ground. During the fight, damage taken is added to the
 * guild war stage's opponentDamage total and reported to BattleManager. Death reports a PVP-rank
 * kill and clears the stage.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;

public class GuildWarOpponentController : ArenaOpponentController
{
    /// <summary>
    /// Stays null until Init copies GuildWarManager.opponentModel into it, so the members below
    /// expect Init to have run.
    /// </summary>
    private GuildWarPlayerModel enemy;

    public GuildWarOpponentController()
    {
    }

    /// <summary>
    /// Returns null before Init has run, and does not throw.
    /// </summary>
    public string id
    {
        get
        {
            return enemy == null ? null : enemy.id;
        }
    }

    /// <summary>
    /// Order matters here: enemy and ClassInfo have to be set before the mesh controller is created
    /// and before InitStatus, since both read them.
    /// </summary>
    public override void Init()
    {
        enemy = GuildWarManager.Instance.opponentModel;
        // The class type enum is turned into a string because ClassInfo is keyed by name.
        ClassInfo = StaticDataManager.Instance.ClassInfo[enemy.classType.ToString()];
        Level = enemy.level;

        playerMeshController = new PlayerMeshController(ClassInfo, false, false);
        InitStatus();

        SetEnemyViewController();
        // Body, weapon and accessory meshes all come from the enemy's equipment list, so the
        // defender looks as it is geared.
        playerMeshController.LoadPlayerMesh(gameObject, playerMeshController.GetBodyMesh(enemy.equipments), playerMeshController.GetWeaponMesh(enemy.equipments), false);
        playerMeshController.LoadEquipmentEffect(gameObject, playerMeshController.GetAccessoryMesh(enemy.equipments));
        initPet ();
        PutOnGround();
    }

    /// <summary>
    /// The base stats come from the enemy's full equipment status. The floor defense buff is added
    /// on top, and then HP is taken from the server model.
    /// </summary>
    public override void InitStatus()
    {
        ClassData.Status status = GameUtilManager.Instance.statusModule.GetTotalStatus(enemy);
        CopyStatus(status);
        // This runs after CopyStatus, so the equipment bonus adds to the copied values and is not
        // overwritten by them.
        ApplyRemainBonusStatus(enemy.equipments);

        GuildWarManager gw = GuildWarManager.Instance;
        int floor = gw.towerFloor;
        // Floor 0 gets no buff. Floor n reads FloorList[n - 1], so floor 1 uses the first entry,
        // taken from the table of the scene that is currently loaded.
        if (floor > 0)
        {
            // Only the four PT/MT attack and reduction rates are taken from the buff, and each is
            // added to the value already set.
            ClassData.Status debuffStatus = StaticDataManager.Instance.guildWarTowerData[Application.loadedLevelName].FloorList[floor - 1].DefenseBuff;
            PTAttackPowerRate += debuffStatus.PTAttackPowerRate;
            MTAttackPowerRate += debuffStatus.MTAttackPowerRate;
            PTDamageReductionRate += debuffStatus.PTDamageReductionRate;
            MTDamageReductionRate += debuffStatus.MTDamageReductionRate;
        }

        // HealthPoint from CopyStatus is replaced by the server's maxHp, and the bonus rate is set
        // back to 1.
        HealthPoint = gw.opponentModel.maxHp;

        BonusHealthPointRate = 1f;
        // Current HP comes from the model's hp and not from the maximum, so a defender that was
        // already damaged starts below full health.
        CurrentHealthPoint = gw.opponentModel.hp;
        CurrentManaPoint = Mana;

        // This runs after the stats are built, so the extra PVP balance levels only change the
        // Level that is sent to BattleManager and to later damage and death reports.
        if (Level == Constants.MAX_CHARACTER_LEVEL)
            Level += Constants.PVP_BALANCE_LEVEL;

        // The gauge is keyed by instance ID, the same key that ObjectBase uses to update and
        // remove it.
        UIStageManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "GuildWar_Opponent", TotalHealthPoint, CurrentHealthPoint, enemy.name);

        BattleManager.Instance.SpawnNpc(GetInstanceID(), GetDataId(), GetRank(), Level);
    }

    /// <summary>
    /// Only the first equipment in part slot 13 spawns a pet, because of the break. It is placed 2
    /// units behind the defender and follows this transform.
    /// </summary>
    protected override void initPet()
    {
            foreach (Common.Equipment equip in enemy.equipments) {
                if (equip.equipPart == 13) {
                        GameObject prefab = Instantiate (Resources.Load ("Prefabs/Stage/NPC/Pet")) as GameObject;
                        PetController contr = prefab.GetComponent<PetController> ();
                        contr.PlayerTr = transform;
                        contr.PetId = equip.itemId;
			contr.PetEnhanceLevel = equip.enhanceLevel;
                        prefab.transform.position = transform.position - transform.forward * 2.0f;
                        break;
                }

            }
    }

    /// <summary>
    /// InnerDie comes first and can cancel the death. After it, isDead is set so that LateUpdate in
    /// ObjectBase does not call this again.
    /// </summary>
    protected override void DieInternal()
    {
        if (!InnerDie())
            return;
        isDead = true;

        // The kill is reported with the enemy's id and the PVP rank, and the dead action is
        // played. Ending the guild war stage follows right after, so beating this opponent clears
        // the stage.
        BattleManager.Instance.DieNpc(GetInstanceID(), enemy.id, NpcData.NPCRankType.PVP, Level);
        gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", "Dead", "direction", Vector3.forward));
        (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildWarStageController).StageClear();
    }

    public override List<CharInfo.Skill> GetSkillList()
    {
        return enemy.skillList;
    }

    public override List<string> GetSkillSlotList()
    {
        return enemy.skillSlots;
    }

    public override List<StaticData.ItemData.ItemSkill> GetItemSkillList()
    {
        return SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetItemSkillList(enemy.equipments);
    }

    public override SkillModifier GetSkillModifier()
    {
        return new SkillModifier(enemy.classType, enemy.equipments);
    }

    public override List<SeasonClassInfoModel> GetSeasonClassList()
    {
        return enemy.seasonClassList;
    }

    /// <summary>
    /// Index 99 asks for the deadly (ex) skill. Any other index reads the enemy's skill slots
    /// directly. The result is "NONE" when neither source is available.
    /// </summary>
    public override string GetSkill(int index)
    {
        string result = "NONE";

        // The ex skill is looked up only once. The first learned skill that the class skill table
        // marks as deadly is resolved to its current version and kept in exSkillId.
        if (index == 99 && enemy.skillList != null)
        {
            if (string.IsNullOrEmpty(exSkillId))
            {
                SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[ClassInfo.ClassTypeName.ToString()];
                foreach (CharInfo.Skill skillElem in enemy.skillList)
                {
                    if (skillData.IsContain(skillElem.skillId) && skillData[skillElem.skillId].isDeadlySkill)
                    {
                        exSkillId = SkillController.GetCurrentSkillVersionId(skillElem.skillId, skillData, enemy.skillList);
                        break;
                    }
                }

                // "NONE" is cached when no deadly skill is found, so later calls do not repeat the
                // search.
                if (string.IsNullOrEmpty(exSkillId)) 
                    exSkillId = "NONE";
            }
            result = exSkillId;
        }
        else if (enemy.skillSlots != null)
        {
            result = enemy.skillSlots[index];
        }

        return result;
    }

    /// <summary>
    /// ApplyDamage gives back the damage actually taken, which is 0 if the object is dead or the
    /// stage is not playing. That value is added to the stage's running total and reported with the
    /// skill ID and current Level.
    /// </summary>
    public override int SetDamage(DamageInfo damage, bool isCritical, bool isThorns, FloatingHeader.DefType defType)
    {
        int receivedDamage = ApplyDamage(damage, isCritical, isThorns, defType);
        (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildWarStageController).opponentDamage += receivedDamage;
        BattleManager.Instance.DamageNpc(GetInstanceID(), receivedDamage, GetDataId(), GetRank(), damage.skillId, Level);
        return receivedDamage;
    }

    public override NpcData.NPCRankType GetRank()
    {
        return NpcData.NPCRankType.PVP;
    }

    public override string GetDataId()
    {
        return enemy.id;
    }
}
