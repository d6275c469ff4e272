/*
 * Drives a game object's actions through an ActionInfoContainer that it creates and owns. A start
 * action is chosen when the action group is set up. After that, callers switch actions by id, by
 * ActionData or through MessageData payloads, which are unpacked here and passed to the container.
 * Each frame, Update ticks the container with a delta time from StageManager that depends on
 * whether the object counts as a player. Until a container exists, the properties return defaults
 * ("Stand", 0, 1, an empty list, not stunned), and StartAction, StartActionData and FreezeObject
 * do nothing.
 */
using System;
using UnityEngine;
using StaticData;

public class ActionController : MonoBehaviour {
    public const string startAction = "Stand";

    public const string resurrect = "Resurrect";

    public const string DeadAction = "SlowDownStart";

    /// <summary>
    /// Value that ZombieActionDieHandler writes into its dead state once the death notification has
    /// fired; from then on its Update returns false.
    /// </summary>
    public const int PermDeadState = 3;

    [HideInInspector]
    public string ActionListId;

    private ProjectileController projectileController;

    [HideInInspector]
    public bool isPlayer = false;

    public ActionInfoContainer actionInfoContainer;
    
    /// <summary>
    /// Caches the projectile controller and reads the player flag once, so that Update does not
    /// look them up every frame.
    /// </summary>
    void Awake() {
        ObjectBase ob = GetComponent<ObjectBase>();
        projectileController = GetComponent<ProjectileController>();

        if (ob) {
            isPlayer = ob.IsPlayer();
        }
    }

    public string CurrentActionId {
        get {
            return (actionInfoContainer == null) ? startAction : actionInfoContainer.CurrentActionId;
        }
    }

    /// <summary>
    /// Objects with an ObjectBase take their action list id from it. A projectile without an
    /// ObjectBase returns early and gets no container. Any other object throws.
    /// </summary>
    void Init() {        
        if (GetComponent<ObjectBase>() != null) {
            ActionListId = GetComponent<ObjectBase>().GetActionListId();
        } else if (GetComponent<ProjectileController>() != null) {
            return;
        } else {
            throw new UnityException("ActionController Init Fail");
        }

        // The class type comes from PlayerManager's current character, and its start action is
        // read from static class data. If no character is set, both values are empty strings.
        string currentClassType = (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo == null) ?
            string.Empty : SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;

        string startActionId = string.IsNullOrEmpty(currentClassType) ?
            string.Empty : SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[currentClassType].StartAction;

        var pc = gameObject.GetComponent<PlayerController>();

        // Only an object that has a PlayerController and the "Player" tag uses the class-specific
        // start action. Every other object starts with "Stand". An empty ActionListId skips setup
        // and leaves the container null.
        if (pc != null) {
            if (gameObject.tag == "Player") {
                if (!string.IsNullOrEmpty(ActionListId)) {
                    SetActionGroup(ActionListId, startActionId, transform.forward);
                }
            } else {
                if (!string.IsNullOrEmpty(ActionListId)) {
                    SetActionGroup(ActionListId, startAction, transform.forward);
                }
            }
        } else {
            if (!string.IsNullOrEmpty(ActionListId)) {
                SetActionGroup(ActionListId, startAction, transform.forward);
            }
        }
    }

    /// <summary>
    /// Clears the die handler's dead state first, so that ZombieActionDieHandler.PreprocessAction
    /// no longer rejects "Stand" as a dying-state action.
    /// </summary>
    public void ReInitNPC() {
        actionInfoContainer.dieHandler.Reset();
        StartAction(MessageData.Data(
                "action", startAction,
                "direction", transform.forward));
    }

    /// <summary>
    /// Same as ReInitNPC, but restarts with "Resurrect". Both assume a container already exists.
    /// </summary>
    public void ReInit() {
        actionInfoContainer.dieHandler.Reset();

        StartAction(MessageData.Data(
                "action", resurrect,
                "direction", transform.forward));
    }

    void Update() {
        if (actionInfoContainer != null) {
            // The flag only latches on: once true it stays true. A projectile's own isPlayer can
            // turn it on, but cannot turn it off.
            isPlayer = isPlayer || (projectileController ? projectileController.isPlayer : isPlayer); 
            actionInfoContainer.Update(SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(isPlayer));
        }
    }

    /// <summary>
    /// Reads the payload keys "actionListId", "startActionId" and "direction". A missing direction
    /// unboxes null into Vector3 and throws NullReferenceException.
    /// </summary>
    public void SetActionGroupMessage(MessageData data) {
        var actionListId = data.Get("actionListId") as string;
        var startActionId = data.Get("startActionId") as string;
        var direction = (Vector3)data.Get("direction");

        SetActionGroup(actionListId, startActionId, direction);
    }

    /// <summary>
    /// Builds a fresh container on every call, so the previous replacer mappings, die-handler state
    /// and running actions are all replaced.
    /// </summary>
    private void SetActionGroup(string actionListId, string startActionId, Vector3 direction) {
        ActionListId = actionListId;
        actionInfoContainer = new ActionInfoContainer(gameObject, actionListId);
        actionInfoContainer.SetAction(startActionId, direction);
    }

    public void StartAction(MessageData data) {
        if (actionInfoContainer == null) {
            return;
        }

        string actionName = data.Get("action") as string;
        Vector3 direction = Vector3.zero;
        // Without a direction the action starts with Vector3.zero, which ActionInfo.SetAction
        // treats as "don't rotate". A given direction is flattened onto the XZ plane, so a
        // rotation never tilts the object.
        if (data.Get("direction") != null) {
            direction = (Vector3)data.Get("direction");
            direction = new Vector3(direction.x, 0, direction.z);
        }

        actionInfoContainer.SetAction(actionName, direction);
    }

    public void StartAction(string actionId) {
        StartAction(actionId, Vector3.zero);
    }

    /// <summary>
    /// Also flattens to XZ. The one-argument overload passes zero, so it never rotates the object.
    /// </summary>
    public void StartAction(string actionId, Vector3 direction) {
        if (actionInfoContainer == null) {
            return;
        }

        actionInfoContainer.SetAction(actionId,
                                        new Vector3(direction.x, 0, direction.z));
    }

    public void StartActionData(MessageData data) {
        StartActionData(data.Get("actionData") as ActionData);
    }

    /// <summary>
    /// Starts the ActionData directly, without an id lookup, and always with a zero direction.
    /// </summary>
    public void StartActionData(ActionData actionData) {
        if (actionInfoContainer != null) {
            actionInfoContainer.SetActionData(actionData, Vector3.zero);
        }
    }

    public ActionData GetActionData(string actionId) {
        return (actionInfoContainer == null) ? null : actionInfoContainer.GetActionData(actionId);
    }

    public float CurrentActionTime {
        get {
            return (actionInfoContainer == null) ? 0 : actionInfoContainer.GetCurrentActionTime();
        }
    }

    public void FreezeObject(MessageData data) {
        // Reads "animationSpeed" and "duration" through ToFloatSafe before passing them on to the
        // container's Freeze.
        float animationSpeed = data.Get("animationSpeed").ToFloatSafe();
        float duration = data.Get("duration").ToFloatSafe();

        FreezeObject(animationSpeed, duration);
    }

    public void FreezeObject(float animationSpeed, float duration) {
        if (actionInfoContainer != null) {
            actionInfoContainer.Freeze(animationSpeed, duration);
        }
    }

    /// <summary>
    /// Returns the seconds of freeze left. Unlike the properties it has no null check, so a
    /// container must exist.
    /// </summary>
    public float GetFreezeTime() {
        return actionInfoContainer.GetFreezeDuration();
    }

    public float speedRate {
        get {
            return (actionInfoContainer == null) ? 1.0f : actionInfoContainer.GetSpeedRate();
        }
    }

    /// <summary>
    /// A null container yields a new empty list. Otherwise the container returns a list built from
    /// its action map values.
    /// </summary>
    public System.Collections.Generic.List<ActionInfoContainer.ActionInfo> CurrentActionList {
        get {
            return (actionInfoContainer == null) ? new System.Collections.Generic.List<ActionInfoContainer.ActionInfo>() : actionInfoContainer.CurrentActionList;
        }   
    }

    public bool isStun {
        get {
            return (actionInfoContainer == null) ? false : actionInfoContainer.replacer.isStun;
        }
    }
}
