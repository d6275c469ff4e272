/*
 * Builds an arena opponent from the selected team member's data: class, level, pet,
 * equipment-based status, meshes and registration with the stage. InitStatus swaps any pet
 * equipment for this round's opponent pet, derives stats, collects skill items and reports the
 * spawn to BattleManager. The remaining overrides answer identity and skill queries from that
 * data, report damage while the round is logged, and end the round when the opponent dies.
 */
using UnityEngine;
using System.Collections.Generic;

using Lobby.Ranking;
using Lobby.Inventory; 
using KritikaMobile.Network.Model; 

public class TeamArenaOpponentController : TeamArenaCharacterController {
	public TeamArenaOpponentsModel.TeamArenaOpponent opponent;
	List<SlotData> skillItems;

	/// <summary>
	/// memberIndex selects the team member. initPet runs before InitStatus, and the stage's
	/// enemyList receives this controller last.
	/// </summary>
	public override void Init() {
		this.opponent = SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[this.memberIndex];
		this.Level = this.opponent.level;
		this.ClassInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[this.opponent.classType.ToString()];

		this.ssm = SeasonSkillModifier.NewInstance(this.ClassInfo.ClassTypeName, this.Level); 

		this.gameObject.tag = "ArenaOpponent";

		this.playerMeshController = new PlayerMeshController(this.ClassInfo, false, false);

		this.initPet (); 
		this.InitStatus ();

		this.playerMeshController.LoadPlayerMesh(this.gameObject, this.playerMeshController.GetBodyMesh(this.opponent.equipments), this.playerMeshController.GetWeaponMesh(this.opponent.equipments), false);
		this.playerMeshController.LoadEquipmentEffect(this.gameObject, this.playerMeshController.GetAccessoryMesh(this.opponent.equipments));
		this.PutOnGround();

		this.SetEnemyViewController();	
		// Requires an object tagged STAGE that has a TeamArenaStageController in its children.
		this.teamArenaStageController = GameObject.FindWithTag ("STAGE").GetComponentInChildren<TeamArenaStageController> (); 
		this.teamArenaStageController.enemyList.Add (this); 
	}
		
	public override void InitStatus() {
		// Removes every PET entry one at a time, then adds back at most one pet for the current
		// round, so the list ends with zero or one pet.
		Common.Equipment pet = this.opponent.equipments.Find(o => o.equipPart == (int)StaticData.ItemData.Equip.PartType.PET);
		while(pet != null) {
			this.opponent.equipments.Remove(pet); 
			pet = this.opponent.equipments.Find(o => o.equipPart == (int)StaticData.ItemData.Equip.PartType.PET);
		} 

		int currentRound = SingletonMonoBehaviour<UITeamArenaManager> .Instance.teamArenaStageController.CurrentRound;
		// The opponent pet list is indexed by the current round, so it needs an entry for every
		// round played.
		if (SingletonMonoBehaviour<ArenaManager> .Instance.teamArenaOpponentPetList [currentRound].itemData != null) {
			SlotData slotData = SingletonMonoBehaviour<ArenaManager> .Instance.teamArenaOpponentPetList [currentRound].Clone ();
			slotData.Part = StaticData.ItemData.Equip.PartType.PET;
			this.opponent.equipments.Add (new Common.Equipment (slotData));
		}
	
		Lobby.Ranking.UIStruct.DetailInfo detailInfo = new Lobby.Ranking.UIStruct.DetailInfo(this.opponent);
		StaticData.ClassData.Status baseStatus = detailInfo.Status;
		this.CopyStatus(baseStatus);

		List<SlotData> slotDataEquipments = Lobby.Ranking.UIStruct.DetailInfo.ConvertToSlotData(this.opponent.equipments);
		skillItems = new List<SlotData> ();
		// Skill items are OPAL gems socketed into equipment, plus METEOR-part equipment. A piece
		// with a gem socket is not itself checked for the METEOR part.
		foreach (SlotData equip in slotDataEquipments) {
			if (equip.gemSocketItemId > 0) {
				var temp = equip;
				SlotData fragment = slotDataEquipments.Find (o => o.UniqueId == temp.gemSocketItemId);
				if (fragment.itemData.Id.Contains ("OPAL")) {
					skillItems.Add (fragment);
				}
			} else if (equip.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.METEOR) {
				skillItems.Add (equip); 
			}
		}

		this.ApplyRemainBonusStatus(skillItems);
		this.ApplySeasonClassStatus();

		// Health is multiplied by 15 after all bonuses. A max-level opponent then gets
		// PVP_BALANCE_LEVEL added, which changes the level passed to SpawnNpc but not the stats
		// already copied.
		HealthPoint *= 15f;
		if(this.Level == StaticData.Constants.MAX_CHARACTER_LEVEL) {
			this.Level = this.opponent.level + StaticData.Constants.PVP_BALANCE_LEVEL;
		}

		// The super armor flag is incremented, then current health and mana start full.
		SSSuperArmorFlag += 1;
		this.CurrentHealthPoint = this.TotalHealthPoint;
		this.CurrentManaPoint = this.Mana;

		SingletonMonoBehaviour<BattleManager>.Instance.SpawnNpc(this.GetInstanceID(), this.GetDataId(), this.GetRank(), this.Level);

	}

	/// <summary>
	/// Spawns the pet from Resources and gives it this transform plus the round's pet id and
	/// enhance level. No pet is made when that round's entry has no item data.
	/// </summary>
	void initPet() {
		int currentRound = SingletonMonoBehaviour<UITeamArenaManager> .Instance.teamArenaStageController.CurrentRound;
		if (SingletonMonoBehaviour<ArenaManager> .Instance.teamArenaOpponentPetList [currentRound].itemData != null) {
			base.petGameObject = UnityEngine.Object.Instantiate<GameObject> ((GameObject)Resources.Load ("Prefabs/Stage/NPC/Pet")) as GameObject;
			base.petGameObject.GetComponent<PetController> ().PlayerTr = this.transform;
			base.petGameObject.GetComponent<PetController> ().PetId = SingletonMonoBehaviour<ArenaManager> .Instance.teamArenaOpponentPetList [currentRound].itemData.Id;
			base.petGameObject.GetComponent<PetController> ().PetEnhanceLevel = (int)SingletonMonoBehaviour<ArenaManager> .Instance.teamArenaOpponentPetList [currentRound].enhanceLevel;
		}
	}

	public override void OnDieObject() {
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemy(this.gameObject);
	}

	/// <summary>
	/// InnerDie decides whether death proceeds. After that, the death is reported, the Dead action
	/// starts, the layer moves to None, and the stage round finishes with true.
	/// </summary>
	protected override void DieInternal() {
		if (!this.InnerDie()) {
			return;
		}
		this.isDead = true;
		SingletonMonoBehaviour<BattleManager>.Instance.DieNpc(this.GetInstanceID(), this.opponent.id, StaticData.NpcData.NPCRankType.PVP, Level); 
		
		this.gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", "Dead", "direction", Vector3.forward));
		this.gameObject.layer = LayerMask.NameToLayer("None");

		teamArenaStageController.RoundFinished (true); 
	}

	public override string GetActionListId () {
		return this.ClassInfo.ActionListId;
	}

	public override bool IsPlayer() {
		return false;
	}

	public override ObjectBase.ObjectType ObjectBaseType()
	{
		return ObjectBase.ObjectType.OPPONENT;
	}

	public override List<CharInfo.Skill> GetSkillList() {
		return this.opponent.skillList;
	}

	public override List<string> GetSkillSlotList() {
		return this.opponent.skillSlots;
	}

	public override List<StaticData.ItemData.ItemSkill> GetItemSkillList() {
		List<StaticData.ItemData.ItemSkill> itemSkillList = new List<StaticData.ItemData.ItemSkill>();
		itemSkillList.AddRange(SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetItemSkillList(this.opponent.equipments));
		return itemSkillList;
	}

	public override SkillModifier GetSkillModifier() {
		return new SkillModifier(this.opponent.classType, skillItems);
	}

	public override List<SeasonClassInfoModel> GetSeasonClassList() {
		return this.opponent.seasonClassList;
	}

	/// <summary>
	/// Index 99 asks for the deadly skill: the first entry in skillList that the class skill data
	/// marks deadly, resolved to its current version and cached in exSkillId. "NONE" is cached when
	/// nothing matches. If skillList is null, index 99 falls through to the slot lookup like any
	/// other index. "NONE" is returned only when skillSlots is null as well.
	/// </summary>
	public override string GetSkill(int index) {
		string skillId = "NONE";
		if (index == 99 && this.opponent.skillList != null) {
			if (string.IsNullOrEmpty(this.exSkillId)) {
				StaticData.SkillData skillData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[this.ClassInfo.ClassTypeName.ToString()];
				foreach (var skill in this.opponent.skillList) {
					if (skillData.IsContain(skill.skillId) && skillData[skill.skillId].isDeadlySkill) {
						this.exSkillId = SkillController.GetCurrentSkillVersionId(skill.skillId, skillData, this.opponent.skillList);
						break;
					}
				}
				if (string.IsNullOrEmpty(this.exSkillId)) {
					this.exSkillId = "NONE";
				}
			}
			skillId = this.exSkillId;
		} else if (this.opponent.skillSlots != null) {
			skillId = this.opponent.skillSlots[index];
		}
		return skillId;
	}

	/// <summary>
	/// The base class computes the applied damage. It is reported to BattleManager only while the
	/// arena marks the round as logged, and it is returned either way.
	/// </summary>
	public override int SetDamage(DamageInfo damage, bool isCritical, bool isThorns, FloatingHeader.DefType defType) {
		int realDamage = base.SetDamage(damage, isCritical, isThorns, defType);
		if (SingletonMonoBehaviour<ArenaManager> .Instance.isLogingRound () == true) {
			SingletonMonoBehaviour<BattleManager>.Instance.DamageNpc(this.GetInstanceID(), realDamage, this.GetDataId(), this.GetRank(), damage.skillId, this.Level);
		}
		return realDamage;
	}

	public override StaticData.NpcData.NPCRankType GetRank() {
		return StaticData.NpcData.NPCRankType.PVP;
	}

	public override string GetDataId() {
		return this.opponent.id;
	}
}
