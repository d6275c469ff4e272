/*
 * Builds the effect objects an owner plays from table entries, and defines the shared timing base
 * they run on. CreateEffect picks a sound or visual effect by type. A visual prefab whose
 * AttachBoneController is enabled is instead spawned as its own instance bound to the owner and
 * destroyed after its play time, and the factory returns null for it. SingleEffect advances scaled
 * elapsed time in Update, calls Play once the start delay has passed, and from then on defers to
 * UpdateFunc each tick until it reports false.
 */
using UnityEngine;
using StaticData;

/// <summary>
/// 게임 오브젝트에 붙어있는 이펙트 관리자
/// ObjectPool에서 사용됨
/// </summary>
public class EffectFactory
{
    public EffectFactory()
    {

    }

    /// <summary>
    /// 여러 이펙트 종류에 따라서 알맞는 이펙트 생성.
    /// </summary>
    public static SingleEffect CreateEffect(GameObject owner, StaticData.Effect effectInfo, float spdFactor)
    {
        switch (effectInfo.Type)
        {
            case StaticData.Effect.EffectType.SOUND:
                return new SoundEffect(owner, effectInfo, spdFactor);
            case StaticData.Effect.EffectType.VISUAL:
                if (IsAttachBoneControllerEnabled(owner, effectInfo.EffectId))
                    return null;

                return new VisualEffect(owner, effectInfo, spdFactor);
            default:
                return null;
        }
    }

    /// <summary>
    /// Variant driven by a direction instead of an effect-table entry; the same null rule applies
    /// to AttachBoneController prefabs.
    /// </summary>
    public static VisualEffect CreateVisualEffect(GameObject owner, string effectId, Vector3 direction)
    {
        if (IsAttachBoneControllerEnabled(owner, effectId))
            return null;

        return new VisualEffect(owner, effectId, direction);
    }

    /// <summary>
    /// Despite the name, this has a side effect: when it returns true it has already instantiated a
    /// copy and scheduled its destruction. A missing prefab, or a missing or disabled controller,
    /// returns false without instantiating anything.
    /// </summary>
    private static bool IsAttachBoneControllerEnabled(GameObject owner, string effectId)
    {
        StaticData.VisualEffect visualEffectInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.visualEffectInfo[effectId];

        GameObject effectPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(visualEffectInfo.Path + ".prefab");
        if (!effectPrefab)
            return false;

        AttachBoneController attachBoneController = effectPrefab.GetComponent<AttachBoneController>();       
        
        if(attachBoneController == null || attachBoneController.enabled == false)
        {
            return false;
        }
        
        GameObject effectObject = GameObject.Instantiate(effectPrefab) as GameObject;
        
        // Reads the controller from the new instance rather than the prefab, so binding it to the
        // owner leaves the shared asset unchanged.
        attachBoneController = effectObject.GetComponent<AttachBoneController>();       
        attachBoneController.bone.model = owner;
        // A projectile owner is itself the attach point. Other owners are searched for a bone
        // named after the prefab's own bone reference.
        if (owner.GetComponent<ProjectileController>())
        {
            attachBoneController.bone.bone = owner;
        }
        else
        {
            attachBoneController.bone.bone = FindBone(owner, attachBoneController.bone.bone.name);
        }

        // When the instance has a parent, that parent is destroyed after PlayTime seconds and
        // takes the effect with it.
        if (effectObject.transform.parent)
        {
            GameObject.Destroy(effectObject.transform.parent.gameObject, visualEffectInfo.PlayTime);
        }
        else
        {
            GameObject.Destroy(effectObject, visualEffectInfo.PlayTime);
        }

        return true;
    }
    private static GameObject FindBone(GameObject owner, string boneName)
    {
        GameObject bone = null;

        // An empty name leaves the bone null.
        if (!string.IsNullOrEmpty(boneName))
            bone = owner.transform.FindRecursive(boneName).gameObject;

        return bone;
    }
}

public abstract class SingleEffect
{
    protected bool isStarted = false;
    /// <summary>
    /// Scaled by spdFactor, so startTime and the subclasses' end checks are all measured in scaled
    /// time.
    /// </summary>
    protected float elpasedTime = 0;
    protected float startTime = 0;
    protected float spdFactor = 0;

    protected StaticData.Effect.DestroyType destroyType;
    protected StaticData.Effect.EffectType effectType = StaticData.Effect.EffectType.NONE;

    protected string optionalParam;

    public bool Enabled;

    public SingleEffect(GameObject owner, StaticData.Effect effectInfo, float spdFactor)
    {
        // A null owner leaves Enabled false, so Update returns false and the effect never plays.
        if (owner == null)
        {
            return;
        }

        this.spdFactor = spdFactor;

        effectType = effectInfo.Type;
        startTime = effectInfo.StartTime;
        destroyType = effectInfo.DestroyTiming;

        // InitFunc runs here, inside the base constructor, before any derived constructor body.
        InitFunc(owner, effectInfo);

        Update(0);

        Enabled = true;
    }

    /// <summary>
    /// Minimal setup that skips InitFunc, so the subclass must load its own data. It uses speed 1,
    /// no delay and no destroy timing.
    /// </summary>
    public SingleEffect(GameObject owner, StaticData.Effect.EffectType effectType)
    {
        if (owner == null)
        {
            return;
        }

        this.spdFactor = 1f;
        this.effectType = effectType;
        this.startTime = 0;
        this.destroyType = StaticData.Effect.DestroyType.NONE;
        this.Enabled = true;
    }

    protected abstract void InitFunc(GameObject owner, StaticData.Effect effectInfo);

    public bool Update(float dt)
    {
        if (Enabled == false)
            return false;

        // Example: dt 0.1 at spdFactor 2 adds 0.2 per tick, so with startTime 0.5 Play happens on
        // the third such tick.
        elpasedTime += dt * spdFactor;

        // The tick that starts the effect calls Play but not UpdateFunc; UpdateFunc runs from the
        // next tick on.
        if (!isStarted)
        {
            if (elpasedTime >= startTime)
            {
                isStarted = true;
                Play();
            }
        }
        else if (UpdateFunc() == false)
        {
            return false;
        }

        return true;
    }
    
    protected abstract bool UpdateFunc();
    public abstract void LateUpdate();

    protected abstract void Play();
    public abstract void Stop();

    /// <summary>
    /// Rewinds the timing so the next Update waits out the start delay again and replays the
    /// effect.
    /// </summary>
    public virtual void ResetAndPlay(GameObject owner, float spdFactor)
    {
        elpasedTime = 0;
        isStarted = false;
        Enabled = true;
        this.spdFactor = spdFactor;
    }

    /// <summary>
    /// 데이터에서 Destroy Timing에 따라 이펙트를 제거시킨다.
    /// </summary>
    public void ChangeAction()
    {
        // Only ACTION_CHANGE effects end on an action change; every other destroy type ignores
        // this call.
        if(destroyType == StaticData.Effect.DestroyType.ACTION_CHANGE)
        {
            Stop();
        }
    }
}
