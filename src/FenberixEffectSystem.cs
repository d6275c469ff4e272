/*
 * Runs a group of effect controllers, found on the object's direct children, from one shared clock
 * scaled by speed. RecalculateChild collects the controllers, and InitEffect resets them and
 * raises playTime to cover the longest child. Each frame, Update advances the clock and passes it
 * to every controller, which shows and hides itself by its startTime. When the clock reaches
 * playTime, the children are either reset for another loop or the effect finishes. Finished
 * effects are detached, hidden and, if pooled, returned to the pool once their world-mode
 * controllers are done.
 */
using UnityEngine;
using System.Collections;

public class FenberixEffectSystem : MonoBehaviour
{
    public GameObject target;

    /// <summary>
    /// The length of one cycle. At zero or less the clock never wraps, and InitEffect does not
    /// extend it from the children. Repeat counts the cycles before finishing; at zero or less the
    /// effect loops forever.
    /// </summary>
    public float playTime = 1f;
    public int Repeat = 1;

    /// <summary>
    /// 루프 재생시 같은 애니메이션 재생
    /// </summary>
    public bool LoopOnSameAnimation = true;
    
    /// <summary>
    /// Holds controllers from direct children only. Deeper controllers are reset by
    /// RecursiveInitEffect but are not updated from here.
    /// </summary>
    private ArrayList effectList;
    private float elapsedTime = 0;
    private int played = 0;
    private bool _fromPool = false;

    private float currentSpeed = 1;

    /// <summary>
    /// Set once the effect has finished. Update then stops advancing the clock and waits to hide
    /// and pool the object.
    /// </summary>
    public bool returnToPool
    { get; set; }

    [HideInInspector]
    public bool fromPool
    {
        get
        { return _fromPool; }
        set
        { _fromPool = value; }
    }

    /// <summary>
    /// Active world-mode controllers stay in place so they can run to their own end.
    /// </summary>
    public void Detach()
    {
        if (effectList == null)
            return;

        foreach (IFenberixEffectController c in effectList)
        {
            if (c != null)
            {
                if (c.gameObject.activeSelf && c.world)
                    continue;

                c.Detach(gameObject);
            }
        }
    }

    public void Attach(GameObject obj, bool forceParent)
    {
        if (effectList == null)
        {
            RecalculateChild();
        }

        // The index advances only when an entry is kept, so removing a null entry does not skip
        // the next one.
        for (int i = 0; i < effectList.Count; )
        {
            IFenberixEffectController c = effectList[i] as IFenberixEffectController;

            if (c  == null)
            {
                effectList.RemoveAt(i);
            }
            else
            {
                c.Attach(obj, this.gameObject, forceParent);
                i++;
            }
        }
    }

    public void Attach(GameObject obj)
    {
        Attach(obj, false); // 예전 코드 호환
    }

    // Use this for initialization
    void Awake()
    {
        Destroy(gameObject.GetComponent<EffectEditor>());
    }

    void Start()
    {
        if (target != null)
        {
            foreach (Transform child in transform)
            {
                IFenberixEffectController c = child.gameObject.GetComponent<IFenberixEffectController>();

                if (c != null)
                {
                    c.target = target; // 예전 코드 호환
                }

            }
        }
        
        returnToPool = false;
    }

    /// <summary>
    /// Walks depth-first over every descendant of comp, but not comp itself. Each controller it
    /// finds is reset and hidden with emission enabled. It returns the longest of each controller's
    /// total play time and its subtree's.
    /// </summary>
    public float RecursiveInitEffect(GameObject comp)
    {
        float effectTotalPlayTime = 0;

        foreach (Transform child in comp.transform)
        {
            float childTotalPlayTime = RecursiveInitEffect(child.gameObject);

            if (childTotalPlayTime > effectTotalPlayTime)
                effectTotalPlayTime = childTotalPlayTime;

            if (child.gameObject.GetComponent<IFenberixEffectController>() != null)
            {
                IFenberixEffectController c = child.gameObject.GetComponent<IFenberixEffectController>();
                
                c.finished = false;
                c.elapsedTime = 0;

                c.gameObject.SetActive(false);

                if (c.GetComponent<ParticleSystem>() != null)
                {
                    c.GetComponent<ParticleSystem>().enableEmission = true;
                }

                float currentChildTotalTime = c.GetTotalPlayTime();

                if (currentChildTotalTime > effectTotalPlayTime)
                {
                    effectTotalPlayTime = currentChildTotalTime;
                }
            }

        }

        return effectTotalPlayTime;
    }

    public void InitEffect()
    {
        returnToPool = false;
        
        elapsedTime = 0;
        played = 0;

        if (effectList == null)
        {
            RecalculateChild();
        }

        foreach (IFenberixEffectController c in effectList)
        {
            float effectTotalPlayTime = 0;

            if ( c != null )
            {
                c.finished = false;
                c.elapsedTime = 0;

                c.gameObject.SetActive(false);

                if (c.GetComponent<ParticleSystem>() != null)
                {
                    c.GetComponent<ParticleSystem>().enableEmission = true;
                }

                // playTime only grows here. Example: playTime 1 and a child sound with startTime
                // 0.5 and a 2.5-second clip give a total of 3, so playTime becomes 3.
                if (playTime > 0)
                {
                    effectTotalPlayTime = RecursiveInitEffect(c.gameObject);

                    if (effectTotalPlayTime > playTime)
                        playTime = effectTotalPlayTime;

                    effectTotalPlayTime = c.GetTotalPlayTime();

                    if (effectTotalPlayTime > playTime)
                        playTime = effectTotalPlayTime;
                }
            }

        }
    }

    void ResetChild()
    {
        if (effectList == null)
        {
            RecalculateChild();
        }

        // World-mode controllers keep running across loops. The others are marked unfinished and
        // hidden, so UpdateEffects starts them again when the restarted clock passes their
        // startTime.
        foreach (IFenberixEffectController c in effectList)
        {
            if ( c.world )
                continue;

            if ( c != null )
            {
                c.finished = false;
                
                c.gameObject.SetActive(false);
            }
        }
    }

    private void UpdateEffects()
    {
        if (effectList == null)
            return;

        foreach (IFenberixEffectController c in effectList)
        {
            if ( c != null )
            {
                c.UpdateEffects(elapsedTime);
            }
        }
    }

    public void UpdateInEditor(double dt)
    {
    }

    /// <summary>
    /// The returnToPool guard makes this run once per play. Without force, active world controllers
    /// are left to finish and Update pools the object later. With force, every controller is
    /// detached and the object is hidden and pooled at once.
    /// </summary>
    public void FinishEffect(bool force)
    {
        if (returnToPool)
            return;

        if (effectList != null)
        {
            foreach (IFenberixEffectController c in effectList)
            {
                if (c == null)
                    continue;

                if (!force && c.gameObject.activeSelf && c.world)
                    continue;

                c.Detach(gameObject);
            }
        }

        if (force)
        {
            gameObject.SetActive(false);
            if (fromPool)
                FenberixEffectPool.instance.Push(gameObject);
        }

        returnToPool = true;
    }

    public void UpdateByTime(float dt)
    {
        // Speed scales the clock. Example: playTime 2, Repeat 3 and speed 1 finish at the third
        // wrap, after about six seconds. Any time past a wrap is dropped when the clock resets to
        // zero.
        elapsedTime += dt * currentSpeed;

        if (playTime > 0 && elapsedTime >= playTime)
        {
            elapsedTime = 0;
            played += 1;

            if (Repeat > 0 && played >= Repeat)
            {
                FinishEffect(false);
                return;
            }

            ResetChild();
        }

        UpdateEffects ();
    }

    public void SetSpeed(float speed)
    {
        if (effectList == null)
            return;

        foreach (IFenberixEffectController c in effectList)
        {
            if ( c == null )
                continue;

            c.SetSpeed( speed );
        }

        // Stored after forwarding, so UpdateByTime scales the shared clock at the same rate as the
        // controllers.
        currentSpeed = speed;
    }

    void Update()
    {
        // Checked every frame, pooling waits until every world-mode controller has finished.
        if (returnToPool)
        {
            if (effectList != null)
            {
                foreach (IFenberixEffectController c in effectList)
                {
                    if ( c.world && !c.finished ) 
                    {
                        return;
                    }

                }
            }

            gameObject.SetActive(false);
            if (fromPool)
                FenberixEffectPool.instance.Push(gameObject);

            return;
        }

        UpdateByTime( Time.deltaTime );
    }

    public void RecalculateChild()
    {
        effectList = new ArrayList();

        foreach (Transform child in transform)
        {
            IFenberixEffectController c = child.gameObject.GetComponent<IFenberixEffectController>();

            if ( c != null )
            {
                effectList.Add(c);
            }
        }

        // Rebuilding the list also resets the controllers and recomputes playTime.
        InitEffect();
    }
}
