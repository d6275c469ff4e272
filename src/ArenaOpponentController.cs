/*
 * Drives an arena rival built from the opponent model held by ArenaManager. Init must run first:
 * it caches the opponent, resolves class info and level, creates the mesh controller and season
 * skill modifier, computes status, then loads meshes, accessory effects and the pet, and grounds
 * the character. Skill and status queries answer from the cached opponent, while spawn, damage and
 * death are reported to BattleManager under PVP rank with the opponent id as data id.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;

public class ArenaOpponentController : PlayerController {

	/// <summary>
	/// Set in Init; every override below reads it, so they need Init to have run.
	/// </summary>
	private KritikaMobile.Network.Model.OpponentModel.Opponent opponent;

	public override void Init ()
	{
		opponent = SingletonMonoBehaviour<ArenaManager>.Instance.opponent;
		SetCharInfo (opponent);
		Level = opponent.level;
		// Created before InitStatus and the mesh loads that use it.
		playerMeshController = new PlayerMeshController (ClassInfo, false, false);
		// Built from the class and Level assigned just above, so it must follow them.
		ssm = SeasonSkillModifier.NewInstance (ClassInfo.ClassTypeName, Level );
		InitStatus ();
		SetEnemyViewController ();
		playerMeshController.LoadPlayerMesh (gameObject, playerMeshController.GetBodyMesh(opponent.equipments), playerMeshController.GetWeaponMesh(opponent.equipments), false);
		playerMeshController.LoadEquipmentEffect (gameObject, playerMeshController.GetAccessoryMesh(opponent.equipments));
		initPet ();
		PutOnGround ();		
	}

	private void SetCharInfo ( KritikaMobile.Network.Model.OpponentModel.Opponent opponent )
	{
		// Class info is looked up by the string name of the opponent's class enum.
		ClassInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[opponent.classType.ToString()];
	}

	/// <summary>
	/// Wraps each equipment in a SlotData; a null list gives null, not an empty list.
	/// </summary>
	protected List<Lobby.Inventory.SlotData> ConvertToSlotData ( List<Common.Equipment> equipmentList )
	{
		if (equipmentList == null) {
			return null;
		}

		List<Lobby.Inventory.SlotData> returnSlotData = new List<Lobby.Inventory.SlotData>();
		foreach (Common.Equipment eq in equipmentList) {
			returnSlotData.Add (new Lobby.Inventory.SlotData(eq));
		}
		
		return returnSlotData;
		
	}

	public override void InitStatus ()
	{
		// Base status comes from the opponent model and is copied onto this controller before any
		// bonus is applied.
		StaticData.ClassData.Status _status = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetTotalStatus (opponent);

		CopyStatus(_status);
//		잔여스텟 포인트 적용하는 코드
		ApplyRemainBonusStatus ( opponent.equipments );

//		시즌클래스 적용.
		ApplySeasonClassStatus ();

		// The bonus is taken from the step entry indexed by the opponent's win count, so winCount
		// must be a valid index; a bonus of 1.1 turns AttackPower 100 into 110.
		float bonusRate = SingletonMonoBehaviour<StaticDataManager>.Instance.RivalBattleInfo.stepDataList [opponent.winCount].statusBonus;
//		승리수 보정
		AttackPower = AttackPower * bonusRate;
		Armor = Armor * bonusRate;
		HealthPoint = HealthPoint * bonusRate;
		Mana = Mana * bonusRate;
		CriticalChance = CriticalChance * bonusRate;

		// Applied after the win bonus: 500 HP at bonus 1.0 becomes 10000, and 12000 for a grade 2
		// rival.
		HealthPoint *= 20;

		// Grade 2 rivals have 1.2 times more life.
		if( opponent.grade == 2 )
			HealthPoint *= 1.2f;

		// 세팅
		SSuperArmorFlag++;
		// Filled only after all scaling, so the rival starts at full health and mana.
		CurrentHealthPoint = TotalHealthPoint;
		CurrentManaPoint = Mana;

		// The UI receives this controller once its status is final.
		SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnSetArenaOpponentInfo ( this );

		// SpawnNpc
		if( Level == StaticData.Constants.MAX_CHARACTER_LEVEL) {
			// Level itself is raised, so the later DamageNpc and DieNpc reports also carry the
			// raised level.
			Level += StaticData.Constants.PVP_BALANCE_LEVEL;
		}
		SingletonMonoBehaviour<BattleManager>.Instance.SpawnNpc( GetInstanceID(), GetDataId(), GetRank(), Level);
	}

	protected override void initPet ()
	{
		// Only the first equipment in part 13 spawns a pet, which is placed two units behind the
		// opponent.
		foreach (Common.Equipment equip in opponent.equipments) {
			if (equip.equipPart == 13) {
				GameObject pet = (GameObject)Instantiate (Resources.Load ("Prefabs/Stage/NPC/Pet")) as GameObject;
				pet.GetComponent<PetController> ().PlayerTr = transform;
				pet.GetComponent<PetController>().PetId = equip.itemId;
				pet.GetComponent<PetController>().PetEnhanceLevel = equip.enhanceLevel;
				pet.transform.position = transform.position - transform.forward * 2;
				break;
			}
		}
	}

	public override void OnDieObject ()
	{
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemy(gameObject);
	}
	
	protected override void DieInternal ()
	{
		// When InnerDie returns false, nothing below runs: no dead flag, no report and no effects.
		if (!InnerDie())
		    return;

		isDead = true;
		
		// Reports the kill first, then starts the Dead action facing forward, then asks the stage
		// for the arena clear effect.
		SingletonMonoBehaviour<BattleManager>.Instance.DieNpc( GetInstanceID(), SingletonMonoBehaviour<ArenaManager>.Instance.opponent.id, StaticData.NpcData.NPCRankType.PVP , Level);
		gameObject.QuietSendMessage( MessageConstants.START_ACTION, MessageData.Data("action", "Dead", "direction", Vector3.forward) );
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.gameObject.QuietSendMessage ( MessageConstants.ARENA_CLEAR_EFFECT );
	}

	public override string GetActionListId ()
	{
		return ClassInfo.ActionListId;
	}

	public override bool IsPlayer ()
	{
		return false;
	}

	public override ObjectType ObjectBaseType ()
	{
		return  ObjectBase.ObjectType.OPPONENT;
	}

	public override List<CharInfo.Skill> GetSkillList ()
	{
		return opponent.skillList;
	}

	public override List<string> GetSkillSlotList ()
	{
		return opponent.skillSlots;
	}

	public override List<StaticData.ItemData.ItemSkill> GetItemSkillList ()
	{
		return SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetItemSkillList(opponent.equipments);
	}

	public override SkillModifier GetSkillModifier ()
	{
		return new SkillModifier (opponent.classType, opponent.equipments);
	}

	public override List<KritikaMobile.Network.Model.SeasonClassInfoModel> GetSeasonClassList ()
	{
		return opponent.seasonClassList;
	}


	public override string GetSkill (int index)
	{
		string skillId = "NONE";
		// Index 99 asks for the deadly skill. The first opponent skill marked deadly in the class
		// skill data is resolved to its current version id and cached in exSkillId. If none is
		// found, "NONE" is cached so the search is not repeated.
		if ( index == 99 && opponent.skillList != null ){
			if(string.IsNullOrEmpty (exSkillId)) {
				SkillData classSkilData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[ClassInfo.ClassTypeName.ToString ()];
				foreach (CharInfo.Skill skill in opponent.skillList) {
					if (classSkilData.IsContain (skill.skillId) && classSkilData [skill.skillId].isDeadlySkill) {
						exSkillId = SkillController.GetCurrentSkillVersionId (skill.skillId,classSkilData, opponent.skillList);
						break;
					}
				}
				if(string.IsNullOrEmpty (exSkillId)) {
					exSkillId = "NONE";
				}
			}
			skillId = exSkillId;
		} else if (opponent.skillSlots != null) {
			// Any other index reads the slot list directly, so it must lie within skillSlots.
			skillId = opponent.skillSlots[index];
		}
		return skillId;
	}

	public override int SetDamage (DamageInfo damage, bool isCritical, bool isThorns, FloatingHeader.DefType defType)
	{
		// The damage applied is forwarded with the same id, rank and level used when spawning.
		int returnHp = ApplyDamage (damage, isCritical, isThorns, defType);
		SingletonMonoBehaviour<BattleManager>.Instance.DamageNpc( GetInstanceID(), returnHp, GetDataId(), GetRank(), damage.skillId, Level);

		return returnHp;
	}
	public override StaticData.NpcData.NPCRankType GetRank () {
		return StaticData.NpcData.NPCRankType.PVP; 
	}
	public override string GetDataId () {
		// Read from ArenaManager at call time rather than from the cached opponent.
		return SingletonMonoBehaviour<ArenaManager>.Instance.opponent.id ; 
	}
}
