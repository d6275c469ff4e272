/*
 * Keeps one LinearLocalMove per added transform, keyed by instance ID and built from the shared
 * origin, offset and speed. Update steps each move and drops those whose Update returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Behavior;
public class DragField
{
    Dictionary<string, LinearLocalMove > objectDic;
    Vector3 offset;
    Transform origin;
    float speed;
    List<string> removeList;
    public DragField(Transform origin,Vector3 offset,float speed)
    {
        this.speed = speed;
        this.origin = origin;
        this.offset = offset;
        objectDic=new Dictionary<string, LinearLocalMove>();
        removeList=new List<string>();
    }
    public void Update(float dt)
    {
        if(!Avaliable())
        {
            return;
        }
        removeList.Clear();
        foreach(var pair in objectDic)
        {
            bool ret=pair.Value.Update(dt);
            if(!ret)
            {
                removeList.Add(pair.Key);
            }
        }
        // Removal waits for a second loop because changing the dictionary while enumerating it
        // throws.
        foreach(var key in removeList)
        {
            objectDic.Remove(key);
        }
    }
    bool Avaliable()
    {
        // Unity's overloaded equality makes a destroyed origin compare equal to null, so once it
        // is gone, nothing is stepped or added.
        return origin!=null && !origin.Equals(null);
    }
    public void Add(Transform obj)
    {
        if(!Avaliable())
        {
            return;
        }
        string id=obj.GetInstanceID().ToString();
        if(objectDic.ContainsKey(id))
        {
            return;
        }
        
        LinearLocalMove move=new LinearLocalMove(origin,obj,offset,speed);
        objectDic.Add(id,move);

    }
}
