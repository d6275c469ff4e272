/*
 * Spawns pooled visual effects on a character or projectile and keeps them in three lists: effects
 * for the current normal action, which are replaced when the action changes; effects for
 * EFFECT-type actions, which a coroutine finishes after the action's play time; and a general list
 * for hit, attached, character, weapon and added effects. Every effect comes from CreateEffect,
 * which resolves a per-language path, pops an instance from the effect pool and attaches it to
 * this object when a ProjectileController is present, otherwise to targetObject. Each frame,
 * Update drops dead entries from the general list, pushes any change in stage time scale to all
 * tracked effects, and counts down a temporary hit material before restoring the saved one.
 * Equipment effects are kept in a separate dictionary keyed by equipment part.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectControllerV2 : MonoBehaviour, IActionChanged
{
	/// <summary>
	/// General effects. Update removes entries that are destroyed or flagged returnToPool, so after
	/// each frame the list holds only live effects.
	/// </summary>
	private List<GameObject> effectList = new List<GameObject>();
	
    private ActionController actionController;
    /// <summary>
    /// Effects for the current non-EFFECT action. RemoveActionRelatedEffect finishes and clears
    /// them, and ActionChanged reads element 0 for LoopOnSameAnimation.
    /// </summary>
    private List<GameObject> actionEffect = new List<GameObject>();
    private List<GameObject> effectActionEffect = new List<GameObject>(); // 캐릭터에 Effect형 Action이 렌더되는 경우 사용 (미리 Action Effect를 띄워주기 때문에, OnHitByProjectile이 아닌 다른 곳에서 Process를 해야 한다. )
    /// <summary>
    /// Maps an equipment part name to its current effect. Setting a part again finishes the old
    /// effect first, and the entry holds null when CreateEffect failed.
    /// </summary>
    private Dictionary<string, GameObject> equipEffectDic = new Dictionary<string, GameObject>();
	
	// HitEffect
	private Material mat;
    /// <summary>
    /// Non-null only while a hit material is applied. OnHitByProjectile skips new material hits
    /// while it is set, and Update moves it back into mat when the duration runs out.
    /// </summary>
    private Material orgMat;
    /// <summary>
    /// Seconds left on the hit material, counted down with the stage delta time for this side.
    /// </summary>
    private float materialEffectDuration;
	
    [HideInInspector]
    public bool isPlayer;

    /// <summary>
    /// Last non-EFFECT action whose effects were spawned. It lets a repeated action keep its
    /// looping effects.
    /// </summary>
    private string currentActionId = string.Empty;
    /// <summary>
    /// Last time scale pushed to effects. Update calls SetSpeed again only when the stage value
    /// differs from it.
    /// </summary>
    private float timeScale = 1f;
	/// <summary>
	/// Cached language code. Empty means it has not been looked up yet.
	/// </summary>
	private string currentLanguage = string.Empty;

    private ProjectileController projectileController; // 적들의 경우 projectile이 없다
    private static FenberixEffectPool.CreateDelegate aif = null;

    /// <summary>
    /// Attach point for effects when there is no ProjectileController. CreateEffect returns null
    /// while it is unset.
    /// </summary>
    public GameObject targetObject { get; set; }
	
    /// <summary>
    /// Reads the player flag from ObjectBase. It also makes sure the shared effect pool has a
    /// create function that loads "&lt;name&gt;.prefab" through the asset bundle manager, both when
    /// the pool is inactive and when it is active but has no function yet.
    /// </summary>
    void Awake ()
    {
        var ownerObject = GetComponent<ObjectBase>();
        if(ownerObject)
        {
            isPlayer = ownerObject.IsPlayer();
        }

        // update Pool Factory
        if(FenberixEffectPool.isActive == false)
        {
            FenberixEffectPool.instance.SetCreateFunc((string name) => 
            {
                return SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(name + ".prefab");
            });
        }
        else
        {
            if(FenberixEffectPool.instance.IsInitCreateFunc() == false)
            {
                FenberixEffectPool.instance.SetCreateFunc((string name) => 
                {
                    return SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(name + ".prefab");
                });
            }
        }

        // Whether this is present decides, in CreateEffect, if effects attach to this object or to
        // targetObject.
        projectileController = GetComponent<ProjectileController>();
    }

	/// <summary>
	/// Looks up the locale once and caches it. A "zh" result is stored as "tw". An empty result is
	/// looked up again on the next call.
	/// </summary>
	private string CurrentLanguage
	{
		get
		{
			if(currentLanguage == string.Empty)
			{
				currentLanguage = Locale.Locale.CurrentLanguage();
				
				if(currentLanguage == "zh")
				{
					currentLanguage = "tw";
				}
			}

			return currentLanguage;
		}
	}
		
    #region On IActionChanged
    public void ActionChanged(MessageData data)
    {
        // Message form: takes "actionId" from the message and passes no previous action.
        ActionChanged(data.Get("actionId") as string, null);
    }

    public void ActionChanged(string actionId, string prevActionId)
    {
        // ReceiveMessage를 바로 붙이기 힘들어서 추가..
        if(actionController == null)
        {
            // Fetched on first use. With no ActionController on the object, nothing is spawned.
            actionController = GetComponent<ActionController>();
            if(actionController == null)
            {
                return;
            }
        }
        
        // Unknown action ids return null and are ignored.
        StaticData.ActionData data = actionController.GetActionData(actionId);
        if(data == null)
        {
            return;
        }

        if( data.Type == StaticData.ActionData.ActionType.EFFECT)
        {
            // A new EFFECT action is ignored until ProcessEffectActionEffect empties the list
            // after the earlier action's play time.
            if( effectActionEffect.Count > 0 )
                return; // previous effect is not cleared.

            if (data.EffectPath.IsNullOrEmpty() == false)
            {
                foreach (string effectPath in data.EffectPath)
                {
                    GameObject effectObj = CreateEffect (effectPath);
					if(effectObj != null)
					{
						effectActionEffect.Add(effectObj);
						// Effect speed is the inverse of the speed factor. For example, attack
						// speed 1.25 with bonus rate 1.0 gives a factor of 1.25 and an effect
						// speed of 0.8.
						effectObj.GetComponent<FenberixEffectSystem>().SetSpeed(1f/GetSpeedFactor(data.SpeedDependency));
					}
                }

                // Starts only when the action has effect paths, then waits PlayTime seconds of
                // scaled time before finishing the effects.
                StartCoroutine(ProcessEffectActionEffect(data.PlayTime));
            }
        }
        else
        {
            // Effects are rebuilt when the action changes, when none are active, or when the first
            // active effect does not loop on the same animation. Only a repeated action whose
            // first effect has LoopOnSameAnimation keeps its effects running untouched.
            if (currentActionId != actionId || ((actionEffect.Count == 0) || 
                (actionEffect[0].GetComponent<FenberixEffectSystem>().LoopOnSameAnimation == false)))
            {
                // Finishes the previous action's effects before spawning the new ones, so this
                // branch never stacks two actions' sets.
                RemoveActionRelatedEffect();
                currentActionId = actionId;
                
                // 현재 Effect가 LoopOnSameAnimation이면 Effect를 넣어주지 않는다. 
                
                if (data.EffectPath.IsNullOrEmpty() == false)
                {
                    foreach(string effectPath in data.EffectPath)
                    {
                        GameObject effectObj = CreateEffect (effectPath);
                        if(effectObj != null)
                        {
                            actionEffect.Add (effectObj);
							effectObj.GetComponent<FenberixEffectSystem>().SetSpeed(1f/GetSpeedFactor(data.SpeedDependency));
                        }
                    }
                }
            }
        }
    }

    #endregion
	
	/// <summary>
	/// Waits the action's play time, then finishes every surviving effect-type action effect and
	/// empties the list, which lets the next EFFECT action spawn.
	/// </summary>
	IEnumerator ProcessEffectActionEffect(float duration)
	{
        yield return new WaitForSeconds(duration);

        if (effectActionEffect.Count > 0) 
		{
            foreach(var effect in effectActionEffect)
			{
                if(effect == null)
				{
					continue;
				}

				FenberixEffectSystem effectSystem = effect.GetComponent<FenberixEffectSystem>();
				if(effectSystem != null)
				{
					effectSystem.FinishEffect(false);
				}
            }	

            effectActionEffect.Clear();
        }
	}
	
    #region On Projectile Hit
    /// <summary>
    /// Spawns the projectile's hit effects into effectList. If the projectile carries material info
    /// and no hit material is active, it then swaps the skinned mesh material for a copy with the
    /// given shader and properties, for materialInfo.duration seconds.
    /// </summary>
    public void OnHitByProjectile (global::StaticData.Projectile projectileData)
    {
        List<string> effectPath = projectileData.runtimeEffectPath;
        if (effectPath.IsNullOrEmpty() == false)
        {
            for (int i = 0, count = effectPath.Count; i < count; i++) 
            {
                var effect = CreateEffect (effectPath[i]);
                if (effect)
                {
                    effectList.Add(effect);
                }
            }
        }
		
        if (projectileData.materialInfo != null && orgMat == null)
        {
            if (mat == null)
            {
                // Init runs on the first material hit. It fetches the ActionController, may spawn
                // character and weapon effects for a player, and caches the current skinned mesh
                // material.
                Init ();
            }

            Shader hitMaterial = Shader.Find(projectileData.materialInfo.shaderName);
            // Shader.Find gives back null or the error shader when the name is not found. In that case the
            // material is left unchanged.
            if(hitMaterial != null && hitMaterial.name != "Hidden/InternalErrorShader")
            {
                // Copies the current material so the original stays intact and can be restored.
                Material newMat = new Material(mat);
                newMat.shader = hitMaterial;
                
                foreach(var colorInfo in projectileData.materialInfo.colorProperties)
                {
                    newMat.SetColor(colorInfo.name, colorInfo.value.UnityColor);
                }
                
                foreach(var floatInfo in projectileData.materialInfo.floatProperties)
                {
                    newMat.SetFloat(floatInfo.name, floatInfo.value);
                }
                
                foreach(var intInfo in projectileData.materialInfo.intProperties)
                {
                    newMat.SetInt(intInfo.name, intInfo.value);
                }
                
                // Saving the original in orgMat also blocks further material hits until Update
                // restores it.
                orgMat = mat;
                mat = newMat;
                // Uses the first SkinnedMeshRenderer found in children, which is the same lookup
                // Init read mat from.
                GetComponentInChildren<SkinnedMeshRenderer>().material = mat;
                materialEffectDuration = projectileData.materialInfo.duration;
            }
        }
    }
    #endregion

    #region Attach Visual Effect to Projectile
	// AttachProjectile에서 넘어옴
	public void AttachVisualEffectToProjectile(MessageData data)
	{
        // Reads the "effectPath" list from the message. Null or empty entries are skipped, and
        // each created effect joins effectList.
        List<string> effectPathList = data.Get("effectPath") as List<string>;
		foreach(var effectPath in effectPathList)
        {
			{
				if(string.IsNullOrEmpty(effectPath) == false)
				{
					GameObject effect = CreateEffect(effectPath);
					if(effect)
					{
						effectList.Add(effect);
					}
				}
			}
		}
	}
	#endregion

    #region On Remove from projectile
    /// <summary>
    /// Finishes the action effects and every effect in effectList when the projectile is removed.
    /// The list is not cleared here; Update prunes entries that are destroyed or flagged
    /// returnToPool.
    /// </summary>
    public void OnRemoveProjectile ()
    {
        RemoveActionRelatedEffect ();

		foreach(var effect in effectList)
		{
            if (effect == null)
            {
                continue;
            }

            FenberixEffectSystem fenberixEffectSystem = effect.GetComponent<FenberixEffectSystem>();
            if (fenberixEffectSystem != null)
            {
				fenberixEffectSystem.FinishEffect(false);       // 여기서는 OnRemoveProjectile으로 deattach 되기 때문에 parent reset
            }
		}
    }
    #endregion

    #region Process ActionController Message
    public void SetAnimSpeed(MessageData data)
    {
    }
    #endregion

    #region Remove Current Effect
    // 스킬 취소
    public void RemoveCurrentEffect()
    {
        // Only action effects are finished; effectList and EFFECT-type action effects keep
        // running.
        RemoveActionRelatedEffect();
    }
    #endregion

    #region Create Effect
    /// <summary>
    /// Paths containing "/{0}/" get the cached language inserted. If that pop fails and
    /// IsExistEffect reports the path, null is returned; otherwise the path is retried with "en".
    /// For example, "fx/{0}/slash" becomes "fx/tw/slash" under zh and falls back to "fx/en/slash".
    /// The instance is then attached, and null is returned when there is no ProjectileController
    /// and targetObject is unset.
    /// </summary>
    GameObject CreateEffect(string path)
	{
		string effectPath = path;

		if(path.Contains("/{0}/"))
		{
			effectPath = string.Format(path, CurrentLanguage);
		}
		
		GameObject effectObj = FenberixEffectPool.instance.Pop(effectPath);
		if (effectObj == null)
		{
			if (FenberixEffectPool.instance.IsExistEffect(effectPath) == true)
			{
				return null;
			}
			
			// Also reached for paths without a placeholder. There string.Format leaves the path
			// unchanged, so the same pop is retried.
			effectPath = string.Format(path, "en");
			
			effectObj = FenberixEffectPool.instance.Pop(effectPath);
			if ( effectObj == null)
			{
				return null;
			}
		}

		FenberixEffectSystem fenberixEffectSystem = effectObj.GetComponent<FenberixEffectSystem>();
		if(projectileController != null)
		{
			fenberixEffectSystem.Attach (gameObject);
		}
		else
		{
			if(targetObject == null)
			{
				return null;
			}	
			
			fenberixEffectSystem.Attach (targetObject);
		}

		return effectObj;
	}
	
    /// <summary>
    /// Calls FinishEffect(false) on each non-null action effect, then clears the list so the next
    /// action starts from empty.
    /// </summary>
    void RemoveActionRelatedEffect()
    {
        if (actionEffect.Count > 0)
        {
            foreach (var effect in actionEffect)
            {
                if (effect == null)
                {
                    continue;
                }

				FenberixEffectSystem fenberixEffectSystem = effect.GetComponent<FenberixEffectSystem>();
				if(fenberixEffectSystem != null)
				{
					fenberixEffectSystem.FinishEffect(false);
				}
            }
            actionEffect.Clear();
        }
    }
    #endregion

    /// <summary>
    /// Returns attack speed times its bonus rate, or movement speed times its bonus rate, depending
    /// on the dependency. For example, movement speed 2 with bonus rate 1.5 gives 3. Without an
    /// ObjectBase, or for any other dependency, the factor stays 1.
    /// </summary>
    float GetSpeedFactor(StaticData.ActionData.SpeedDependencyType spdDependency)
    {
        // 모든 건 1로 시작, 독립형이면 변화 없이 1로 리턴
        float speedFactor = 1.0f;

        ObjectBase ownerObject = gameObject.GetComponent<ObjectBase>();
        if(ownerObject)
        {
            if (spdDependency == StaticData.ActionData.SpeedDependencyType.ATTACK_SPEED)
            {
                speedFactor = gameObject.GetComponent<ObjectBase>().AttackSpeed*gameObject.GetComponent<ObjectBase>().BonusAttackSpeedRate;
            }
            else if (spdDependency == StaticData.ActionData.SpeedDependencyType.MOVE_SPEED)
            {
                speedFactor = gameObject.GetComponent<ObjectBase>().MovementSpeed*gameObject.GetComponent<ObjectBase>().BonusMovementSpeedRate;
            }
        }

        return speedFactor;
    }

	/// <summary>
	/// Character and weapon effects are added only when the user setting shows character effects,
	/// the owner is a Player and a current character exists. mat is cached in every case.
	/// </summary>
	void Init ()
	{
        if (actionController == null)
        {
            actionController = GetComponent<ActionController>();
        }

        if (SingletonMonoBehaviour<UserSettingManager>.Instance.showCharacterEffect == true)
        {
            ObjectBase ownerObject = GetComponent<ObjectBase>();
            if(ownerObject && ownerObject.ObjectBaseType() == ObjectBase.ObjectType.Player)
            {
                if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
                {
                    string effectPath = SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCharacterEffectPath();
                    if(string.IsNullOrEmpty(effectPath) == false)
                    {
                        GameObject effect = CreateEffect(effectPath);
                        if( effect)
                        {
                            effectList.Add(effect);
                            
                            FenberixEffectSystem fenberixEffectSystem = effect.GetComponent<FenberixEffectSystem>();
                            fenberixEffectSystem.UpdateByTime(0f);
                        }
                    }
                    
                    InitWeaponEffect();
                    
                }
            }
		}
		
		mat = GetComponentInChildren<SkinnedMeshRenderer>().material;
	}
	
	/// <summary>
	/// Looks up class data by the current character's class name and spawns the effect listed at
	/// the equipped weapon's enhance level. The level is used directly as the list index, so level
	/// 3 reads the fourth entry.
	/// </summary>
	public void InitWeaponEffect()
    {
        StaticData.ClassData ClassInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType.ToString()];
        int weaponEnhanceLevel = SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipedWeaponEnhanceLevel();

        if(string.IsNullOrEmpty(ClassInfo.WeaponEnhanceEffectList[weaponEnhanceLevel]) == false)
        {
            var effect = CreateEffect (ClassInfo.WeaponEnhanceEffectList[weaponEnhanceLevel]);
            if (effect)
            {
                effectList.Add(effect);

                FenberixEffectSystem fenberixEffectSystem = effect.GetComponent<FenberixEffectSystem>();
                fenberixEffectSystem.UpdateByTime(0f);
            }
        }
	}
	
	void Update()
	{
		// Compacts effectList in place. The index advances only when an entry is kept, so a
		// removal does not skip the next element.
		int removeIndex = 0;
		while(removeIndex < effectList.Count)
		{
            if(effectList[removeIndex] == null || effectList[removeIndex].GetComponent<FenberixEffectSystem>().returnToPool)
            {
                effectList.RemoveAt(removeIndex);
            }
            else
            {
                removeIndex++;
            }
		}
        
		// The time scale comes from the stage for this side. When it changes, every tracked effect
		// gets it as its speed, replacing the inverse speed factor set at spawn.
		float newTimeScale = SingletonMonoBehaviour<StageManager>.Instance.GetTimeScale(isPlayer);
		if(newTimeScale != timeScale)
		{
            timeScale = newTimeScale;

            if (actionEffect.Count > 0)
            {
                foreach (var effect in actionEffect)
                {
                    effect.GetComponent<FenberixEffectSystem>().SetSpeed(timeScale);
                }
            }
            if (effectActionEffect.Count > 0)
            {
                foreach (var effect in effectActionEffect)
                {
                    effect.GetComponent<FenberixEffectSystem>().SetSpeed(timeScale);
                }
            }
            for (int i = 0; i < effectList.Count; i++)
            {
                effectList[i].GetComponent<FenberixEffectSystem>().SetSpeed(timeScale);
            }
		}

		// Counts the hit material down with stage delta time. At zero or below, the original
		// material is put back and orgMat cleared, so a new hit material can apply.
		if(materialEffectDuration > 0f)
		{
			{
                float deltaTime = SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(isPlayer);
				materialEffectDuration -= deltaTime;
				if(materialEffectDuration <= 0f)
				{
					mat = orgMat;
					orgMat = null;
					GetComponentInChildren<SkinnedMeshRenderer>().material = mat;
				}
			}
		}
	}

    #region Process Controller Message
	/// <summary>
	/// Finishes the action effects and everything in effectList when this component is destroyed.
	/// </summary>
	void OnDestroy()
	{
        RemoveActionRelatedEffect();
        
        foreach(var effect in effectList)
        {
            if(effect == null)
            {
                continue;
            }

            FenberixEffectSystem fenberixEffectSystem = effect.GetComponent<FenberixEffectSystem>();
            if(fenberixEffectSystem != null)
            {
                fenberixEffectSystem.FinishEffect(false);
            }
        }
	}

	public void InitMaterialEffect ()
    {
		// Resets the _Decal float on the cached material; mat must already have been set by Init.
		mat.SetFloat ("_Decal", 0f);
	}
	
    /// <summary>
    /// Coroutine that sets _Decal to 1 for 0.1 seconds of scaled time, then back to 0.
    /// </summary>
    public IEnumerator criticalHit ()
    {
        mat.SetFloat ("_Decal", 1f);
        yield return new WaitForSeconds(0.1f);
        mat.SetFloat ("_Decal", 0f);
    }
	
	void addEffect( MessageData data )
	{
		// Message form of AddEffect, using the "path" entry and no play time override.
		AddEffect (data.Get ("path") as string );
	}
	
	/// <summary>
	/// A playTime of zero or less, including the default -1, keeps the effect's own play time. The
	/// effect is tracked in effectList.
	/// </summary>
	public void AddEffect( string path, float playTime = -1 )
	{
        GameObject effect = CreateEffect (path);
        if (effect)
        {
            FenberixEffectSystem fenberixEffectSystem = effect.GetComponent<FenberixEffectSystem>();
			
			if( playTime > 0)
			{
				fenberixEffectSystem.playTime = playTime;
			}
			
            effectList.Add(effect);
			fenberixEffectSystem.UpdateByTime(0f);
        }
	}

	#region 장착물의 이펙트 관리
	/// <summary>
	/// Creates the new effect before finishing the one already on this part with
	/// FinishEffect(true), then binds the new one to this object and stores it. A failed create
	/// stores null for the part.
	/// </summary>
	void setEquipmentEffect(MessageData data)
	{
		string equipPart = data.Get("equipPart") as string;
		
		GameObject effect = CreateEffect(data.Get("path") as string);

		if (equipEffectDic.ContainsKey(equipPart) && equipEffectDic[equipPart] != null)
		{
			FenberixEffectSystem effectSystem = equipEffectDic[equipPart].GetComponent<FenberixEffectSystem>();
			if (effectSystem != null)
			{
				effectSystem.FinishEffect(true);
			}
		}
				
		if (effect)
		{
			FenberixEffectSystem fenberixEffectSystem = effect.GetComponent<FenberixEffectSystem>();
            GameObject self = this.gameObject;
            // Sets the target and attaches directly to this object, overriding the attach done in
            // CreateEffect.
            fenberixEffectSystem.target = self;
			fenberixEffectSystem.Attach(self);
			fenberixEffectSystem.UpdateByTime(0f);
		}
		equipEffectDic[equipPart] = effect;
	}

	void removeEquipmentEffect(MessageData data)
	{
		// Finishes the part's effect if one exists and removes the key. An unknown part does
		// nothing.
		string equipPart = data.Get("equipPart") as string;

		if (equipEffectDic.ContainsKey(equipPart) && equipEffectDic[equipPart] != null)
		{
			FenberixEffectSystem effectSystem = equipEffectDic[equipPart].GetComponent<FenberixEffectSystem>();
			if (effectSystem != null)
			{
				effectSystem.FinishEffect (true);
			}
		}
		equipEffectDic.Remove(equipPart);
	}
	#endregion

    #endregion Proccessed Controller Message
}
