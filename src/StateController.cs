/*
 * Holds the active state groups of one object, keyed by action id, and drives them each frame and
 * on hit and attack events. Every change goes to stateGroupDic first, and then stateGroupList is
 * rebuilt as a snapshot of its values. The snapshot is null while a change is under way or when
 * there are no groups, and every loop skips a null list. GetDt computes one scaled delta time per
 * frame, which Update, LateUpdate and removals share; LateUpdate then clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stage;
using UnityEngine;

public class StateController : MonoBehaviour
{
    Dictionary<string, Stage.State.StateGroup> stateGroupDic = new Dictionary<string, Stage.State.StateGroup>();
    /// <summary>
    /// Snapshot of stateGroupDic.Values that the loops iterate, so they never enumerate the
    /// dictionary itself.
    /// </summary>
    List<Stage.State.StateGroup> stateGroupList;

    ActionController actionController;

    [HideInInspector]
    public bool isPlayer;

    ProjectileController projectileController;

    /// <summary>
    /// Per-frame cache for GetDt; 0 means it has not been computed yet this frame.
    /// </summary>
    private float currentDt = 0f;

    void Awake()
    {
        ObjectBase objBase = GetComponent<ObjectBase>();
        if ((bool)objBase)
        {
            isPlayer = objBase.IsPlayer();
        }
        projectileController = GetComponent<ProjectileController>();
        actionController = GetComponent<ActionController>();
        
        if ((bool)projectileController)
        {
            // A projectile counts as player-side if its own flag says so, and this choice picks
            // the player delta time in GetDt.
            isPlayer = isPlayer || projectileController.isPlayer;
        }
        
        currentDt = 0f;
    }

    void Update()
    {
        float dt = GetDt();

        if (stateGroupList != null)
        {
            for (int i = 0, size = stateGroupList.Count; i < size; i++)
            {
                stateGroupList[i].Update(dt);
            }
        }
    }

    void LateUpdate()
    {
        float dt = GetDt();

        if (stateGroupList != null)
        {
            for (int i = 0, size = stateGroupList.Count; i < size; i++)
            {
                stateGroupList[i].LateUpdate(dt);
            }
        }
        
        // Clearing the cache here makes the first GetDt call of the next frame recompute it.
        currentDt = 0f;
    }

    public void BeforeHit(ref float damage, ObjectBase attackerObjBase, StaticData.Projectile projectileData)
    {
        if (stateGroupList != null)
        {
            foreach (var state in stateGroupList)
            {
                state.BeforeHit(ref damage, attackerObjBase, projectileData);
            }
        }
    }

    public void AfterHit()
    {
        if (stateGroupList != null)
        {
            foreach (var state in stateGroupList)
            {
                state.AfterHit();
            }
        }
    }

    public void OnAttack(DamageInfo damage, ObjectBase defenderObj, FloatingHeader.DefType defType)
    {
        if (stateGroupList != null)
        {
            foreach (var state in stateGroupList)
            {
                state.OnAttack(damage, defenderObj, defType);
            }
        }
    }

    private float GetDt()
    {
        if (currentDt == 0)
        {
            // Because 0 marks the cache as empty, a frame whose computed delta is 0 is recomputed
            // on every call.
            currentDt = SingletonMonoBehaviour<StageManager>.IsInit ? SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(isPlayer): Time.deltaTime;
            // A projectile with an owner runs at its owner's action speed, and anything else uses
            // its own ActionController; for example, 0.016 with speedRate 1.5 gives 0.024.
            if ((projectileController && projectileController.Owner))
            {
                ActionController actionController = projectileController.Owner.GetComponent<ActionController>();
                if ((bool)actionController)
                {
                    currentDt = currentDt * actionController.speedRate;
                }
            }
            else if ((bool) actionController)
            {
                currentDt = currentDt * actionController.speedRate;
            }
        }

        return currentDt;
    }

    public void SetState(MessageData message)
    {
        AddState(message);
    }

    public void AddState(MessageData message)
    {
        string actionId = message.Get("Id") as string;
        var stateList = message.Get("stateList") as IEnumerable<StaticData.StateBase>;
        
        AddState(actionId, stateList);
    }
    
    public void AddState(string actionId, IEnumerable<StaticData.StateBase> newStateList)
    {
        // Re-adding an action id first ends its old group with the current delta, then replaces it
        // with a freshly built group.
        stateGroupList = null;
        
        if (stateGroupDic.ContainsKey(actionId))
        {
            float dt = GetDt();
            stateGroupDic[actionId].RemoveAll(dt);
            stateGroupDic.Remove(actionId);
        }

        var stateGroup = new Stage.State.StateGroup();
        
        // 서브는 따로 관리하지 않는다.
        // 다른 actionId라도 state의 내용이 같으면 state는 같은 객체가 된다.
        // 그렇기 때문에 따로 관리 할 경우 버그가 발생할 수 있다.
        stateGroup.Init(actionId, gameObject, newStateList);
        
        stateGroupDic.Add(actionId, stateGroup);

        stateGroupList = new List<Stage.State.StateGroup>(stateGroupDic.Values);
    }
    
    public void RemoveState(MessageData message)
    {
        string actionId = message.Get("Id") as string;
        RemoveState(actionId);
    }

    public void RemoveState(string actionId)
    {
        stateGroupList = null;
        
        if (stateGroupDic.ContainsKey(actionId))
        {
            float dt = GetDt();
            stateGroupDic[actionId].RemoveAll(dt);
        }

        // Dictionary.Remove does nothing for a missing key, so unknown ids are ignored.
        stateGroupDic.Remove(actionId);
        
        // With no groups left the list stays null, and the loops skip it.
        if (stateGroupDic.Count > 0)
        {
            stateGroupList = new List<Stage.State.StateGroup>(stateGroupDic.Values);
        }
    }
    
    public void RemoveStateAll()
    {
        var dt = GetDt();
        foreach (var pair in stateGroupDic)
        {
            pair.Value.RemoveAll(dt);
        }

        // Terminate clears the dictionary after every group has been ended.
        Terminate();
    }

    public void RemoveStateResurrect()
    {
        // Keys are collected first because removing entries from a dictionary while enumerating it
        // throws.
        List<string> removeKeys = new List<string>();
        foreach (KeyValuePair<string, Stage.State.StateGroup> pair in stateGroupDic)
        {
            // Only the ResurrectBuff_buff group survives; every other group is ended with a zero
            // delta.
            if (pair.Key != "ResurrectBuff_buff")
            {
                pair.Value.RemoveAll(0);
                removeKeys.Add(pair.Key);
            }
        }

        stateGroupList = null;
        foreach(string key in removeKeys)
        {
            stateGroupDic.Remove(key);
        }

        if (stateGroupDic.Count > 0)
        {
            stateGroupList = new List<Stage.State.StateGroup>(stateGroupDic.Values);
        }
    }
    
    public void OnFreezeObject(MessageData message)
    {
        OnFreezeObject(message.Get("actionId") as string, message.Get("duration").ToFloatSafe());
    }

    public void OnFreezeObject(string actionId, float duration)
    {
        // Pushes the group's elapsed time back by duration, so the remaining time (EndTime minus
        // CurrentTime) grows by that amount. For example, CurrentTime 3, EndTime 5 and duration 2
        // give CurrentTime 1 and 4 remaining. Unknown ids are ignored.
        if (stateGroupDic.ContainsKey(actionId))
        {
            //아레나 NPC용
            stateGroupDic[actionId].CurrentTime = stateGroupDic[actionId].CurrentTime - duration;
        }
    }

    public void Terminate()
    {
        stateGroupList = null;
        stateGroupDic.Clear();
    }

    public List<KeyValuePair<string, Stage.State.StateDebug>> CurrentStateList
    {
        get
        {
            List<KeyValuePair<string, Stage.State.StateDebug>> retVal = new List<KeyValuePair<string, Stage.State.StateDebug>>();
            if (stateGroupDic == null)
            {
                return retVal;
            }
            
            // Works on a copy of the entries. Each state is reported under its own actionId, with
            // its type name and with EndTime minus the group's CurrentTime as the remaining time.
            List<KeyValuePair<string, Stage.State.StateGroup>> list = stateGroupDic.ToList();
             if (list == null || list.Count == 0)
             {
                 return retVal;
             }
             
            foreach (KeyValuePair<string, Stage.State.StateGroup> pair in list)
            {
                foreach (Stage.State.IState state in pair.Value.stateList)
                {
                    retVal.Add(new KeyValuePair<string, Stage.State.StateDebug>(state.actionId, new Stage.State.StateDebug(state.GetType().Name, state.StateBase.EndTime - pair.Value.CurrentTime)));
                }
            }
             
            return retVal;
        }
    }
}
