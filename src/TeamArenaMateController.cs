/*
 * Builds and runs an arena teammate from the entry at memberIndex in ArenaManager.teamMate. Init
 * picks the character data, loads class info, pet, mesh and effects, and calls InitStatus.
 * InitStatus gathers equipped items, meteors and the assigned pet, computes stats, then multiplies
 * health by 15. When a round ends, roundFinished may store this mate's unbuffed stats and power in
 * DontDestroyOnLoadManager for the battle log. The other overrides serve skill and item-skill data
 * from mateInfo.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using System.Linq;

public class TeamArenaMateController : TeamArenaCharacterController
{
	public override void Init()
	{
		// When this slot holds the player's current character, the live currentCharacterInfo is
		// used. Its guildTowerList is rebuilt from PlayerManager's guild tower info, or left null
		// when that list is null.
		if (SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[this.memberIndex].id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
		{
			this.mateInfo = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
			this.mateInfo.guildTowerList = null;
			if (SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.GuildTowerList != null)
			{
				this.mateInfo.guildTowerList = new List<GuildTowerModel>();
				this.mateInfo.guildTowerList.AddRange(SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.GuildTowerList);
			}
		}
		else
		{
			this.mateInfo = SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[this.memberIndex];
		}
		base.Level = (int)this.mateInfo.level;
		this.ClassInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[this.mateInfo.classType.ToString()];
        this.ssm = SeasonSkillModifier.NewInstance(ClassInfo.ClassTypeName, (int)this.mateInfo.level);
		base.gameObject.tag = "ArenaMate";
		this.playerMeshController = new PlayerMeshController(this.ClassInfo, false, false);
		this.initPet();
		this.InitStatus();
		this.playerMeshController.LoadPlayerMesh(base.gameObject, SingletonMonoBehaviour<AccountManager>.Instance.GetCurrentBodyMeshPath(this.mateInfo.name), SingletonMonoBehaviour<AccountManager>.Instance.GetCurrentWeaponMeshPath(this.mateInfo.name), false);
		this.playerMeshController.LoadEquipmentEffect(base.gameObject, SingletonMonoBehaviour<AccountManager>.Instance.GetCurrentAvatarAccesoryEffectPath(this.mateInfo.name));
		if (SingletonMonoBehaviour<UserSettingManager>.Instance.showCharacterEffect)
		{
			// WeaponEnhanceEffectList is indexed by the enhance level itself: a +7 weapon reads
			// entry 7, and +0 adds no effect. The list must therefore reach the highest enhance
			// level.
			int equipedWeaponEnhanceLevel = SingletonMonoBehaviour<AccountManager>.Instance.GetEquipedWeaponEnhanceLevel(this.mateInfo.name);
			if (equipedWeaponEnhanceLevel > 0)
			{
				string enhanceEffectPath = this.ClassInfo.WeaponEnhanceEffectList[equipedWeaponEnhanceLevel];
				if (!string.IsNullOrEmpty(enhanceEffectPath))
				{
					base.gameObject.QuietSendMessage(MessageConstants.ADD_EFFECT, MessageData.Data(new object[]
					{
						"path",
						enhanceEffectPath
					}));
				}
			}
			string effectPath = this.ClassInfo.GetEffectPath(false);
			if (!string.IsNullOrEmpty(effectPath))
			{
				base.gameObject.QuietSendMessage(MessageConstants.ADD_EFFECT, MessageData.Data(new object[]
				{
					"path",
					effectPath
				}));
			}
		}
		this.PutOnGround();
		this.SetEnemyViewController();
		// DieInternal reports the round loss through this controller, so Init must run before the
		// mate can die.
		this.teamArenaStageController = GameObject.FindWithTag("STAGE").GetComponentInChildren<TeamArenaStageController>();
	}

	public override void InitStatus()
	{
		List<SlotData> list = new List<SlotData>();
		foreach (InventoryModel inventoryModel in this.mateInfo.inventory)
		{
			// Only inventory entries whose equipPart is not -1 are taken. Meteor categories are
			// skipped here because meteors come from GetMeteorEquipments below.
			if (inventoryModel.equipPart != -1)
			{
				SlotData slotData = new SlotData(inventoryModel);
				if (slotData.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.METEOR_EVOLUTION && slotData.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.METEOR_NORMAL && slotData.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.METEOR_SPECIAL)
				{
					// An opal counts only when some inventory entry whose gemSocketItemId equals
					// the opal's id is itself equipped.
					if (inventoryModel.itemId.Contains("OPAL"))
					{
						InventoryModel socketedInto = this.mateInfo.inventory.Find((InventoryModel o) => o.gemSocketItemId == inventoryModel.id);
						if (socketedInto != null && socketedInto.equipPart != -1)
						{
							list.Add(slotData);
						}
					}
					else
					{
						list.Add(slotData);
					}
				}
			}
		}
		list.AddRange(SingletonMonoBehaviour<InventoryManager>.Instance.GetMeteorEquipments(this.mateInfo));
		// Every PET slot from the inventory is removed, one Find at a time until none is left. The
		// pet then comes from InventoryManager's pet list, matched by teamArenaCharacterId.
		SlotData petSlot = list.Find((SlotData o) => o.itemData.EquipInfo.Part == ItemData.Equip.PartType.PET);
		while (petSlot != null)
		{
			list.Remove(petSlot);
			petSlot = list.Find((SlotData o) => o.itemData.EquipInfo.Part == ItemData.Equip.PartType.PET);
		}
		SlotData ownedPet = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().Find((SlotData o) => o.teamArenaCharacterId == this.mateInfo.id);
		if (ownedPet != null)
		{
			// Part is set to PET on the value returned by Clone, not on the entry from
			// GetAllPetList.
			SlotData petCopy = ownedPet.Clone();
			petCopy.Part = ItemData.Equip.PartType.PET;
			list.Add(petCopy);
		}
		// Level, slots, own skills, class, guild towers and season classes come from mateInfo. The
		// second skill list and the avatar counts come from AccountManager.
		ClassData.Status totalStatusTeamArena = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetTotalStatusTeamArena((int)this.mateInfo.level, list, this.mateInfo.skillContainer.skillList, this.mateInfo.classType, SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.skillList, SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount, SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount, SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount, this.mateInfo.guildTowerList, this.mateInfo.seasonClassList, null);
		// For the main character, the sub status from PlayerManager is merged into the total.
		if (SingletonMonoBehaviour<GameUtilManager>.Instance.IsMainCharacter(this.mateInfo.order))
		{
			totalStatusTeamArena = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetMainStatus(totalStatusTeamArena, SingletonMonoBehaviour<PlayerManager>.Instance.GetSubStatus(this.mateInfo));
		}
		this.CopyStatus(totalStatusTeamArena);
		this.skillItems = new List<SlotData>();
		// skillItems holds opals with equipPart 15 whose host item is equipped, plus meteors that
		// carry an itemSkillId. ApplyRemainBonusStatus needs this list, so it has to be filled
		// first.
		foreach (InventoryModel socketItem in this.mateInfo.inventory)
		{
			if (socketItem.equipPart == 15 && socketItem.itemId.Contains("OPAL"))
			{
				InventoryModel socketedInto = this.mateInfo.inventory.Find((InventoryModel o) => o.gemSocketItemId == socketItem.id);
				if (socketedInto != null && socketedInto.equipPart != -1)
				{
					this.skillItems.Add(new SlotData(socketItem));
				}
			}
		}
		foreach (SlotData meteor in SingletonMonoBehaviour<InventoryManager>.Instance.GetMeteorEquipments(this.mateInfo))
		{
			if (!meteor.itemSkillId.IsNullOrEmpty<string>())
			{
				this.skillItems.Add(meteor);
			}
		}
		this.ApplyRemainBonusStatus(this.skillItems);
		this.ApplySeasonClassStatus();
		// Health is scaled for the arena. Example: 20000 becomes 300000. roundFinished divides by
		// 15 again to report the base value.
		base.HealthPoint *= 15f;
		// Only a character at MAX_CHARACTER_LEVEL gets PVP_BALANCE_LEVEL added to its level.
		if (base.Level == Constants.MAX_CHARACTER_LEVEL)
		{
			base.Level = (int)this.mateInfo.level + Constants.PVP_BALANCE_LEVEL;
		}
		base.SSSuperArmorFlag++;
		// Set after all status changes above, so the mate starts with full health and mana.
		base.CurrentHealthPoint = base.TotalHealthPoint;
		base.CurrentManaPoint = base.Mana;
	}

	private void initPet()
	{
		// A pet object is created only when one pet in the list is assigned to this mate's id. It
		// receives this mate's transform, the pet's item id and its enhance level.
		SlotData slotData = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().Find((SlotData o) => o.teamArenaCharacterId == this.mateInfo.id);
		if (slotData != null)
		{
			this.petGameObject = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Stage/NPC/Pet")) as GameObject);
			this.petGameObject.GetComponent<PetController>().PlayerTr = base.transform;
			this.petGameObject.GetComponent<PetController>().PetId = slotData.itemData.Id;
			this.petGameObject.GetComponent<PetController>().PetEnhanceLevel = (int)slotData.enhanceLevel;
		}
	}

	/// <summary>
	/// A loss before any first win moves roundForBattleLog forward and resets BattleManager. The
	/// mate whose memberIndex then equals roundForBattleLog records the snapshot and sets
	/// isFirstWin. Example: roundForBattleLog 0, mate 1 loses, so the counter becomes 1, matches,
	/// and mate 1 is recorded.
	/// </summary>
	public override void roundFinished(bool isWin)
	{
		if (!isWin && !SingletonMonoBehaviour<ArenaManager>.Instance.isFirstWin)
		{
			SingletonMonoBehaviour<ArenaManager>.Instance.roundForBattleLog++;
			SingletonMonoBehaviour<BattleManager>.Instance.ResetManager();
		}
		if (this.memberIndex == SingletonMonoBehaviour<ArenaManager>.Instance.roundForBattleLog)
		{
			ClassData.Status status = new ClassData.Status
			{
				Armor = base.Armor,
				AttackDamage = base.AttackDamage,
				AttackPower = base.AttackPower,
				CriticalChance = base.CriticalChance,
				CriticalDamage = base.CriticalDamage,
				HealthPoint = base.HealthPoint / 15f,
				Mana = base.Mana,
				ReceivingDamageReduction = base.ReceivingDamageReduction,
				MovementSpeed = base.MovementSpeed,
				AttackSpeed = base.AttackSpeed,
				ConsumeManaReduction = base.ConsumeManaReduction,
				CooldownReduction = base.CooldownReduction,
				EscapeSuccessRate = base.EscapeSuccessRate,
				BonusCriticalChance = base.BonusCriticalChance,
				BonusHealthPointRate = base.BonusHealthPointRate,
				PotionRate = base.PotionRate,
				SubExpBonusRate = base.SubExpBonusRate,
				MTAttackPowerRate = base.MTAttackPowerRate,
				PTAttackPowerRate = base.PTAttackPowerRate,
				MTDamageReductionRate = base.MTDamageReductionRate,
				PTDamageReductionRate = base.PTDamageReductionRate,
				AprTypeBalance = this.aprTypeBalance
			};
			// Buffs are subtracted only from the fields listed below. Speed, cooldown and the
			// other copied fields keep any buff. Example: AttackPower 5000 with a 500 buff is
			// recorded as 4500.
			ClassData.Status buffStatus = this.buffStatus;
			status.AttackPower -= buffStatus.AttackPower;
			status.Armor -= buffStatus.Armor;
			status.CriticalChance -= buffStatus.CriticalChance;
			status.AttackDamage -= buffStatus.AttackDamage;
			status.ReceivingDamageReduction -= buffStatus.ReceivingDamageReduction;
			status.HealthPoint -= buffStatus.HealthPoint;
			status.Mana -= buffStatus.Mana;
			status.PTAttackPowerRate -= buffStatus.PTAttackPowerRate;
			status.PTDamageReductionRate -= buffStatus.PTDamageReductionRate;
			status.MTAttackPowerRate -= buffStatus.MTAttackPowerRate;
			status.MTDamageReductionRate -= buffStatus.MTDamageReductionRate;
			SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.inStagePowerInfo = new PlayerManager.PowerInfo();
			SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.inStagePowerInfo.CopyStatus(status);
			// Power is computed from the unbuffed status, with a SkillModifier built from
			// skillItems.
			SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.inStagePowerInfo.Power = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPower(status, this.mateInfo.skillContainer.skillList, this.mateInfo.classType, new SkillModifier(this.mateInfo.classType, this.skillItems));
			SingletonMonoBehaviour<ArenaManager>.Instance.lastSkillSlot = this.mateInfo.skillContainer.lastSkillSlot;
			// After this, later losses no longer advance roundForBattleLog.
			SingletonMonoBehaviour<ArenaManager>.Instance.isFirstWin = true;
		}
	}

	public override void OnDieObject()
	{
		// Takes this mate off the current stage's enemy list.
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemy(base.gameObject);
	}

	/// <summary>
	/// Marks the mate dead, plays the Dead action facing forward, moves it to the "None" layer, and
	/// then reports a lost round to the stage controller.
	/// </summary>
	protected override void DieInternal()
	{
		base.isDead = true;
		base.gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data(new object[]
		{
			"action",
			"Dead",
			"direction",
			Vector3.forward
		}));
		base.gameObject.layer = LayerMask.NameToLayer("None");
		this.teamArenaStageController.RoundFinished(false);
	}

	public override string GetActionListId()
	{
		return this.ClassInfo.ActionListId;
	}

	public override bool IsPlayer()
	{
		return true;
	}

	public override ObjectBase.ObjectType ObjectBaseType()
	{
		return ObjectBase.ObjectType.TEAMMATE;
	}

	public override List<CharInfo.Skill> GetSkillList()
	{
		return this.mateInfo.skillContainer.skillList;
	}

	public override List<string> GetSkillSlotList()
	{
		return this.mateInfo.skillContainer.skillSlotList;
	}

	public override List<ItemData.ItemSkill> GetItemSkillList()
	{
		List<ItemData.ItemSkill> list = new List<ItemData.ItemSkill>();
		// The assigned pet is cloned and marked PET so it adds its item skills, followed by those
		// from the whole inventory converted to equipment.
		SlotData slotData = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().Find((SlotData o) => o.teamArenaCharacterId == this.mateInfo.id);
		if (slotData != null)
		{
			List<SlotData> petSlots = new List<SlotData>();
			SlotData petSlot = slotData.Clone();
			petSlot.Part = ItemData.Equip.PartType.PET;
			petSlots.Add(petSlot);
			list.AddRange(SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetItemSkillList(petSlots));
		}
		list.AddRange(SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetItemSkillList(SingletonMonoBehaviour<GameUtilManager>.Instance.ConvertToEquipment(this.mateInfo.inventory)));
		return list;
	}

	public override SkillModifier GetSkillModifier()
	{
		return new SkillModifier(this.mateInfo.classType, this.skillItems);
	}

	public override List<SeasonClassInfoModel> GetSeasonClassList()
	{
		return this.mateInfo.seasonClassList;
	}

	/// <summary>
	/// Index 99 asks for the deadly skill. Its id is looked up once, with the current skill
	/// version, and kept in exSkillId; when none is found "NONE" is kept, so the search does not
	/// run again. Other indexes read skillSlotList directly, and List throws when the index is out
	/// of range.
	/// </summary>
	public override string GetSkill(int index)
	{
		string skillId = "NONE";
		if (index == 99 && this.mateInfo.skillContainer.skillList != null)
		{
			if (string.IsNullOrEmpty(this.exSkillId))
			{
				SkillData skillData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[this.ClassInfo.ClassTypeName.ToString()];
				foreach (CharInfo.Skill skill in this.mateInfo.skillContainer.skillList)
				{
					if (skillData.IsContain(skill.skillId) && skillData[skill.skillId].isDeadlySkill)
					{
						this.exSkillId = SkillController.GetCurrentSkillVersionId(skill.skillId, skillData, this.mateInfo.skillContainer.skillList);
						break;
					}
				}
				if (string.IsNullOrEmpty(this.exSkillId))
				{
					this.exSkillId = "NONE";
				}
			}
			skillId = this.exSkillId;
		}
		else if (this.mateInfo.skillContainer.skillSlotList != null)
		{
			skillId = this.mateInfo.skillContainer.skillSlotList[index];
		}
		return skillId;
	}

	[HideInInspector]
	public CharInfo mateInfo;

	/// <summary>
	/// Filled by InitStatus and read by GetSkillModifier and roundFinished, so it is null until
	/// InitStatus has run.
	/// </summary>
	private List<global::Lobby.Inventory.SlotData> skillItems;
}
