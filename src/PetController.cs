/*
 * Prepares a pet object once the scene reports it has loaded. It waits for the load, resolves the
 * pet's item data, builds its model from asset bundles with clips copied from a separate animation
 * prefab, then sends "Init" and starts the AI on the same GameObject. Update keeps the pet facing
 * PlayerTr. The overrides report it as a non-player PET of NORMAL rank whose ids come from
 * petData, so those reads depend on InitData having run.
 */
using UnityEngine;
using System;
using System.Collections;
using StaticData;

public class PetController : SecureObjectBase 
{
	public string PetId = string.Empty;
	public ItemData petData;

	public int PetEnhanceLevel = 0;

	public Transform PlayerTr = null;

	protected PetAiScript aiScript;

	public IEnumerator Start()
	{
		// Polls once per frame; InitData reads the static data and asset bundle managers, which
		// are only used after this flag turns true.
		while (SingletonMonoBehaviour<SceneInitializationManager>.Instance.isLoaded == false) 
		{
			yield return null;
		}

		InitData();

		// Sent after InitData, so "Init" receivers run after petData and the model are in place;
		// the AI is activated last.
		gameObject.SendMessage("Init");

		aiScript = gameObject.GetComponent<PetAiScript> ();
		aiScript.ActivateAI ();

		yield return null;
	}

	void InitData()
	{
		// The itemInfo lookup uses the trimmed id, so surrounding whitespace in PetId does not
		// affect the key.
		PetId = PetId.Trim ();

		petData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo [PetId];
		
		
		// Destroys the GameObject holding the first Animation found in the hierarchy, so only the
		// model built below remains.
		if (GetComponentInChildren<Animation>() != null) {
			Destroy(GetComponentInChildren<Animation>().gameObject);
		}

		
		GameObject petObj = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(petData.EquipInfo.MeshPath + ".FBX");
		GameObject pet = Instantiate(petObj) as GameObject;
		SkinnedMeshRenderer render = pet.transform.GetComponentInChildren<SkinnedMeshRenderer>();
		if(render != null)
		{
			render.useLightProbes = true;
		}

		GameObject petAnimationObj = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(petData.AnimationPath + ".prefab");
		GameObject petAnimationPrefab = Instantiate(petAnimationObj) as GameObject;
		Animation anim = petAnimationPrefab.GetComponent<Animation>();

		Animation petAnim = pet.GetComponent<Animation>();

		// Copies each non-null clip from the animation prefab onto the model's own Animation under
		// the same state name; the prefab copy is then destroyed and only its default clip is
		// kept.
		foreach (AnimationState item in anim)
		{
			if (item.clip != null)
			{
				petAnim.AddClip(item.clip, item.name);
			}
		}
		Destroy(petAnimationPrefab);
		petAnim.clip = anim.clip;

		// Parents the model with an identity local transform, so it sits exactly at the pet's
		// origin.
		pet.transform.parent = gameObject.transform;
		pet.transform.localPosition = Vector3.zero;
		pet.transform.localRotation = Quaternion.identity;
		pet.transform.localScale = Vector3.one;

		
		tr = transform;

		// The effect list is indexed by PetEnhanceLevel - 1, so the count check keeps that index
		// in range; for example, level 16 needs at least 16 entries and uses entry 15.
		if (PetEnhanceLevel > 15 && SingletonMonoBehaviour<UserSettingManager>.Instance.graphicsQuality == UserSettingManager.GraphicsQuality.High && SingletonMonoBehaviour<StaticDataManager>.Instance.constants.PetEnhanceEffectList.Count >= PetEnhanceLevel)
		{	
			if( gameObject.GetComponent<EffectControllerV2>() == null ) 
			{
				gameObject.AddComponent<EffectControllerV2>();
			}		
			gameObject.GetComponent<EffectControllerV2>().targetObject = pet;
			gameObject.QuietSendMessage (MessageConstants.SET_EQUIPMENT_EFFECT, MessageData.Data(
				"equipPart", StaticData.ItemData.Equip.CategoryType.PET.ToString(),
				"path", SingletonMonoBehaviour<StaticDataManager>.Instance.constants.PetEnhanceEffectList[PetEnhanceLevel - 1]
				));
		}

		PutOnGround();
	}

	void Update()
	{
		if(PlayerTr != null)
		{
			// Rotates the whole pet, including the attached model, toward the player every frame.
			this.transform.LookAt(PlayerTr);	
		}
	}

	public override void OnDieObject()
	{
	}

	
	protected override void DieInternal() 
	{

	}

	public override bool IsPlayer()
	{
		return false;
	}

	public override string GetActionListId()
	{
		return petData.Id;
	}

	public override ObjectType ObjectBaseType()
	{
		return ObjectType.PET;
	}

	public override StaticData.NpcData.NPCRankType GetRank()
	{
		return StaticData.NpcData.NPCRankType.NORMAL;
	}

	public override string GetDataId()
	{
		return petData.Id;
	}

}
