/*
 * Loads a weapon asset, either from a given path or from the class default, and moves its skinned
 * mesh and material onto the player's weapon renderer. When that renderer is missing, the default
 * model is added under the player instead. Bones are rebound by name, either against the Bip01_A
 * skeleton or by reordering them to the source's order. The class data chosen in the constructor
 * supplies every path and the attach bone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlayerWeapon
{
  public class ShadowMageWeaponModule
  {
    /// <summary>
    /// Its WeaponBoneList, default mesh path and low-quality material folder drive every load
    /// below.
    /// </summary>
    private StaticData.ClassData classInfo;

    public ShadowMageWeaponModule( StaticData.ClassData.ClassType classType = StaticData.ClassData.ClassType.ShadowMage )
    {
      classInfo = StaticData.StaticDataManager.Instance.ClassInfo[ classType.ToString() ];
    }

    public void AttachWeaponMesh( Transform playerTr, Transform weaponTr, string boneName )
    {
      if( playerTr == null || weaponTr == null )
      {
        return;
      }
      // The weapon is parented beside the root bone, not under it, and its bones are then rebound
      // to same-named transforms under that root.
      var rootBone = playerTr.FindChild( RootBoneName );
      weaponTr.parent = rootBone.parent;
      SetBones( rootBone, weaponTr.GetComponent<SkinnedMeshRenderer>(), boneName );
    }

    private const string RootBoneName = "Bip01_A";

    public PlayerMeshController.WeaponMeshInfo LoadWeaponMesh( GameObject player, string weaponMeshPath )
    {
      // Without a configured weapon bone there is no attach point, so an empty info is returned
      // and nothing is loaded.
      if( classInfo.WeaponBoneList == null || classInfo.WeaponBoneList.Count == 0 )
      {
        return new PlayerMeshController.WeaponMeshInfo();
      }

      GameObject weaponGame = null;
      if( string.IsNullOrEmpty( weaponMeshPath ) )
      {
        // 무기언락 상태가 아니거나 장착무기 설정이 없다면 기본무기 장착.
        weaponGame = GetDefaultWeapon();
      }
      else
      {
        weaponGame = GetWeapon( weaponMeshPath );
      }

      if( weaponGame == null )
      {
        return new PlayerMeshController.WeaponMeshInfo();
      }

      // The renderer may sit on a child of the instantiated asset; without one, the temporary
      // instance is destroyed before returning.
      var source = weaponGame.GetComponentInChildren<SkinnedMeshRenderer>();
      if( source == null )
      {
        UnityEngine.GameObject.Destroy( weaponGame );
        return new PlayerMeshController.WeaponMeshInfo();
      }
      if( source && !UserSettingManager.Instance.highQualShader )
      {
        // Reading source.material gives a per-renderer copy whose name ends in " (Instance)". That
        // suffix is cut off and "_low.mat" appended, so Blade (Instance) maps to Blade_low.mat
        // under LowQualityMaterialPath.
        var lowMatPath = classInfo.LowQualityMaterialPath + source.material.name.Remove( source.material.name.LastIndexOf( " (Instance)" ) ) + "_low.mat";
        var lowMat = AssetBundleManagerInternal.Instance.LoadResource<Material>( lowMatPath );
        if( lowMat )
          source.material = lowMat;
      }

      var attachBoneName = classInfo.WeaponBoneList[ 0 ];
      var effectGo = AttachWeaponMesh( player, attachBoneName, source );
      PlayerMeshController.WeaponMeshInfo weaponMat;
      weaponMat = new PlayerMeshController.WeaponMeshInfo();
      // boneName comes from the loaded source's root bone, while go is the player's renderer
      // object, or null when attaching failed.
      weaponMat.boneName = source.rootBone.name;
      weaponMat.go = effectGo;
      UnityEngine.GameObject.Destroy( weaponGame );
      return weaponMat;
    }

    private GameObject GetDefaultWeapon()
    {
      var attachBoneName = classInfo.WeaponBoneList[ 0 ];
      var defaultMeshPath = classInfo.GetDefaultMeshPath( false );
      var prefab = AssetBundleManagerInternal.Instance.LoadResource<GameObject>( defaultMeshPath + ".FBX" );
      if( !prefab )
        return null;

      // Only the child named like the first weapon bone is cloned from the default asset, and the
      // clone keeps that name.
      var weaponTr = prefab.transform.FindChild( attachBoneName );
      if( !weaponTr )
        return null;

      var originalWeapon = weaponTr.gameObject;
      GameObject weapon = null;
      if( originalWeapon )
      {
        weapon = UnityEngine.GameObject.Instantiate<GameObject>( originalWeapon );
        weapon.name = originalWeapon.name;
      }
      return weapon;
    }

    private GameObject GetWeapon( string weaponMeshPath )
    {
      var prefab = AssetBundleManagerInternal.Instance.LoadResource<GameObject>( weaponMeshPath + ".FBX" );
      GameObject weapon = null;
      if( prefab )
      {
        weapon = UnityEngine.GameObject.Instantiate<GameObject>( prefab );
      }
      return weapon;
    }

    private GameObject AttachWeaponMesh( GameObject player, string boneName, SkinnedMeshRenderer source )
    {
      if( source == null || player == null || string.IsNullOrEmpty( boneName ) )
      {
        return null;
      }

      // An existing weapon renderer under this bone name is reused; if none exists, the default
      // model is added and bound instead.
      var weaponGroup = player.transform.FindRecursive( boneName );
      if( weaponGroup == null )
      {
        weaponGroup = AttachModel( player );  //Model을 보이게 함
        if( weaponGroup == null )
        {
          return null;
        }
      }

      var target = weaponGroup.GetComponentInChildren<SkinnedMeshRenderer>();
      if( target == null )
      {
        return null;
      }
      // Only mesh and material are copied; the target keeps its own bone transforms, which
      // OrderBones then rearranges to the source's bone order.
      target.sharedMesh = source.sharedMesh;
      target.material = source.material;
      target.useLightProbes = true;
      target.castShadows = false;
      target.receiveShadows = false;
      var boneSetter = new SkinnedMeshBoneModule();
      boneSetter.OrderBones( source, target );
      return target.gameObject;
    }

    private void SetBones( Transform rootBone, SkinnedMeshRenderer smr, string boneName )
    {
      if( rootBone == null || smr == null )
        return;

      smr.rootBone = rootBone.FindRecursive( boneName );
      var boneList = new List<Transform>();
      foreach( var bone in smr.bones )
      {
        var res = rootBone.FindRecursive( bone.name );
        // If any bone name is missing under the root, smr.bones stays unchanged, although rootBone
        // was already reassigned.
        if( !res )
          return;
        boneList.Add( res );
      }
      smr.bones = boneList.ToArray();
    }

    /// <summary>
    /// 안보이는 Weapon 메쉬 대신 Model을 보여줌.
    /// </summary>
    private Transform AttachModel( GameObject player )
    {
      var playerTr = player.transform;
      var rootBone = playerTr.FindChild( RootBoneName );
      if( rootBone == null )
      {
        return null;
      }
      var res = GetDefaultWeapon();
      if( res == null )
      {
        return null;
      }
      var meshTr = res.transform;
      meshTr.parent = playerTr;
      meshTr.localPosition = Vector3.zero;
      meshTr.localScale = Vector3.one;
      var mesh = res.GetComponent<SkinnedMeshRenderer>();
      if( mesh == null )
      {
        return null;
      }

      SetBones( rootBone, mesh, mesh.rootBone.name );
      return meshTr;
    }
  }
}
