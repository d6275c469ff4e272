/*
 * Builds and swaps a character's visual model under a parent object: it instantiates a body from
 * asset bundles, hangs weapon objects on named bones, copies animation clips onto the body and
 * sends effect messages to the model. PlayerMesh is the shared state, holding the current body
 * instance and the weapon objects with the bones they sit on. UpdatePlayerMesh detaches the
 * weapons and the old body, loads and scales the new body, adds class attachments and animations,
 * reattaches the weapons to the new bones, and only then destroys the old body. UpdateWeaponMesh
 * needs a body already loaded, so LoadPlayerMesh runs the body step first. The Get methods turn
 * equipped items into asset paths and fall back to class defaults.
 */
using StaticData;
using System.Collections.Generic;
using UnityEngine;


public class PlayerMeshController
{
    /// <summary>
    /// Because this struct is held in a field and its members are assigned through that field,
    /// changes land on the controller's own copy; a copy taken elsewhere would share the list but
    /// not later body assignments.
    /// </summary>
    public struct PlayerMeshInstance
    {
        public GameObject PlayerMesh;
        public List<WeaponMeshInfo> WeaponMesh;
    }

    /// <summary>
    /// Records which bone a weapon object was parented to, so ReAttachWeapon can put it back on the
    /// same bone of a replacement body.
    /// </summary>
    public struct WeaponMeshInfo
    {
        public GameObject go;
        public string boneName;
    }

    /// <summary>
    /// LoadCharacterMesh renames the instance root and its main skinned mesh to these two names for
    /// the Scythe_03 class.
    /// </summary>
    private const string MODEL_SCYTHE_GAMEOBJECT_NAME = "F_Scythe_03@Mesh";
    private const string MODEL_SCYTHE_MESH_NAME = "Yoran_Mesh1";

    /// <summary>
    /// When true, UpdatePlayerMesh multiplies the class scale by ClassInfo.UIScale.
    /// </summary>
    private bool isUi = false;

    /// <summary>
    /// Passed to every ClassInfo default-path and attachment lookup, so it decides which class data
    /// supplies body, weapon and attachments.
    /// </summary>
    private bool _useBaseClassData = false;

    /// <summary>
    /// Clip SetIdle tries to play; it starts as the character-creation idle and can be switched
    /// with setIdleClipName.
    /// </summary>
    private string idleClipName = CREATE_IDLE_CLIP_NAME;
    public static readonly string CREATE_IDLE_CLIP_NAME = "SelectStand";
    public static readonly string STAGE_IDLE_CLIP_NAME = "Stand";


    public bool useBaseClassData
    {
        get { return this._useBaseClassData; }
        set { this._useBaseClassData = value; }
    }

    /// <summary>
    /// Fixed names given to the body root and main mesh by LoadCharacterMesh for the Gradiberserker
    /// and Ripper classes.
    /// </summary>
    private const string MODEL_BERSERKER_GAMEOBJECT_NAME = "M_Berserker@Mesh";
    private const string MODEL_BERSERKER_MESH_NAME = "M_Berserker_Basic";
    private const string MODEL_RIPPER_GAMEOBJECT_NAME = "F_Ripper@Mesh";
    private const string MODEL_RIPPER_MESH_NAME = "F_Rogue";
    /// <summary>
    /// Local offset from its bone that AttachWeaponMesh gives a scythe part whose name contains
    /// "_WP_".
    /// </summary>
    static Vector3 scytheWpLocalPosition = new Vector3(-0.02554292f, 0.01028163f, 0.0f);

    public PlayerMeshInstance PlayerMesh;
    public ClassData ClassInfo;

    /// <summary>
    /// Creates a new <see cref="PlayerMeshController"/>
    /// </summary>
    /// <param name="classInfo">Static data for the class</param>
    /// <param name="_isUi">If true, it will scale the mesh.  Typically used in dialogs</param>
    /// <param name="_useBaseClassData">If true, use the baseClass for the mesh</param>
    public PlayerMeshController(ClassData classInfo, bool _isUi, bool _useBaseClassData = false)
    {
        // The struct's list starts out null, so creating it here lets Clear, DestroyWeapon and the
        // reattach loops run before anything has been loaded.
        PlayerMesh.WeaponMesh = new List<WeaponMeshInfo>();
        ClassInfo = classInfo;
        isUi = _isUi;
        this._useBaseClassData = _useBaseClassData;
    }

    /// <summary>
    /// Destroys the body and every tracked weapon, then empties the list so a later DestroyWeapon
    /// does not touch the same objects again.
    /// </summary>
    public void Clear()
    {
        MonoBehaviour.Destroy(PlayerMesh.PlayerMesh);

        foreach (WeaponMeshInfo info in PlayerMesh.WeaponMesh)
        {
            MonoBehaviour.Destroy(info.go);
        }
        PlayerMesh.WeaponMesh.Clear();
    }

    /// <summary>
    /// Makes the idle clip the Animation's default clip and plays it; if either call throws a
    /// UnityException, it plays whatever clip was already the default instead.
    /// </summary>
    private void SetIdle(Animation anim)
    {
        try
        {
            anim.clip = anim.GetClip(idleClipName);
            anim.Play(idleClipName);
        }
        catch (UnityException)
        {
            anim.Play(anim.clip.name);
        }
    }

    /// <summary>
    /// Takes effect only the next time LoadAnimationData runs SetIdle, for example after
    /// UpdatePlayerMesh; STAGE_IDLE_CLIP_NAME is the other stored choice.
    /// </summary>
    public void setIdleClipName(string name)
    {
        this.idleClipName = name;
    }

    /// <summary>
    /// Load the default player mesh
    /// </summary>
    /// <param name="playerParent">Gameobject to load the player mesh as a child of</param>
    public void LoadPlayerMesh(GameObject playerParent)
    {
        // Uses the class's default body and weapon paths, with the non-stage animation set.
        LoadPlayerMesh(playerParent, ClassInfo.GetDefaultMeshPath(this._useBaseClassData), ClassInfo.GetDefaultWeaponMeshPath(this._useBaseClassData), false);
    }

    public void LoadPlayerMesh(GameObject playerParent, string weaponMeshPath)
    {
        // A null or empty weapon path is replaced by the class default; the body path is always
        // the default here.
        if (string.IsNullOrEmpty(weaponMeshPath))
        {
            weaponMeshPath = ClassInfo.GetDefaultWeaponMeshPath(this._useBaseClassData);
        }
        LoadPlayerMesh(playerParent, ClassInfo.GetDefaultMeshPath(this._useBaseClassData), weaponMeshPath, false);
    }

    public void LoadPlayerMesh(GameObject playerParent, string playerMeshPath, string weaponMeshPath, bool isStage = false)
    {
        // Body goes first: UpdateWeaponMesh returns without doing anything while no body exists.
        UpdatePlayerMesh(playerParent, playerMeshPath, isStage);
        UpdateWeaponMesh(weaponMeshPath);

    }

    public void LoadCurrentPlayerEffect(GameObject playerModel)
    {
        // When the user setting turns character effects off, no effect message is sent at all.
        if (SingletonMonoBehaviour<UserSettingManager>.Instance.showCharacterEffect == false)
        {
            return;
        }

        // All three values come from the current character and its equipped weapon, unlike
        // LoadCharacterMesh-style callers that pass them in.
        string classType = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;
        int enhanceLevel = SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipedWeaponEnhanceLevel();
        string weaponEffect = SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipedWeaponEffectPath();

        updateEffect(playerModel, classType, enhanceLevel, weaponEffect);

        string className = SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCharacterEffectPath();
        LoadClassEffect(playerModel, className);
    }

    /// <summary>
    /// Same effect steps as LoadCurrentPlayerEffect, but for a character whose data is passed in;
    /// it reads the class effect from static data with GetEffectPath(false) and does not check the
    /// effect setting.
    /// </summary>
    public void LoadCharacterEffect(GameObject friendModel, string classType, int enhanceLevel, string weaponEffect)
    {
        updateEffect(friendModel, classType, enhanceLevel, weaponEffect);

        string className = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[classType].GetEffectPath(false);
        LoadClassEffect(friendModel, className);
    }
    
    /// <summary>
    /// Adds only the weapon enhance and weapon effects; no class effect is sent.
    /// </summary>
    public void LoadEffectInHall(GameObject playerModel, string classType, int enhanceLevel, string weaponEffect)
    {
        updateEffect(playerModel, classType, enhanceLevel, weaponEffect);
    }
    
    public void LoadClassEffect(GameObject playerModel, string effectPath)
    {
        // A null or empty path means the class has no effect, so no message goes out.
        if (string.IsNullOrEmpty(effectPath))
        {
            return;
        }


        // Adding the effect is left to whatever on the model handles ADD_EFFECT; this call only
        // passes the path along.
        playerModel.QuietSendMessage(MessageConstants.ADD_EFFECT, MessageData.Data( "path", effectPath));
    }

    public void ClearEquipmentEffect(GameObject playerModel)
    {
        // The default part is the avatar accessory slot, named by its enum text.
        ClearEquipmentEffect(playerModel, ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
    }

    public void ClearEquipmentEffect(GameObject playerModel, string equipPart)
    {
        playerModel.QuietSendMessage(MessageConstants.REMOVE_EQUIPMENT_EFFECT, MessageData.Data("equipPart", equipPart));
    }

    public void LoadEquipmentEffect(GameObject playerModel, string effectPath)
    {
        LoadEquipmentEffect(playerModel, effectPath, ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
    }

    public void LoadEquipmentEffect(GameObject playerModel, string effectPath, string equipPart)
    {
        // An empty path clears the effect on that part instead of setting one, so passing null, as
        // GetAccessoryMesh returns when nothing is worn, removes the effect.
        if(string.IsNullOrEmpty(effectPath))
        {
            playerModel.QuietSendMessage(MessageConstants.REMOVE_EQUIPMENT_EFFECT, MessageData.Data("equipPart", equipPart));
        }
        else
        {
            playerModel.QuietSendMessage(MessageConstants.SET_EQUIPMENT_EFFECT, MessageData.Data("equipPart", equipPart, "path", effectPath));
        }
    }

    private void updateEffect(GameObject playerModel, string classType, int weaponEnhanceLevel, string weaponEffect)
    {

        // The enhance level is used directly as an index into the class's WeaponEnhanceEffectList,
        // so it must lie inside the list; level 3 reads the fourth entry, and an empty entry means
        // that level has no effect.
        string weaponEffectPath = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[classType].WeaponEnhanceEffectList[weaponEnhanceLevel];
        if (!string.IsNullOrEmpty(weaponEffectPath))
        {
            playerModel.QuietSendMessage(MessageConstants.ADD_EFFECT, MessageData.Data( "path", weaponEffectPath));
        }

        // The equipped weapon's own effect is sent separately, so a model can receive both the
        // enhance effect and the weapon effect.
        if (!string.IsNullOrEmpty(weaponEffect))
        {
            playerModel.QuietSendMessage(MessageConstants.ADD_EFFECT, MessageData.Data( "path", weaponEffect));
        }
    }

    /// <summary>
    /// Loads the weapon associate with the mesh 
    /// </summary>
    public void UpdateWeaponMesh(string meshPath)
    {

        // Without a body there are no bones to attach to, so the current weapons are left
        // untouched.
        if (PlayerMesh.PlayerMesh == null)
        {
            return;
        }

        // Existing weapons are destroyed at once so the new ones do not sit beside them; a class
        // that matches none of the branches below ends up with no weapon.
        DestroyWeapon();

        // The AttachWeaponMesh flag is checked first, so it wins over the scythe and shadow-mage
        // class checks.
        if (ClassInfo.AttachWeaponMesh)
        {
            LoadWeaponMesh(PlayerMesh.PlayerMesh, meshPath);
        }
        else if (ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.Scythe_03) ||
                ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.Scythe_01))
        {
            LoadWeaponMeshScythe(PlayerMesh.PlayerMesh, meshPath);
        }
        else if (ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.ShadowMage) ||
                ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.IceMagician))
        {
            LoadWeaponShadowMage(PlayerMesh.PlayerMesh, ClassInfo, meshPath);
        }
    }

    /// <summary>
    /// Updates the player mesh while retaining the weapon.  Use this when changing animation sets.
    /// 
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="playerMeshPath"></param>
    public void UpdatePlayerMesh(GameObject parent, string playerMeshPath, bool isStage = false)
    {
        // Unity's implicit bool treats a destroyed parent as missing, so nothing changes in that
        // case.
        if(!parent)
        {
            return;
        }
        // Removes the accessory-slot equipment effect from the parent before the body is replaced.
        ClearEquipmentEffect(parent);

        // Weapons are unparented first so that destroying the old body, which destroys its
        // children, does not take them with it; ReAttachWeapon later puts them on the new bones.
        foreach(var weaponMesh in PlayerMesh.WeaponMesh)
        {
            if(weaponMesh.go)
            {
                weaponMesh.go.transform.parent = null;
            }
        }

        var v2Controller = parent.GetComponent<EffectControllerV2>();
        // Calls OnRemoveProjectile on the parent's EffectControllerV2, when one exists, before the
        // body is swapped.
        if(v2Controller)
        {
            v2Controller.OnRemoveProjectile();
        }

        GameObject oldMesh = null;


        //Hold the old reference
        if (PlayerMesh.PlayerMesh != null)
        {
            // The old body is only detached here and kept alive until the new body has taken over
            // the weapons.
            oldMesh = PlayerMesh.PlayerMesh;
            //Detach it from the parent
            oldMesh.transform.parent = null;
        }

        // LoadCharacterMesh already stores the new instance in PlayerMesh; it is assigned again
        // below after scaling.
        GameObject playerMesh = LoadCharacterMesh(parent, playerMeshPath);

        //Update the camera so it doesn't the try to track the gameobjects parent
        if (parent.GetComponent<EffectControllerV2>() != null)
            parent.GetComponent<EffectControllerV2>().targetObject = playerMesh;

        // Sends INIT to the main camera's object after the controller's target has been changed,
        // only when a main camera exists.
        if (Camera.main != null)
        {
            Camera.main.gameObject.QuietSendMessage(MessageConstants.INIT);
        }

        // The class scale replaces the instance's own scale; with isUi, a class scale of (1,1,1)
        // and a UIScale of 1.5 give (1.5,1.5,1.5).
        playerMesh.transform.localScale = ClassInfo.Scale.V3;

        //Apply the UI scale if it is for a UI
        if (isUi)
        {
            playerMesh.transform.localScale *= ClassInfo.UIScale;
        }

        PlayerMesh.PlayerMesh = playerMesh;

        // Each class attachment is loaded as an FBX, instantiated and attached with the default
        // pose; these objects are not added to WeaponMesh, so DestroyWeapon and ReAttachWeapon
        // leave them alone.
        foreach(var attachment in ClassInfo.GetAttachments(_useBaseClassData))
        {
            GameObject weapon = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(attachment.MeshPath + ".FBX");
            if (weapon != null)
            {
                GameObject attachmentInst = (GameObject)MonoBehaviour.Instantiate(weapon);
                AttachWeaponMesh(playerMesh, attachment.BoneName, attachmentInst.transform, true);
            }
        }

        //Loads the animation data for the mesh based on the class
        LoadAnimationData(parent, PlayerMesh.PlayerMesh, ClassInfo.AnimationDataPath, isStage);


        // Runs after the new body is stored and animated, since it reads the bones from
        // PlayerMesh.PlayerMesh.
        ReAttachWeapon();

        //Destroy the old mesh
        if (oldMesh)
        {
            // DestroyImmediate removes the old body now; the weapons were unparented above, so
            // they survive it.
            MonoBehaviour.DestroyImmediate(oldMesh);
        }
    }

    /// <summary>
    /// Reattaches the weapons to the new mesh
    /// </summary>
    private void ReAttachWeapon()
    {
        // Shadow-mage and ice-magician weapons go back on through their weapon module; every other
        // class uses AttachWeaponMesh with a non-default pose, and entries with no object are
        // skipped.
        if (!PlayerMesh.PlayerMesh)
        {
            return;
        }

        if (ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.ShadowMage) ||
            ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.IceMagician))
        {
            PlayerWeapon.ShadowMageWeaponModule weaponModule = new PlayerWeapon.ShadowMageWeaponModule(ClassInfo.ClassTypeName);

            foreach (WeaponMeshInfo info in PlayerMesh.WeaponMesh)
            {
                if (info.go)
                {
                    weaponModule.AttachWeaponMesh(PlayerMesh.PlayerMesh.transform, info.go.transform, info.boneName);
                }
            }
        }
        else
        {

            foreach (WeaponMeshInfo info in PlayerMesh.WeaponMesh)
            {
                if (info.go)
                {
                    AttachWeaponMesh(PlayerMesh.PlayerMesh, info.boneName, info.go.transform, false);
                }
            }
        }
    }

    /// <summary>
    /// Destroys all weapons mesh meshes
    /// </summary>
    private void DestroyWeapon()
    {
        // DestroyImmediate removes the weapons at once instead of at the end of the frame, so they
        // are gone before new weapons are created in the same frame.
        foreach (var info in PlayerMesh.WeaponMesh)
        {
            MonoBehaviour.DestroyImmediate(info.go);
        }

        PlayerMesh.WeaponMesh.Clear();
    }

    /// <summary>
    /// Loads the scythe weapons meshes
    /// </summary>
    /// <param name="player"></param>
    /// <param name="weaponMeshPath"></param>


    private void LoadWeaponMeshScythe(GameObject player, string weaponMeshPath)
    {
        GameObject weaponModel = null;
        // An empty path or a failed load falls back to the class's default weapon prefab.
        if (string.IsNullOrEmpty(weaponMeshPath) == false)
        {
            weaponModel = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(weaponMeshPath + ".prefab");
        }
        if (weaponModel == null)
        {
            weaponModel = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(ClassInfo.GetDefaultWeaponMeshPath(this._useBaseClassData) + ".prefab");
        }

        // A missing body or a missing prefab after the fallback ends the load with no weapon
        // added.
        if (!player || !weaponModel)
        {
            return;
        }

        // Removes leftover scythe part renderers already under the body before the new parts are
        // attached.
        DestroyOldScytheWeaponMesh(player);

        // The prefab holds both scythe parts: a renderer named with "_SA_" becomes the major part
        // and one named with "_WP_" the second; if several match, the last one found wins.
        GameObject weaponMeshInst = (GameObject)MonoBehaviour.Instantiate(weaponModel);
        MeshRenderer[] weapons = weaponMeshInst.GetComponentsInChildren<MeshRenderer>();
        Transform major = null;
        Transform second = null;
        foreach (MeshRenderer wp in weapons)
        {
            if (wp.name.Contains("_SA_"))
            {
                major = wp.transform;
            }
            else if (wp.name.Contains("_WP_"))
            {
                second = wp.transform;
            }

            // Reading renderer.material makes a per-renderer copy whose name ends in "
            // (Instance)"; stripping it turns "Blade (Instance)" into LowQualityMaterialPath
            // followed by "Blade_low.mat". This material is only applied when the high-quality
            // shader setting is off.
            var path = ClassInfo.LowQualityMaterialPath + ((Material)wp.material).name.Remove(((Material)wp.material).name.LastIndexOf(" (Instance)")) + "_low.mat";

            var lowQualityMat = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<Material>(path);

            if (SingletonMonoBehaviour<UserSettingManager>.Instance.highQualShader == false && lowQualityMat != null)
            {
                wp.material = lowQualityMat;
            }
        }

        // Bone slot 1 takes the "_SA_" part and slot 0 the "_WP_" part; any further slot is
        // recorded with no object, which ReAttachWeapon skips.
        for (int i = 0; i < ClassInfo.WeaponBoneList.Count; ++i)
        {
            string boneName = ClassInfo.WeaponBoneList[i];
            WeaponMeshInfo info = new WeaponMeshInfo();
            info.boneName = boneName;

            if (i == 1)
            {
                AttachWeaponMesh(player, boneName, major, false);
                info.go = major.gameObject;
            }
            else if (i == 0)
            {
                AttachWeaponMesh(player, boneName, second, false);
                info.go = second.gameObject;
            }
            PlayerMesh.WeaponMesh.Add(info);
        }

        // Both parts have already been reparented onto the body's bones, so destroying the prefab
        // instance removes only what is left of it.
        MonoBehaviour.Destroy(weaponMeshInst);
    }

    /// <summary>
    /// Moves the named transform out of the weapon instance under the parent of the body's bone
    /// with the same name, then destroys that bone of the body.
    /// </summary>
    void ChangeBone(GameObject weaponMeshInst, GameObject player, string name)
    {
        var modelMajor = weaponMeshInst.transform.FindRecursive(name);
        var playerMajor = player.transform.FindRecursive(name);

        modelMajor.parent = playerMajor.parent;

        MonoBehaviour.Destroy(playerMajor.gameObject);
    }

    /// <summary>
    /// Destroys only MeshRenderer components whose object names contain "_SA_" or "_WP_"; the
    /// objects themselves stay in the hierarchy.
    /// </summary>
    void DestroyOldScytheWeaponMesh(GameObject player)
    {
        if (!player)
            return;

        MeshRenderer[] meshRenderer = player.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mesh in meshRenderer)
        {
            if (mesh.name.Contains("_SA_") || mesh.name.Contains("_WP_"))
            {
                MonoBehaviour.Destroy(mesh);
            }
        }
    }

    /// <summary>
    /// Loads the non scythe weapon meshes
    /// </summary>
    /// <param name="player"></param>
    /// <param name="weaponMeshPath"></param>
    private void LoadWeaponMesh(GameObject player, string weaponMeshPath)
    {
        // One copy of the weapon model is made per bone in WeaponBoneList, so two bones give two
        // copies of the same model, each tracked with its bone.
        foreach (string boneName in ClassInfo.WeaponBoneList)
        {
            GameObject weaponModel = null;
            if (string.IsNullOrEmpty(weaponMeshPath) == false)
            {
                // An empty path or a failed load falls back to the class's default weapon FBX.
                weaponModel = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(weaponMeshPath + ".FBX");
            }

            if (weaponModel == null)
            {
                weaponModel = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(ClassInfo.GetDefaultWeaponMeshPath(this._useBaseClassData) + ".FBX");
            }
            GameObject weaponMeshInst = (GameObject)MonoBehaviour.Instantiate(weaponModel);

            //Use different quality shaders
            var renderers = weaponMeshInst.transform.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer renderer in renderers)
            {
                // The low-quality material is looked up and applied only when the high-quality
                // shader setting is off; the name is built as in the scythe loader.
                if ((bool)SingletonMonoBehaviour<UserSettingManager>.Instance.highQualShader == false)
                {
                    var path = ClassInfo.LowQualityMaterialPath + ((Material)renderer.material).name.Remove(((Material)renderer.material).name.LastIndexOf(" (Instance)")) + "_low.mat";

                    var lowQualityMat = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<Material>(path);
                    if (lowQualityMat != null)
                    {
                        renderer.material = lowQualityMat;
                    }
                }
            }

            WeaponMeshInfo info = new WeaponMeshInfo();
            info.boneName = boneName;
            info.go = weaponMeshInst;
            // A non-default pose, so the weapon is rotated by 90 degrees about X with a sign
            // chosen by the bone name.
            AttachWeaponMesh(player, boneName, weaponMeshInst.transform, false);
            
            PlayerMesh.WeaponMesh.Add(info);
        }
    }

    /// <summary>
    /// Loads the weapon mesh for the shadow mage class
    /// </summary>
    /// <param name="player"></param>
    /// <param name="classInfo"></param>
    /// <param name="weaponMeshPath"></param>
    private void LoadWeaponShadowMage(GameObject player, ClassData classInfo, string weaponMeshPath)
    {
        // The shadow-mage weapon module loads and attaches the weapon itself, and one entry is
        // tracked for it.
        PlayerWeapon.ShadowMageWeaponModule weaponModule = new PlayerWeapon.ShadowMageWeaponModule(classInfo.ClassTypeName);
        WeaponMeshInfo info = weaponModule.LoadWeaponMesh(player, weaponMeshPath);
        PlayerMesh.WeaponMesh.Add(info);
    }

    /// <summary>
    /// Attaches the weapon mesh to the bone of the mesh
    /// </summary>
    /// <param name="player"></param>
    /// <param name="boneName"></param>
    /// <param name="weapon"></param>
    /// <param name="isDefault"></param>
    private void AttachWeaponMesh(GameObject player, string boneName, Transform weapon, bool isDefault)
    {
        // Unity's implicit bool treats destroyed objects as missing, so nothing happens then.
        if (!weapon || !player)
        {
            return;
        }


        MeshRenderer wpnRenderer = weapon.GetComponentInChildren<MeshRenderer>();
        if (wpnRenderer)
        {
            // Only the first MeshRenderer found under the weapon gets light probes turned on.
            wpnRenderer.useLightProbes = true;
        }

        // The weapon is parented to the bone found by name anywhere under the body; its pose below
        // is then set relative to that bone.
        weapon.parent = player.transform.FindRecursive(boneName);

        // Scythe parts get fixed poses by part name: "_SA_" sits on the bone origin rotated
        // (-90,180,0), "_WP_" sits at scytheWpLocalPosition rotated -112.193 about Z; other
        // objects keep their local pose.
        if (ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.Scythe_03) ||
            ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.Scythe_01))
        {
            if (weapon.name.Contains("_SA_"))
            {
                weapon.localPosition = Vector3.zero;
                weapon.localRotation = Quaternion.Euler(-90, 180, 0);
            }
            else if ((weapon.name.Contains("_WP_")))
            {
                weapon.localPosition = scytheWpLocalPosition;
                weapon.localRotation = Quaternion.Euler(0f, 0f, -112.193f);
            }
        }
        else
        {
            // A default-pose weapon keeps the bone's orientation; otherwise a bone name containing
            // "WeaponR" gets +90 degrees about X and any other bone gets -90.
            weapon.localPosition = Vector3.zero;
            if (isDefault)
            {
                weapon.localRotation = Quaternion.identity;
            }
            else
            {
                float offset = -90.0f;
                if (boneName.Contains("WeaponR"))
                {
                    offset *= -1;
                }

                weapon.localRotation = Quaternion.Euler(offset, 0, 0);
            }
        }

        // Scale is reset to one relative to the bone, so the weapon takes on the bone's scale.
        weapon.localScale = Vector3.one;
    }

    /// <summary>
    /// Loads  the character mesh for the mesh
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="characterModelPath"></param>
    /// <returns></returns>
    private GameObject LoadCharacterMesh(GameObject parent, string characterModelPath)
    {
        // A failed load falls back to the class's default body FBX.
        GameObject characterModel = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(characterModelPath + ".FBX");

        if (characterModel == null)
        {
            characterModel = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(ClassInfo.GetDefaultMeshPath(this._useBaseClassData) + ".FBX");
        }



        GameObject characterMeshInst = (GameObject)MonoBehaviour.Instantiate(characterModel);

        // Each skinned mesh may get the low-quality material and gets light probes; the main mesh
        // is the last one found whose object name lacks "Chain".
        SkinnedMeshRenderer[] skinMeshes = characterMeshInst.transform.GetComponentsInChildren<SkinnedMeshRenderer>();

        SkinnedMeshRenderer playerMesh = null;
        foreach (SkinnedMeshRenderer skinMesh in skinMeshes)
        {
            //Use different quality shaders
            if ((bool)SingletonMonoBehaviour<UserSettingManager>.Instance.highQualShader == false)
            {
                var path = ClassInfo.LowQualityMaterialPath + ((Material)skinMesh.material).name.Remove(((Material)skinMesh.material).name.LastIndexOf(" (Instance)")) + "_low.mat";

                var lowQualityMat = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<Material>(path);
                if (lowQualityMat != null)
                {
                    skinMesh.material = lowQualityMat;
                }
            }

            skinMesh.useLightProbes = true;

            //Set to main mesh if the mesh isn't chain.  It should always be the main mesh
            if (skinMesh.gameObject.name.Contains("Chain") == false)
            {
                playerMesh = skinMesh;
            }

        }

        // The body sits at the parent's origin with the parent's orientation.
        characterMeshInst.transform.parent = parent.transform;
        characterMeshInst.transform.localPosition = Vector3.zero;
        characterMeshInst.transform.localRotation = Quaternion.identity;


        GameObject playerModel = playerMesh.gameObject;
        // For three classes the root and main mesh objects get fixed names; other classes keep the
        // names from the asset.
        if (ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.Gradiberserker))
        {
            characterMeshInst.name = MODEL_BERSERKER_GAMEOBJECT_NAME;
            playerModel.name = MODEL_BERSERKER_MESH_NAME;
        }
        else if (ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.Ripper))
        {
            characterMeshInst.name = MODEL_RIPPER_GAMEOBJECT_NAME;
            playerModel.name = MODEL_RIPPER_MESH_NAME;
        }
        else if (ClassInfo.ClassTypeName.IsClassOf(ClassData.ClassType.Scythe_03))
        {
            characterMeshInst.name = MODEL_SCYTHE_GAMEOBJECT_NAME;
            playerModel.name = MODEL_SCYTHE_MESH_NAME;
        }

        // The instance is stored before UpdatePlayerMesh applies scale, so PlayerMesh already
        // points at the new body.
        PlayerMesh.PlayerMesh = characterMeshInst;
        return characterMeshInst;
    }

    /// <summary>
    /// Loads the default animations.  Can be called to set the animation back to idle
    /// 
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="player"></param>
    /// <param name="animationDataPath"></param>
    /// <param name="isStage">If true it will load more clip data.  Used when dealing with stages</param>
    private void LoadAnimationData(GameObject parent, GameObject player, string animationDataPath, bool isStage)
    {
        // Clips are read from the loaded prefab's own Animation component; the instance made here
        // is destroyed once the copying is done.
        GameObject temp = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(animationDataPath + ".prefab");

        GameObject tempInst = (GameObject)MonoBehaviour.Instantiate(temp);

        Animation tempAnim = temp.GetComponent<Animation>();
        Animation playerAnim = player.GetComponent<Animation>();

        // On a stage only the clips the current character needs are copied: those for the skills
        // in its slots, those of deadly skills in its skill list, and the default animation list;
        // otherwise every clip is copied.
        if (isStage)
        {

            string classTypeString = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;
            List<string> actionIDs = new List<string>();

            //Gives you all attack animationss of your skill slots
            foreach (string skillID in SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList)
            {
                // Empty skill slots are skipped; each skill is looked up by class then skill ID.
                if (!string.IsNullOrEmpty(skillID))
                {
                    actionIDs.AddRange(SingletonMonoBehaviour<StaticDataManager>.Instance.skill[classTypeString][skillID].actionIdList);
                }
            }

            //Gives you the Attack animation from your passive skill tree  skill
            foreach (CharInfo.Skill skill in SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillList)
            {
                if (SingletonMonoBehaviour<StaticDataManager>.Instance.skill[classTypeString][skill.skillId].isDeadlySkill)
                {
                    actionIDs.AddRange(SingletonMonoBehaviour<StaticDataManager>.Instance.skill[classTypeString][skill.skillId].actionIdList);
                }
            }

            foreach (var actionID in actionIDs)
            {
                // The action list ID comes from the live player's class data, and each action's
                // animation path is used as a clip name in the prefab; actions with no path or no
                // matching clip add nothing.
                string actionListID = SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData.ActionListId;
                string animationPath = SingletonMonoBehaviour<StaticDataManager>.Instance.Action[actionListID][actionID].AnimationFilePath;


                if (!string.IsNullOrEmpty(animationPath) &&
                         tempAnim[animationPath] != null)
                {
                    playerAnim.AddClip(tempAnim[animationPath].clip, tempAnim[animationPath].name);
                }
            }

            //Loads all the default clip data
            foreach (string clip in SingletonMonoBehaviour<StaticDataManager>.Instance.defaultAnimationPath.AnimationPathList)
            {
                if (tempAnim[clip] != null)
                {
                    playerAnim.AddClip(tempAnim[clip].clip, tempAnim[clip].name);
                }
            }

        }
        else
        {
            //Adds all the clip data to the mesh
            foreach (AnimationState state in tempAnim)
            {
                if (state.clip != null)
                {
                    playerAnim.AddClip(state.clip, state.name);
                }
            }
        }

        MonoBehaviour.Destroy(tempInst);

        //Re assign the idle information
        playerAnim.cullingType = AnimationCullingType.AlwaysAnimate;

        // Runs after the clips are added so the idle clip can be found on the new body.
        SetIdle(playerAnim);

        //set the data in the animationcontroller
        if (parent)
        {
            // The parent's AnimationController, when it has one, is pointed at the new body's
            // Animation.
            AnimationController animCon = parent.GetComponent<AnimationController>();
            if (animCon)
            {
                animCon.SetAnimation(playerAnim);
            }
        }
    }

    /// <summary>
    /// An equipped part-9 item's mesh path is used and ends the search; otherwise the last part-0
    /// item wins. For [part 0 A, part 9 B] the result is B, for [part 0 A, part 0 C] it is C; with
    /// no match, or a null path, the class default is returned.
    /// </summary>
    public string GetWeaponMesh(List<Common.Equipment> invenList)
    {
        List<Common.Equipment> listEquipPart = null;
        if (invenList != null)
        {
            listEquipPart = invenList.FindAll(obj => (obj.equipPart == 9 || obj.equipPart == 0));
        }

        string meshPath = null;
        if (listEquipPart != null)
        {
            foreach (Common.Equipment item in listEquipPart)
            {
                if (item.equipPart == 9)
                {
                    meshPath = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[item.itemId].EquipInfo.MeshPath;
                    break;
                }
                else if (item.equipPart == 0)
                {
                    meshPath = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[item.itemId].EquipInfo.MeshPath;
                }
            }
        }


        if (meshPath == null)
        {
            meshPath = ClassInfo.GetDefaultWeaponMeshPath(this._useBaseClassData);
        }

        return meshPath;
    }

    /// <summary>
    /// Uses the first equipped part-10 item's mesh path, or the class's default body when the list
    /// is null or has none.
    /// </summary>
    public string GetBodyMesh(List<Common.Equipment> invenList)
    {
        if (invenList != null)
        {
            Common.Equipment equipPart = invenList.Find(obj => obj.equipPart == 10);
            if (equipPart != null)
            {
                return SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[equipPart.itemId].EquipInfo.MeshPath;
            }
        }

        return ClassInfo.GetDefaultMeshPath(this._useBaseClassData);
    }

    /// <summary>
    /// Returns the effect path, not a mesh, of the first part-11 item, or null when there is none.
    /// </summary>
    public string GetAccessoryMesh(List<Common.Equipment> invenList)
    {
        if (invenList != null)
        {
            Common.Equipment accessory = invenList.Find(obj => obj.equipPart == 11);
            if (accessory != null)
            {
                return SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[accessory.itemId].EquipInfo.EffectPath;
            }
        }

        return null;
    }
}
