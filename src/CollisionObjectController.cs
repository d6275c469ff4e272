/*
 * Tracks which game objects have already hit, so that each one registers only once per interval.
 * Collide records accepted objects by instance ID, and Update ages those records and drops them
 * once reHitInterval has passed, which lets the object hit again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class CollisionInfo
{
    public GameObject go;
    public float time;
    public CollisionInfo(GameObject go)
    {
        this.time = 0f;
        this.go = go;
    }

}
public class CollisionObjectController
{
    Dictionary<int, CollisionInfo> objectDic=new Dictionary<int, CollisionInfo>();
    float reHitInterval;
    GameObject hitTarget;
    public CollisionObjectController()
    {
    }
    public void Init(float reHitInterval,GameObject hitTarget)
    {
        this.reHitInterval = reHitInterval;
        this.hitTarget=hitTarget;
        objectDic.Clear();
    }
    public void Update(float dt)
    {
        List<int> removeList = new List<int>();
        foreach(var kv in objectDic.ToList())
        {
            kv.Value.time += dt;
            // With a zero interval, entries never expire. For example, an interval of 0.5 with dt
            // of 0.2 drops the entry on the third call (0.6 > 0.5).
            if(reHitInterval>0 && kv.Value.time>reHitInterval)
            {
                removeList.Add(kv.Key);
            }
        }
        foreach(int key in removeList)
        {
            objectDic.Remove(key);
        }
    }
    public bool Collide(GameObject other)
    {
        // A negative interval rejects every object. While hitTarget is set, only that object can
        // hit.
        if(reHitInterval<0 || other==null || objectDic.ContainsKey(other.GetInstanceID()) || (hitTarget!=null && hitTarget!=other))
        {
            return false;
        }
        objectDic.Add(other.GetInstanceID(),new CollisionInfo(other));
        return true;
    }

}
