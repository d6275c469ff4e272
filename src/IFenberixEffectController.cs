using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

using System.Runtime.InteropServices;

/*
 * IFenberixEffectController is the base class that controls particle, sound, and effect.
 * 
 * It has base logic for below things, and Effect Controllers inherit this class.
 * 
 * 1. Controlling Play Time, Speed, Elapsed Time
 * 2. Bind object with effect
 * 
 * While inactive, the controller is activated and StartEffect is called once startTime is passed.
 * While active, it is finished when startTime + playTime is passed.
 */
public class IFenberixEffectController : MonoBehaviour
{
    public float startTime;

    /*
     * world mode : the controller ends itself when its elapsed time reaches playTime,
     *              and detaches from its effect system.
     * world mode false : the controller is ended by the effect system's time,
     *              and a particle controller ends when its emission is stopped and no particle remains.
     */
    [SerializeField]
    bool _world = false; 
    public bool world
    { get { return _world; } set { _world = value; } }

    public bool finished
    { get; set; }

    public UnityEngine.GameObject target
    { get; set; }

    public UnityEngine.GameObject effectSystem
    { get; set; }

    public float elapsedTime
    { get; set; }

    protected ParticleSystem _particleSystem;

    public float playTime = 1f;
    protected float currentSpeed = 1;

    public virtual void SetSpeed(float speed)
    {
        currentSpeed = speed;
    }

    public virtual void SetScale(Vector3 s)
    {
    }

    public virtual void Detach(GameObject returnTo)
    {
    }

    public virtual void Attach(GameObject obj, GameObject _effectSystem)
    {
        effectSystem = _effectSystem;
    }

    public virtual void Attach(GameObject obj, GameObject _effectSystem, bool forceParent)
    {
        Attach(obj, _effectSystem);
    }

    public virtual void FixPosition()
    {
    }

    public virtual void UpdateInEditor (double dt)
    {
    }

    public virtual void StartEffect ()
    {
    }

    public virtual float GetTotalPlayTime ()
    {
        return 0;
    }

    private static void RecursiveSetActivated(GameObject obj)
    {
        obj.SetActive(true);

        foreach (Transform child in obj.transform)
        {
            RecursiveSetActivated(child.gameObject);
        }
    }

    /// <summary>
    /// This function controls active behavior of effect controller.
    /// </summary>
    public virtual void UpdateEffects(float t)
    {
        // Here t is the effect system's elapsed time. With startTime 0.3 and playTime 1, the
        // controller starts once t reaches 0.3 and ends once t passes 1.3. A negative playTime
        // never ends on time.
        if (!finished)
        {
            if (gameObject.activeSelf)
            {
                if (world)
                    return; // all above things are updated via unity event. just return

                if (playTime >= 0 && startTime + playTime < t)
                {
                    // A particle controller only stops emitting here. Update finishes it once no
                    // particle remains.
                    if( gameObject.GetComponent<ParticleSystem>() != null )
                    {
                        gameObject.GetComponent<ParticleSystem>().enableEmission = false;
                    }
                    else
                    {
                        finished = true;
                        gameObject.SetActive(false); 
                    }
                }
            }
            else
            {
                if (startTime <= t)
                {
                    // The whole subtree is activated, since its children may have been deactivated
                    // one by one.
                    RecursiveSetActivated(gameObject);
                    StartEffect();
                }
            }
        }
    }

    // Use this for initialization
    void Awake ()
    {
        var animation = GetComponent<Animator>();
        
        if(animation != null)
        {
            // Root motion is turned off so that the animator does not move a transform that the
            // controller positions.
            animation.applyRootMotion = false;
        }
        
        _particleSystem = gameObject.GetComponent<ParticleSystem>();
        
        Destroy(gameObject.GetComponent<SoundEditor>());
        Destroy(gameObject.GetComponent<MeshEffectEditor>());
        Destroy(gameObject.GetComponent<ParticleEditor>());
    }
    
    void Start ()
    {
        finished = false;
        
        currentSpeed = 1;
    }
    
    /// <summary>
    /// This function controls below behaviors.
    /// 1. In world mode, end the controller when elapsed time reaches play time
    /// 2. Else, end the controller when its particle emission stopped and no particle remains
    /// </summary>
    void Update()
    {
        if(!gameObject.activeSelf)
        {
            return;
        }

        // This is used only in world mode. Non-world controllers are timed by UpdateEffects.
        elapsedTime += Time.deltaTime * currentSpeed;

        if (_world)
        {
            if (elapsedTime >= playTime)
            {
                gameObject.SetActive(false);
                finished = true;

                if (effectSystem != null)
                {
                    Detach(effectSystem); // attached with unity. will be removed when end.
                }
            }
        }
        else
        {
            // Emission is switched off by UpdateEffects when play time ends. The controller then
            // waits for the remaining particles to die.
            if (_particleSystem != null && !_particleSystem.enableEmission && _particleSystem.particleCount <= 0)
            {
                finished = true;
                gameObject.SetActive(false);
            }
        }
    }

}
