/*
 * Shows one prefab-based effect for an owner. The prefab is loaded and instantiated inactive, Play
 * activates it once the start delay is reached, and it is hidden when elapsed time passes start
 * plus play time. Each LateUpdate moves and rotates the instance to follow a named bone, masking
 * axes by freeze flags from the effect table. Without a bone name, the instance is parented to the
 * owner instead. Stop destroys the instance, and ResetAndPlay replaces it with a fresh copy and
 * restarts the timing.
 */
using UnityEngine;

using StaticData;

/// <summary>
/// 개별 이펙트 관리자.
/// </summary>
public class VisualEffect : SingleEffect
{
    private GameObject effectObject;                // Visual Object
    private GameObject effectPrefab;

    /// <summary>
    /// Bit mask of frozen axes, read only through IsSet in LateUpdate.
    /// </summary>
    private RigidbodyConstraints constraints;       // UNITY RigidbodyType
    private Transform boneTransform;                // Bone Transform

    private float totalPlayTime = 0;

    // 이펙트에 사용되는 추가 데이터
    private StaticData.VisualEffect visualEffectInfo;

    private Transform tr;
    private Quaternion originRotation;
    /// <summary>
    /// Set after the first bone-following pass; with StayInFirstPlace, later passes are skipped so
    /// the effect stays where it first landed.
    /// </summary>
    private bool inFirstPlace = false;
    

    public VisualEffect(GameObject owner, StaticData.Effect effectInfo, float spdFactor)
        : base(owner, effectInfo, spdFactor)
    {
    }

    /// <summary>
    /// Builds an effect pointed along direction at the owner's position. The base constructor used
    /// here skips InitFunc, so the table lookup happens in this body, and a zero start delay
    /// activates the instance at the Update(0) call.
    /// </summary>
    public VisualEffect(GameObject owner, string effectId, Vector3 direction)
        : base(owner, StaticData.Effect.EffectType.VISUAL)
    {
        InitializeEffect(owner, effectId);        
        if (effectObject == null)
            return;

        effectObject.transform.forward  = direction;
        effectObject.transform.position = owner.transform.position;

        Update(0);
    }

    public override void ResetAndPlay(GameObject owner, float spdFactor)
    {
        // An old instance exists only when a base constructor got past its null-owner check, which
        // is also what moves effectType away from NONE.
        if(effectType != StaticData.Effect.EffectType.NONE)
            GameObject.Destroy(effectObject);

        // Needs effectPrefab to have been loaded earlier by InitializeEffect.
        effectObject = GameObject.Instantiate(effectPrefab) as GameObject;

        if (effectObject == null)
            return;

        effectObject.SetActive(false);

        tr = effectObject.transform;
        // Clearing this lets a StayInFirstPlace effect snap to the bone once more.
        inFirstPlace = false;

        FindBone(owner);

        base.ResetAndPlay(owner, spdFactor);
    }

    private void InitializeEffect(GameObject owner, string effectId)
    {
        visualEffectInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.visualEffectInfo[effectId];
        if (visualEffectInfo == null)
            return;

        // The visual table's delay replaces the value the base constructor copied.
        startTime = visualEffectInfo.StartTime;

        effectPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(visualEffectInfo.Path + ".prefab");
        if (!effectPrefab)
            return;

        effectObject = GameObject.Instantiate(effectPrefab) as GameObject;
        if(effectObject == null)
            return;

        // Stays inactive until Play, so nothing shows during the start delay.
        effectObject.SetActive(false);

        tr = effectObject.transform;
        // Frozen rotation axes fall back to this original prefab rotation in LateUpdate.
        originRotation = effectPrefab.transform.localRotation;

        FindBone(owner);

        // Example: StartTime 0.5 and PlayTime 2 give 2.5, so UpdateFunc hides the effect once
        // scaled elapsed time reaches 2.5.
        totalPlayTime = startTime + visualEffectInfo.PlayTime;

        // Each FreezePosition or FreezeRotation component above zero adds the matching axis flag;
        // for example, FreezeRotation (0,1,0) sets only FreezeRotationY.
        constraints = 0;

        if (visualEffectInfo.FreezePosition.x > 0)
            constraints |= RigidbodyConstraints.FreezePositionX;

        if (visualEffectInfo.FreezePosition.y > 0)
            constraints |= RigidbodyConstraints.FreezePositionY;

        if (visualEffectInfo.FreezePosition.z > 0)
            constraints |= RigidbodyConstraints.FreezePositionZ;

        if (visualEffectInfo.FreezeRotation.x > 0)
            constraints |= RigidbodyConstraints.FreezeRotationX;

        if (visualEffectInfo.FreezeRotation.y > 0)
            constraints |= RigidbodyConstraints.FreezeRotationY;

        if (visualEffectInfo.FreezeRotation.z > 0)
            constraints |= RigidbodyConstraints.FreezeRotationZ;
    }


    protected override void InitFunc(GameObject owner, StaticData.Effect effectInfo)
    {
        InitializeEffect(owner, effectInfo.EffectId);
    }

    /// <summary>
    /// 한 프레임 동안에 해당 오브젝트가 해야하는 업데이트.
    /// </summary>
    protected override bool UpdateFunc()
    {
        if (effectObject == null)
            return false;

        // Past the total play time, the effect disables itself and hides the instance without
        // destroying it, so ResetAndPlay can replace it later.
        if (elpasedTime >= totalPlayTime)
        {
            Enabled = false;
            effectObject.SetActive(false);
        }

        return Enabled;
    }

    public override void LateUpdate()
    {
        if(Enabled == false)
            return;

        if (boneTransform != null)
        {
            if (visualEffectInfo.StayInFirstPlace && inFirstPlace) return;

            inFirstPlace = true;

            // FreezeAll covers all six axes, so nothing follows the bone. FreezeRotation needs all
            // three rotation flags, and when they are all set the rotation is reset to identity
            // rather than kept.
            if (IsSet(constraints, RigidbodyConstraints.FreezeAll) == false)
            {
                if (IsSet(constraints, RigidbodyConstraints.FreezeRotation) == false)
                {
                    // Takes the bone's world rotation, restores each frozen axis from the prefab's
                    // original rotation, then applies RotationOffset on top.
                    Vector3 Euler = boneTransform.rotation.eulerAngles;

                    if (IsSet(constraints, RigidbodyConstraints.FreezeRotationX))
                        Euler.x = originRotation.eulerAngles.x;

                    if (IsSet(constraints, RigidbodyConstraints.FreezeRotationY))
                        Euler.y = originRotation.eulerAngles.y;

                    if (IsSet(constraints, RigidbodyConstraints.FreezeRotationZ))
                        Euler.z = originRotation.eulerAngles.z;

                    tr.rotation = Quaternion.Euler(Euler) * Quaternion.Euler(visualEffectInfo.RotationOffset.V3);
                }
                else
                {
                    tr.rotation = Quaternion.identity;
                }

                if (IsSet(constraints, RigidbodyConstraints.FreezePosition) == false)
                {
                    Vector3 pos = tr.position;
                    Vector3 bonePos = boneTransform.position;

                    Vector3 offsetVector = GetOffsetVector();

                    // In local mode, both points are expressed in the effect's own space before
                    // the per-axis copy, and the result is converted back to world space
                    // afterwards.
                    if (visualEffectInfo.IsFreezePositionLocal)
                    {
                        pos = tr.InverseTransformPoint(tr.position);
                        bonePos = tr.InverseTransformPoint(boneTransform.position);
                    }

                    // Frozen axes keep the effect's current coordinate, while free axes take the
                    // bone coordinate plus the offset. Example: with the bone at (1,2,3), offset
                    // (0,1,0) and Y frozen, x becomes 1, z becomes 3 and y is unchanged.
                    if (IsSet(constraints, RigidbodyConstraints.FreezePositionX) == false)
                    {
                        pos.x = bonePos.x + offsetVector.x;
                    }

                    if (IsSet(constraints, RigidbodyConstraints.FreezePositionY) == false)
                    {
                        pos.y = bonePos.y + offsetVector.y;
                    }

                    if (IsSet(constraints, RigidbodyConstraints.FreezePositionZ) == false)
                    {
                        pos.z = bonePos.z + offsetVector.z;
                    }

                    if (visualEffectInfo.IsFreezePositionLocal)
                    {
                        tr.position = tr.TransformPoint(pos);
                    }
                    else
                    {
                        tr.position = pos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the instance directly. For a bone-attached effect, LateUpdate overwrites the unfrozen
    /// axes on its next pass.
    /// </summary>
    public void SetDirectionAndPosition(Vector3 direction, Vector3 position)
    {
        if (effectObject != null)
        {
            effectObject.transform.forward = direction;
            effectObject.transform.position = position;
        }
    }

    protected override void Play()
    {
        if (effectObject != null)
            effectObject.SetActive(true);
    }

    /// <summary>
    /// True only when every bit of checkValue is present, so a multi-axis mask such as
    /// FreezePosition requires all three axes.
    /// </summary>
    private bool IsSet(RigidbodyConstraints value, RigidbodyConstraints checkValue)
    {
        return (value & checkValue) == checkValue;
    }

    /// <summary>
    /// Converts PositionOffset into the space that the position copy works in: a world offset into
    /// local space when positions are local, and a local offset into world space when positions are
    /// world. When the spaces match, the offset is used as is. MultiplyVector applies rotation and
    /// scale but not translation.
    /// </summary>
    private Vector3 GetOffsetVector()
    {
        if (visualEffectInfo.IsFreezePositionLocal && visualEffectInfo.IsLocalOffsetPosition == false)
        {
            return effectObject.transform.worldToLocalMatrix.MultiplyVector(visualEffectInfo.PositionOffset.V3);
        }
        else if (visualEffectInfo.IsFreezePositionLocal == false && visualEffectInfo.IsLocalOffsetPosition)
        {
            return effectObject.transform.localToWorldMatrix.MultiplyVector(visualEffectInfo.PositionOffset.V3);
        }
        
        return visualEffectInfo.PositionOffset.V3;
    }

    /// <summary>
    /// 이펙트가 본에 붙는지 아닌지 찾음.
    /// </summary>
    private bool FindBone(GameObject owner)
    {
        if (string.IsNullOrEmpty(visualEffectInfo.BoneNameToAttach) == false)
        {
            boneTransform = owner.transform.FindRecursive(visualEffectInfo.BoneNameToAttach);
            if (boneTransform == null)
                return false;
        }
        else
        {
            effectObject.transform.parent = owner.transform;
        }
        return false;
    }

    /// <summary>
    /// Disabling first turns Update and LateUpdate into no-ops. ResetAndPlay can still restart the
    /// effect from the prefab.
    /// </summary>
    public override void Stop()
    {
        Enabled = false;

        if(effectObject != null)
            GameObject.Destroy(effectObject);
    }
}
