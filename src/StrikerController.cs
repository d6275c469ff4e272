/*
 * Controls a friend-supplied striker taken from StageManager.currentStriker. Init resolves class
 * and level, builds status, then loads body and weapon meshes, a character effect and accessory
 * effects. ActivateStriker enables the object, starts its StrikerAiScript and spawns a pet.
 * DeactivateStriker stops the pet's and striker's AI and destroys both objects. Death only sets
 * isDead.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;

public class StrikerController : PlayerController {

	/// <summary>
	/// Cached by Init and read by InitStatus, initPet and the skill queries.
	/// </summary>
	private Hall.Friend.UIStruct.Striker striker;
	/// <summary>
	/// Kept so DeactivateStriker can stop and destroy the pet.
	/// </summary>
	private GameObject pet;

	public void Init ()
	{
		striker = SingletonMonoBehaviour<StageManager>.Instance.currentStriker;
		ClassInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[striker.classType.ToString()];
		Level = striker.level;

		// Must exist before the mesh and effect loads below.
		playerMeshController = new PlayerMeshController (ClassInfo, false, false);
		InitStatus ();
		playerMeshController.LoadPlayerMesh (gameObject, striker.bodyMesh, striker.weaponMesh, false);
		// Stays empty when no equipment is in part 0 or 9; the first match supplies the effect
		// path.
		string magicFaceEffectId = string.Empty;
		foreach(Common.Equipment eq in striker.equipments ){
			if( eq.equipPart == 0 || eq.equipPart == 9){
				magicFaceEffectId = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[eq.itemId].EquipInfo.EffectPath;
				break;
			}
		}

		playerMeshController.LoadCharacterEffect (gameObject, striker.classType.ToString (), striker.weaponEnhanceLevel, magicFaceEffectId);

		playerMeshController.LoadEquipmentEffect (gameObject, striker.accessoryMesh);
	}
	
	void Start() 
	{
	}

	public void InitStatus ()
	{
		// Source data is optional; when it is null, the account-wide inputs stay null and the
		// avatar counts stay 0, so the status comes only from the striker's level, equipment,
		// skills and class.
		FriendModel friendSource = striker.source;
		List<KritikaMobile.Network.Model.SubCharacterInfoModel> subCharacterList = null;
		List<CharInfo.Skill> subCharacterSkillList = null;
		List<KritikaMobile.Network.Model.GuildTowerModel> guildTowerList = null;
		List<KritikaMobile.Network.Model.SeasonClassInfoModel> seasonClassList = null;
		int weaponCount = 0;
		int bodyCount =0;
		int wingCount = 0;
		if( friendSource != null ){
			subCharacterList			= friendSource.subCharacterList;
			subCharacterSkillList		= friendSource.accountSkillList;
			weaponCount					= friendSource.avatarWeaponCount;
			bodyCount					= friendSource.avatarBodyCount;
			wingCount					= friendSource.avatarWingCount;
			guildTowerList				= friendSource.guildTowerList;
			seasonClassList				= friendSource.seasonClassList;
		}

		StaticData.ClassData.Status _status = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetTotalStatus (
			striker.level
			, striker.equipments
			, striker.skillList
			, striker.classType
			, subCharacterSkillList
			, subCharacterList
			, weaponCount
			, bodyCount
			, wingCount
			, guildTowerList
			, seasonClassList
			, null);

		CopyStatus(_status);
		// UnhitableFlag is incremented before health and mana are filled.
		++UnhitableFlag;
		CurrentHealthPoint = TotalHealthPoint;
		CurrentManaPoint = Mana;
	}

	protected override void initPet ()
	{
		foreach (Common.Equipment equip in striker.equipments) {
			if( equip.equipPart == 13 ) {
				// Unlike the striker, the pet is not repositioned here and keeps the prefab's own
				// position.
				pet = (GameObject)Instantiate (Resources.Load ("Prefabs/Stage/NPC/Pet")) as GameObject;
				pet.GetComponent<PetController> ().PlayerTr = transform;
				pet.GetComponent<PetController>().PetId = equip.itemId;
				pet.GetComponent<PetController>().PetEnhanceLevel = equip.enhanceLevel;
				break;
			}
		}
	}

	public override List<CharInfo.Skill> GetSkillList ()
	{
		return striker.skillList;
	}

	public override List<StaticData.ItemData.ItemSkill> GetItemSkillList ()
	{
		return SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetItemSkillList(striker.equipments);
	}

	public override List< KritikaMobile.Network.Model.SeasonClassInfoModel> GetSeasonClassList ()
	{
		// Always null, even though InitStatus uses the friend's season class list.
		return null;
	}
	
	void Update()
	{
		if(isDead)
			return;
	}


	public void ActivateStriker ()
	{
		gameObject.SetActive (true);
		gameObject.GetComponent<StrikerAiScript> ().ActivateAI ();

		initPet ();
	}

	public void DeactivateStriker ()
	{
		if (pet) {
			pet.GetComponent<PetAiScript> ().DeactivateAI ();
			// Each pet's AI is stopped before the immediate destroy. The striker's own object is
			// then destroyed, so this controller cannot be reused.
			DestroyImmediate (pet);
		}
		gameObject.GetComponent<StrikerAiScript> ().DeactivateAI ();
		DestroyImmediate (gameObject);
	}

	public override bool IsPlayer ()
	{
		return true;
	}
	public override ObjectType ObjectBaseType ()
	{
		return  ObjectBase.ObjectType.STRIKER;
	}

	public override string GetActionListId ()
	{
		return ClassInfo.ActionListId;
	}

	protected override void DieInternal ()
	{
		// Death only marks the striker dead; nothing is reported and no action is started.
		isDead = true;
	}

	public override StaticData.NpcData.NPCRankType GetRank ()
	{
		return NpcData.NPCRankType.STRIKER;
	}
}
