/*
 * Places an effect relative to a target object, or a named bone inside it, by wrapping the effect
 * in a generated parent object and then moving, rotating and scaling that wrapper. Attach builds
 * and places the wrapper, StartEffect places it again when the effect starts, and LateUpdate keeps
 * it on the bone through FixPosition. Detach moves the effect back under the effect system and
 * destroys the wrapper. SetScale and SetSpeed also adjust the cached particle system, so particle
 * size, emission speed and live particles match the wrapper.
 */
using UnityEngine;

/// <summary>
/// Apply effect and make effect's position follow it's effect system's parent without unity prefab setting 
/// </summary>
public class FenberixEffectController : IFenberixEffectController
{
    /// <summary>
    /// Rotated by the target's rotation and, unless freezeScale is set, multiplied by the target's
    /// x scale. Attach and StartEffect add it to the target position and FixPosition adds it to the
    /// bone position. A zero offset places the effect on the bone instead.
    /// </summary>
    public Vector3 offset;
    /// <summary>
    /// When rotation is frozen, these angles are added to the target's world angles. Otherwise they
    /// become the wrapper's local rotation, with 90 degrees added on y.
    /// </summary>
    public Vector3 rotation;
    public bool freezeScale = true;
    /// <summary>
    /// With freezeRotation false, the wrapper is made a child of the bone (unless freezePosition is
    /// set) and follows it. With freezeRotation true, the rotation is fixed when placed, and only
    /// the position is tracked, by FixPosition, unless freezePosition is also set.
    /// </summary>
    public bool freezeRotation = true;
    public bool freezePosition = false;
    public string boneName;
    public int renderOrder = 0;

    /// <summary>
    /// The effect's own scale, captured in Attach so Detach can restore it.
    /// </summary>
    private Vector3 localScale;
    private ParticleSystem particleSystem;
    /// <summary>
    /// Captured on the first Attach and restored on later ones, because SetScale multiplies the
    /// live values and repeated attaches would otherwise compound them.
    /// </summary>
    private float particleStartSize = 1.0f;
    private float particleStartSpeed = 1.0f;

    /// <summary>
    /// forceParent puts the wrapper directly under the target after the other overload has run,
    /// replacing any parenting to the bone.
    /// </summary>
    public override void Attach(GameObject obj, GameObject _effectSystem, bool forceParent)
    {
        Attach(obj, _effectSystem);
        if (forceParent)
            transform.parent.parent = target.transform;
    }

    public override void Attach(GameObject obj, GameObject _effectSystem)
    {
        base.Attach(obj, _effectSystem);

        localScale = transform.localScale;
        target = obj;

        // The wrapper starts at the origin with identity rotation and unit scale, so the effect's
        // zeroed local values below match its world placement until the wrapper is moved.
        GameObject parent = new GameObject(gameObject.name + " (parent)");
        parent.transform.position = Vector3.zero;
        parent.transform.rotation = Quaternion.identity;
        parent.transform.localScale = Vector3.one;

        transform.parent = parent.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = localScale;
        transform.localRotation = Quaternion.identity;

        if (renderOrder > 0)
        {
            MeshRenderer mr = GetComponent<MeshRenderer>();
            if (mr != null)
                mr.GetComponent<Renderer>().sortingOrder = renderOrder;
        }

        Transform bone;
        if (!string.IsNullOrEmpty(boneName))
            bone = target.transform.FindRecursive(boneName);
        else
            bone = target.transform;

        if (bone != null)
        {
            if (!freezeRotation)
            {
                if (!freezePosition)
                {
                    parent.transform.parent = bone;
                }

                Vector3 newRotation = rotation;
                newRotation.y += 90f;
                parent.transform.localRotation = Quaternion.Euler(newRotation);
            }
            else
            {
                parent.transform.eulerAngles = rotation + target.transform.eulerAngles;
            }
        }


        // A non-zero offset takes precedence over the bone and is measured from the target's
        // position. Example: a target turned 90 degrees about y with x scale 2, offset (0,0,1) and
        // freezeScale false gives (2,0,0).
        if (offset.sqrMagnitude > 0)
        {
            Vector3 localOffset = Quaternion.Euler(target.transform.rotation.eulerAngles) * offset;
            if (!freezeScale)
            {
                localOffset *= target.transform.localScale.x;
            }
            parent.transform.position = target.transform.position + localOffset;
        }
        else if (bone != null)
        {
            parent.transform.position = bone.transform.position;
        }
        else
        {
            parent.transform.position = target.transform.position;
        }

        if (particleSystem == null)
        {
            particleSystem = GetComponent<ParticleSystem>();

            if (particleSystem != null)
            {
                particleStartSize = particleSystem.startSize;
                particleStartSpeed = particleSystem.startSpeed;
            }
        }
        else
        {
            particleSystem.startSize = particleStartSize;
            particleSystem.startSpeed = particleStartSpeed;
        }
        
        // The scale is reset after any reparenting so SetScale multiplies from one. A target
        // scaled 2 gives a wrapper scale of 2 and doubles the particle start size and speed.
        parent.transform.localScale = Vector3.one;
        if (!freezeScale)
            SetScale(target.transform.localScale);
    }

    public override void Detach(GameObject returnTo)
    {
        finished = true;

        GameObject parent = transform.parent.gameObject;

        // An effect that already sits directly under returnTo has no wrapper to remove, so only
        // the finished flag is set.
        if (parent == returnTo)
            return;

        if (!freezeScale)
        {
			if (target && !target.Equals(null))
			{
				// The reciprocal undoes the particle scaling from Attach; a target scale of 2
				// halves the start size back. This step is skipped when the target object no
				// longer exists.
				SetScale(new Vector3(1.0f / target.transform.localScale.x, 1.0f / target.transform.localScale.y, 1.0f / target.transform.localScale.z));
            }
        }

        // The effect gets its configured offset, rotation and captured scale under returnTo, and
        // is hidden before its wrapper is destroyed.
        gameObject.transform.parent = returnTo.transform;
        gameObject.transform.localPosition = offset;
        gameObject.transform.eulerAngles = rotation;
        gameObject.transform.localScale = localScale;

        gameObject.SetActive(false);

        Destroy(parent);
    }

    /// <summary>
    /// Repeats the placement from Attach on the existing wrapper, but never changes the wrapper's
    /// parent.
    /// </summary>
    public override void StartEffect()
    {
        if (target == null)
            return;

        Transform bone;
        if (!string.IsNullOrEmpty(boneName))
            bone = target.transform.FindRecursive(boneName);
        else
            bone = target.transform;

        if (offset.sqrMagnitude > 0)
        {
            Vector3 localOffset = Quaternion.Euler(target.transform.rotation.eulerAngles) * offset;
            if (!freezeScale)
            {
                localOffset *= target.transform.localScale.x;
            }
            transform.parent.position = target.transform.position + localOffset;
        }
        else if (bone != null)
        {
            transform.parent.position = bone.transform.position;
        }
        else
        {
            transform.parent.position = target.transform.position;
        }

        if (!freezeRotation)
        {
            Vector3 newRotation = rotation;
            newRotation.y += 90f;
            transform.parent.localRotation = Quaternion.Euler(newRotation);
        }
        else
        {
            transform.parent.eulerAngles = rotation + target.transform.eulerAngles;
        }
    }

    public override void SetSpeed(float speed)
    {
        // Speed goes to any Animator and to the particle system cached in Attach, which is still
        // null before Attach runs.
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.speed = speed;
        }


        if (particleSystem != null)
        {
            // The ratio of the new speed to the old speed rescales particles that are already
            // alive. Going from 1 to 2 doubles each velocity and halves each lifetime.
            float originalSpeed = particleSystem.playbackSpeed;
            particleSystem.playbackSpeed = speed;
            // The live particles are copied into an array sized to the current count, changed, and
            // then written back by SetParticles.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
            particleSystem.GetParticles(particles);

            for (int i = 0; i < particles.Length; i++)
            {
                // Each live particle keeps its direction, and its velocity is scaled by the change
                // in speed.
                if (originalSpeed > 0f && speed > 0f)
                    particles[i].velocity *= speed / originalSpeed;
                particles[i].angularVelocity *= speed;

                // 파티클이 빠르게 돌기 때문에 수명은 / 반비례로 돌림
                particles[i].lifetime *= originalSpeed / speed;
            }

            particleSystem.SetParticles(particles, particles.Length);
        }
    }

    /// <summary>
    /// Multiplies instead of setting, so repeated calls compound. Only the x component scales the
    /// particle start size and start speed.
    /// </summary>
    public override void SetScale(Vector3 s)
    {
        gameObject.transform.parent.localScale = new Vector3(gameObject.transform.parent.localScale.x * s.x,
                                                      gameObject.transform.parent.localScale.y * s.y,
                                                      gameObject.transform.parent.localScale.z * s.z);
        if (particleSystem)
        {
            particleSystem.startSize *= s.x;
            particleSystem.startSpeed *= s.x;
        }
    }
    
    public override void FixPosition()
    {
        if (target != null)
        {
            // This is the case where Attach left the wrapper without a parent, so each call moves
            // the wrapper to the bone plus the rotated offset.
            if (!freezePosition && freezeRotation)
            {
                Transform bone;
                if (!string.IsNullOrEmpty(boneName))
                    bone = target.transform.FindRecursive(boneName);
                else
                    bone = target.transform;

                if (bone != null)
                {
                    Vector3 localOffset = Quaternion.Euler(target.transform.rotation.eulerAngles) * offset;
                    if (!freezeScale)
                    {
                        localOffset *= target.transform.localScale.x;
                    }
                    transform.parent.position = bone.position + localOffset;
                }
            }
        }
    }

    public override void UpdateInEditor(double dt)
    {
    }

    /// <summary>
    /// LateUpdate runs after the frame's animation update, so FixPosition reads the current bone
    /// position.
    /// </summary>
    public void LateUpdate()
    {
        FixPosition();
    }
}
