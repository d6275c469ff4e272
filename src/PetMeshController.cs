/*
 * Replaces the pet model shown under a given parent. It first removes the old "petModel" child and
 * the pet equipment effect. It then loads the mesh prefab from the asset bundle and copies clips
 * from a separate animation prefab onto it. The new instance is attached and can be registered
 * with a drag controller and given an enhance effect. Two coroutines then alternate idle clips:
 * Stand2 plays once, then Stand runs for three times its length, and the cycle repeats. petAnim is
 * the state those coroutines share with ShowPetModel.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ItemData = StaticData.ItemData;

public class PetMeshController : MonoBehaviour
{
    /// <summary>
    /// Holds the Animation of the latest model that has one; the idle coroutines read it.
    /// </summary>
    private Animation petAnim;

    public void ShowPetModel(Lobby.Inventory.SlotData _slotInfo, GameObject petModel, GameObject dragPanel)
    {
        if (_slotInfo == null)
        {
            return;
        }

        // Any pet effect is removed before the model is replaced.
        gameObject.QuietSendMessage(MessageConstants.REMOVE_EQUIPMENT_EFFECT, MessageData.Data("equipPart", StaticData.ItemData.Equip.CategoryType.PET.ToString()));

        foreach (Transform child in petModel.transform)
        {
            // Only the first child named "petModel" is removed. DestroyImmediate makes it
            // disappear at once, before a new child with the same name is added.
            if (child.gameObject.name == "petModel")
            {
                GameObject.DestroyImmediate(child.gameObject);
                break;
            }
        }

        StaticData.ItemData pet = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[_slotInfo.itemData.Id];

        // Destroy is deferred to the end of the frame, unlike the DestroyImmediate above.
        if ( this.GetComponentInChildren<Animation>() != null )
        {
            Destroy( this.GetComponentInChildren<Animation>().gameObject );
        }
        // If the mesh fails to load, the method returns with the old model already removed, so
        // nothing is shown.
        GameObject objPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(pet.EquipInfo.MeshPath + ".FBX");
        if (objPrefab == null)
        {
            return;
        }
        
        GameObject objTemp = GameObject.Instantiate(objPrefab) as GameObject;
        SkinnedMeshRenderer skinnedMesh = objTemp.transform.GetComponentInChildren<SkinnedMeshRenderer>();
        if( skinnedMesh != null )
        {
            skinnedMesh.useLightProbes = true;
        }

        //HACK: Animation clip이 int.maxcliplength와 충돌하는 상황.. Skill은 UIGacha가 로드되는 시점에 이미 처리되어서 이런 처리를 하지 않았는데, 펫 인벤토리에서 메시가 특정 클립 이름에 따라 동작하다보니 해당 클립이 로드가 되지 않아서 버그가 발생. 원인 찾는데 시간걸림..
        if (objTemp.GetComponent<Animation>() != null)
        {
            // The prefab at AnimationPath is instantiated only to read its clips. They are added
            // to the model's Animation under their state names so Play and petAnim[...] can find
            // "Stand" and "Stand2", and the temporary instance is then destroyed.
            GameObject prefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(pet.AnimationPath + ".prefab");
            GameObject obj = GameObject.Instantiate( prefab ) as GameObject;
            Animation originalAnim = obj.GetComponent<Animation>();
            petAnim = objTemp.GetComponent<Animation>();

            foreach (AnimationState state in originalAnim)
            {
                if( state.clip != null )
                {
                    petAnim.AddClip( state.clip, state.name );
                }
            }

            GameObject.Destroy( obj );
            petAnim.clip = originalAnim.clip;
            petAnim.Play( "Stand2" );
        }
        // Identity local transform under petModel; the name "petModel" is what the next
        // ShowPetModel and DestroyPetModel search for.
        objTemp.transform.parent = petModel.transform;
        objTemp.transform.localPosition = Vector3.zero;
        objTemp.transform.localRotation = Quaternion.identity;
        objTemp.transform.localScale = Vector3.one;
        objTemp.name = "petModel";

        if (dragPanel != null)
        {
            dragPanel.GetComponent<MouseDragWheelController>().AddTarget(objTemp.transform);
        }

        if (GetComponent<EffectControllerV2>() != null)
        {
            GetComponent<EffectControllerV2>().targetObject = objTemp;
            UpdateEnhanceLevel(_slotInfo.enhanceLevel);
        }

        // Both idle loops are stopped by name so loops from a previous model don't stack, then the
        // cycle restarts from Stand2.
        StopCoroutine( "playStand" );
        StopCoroutine( "playStand2" );
        StartCoroutine( "playStand" );
    }

    public void UpdateEnhanceLevel(int enhanceLevel)
    {
        // An effect applies only above level 15 and when the list has an entry for the level;
        // level 16 needs at least 16 entries and uses index 15.
        if( enhanceLevel > 15 && SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.constants.PetEnhanceEffectList.Count >= enhanceLevel )
        {
            gameObject.QuietSendMessage( MessageConstants.REMOVE_EQUIPMENT_EFFECT, MessageData.Data("equipPart", StaticData.ItemData.Equip.CategoryType.PET.ToString()));
            gameObject.QuietSendMessage( MessageConstants.SET_EQUIPMENT_EFFECT, 
                MessageData.Data("equipPart", StaticData.ItemData.Equip.CategoryType.PET.ToString(), "path", SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.constants.PetEnhanceEffectList[enhanceLevel-1]));
        }
    }

    public void ShowCurrentPetModel(GameObject petModel, GameObject dragPanel)
    {
        ShowPetModel(SingletonMonoBehaviour<InventoryManager>.Instance.EquippedPet, petModel, dragPanel);
    }

    public void DestroyPetModel(GameObject petModel)
    {
        foreach (Transform child in petModel.transform)
        {
            if (child.gameObject.name == "petModel")
            {
                // The effect is removed only when a model child is actually found.
                gameObject.QuietSendMessage(MessageConstants.REMOVE_EQUIPMENT_EFFECT, MessageData.Data("equipPart", StaticData.ItemData.Equip.CategoryType.PET.ToString()));
                GameObject.DestroyImmediate(child.gameObject);
                break;
            }
        }
    }

    IEnumerator playStand()
    {
        // Waits out one Stand2, then hands over to playStand2; petAnim is checked again after the
        // wait.
        yield return new WaitForSeconds( petAnim[ "Stand2" ].length );
        if( petAnim != null )
        {
            petAnim.Play( "Stand" );
            StartCoroutine( "playStand2" );
        }
    }

    IEnumerator playStand2()
    {
        // Stand runs for three clip lengths, e.g. a 2-second clip gives 6 seconds, before Stand2
        // returns.
        yield return new WaitForSeconds( petAnim[ "Stand" ].length * 3 );
        if( petAnim != null )
        {
            petAnim.Play( "Stand2" );
            StartCoroutine( "playStand" );
        }
    }
}
