/*
 * Resolves one projectile hit against a defender. Init must run first: it stores the projectile,
 * works out attack power multipliers from the owner's stats, skill and action tables, and passes
 * them to the AttackController; Reset clears the projectile, so Hit returns false until the next
 * Init. Hit drops missing, unhittable or dead defenders, picks a reaction from the defender's
 * stance and the projectile's attack type, then runs knock-back and facing, damage (possibly twice
 * via a coroutine), freeze and effects, and finally the projectile's own on-hit action. For
 * drag-type hits, a DragField made in Init gathers the hit defenders and is advanced by Update and
 * Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(EffectControllerV2))]
public class HitActionController {
  /// <summary>
  /// Seconds between the first and second damage application of a double attack.
  /// </summary>
  const float doubleAtkDelay = 0.1f;
  const string DefaultHitControllerInfo = "Default";
  /// <summary>
  /// Reaction id meaning no reaction: HitMove and FreezeObjectsInternal both stop when they get it.
  /// </summary>
  const string DontMoveActionId = "None";
  /// <summary>
  /// Key in the COMMON action list whose entry is cloned for every knock-back.
  /// </summary>
  const string HitMoveActionId = "HitMove";
  /// <summary>
  /// Gets its multipliers from Init and applies each hit's damage.
  /// </summary>
  AttackController attackController = new AttackController();
  string baseActionId;
  /// <summary>
  /// Null until Init gets a projectile and again after Reset; Hit refuses to act while it is null.
  /// </summary>
  StaticData.Projectile projectileData;
  /// <summary>
  /// Cached by FindSkill and cleared at the start of each Init so the skill is looked up again for
  /// the new projectile.
  /// </summary>
  SkillInfoWithBonus _skillInfo;
  /// <summary>
  /// Matched skill from FindSkill; used for the super awaken bonus and the PvP deadly skill rate,
  /// and passed to damage only for player-owned, non-friend projectiles.
  /// </summary>
  StaticData.Skill _skillData;
  /// <summary>
  /// Used to find, or strip out, the HitMove state in the cloned knock-back action.
  /// </summary>
  Type hitMoveStateType = typeof(StaticData.HitMove);

  /// <summary>
  /// Only created in Init for DragProjectileOffset projectiles; otherwise null and every drag call
  /// is skipped.
  /// </summary>
  DragField dragField;
  bool isPlayer = false;
  bool isFriend = false;

  public SkillInfoWithBonus skillLevelInfo {
    get { return _skillInfo; }
  }

  /// <summary>
  /// Returns true only when the hit was processed; the reaction and damage run before the
  /// projectile's own on-hit action.
  /// </summary>
  public bool Hit(GameObject attacker, GameObject defender, GameObject self) {
    if (projectileData == null) {
      return false;
    }

    if (!attacker || !defender) {
      return false;
    }

    // The ObjectBase may sit on the defender or any of its children.
    var defenderObjBase = defender.GetComponentInChildren<ObjectBase>();
    if (!defenderObjBase) {
      return false;
    }

    if (defenderObjBase.ShieldState == StaticData.SetShieldState.ShieldType.UNHITABLE)
      return false;

    // A dead enemy is ignored unless its rank is WORLD_RAID; defenders that are not enemies are
    // not checked for death here.
    if ((defenderObjBase is EnemyController) 
      && (defenderObjBase as EnemyController).npcData.Rank != StaticData.NpcData.NPCRankType.WORLD_RAID
      && defenderObjBase.isDead) {
      return false;
    }

    HitAction(attacker, defender, self, defenderObjBase);
    ProjectileAction(defender, self);

    return true;
  }

  /// <summary>
  /// Clears armour flags up to the attack's crash level; in PvP mode the two stronger crash levels
  /// change nothing, so there only SuperArmorCrash clears a flag.
  /// </summary>
  void CrashArmor(ObjectBase defenderObjBase) {
    if (projectileData.attackEffectToShieldState == StaticData.AttackEffectToShieldState.SuperArmorCrash) {
      defenderObjBase.SuperArmorFlag = 0;
    } else if (projectileData.attackEffectToShieldState == StaticData.AttackEffectToShieldState.SsuperArmorCrash) {
      if (!SingletonMonoBehaviour<StageManager>.Instance.isPvpMode) {
        defenderObjBase.SuperArmorFlag = 0;
        defenderObjBase.SSuperArmorFlag = 0;
      }
    } else if (projectileData.attackEffectToShieldState == StaticData.AttackEffectToShieldState.SssuperAromrCrash) {
      if (!SingletonMonoBehaviour<StageManager>.Instance.isPvpMode) {
        defenderObjBase.SuperArmorFlag = 0;
        defenderObjBase.SSuperArmorFlag = 0;
        defenderObjBase.SSSuperArmorFlag = 0;
      }
    }
  }

  /// <summary>
  /// Compares by the enum's numeric order: the defender blocks when its shield is greater than the
  /// level the attack crashes, e.g. an attack with None is blocked by any shield above NONE. Attack
  /// effects not listed fall through to false.
  /// </summary>
  bool CanShield(StaticData.SetShieldState.ShieldType defShieldType, StaticData.AttackEffectToShieldState atkEffect) {
    switch (atkEffect) {
      case StaticData.AttackEffectToShieldState.None:
        if (defShieldType > StaticData.SetShieldState.ShieldType.NONE) {
          return true;
        }
        break;
      case StaticData.AttackEffectToShieldState.SuperArmorCrash:
        if (defShieldType > StaticData.SetShieldState.ShieldType.SUPERARMOR) {
          return true;
        }
        break;
      case StaticData.AttackEffectToShieldState.SsuperArmorCrash:
        if (defShieldType > StaticData.SetShieldState.ShieldType.SSUPERARMOR) {
          return true;
        }
        break;
      case StaticData.AttackEffectToShieldState.SssuperAromrCrash:
        if (defShieldType > StaticData.SetShieldState.ShieldType.SSSUPERARMOR) {
          return true;
        }
        break;
    }
    return false;
  }

  /// <summary>
  /// Armour is cleared here only when the defender does not ignore crashes; after that any
  /// remaining SUPERARMOR or stronger shield still stops the reaction.
  /// </summary>
  void HitMove(GameObject attacker, GameObject defender, ObjectBase defObject, GameObject self, string actionId) {
    // "None" means no reaction, so armour is not crashed either.
    if (actionId == DontMoveActionId) {
      return;
    }
    // A defender that ignores crashes keeps its armour flags and only blocks when its shield
    // outranks the attack.
    if (defObject.ignoreCrach) {
      if (CanShield(defObject.ShieldState, projectileData.attackEffectToShieldState)) {
        return;
      }
    } else {
      CrashArmor(defObject);
      if (defObject.ShieldState >= StaticData.SetShieldState.ShieldType.SUPERARMOR) {
        return;
      }
    }

    // With hitManager off, armour is still crashed above but no reaction action starts and the
    // defender is not moved.
    if (projectileData.hitManager == false) {
      return;
    }

    var actionController = defender.GetComponent<ActionController>();
    StaticData.ActionData paretntAction = null;
    if (actionController) {
      // Looks up the reaction in the defender's own action list and writes the projectile's air
      // and ground heights and gravities into its MakeAir and MakeGround states before starting
      // it; if a state type appears twice, the last one wins.
      paretntAction = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action[actionController.ActionListId][actionId];
      StaticData.MakeAir makeAir = null;
      StaticData.MakeGround makeGround = null;
      Type type;
      foreach (var action in paretntAction.StateList) {
        type = action.GetType();
        if (type == typeof(StaticData.MakeAir)) {
          makeAir = action as StaticData.MakeAir;
        } else if (type == typeof(StaticData.MakeGround)) {
          makeGround = action as StaticData.MakeGround;
        }
      }
      if (makeAir != null) {
        makeAir.height = projectileData.hitMakeAirAirHeight;
        makeAir.gravity = projectileData.hitMakeAirAirGravity;
      }
      if (makeGround != null) {
        makeGround.height = projectileData.hitMakeAirGroundHeight;
        makeGround.gravity = projectileData.hitMakeAirGroundGravity;
      }
    }

    // With no ActionController the reaction is only broadcast by id, and MoveDefender then returns
    // at once because both it and the parent action are null.
    if (paretntAction == null) {
      defender.QuietBroadcastMessage("StartAction", MessageData.Data("action", actionId));
    } else {
      CallStartActionData(defender, paretntAction);
    }

    RotateDefender(attacker, defender);
    MoveDefender(attacker, defender, self, actionController, paretntAction);
  }

  /// <summary>
  /// The knock-back lasts the reaction's PlayTime plus that of each chained next action whose id
  /// starts with "Down" or "Rotation". Example: reaction 0.5 s, next "Down..." 0.8 s, then "Stand"
  /// stops the chain, giving 1.3 s.
  /// </summary>
  void MoveDefender(GameObject attacker, GameObject defender, GameObject self, ActionController actionController, StaticData.ActionData parentAction) {
    if (projectileData.noHitMove || actionController == null || parentAction == null) {
      return;
    }

    var actionAnimLength = parentAction.PlayTime;
    var currentActionCategorieId = parentAction.NextActionId;

    while (!string.IsNullOrEmpty(currentActionCategorieId) && (currentActionCategorieId.StartsWith("Down") || currentActionCategorieId.StartsWith("Rotation"))) {
      var nextAction = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action[actionController.ActionListId][currentActionCategorieId];
      actionAnimLength += nextAction.PlayTime;
      currentActionCategorieId = nextAction.NextActionId;
    }

    // Stays zero for DragProjectileOffset, which hands the defender to the drag field instead, and
    // for any type not listed.
    var direction = Vector3.zero;
    if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.FromAttacker) {
      direction = attacker.transform.forward;
    } else if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.FromProjectile) {
      // The offset cases add a point given in the attacker's or projectile's local space; every
      // vector is flattened with ToXZ.
      direction = (defender.transform.position - self.transform.position).ToXZ();
    } else if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.DragProjectileOffset) {
      if (dragField != null) {
        dragField.Add(defender.transform);
      }
    } else if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.ToAttacker) {
      direction = (attacker.transform.position - defender.transform.position).ToXZ();
    } else if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.ToAttackerOffset) {
      direction = (attacker.transform.TransformPoint(projectileData.hitMoveDirectionOffset.V3) - defender.transform.position).ToXZ();
    } else if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.ToProjectile) {
      direction = (self.transform.position - defender.transform.position).ToXZ();
    } else if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.ToProjectileOffset) {
      direction = (self.transform.TransformPoint(projectileData.hitMoveDirectionOffset.V3) - defender.transform.position).ToXZ();
    } else if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.FromToAttacker) {
      direction = -attacker.transform.forward;
    }

    // Edits go to a clone of the common HitMove action. In the drag case its HitMove state is
    // removed so the drag field alone moves the defender.
    var actionData = GetHitMoveActionData();
    if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.DragProjectileOffset) {
      actionData.StateList = actionData.StateList.Where(obj => obj.GetType() != hitMoveStateType).ToArray();
    } else {
      var hitMoveStateData = System.Array.Find(actionData.StateList, obj => obj.GetType() == hitMoveStateType) as StaticData.HitMove;
      if (hitMoveStateData != null) {
        // The direction is filled in as computed, not normalised, together with the projectile's
        // distance and speed and the summed animation time.
        hitMoveStateData.direction.Fill(direction);
        hitMoveStateData.distance = projectileData.hitMoveDistance;
        hitMoveStateData.speed = projectileData.hitMoveInitialSpeed;
        hitMoveStateData.time = actionAnimLength;
      }
    }

    CallStartActionData(defender, actionData);
  }

  StaticData.ActionData GetHitMoveActionData() {
    return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action["COMMON"][HitMoveActionId].Clone();
  }

  /// <summary>
  /// Only FaceToAttacker turns the defender, toward the attacker on the horizontal plane; other
  /// values leave it as it is.
  /// </summary>
  void RotateDefender(GameObject attacker, GameObject defender) {
    if (projectileData.hitFaceDirectionType == StaticData.HitFaceDirectionType.None) {
      return;
    }

    if (projectileData.hitFaceDirectionType == StaticData.HitFaceDirectionType.FaceToAttacker) {
      var direction = attacker.transform.position - defender.transform.position;
      var rotation = Quaternion.LookRotation(direction.ToXZ());
      defender.transform.rotation = rotation;
    }
  }

  /// <summary>
  /// Reads the "Default" hit controller table by stance, then by the projectile's attack type; the
  /// result may be "None".
  /// </summary>
  string GetHitActionId(StaticData.SetStance.StanceType stanceType) {
    var hitManger = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.hitControllerInfo[DefaultHitControllerInfo];
    var actionCategoryId = hitManger.moveActionDic[stanceType][ projectileData.attackType];
    return actionCategoryId;
  }

  /// <summary>
  /// HitMove runs before Attack, so a crash by HitMove is already in ShieldState when FreezeObjects
  /// reads it. Then each entry in the projectile's hitActionList is resolved against the defender's
  /// action list and started on the defender.
  /// </summary>
  void HitAction(GameObject attacker, GameObject defender, GameObject self, ObjectBase defObject) {
    var actionCategoryId = GetHitActionId(defObject.Stance);
    HitMove(attacker, defender, defObject, self, actionCategoryId);
    Attack(attacker, defender, defObject, actionCategoryId);
    var id = defender.GetComponent<ObjectBase>().GetActionListId();

    if (projectileData.hitActionList != null) {
      foreach (var item in projectileData.hitActionList) {
        var action = ActionFactory.Get(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action[id], item);
        if (action != null) {
          CallStartActionData(defender, action);
        }
      }
    }
  }

  /// <summary>
  /// With changeHp off, effects, freeze and damage are all skipped; the attacker also needs an
  /// ObjectBase on its own object.
  /// </summary>
  void Attack(GameObject attacker, GameObject defender, ObjectBase defObject, string actionId) {
    if (projectileData.changeHp == false) {
      return;
    }
    var attackerObjBase = attacker.GetComponent<ObjectBase>();
    if (!attackerObjBase) {
      return;
    }

    HitEffect(projectileData, attacker, defender);
    FreezeObjects(projectileData, attacker, defender, defObject.ShieldState, actionId);

    // The attacker's doubleAtkChance decides, through MathUtil.RandomSuccess, between one hit and
    // a delayed pair.
    if (MathUtil.RandomSuccess(0f, 1f, attackerObjBase.doubleAtkChance)) {
      // The coroutine runs on the StageManager because this class has no MonoBehaviour base.
      SingletonMonoBehaviour<StageManager>.Instance.StartCoroutine(DoubleAttackInternal(attacker, defender, defObject, actionId));
    } else {
      AttackInternal(projectileData, attacker, defender, defObject, isDoubleAtk: false, actionId: actionId);
    }
  }

  IEnumerator DoubleAttackInternal(GameObject attacker, GameObject defender, ObjectBase defObject, string actionId) {
    // The projectile is captured so the second hit uses the same data even if Reset or Init
    // replaces projectileData during the wait.
    var pjData = projectileData;
    AttackInternal(pjData, attacker, defender, defObject, isDoubleAtk: false, actionId: actionId);
    yield return new WaitForSeconds(doubleAtkDelay);
    // The second hit lands only if both objects still exist, and it is marked as the double
    // attack.
    if (attacker && defender) {
      AttackInternal(pjData, attacker, defender, defObject, isDoubleAtk: true, actionId: actionId);
    }
  }

  void AttackInternal(StaticData.Projectile pjData, GameObject attacker, GameObject defender, ObjectBase defObject, bool isDoubleAtk, string actionId) {
    // Skill data goes through only for a player-owned projectile that is not a friend's; otherwise
    // null is passed.
    attackController.Attack(
      attacker,
      defender,
      pjData,
      isDoubleAtk,
      isFriend == false && isPlayer == true ? _skillData : null
      );
  }

  /// <summary>
  /// The attacker is frozen with NONE shield and an empty action id, so neither skip check in
  /// FreezeObjectsInternal applies to it; the defender uses its current shield and reaction id.
  /// </summary>
  void FreezeObjects(StaticData.Projectile pjData, GameObject attacker, GameObject defender, StaticData.SetShieldState.ShieldType shieldType, string actionId) {
    if (pjData.freezeInfo == null) {
      return;
    }
    switch (pjData.freezeInfo.freezeTargetType) {
      case StaticData.FreezeTargetType.All:
        FreezeObjectsInternal(pjData, attacker, StaticData.SetShieldState.ShieldType.NONE, string.Empty);
        FreezeObjectsInternal(pjData, defender, shieldType, actionId);
        break;
      case StaticData.FreezeTargetType.Attacker:
        FreezeObjectsInternal(pjData, attacker, StaticData.SetShieldState.ShieldType.NONE, string.Empty);
        break;
      case StaticData.FreezeTargetType.Defender:
        FreezeObjectsInternal(pjData, defender, shieldType, actionId);
        break;
    }
  }

  /// <summary>
  /// Nothing freezes on a "None" reaction or a shield of SUPERARMOR or above; the ActionController
  /// must be on the object itself.
  /// </summary>
  void FreezeObjectsInternal(StaticData.Projectile pjData, GameObject go, StaticData.SetShieldState.ShieldType shieldType, string actionId) {
    if (actionId == DontMoveActionId) {
      return;
    }

    if (shieldType >= StaticData.SetShieldState.ShieldType.SUPERARMOR) {
      return;
    }

    var actionController = go.GetComponent<ActionController>();
    if (actionController) {
      actionController.FreezeObject(pjData.freezeInfo.animationSpeed, pjData.freezeInfo.duration);
    }
  }

  void HitEffect(StaticData.Projectile projectileData, GameObject attacker, GameObject defender) {
    // Runs only when the projectile has a sound id or an effect path; the effect controller may be
    // in the defender's children.
    if (string.IsNullOrEmpty(projectileData.soundRuntimeEffectId) && projectileData.runtimeEffectPath.IsNullOrEmpty()) {
      return;
    }

    EffectControllerV2 effectController = defender.GetComponentInChildren<EffectControllerV2>();
    if (effectController) {
      effectController.OnHitByProjectile(projectileData);
    }
  }

  /// <summary>
  /// Builds the projectile's on-hit action from its own action list, targets every state at the
  /// defender, and starts it on the projectile object.
  /// </summary>
  void ProjectileAction(GameObject defender, GameObject self) {
    if (projectileData.projectileActionWhenHit != null) {
      var action = ActionFactory.Get(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action[projectileData.actionListId], projectileData.projectileActionWhenHit);
      if (action!=null && action.StateList != null) {
        foreach (var item in action.StateList) {
          item.SetTarget(defender);
        }
      }

      if (action!=null) {
        CallStartActionData(self, action);
      }
    }
  }

  public void Reset() {
    // The drag field gets one more step with the stage delta before it is dropped, but only when
    // StageManager is initialised.
    if (SingletonMonoBehaviour<StageManager>.IsInit && dragField != null) {
      dragField.Update(SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(isPlayer));
    }

    dragField = null;
    projectileData = null;
  }

  /// <summary> 初始化. </summary>
  public void Init(GameObject owner, GameObject self, string baseActionId, StaticData.Projectile projectileData, bool isPlayer, bool _isFriend) {
    // On a null projectile this only clears the skill caches and sets the flags, then returns
    // without calling the attack controller.
    _skillInfo = null;
    _skillData = null;
    this.isPlayer = isPlayer;
    this.isFriend = _isFriend;
    if (projectileData == null) {
      return;
    }

    this.projectileData = projectileData;
    this.baseActionId = baseActionId;

    // Multiplicative rates default to 1 and the additive ones to 0; an owner that is neither
    // player nor enemy keeps apr 0, so its base power product is 0.
    var apr = 0f;
    var skillApr = 1f;
    var actionApr = 1f;
    var attackPowerApr = 1f;
    var ptApr = 0f;
    var mtApr = 0f;
    var superAwakenBonigApr = 1f;

    var objectBase = owner.GetComponent<ObjectBase>();
    if (objectBase) {
      if (objectBase is PlayerController || objectBase is EnemyController) {
        apr = objectBase.AttackPower;
        skillApr = objectBase.NTAttackPowerRate;
        var skillListId = objectBase.GetSkillListId();
        // Rates come from the action table only when the base action is in the owner's skill list.
        if (skillListId != null && SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action[skillListId].Contains(baseActionId)) {
          var actionData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.Action[skillListId][baseActionId];
          attackPowerApr = actionData.AttackPowerRate;
          if (objectBase is PlayerController) {
            var skillController = objectBase.GetComponent<SkillController>();
            if (skillController) {
              // A non-null result means FindSkill also set _skillData, which the super awaken
              // check below reads.
              var info = FindSkill(skillController, baseActionId, skillListId);
              if (info != null) {
                actionApr = info.levelInfo.attackPowerRate + info.bonusApr;
                ptApr = info.levelInfo.physicalApr;
                mtApr = info.levelInfo.magicalApr;

                // The skill in slot 4 gets the super awaken bonus: the current bonus if one
                // exists, otherwise the buff table value, which is then switched on.
                if (skillController.SkillSlotList.Count>4 && skillController.SkillSlotList[4] != null) {
                  var superAwakenSkill = skillController.SkillSlotList[4].SkillData.id;
                  if (superAwakenSkill == _skillData.id) {
                    var buffController = owner.GetComponent<BuffController>();
                    if (buffController!= null) {
                      if (buffController.currentSuperAwakenBonusAprSkill.ContainsKey(_skillData.id)) {
                        superAwakenBonigApr = buffController.currentSuperAwakenBonusAprSkill[_skillData.id];
                      } else if (buffController.superAwakenBuffBonusAprSkillDictionary.ContainsKey(_skillData.id)) {
                        superAwakenBonigApr = buffController.superAwakenBuffBonusAprSkillDictionary[_skillData.id];
                        buffController.EnableSuperAwakenBonusApr(_skillData.id);
                      }
                    }
                  }
                }
              }
            }
          } else {
            // Enemies take physical and magical rates from the action data and the action rate
            // from the category table; it stays 1 if the category is missing.
            ptApr = actionData.PTAttackPowerRate;
            mtApr = actionData.MTAttackPowerRate;
            var findAPR = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.attackPowerInfo.APRTableByActionCategory
              .Find(obj => obj.Category == actionData.Category);
            if (findAPR != null) {
              actionApr = findAPR.AttackPowerRate;
            }
          }
        }

        // Player and enemy owners both have their physical and magical rates sorted by their
        // aprTypeBalance.
        PtMtModule.Balance(objectBase.aprTypeBalance, ptApr, mtApr, out ptApr, out mtApr);
      }
    }

    var exSkillRate = 1f;
    // A deadly skill in PvP gets the rate for arena, rival battle or team arena; other stage types
    // keep 1. Only player owners can set _skillData.
    if ((_skillData != null) && _skillData.isDeadlySkill && SingletonMonoBehaviour<StageManager>.Instance.isPvpMode) {
      if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA) {
        exSkillRate = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.pvpExDamageRate.arena;
      } else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE) {
        exSkillRate = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.pvpExDamageRate.rivalBattle;
      } else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA) {
        exSkillRate = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.pvpExDamageRate.teamArena;
      }
    }

    // Base power is apr × skillApr × attackPowerApr × projectile rate × PvP rate, e.g. 100 × 1.2 ×
    // 1.5 × 0.8 × 1 = 144; the action rate is (levelRate + bonus) × super awaken bonus, e.g. (1.1
    // + 0.2) × 1.5 = 1.95.
    attackController.Init(apr * skillApr * attackPowerApr * projectileData.attackPowerRate * exSkillRate, actionApr * superAwakenBonigApr, ptApr, mtApr);
    if (projectileData.hitMoveDirectionType == StaticData.HitMoveDirectionType.DragProjectileOffset) {
      // The drag field is anchored to the projectile's transform with the offset and initial
      // speed.
      dragField = new DragField(self.transform, projectileData.hitMoveDirectionOffset.V3, projectileData.hitMoveInitialSpeed);
    }
  }

  /// <summary>
  /// Picks the first projectile skill id whose actionIdList holds the action; if none matches and
  /// exactly one id is listed, that skill is used. The player's owned level and bonus win over
  /// level entry 0 with zero bonus. Assumes the skill table has actionListId.
  /// </summary>
  private SkillInfoWithBonus FindSkill(SkillController skillController, string actionId, string actionListId) {
    if (_skillInfo != null) {
      return _skillInfo;
    }

    var findSkill = default(StaticData.Skill);
    if (projectileData.skillIdList != null)
    foreach (var item in projectileData.skillIdList) {
      if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[actionListId].IsContain(item)) {
        var skillData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[actionListId][item];
        if (skillData.actionIdList != null && Array.IndexOf(skillData.actionIdList, actionId) >= 0) {
          findSkill = skillData;
          break;
        }
      }
    }

    if (findSkill == null) {
      if (projectileData.skillIdList != null && projectileData.skillIdList.Count == 1) {
        var id = projectileData.skillIdList[0];
        if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[actionListId].IsContain(id)) {
          findSkill = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[actionListId][id];
        }
      }
    }

    var skills =  skillController.GetSkillList();
    if (findSkill != null && skills != null) {
      var skill = skills.Find(obj => obj.SkillData.id == findSkill.id);
      if (skill != null) {
        _skillInfo = new SkillInfoWithBonus(skill.levelInfo, skill.bonusApr);
      }
    }

    if (_skillInfo == null && findSkill != null) {
      _skillInfo = new SkillInfoWithBonus(findSkill.skillInfoPerLevelList[0], bonusApr: 0f);
    }

    _skillData = findSkill;

    return _skillInfo;
  }

  /// <summary>
  /// Advances the drag field, if any, by the caller's time step.
  /// </summary>
  public void Update(float dt) {
    if (dragField != null) {
      dragField.Update(dt);
    }
  }

  void CallStartActionData(GameObject go, StaticData.ActionData actionData) {
    // The ActionController may be on the object or a child; with none, nothing starts.
    var actionController = go.GetComponentInChildren<ActionController>();
    if (actionController) {
      actionController.StartActionData(actionData);
    }
  }
}
