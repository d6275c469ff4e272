/*
 * Runs an object's actions: one ActionInfo slot per ActionData.ActionType, plus a list of EFFECT
 * actions that run side by side. SetAction resolves ids against the object's action list and then
 * the common list. Update advances each slot by a speed-scaled time, chains to the next action,
 * and removes finished movement and effect actions along with their states. The die handler gates
 * every step, and the replacer can substitute ids before they take effect. Freeze slows the
 * animation and winds play time back by the frozen part of the duration.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using StaticData;

public class ActionInfoContainer {
    private const string RootBoneName = "Bip01";

    public ActionReplacer replacer = new ActionReplacer();
    public ActionDieHandler dieHandler;

    private Dictionary<ActionData.ActionType, ActionInfo> actionMap;
    private List<ActionInfo> passiveActions;
    
    private Action actionList;

    private Action commonActionList;

    private string characterId;

    // 상태를 줄 대상인 오브젝트
    private GameObject owner;

    // 오브젝트의 정지상태를 위한 변수
    private float freezeDuration = 0;
    
    public ObjectBase ownerObject;
    // 오브젝트의 상태관련 사항을 가진 변수
    private StateController ownerStateController;
    // 오브젝트의 애니메이션 관련 사항을 가진 변수
    private AnimationController ownerAnimationController;

    /// <summary>
    /// Champion enemies and players get a ZombieActionDieHandler, and all other objects get a
    /// BalloonActionDieHandler. Then every ActionType value receives an empty ActionInfo slot, so
    /// actionMap[ActionType.ALL] exists from the start.
    /// </summary>
    public ActionInfoContainer(GameObject owner, string actionListId) {
        this.owner = owner;

        ownerObject = owner.GetComponent<ObjectBase>();

        ownerStateController = owner.GetComponent<StateController>();
        ownerAnimationController = owner.GetComponent<AnimationController>();

        EnemyController ec = ownerObject as EnemyController;
        if ((ec != null && ec.isChamp) || (ownerObject && ownerObject.IsPlayer())) {
            dieHandler = new ZombieActionDieHandler(this);
        } else {
            dieHandler = new BalloonActionDieHandler(this);
        }

        actionMap = new Dictionary<ActionData.ActionType, ActionInfo>(default(ActionData.ActionTypeEqualityComparer));
        
        passiveActions = new List<ActionInfo>();

        actionList = SingletonMonoBehaviour<StaticDataManager>.Instance.Action[actionListId];

        commonActionList = SingletonMonoBehaviour<StaticDataManager>.Instance.Action[StaticdataConstants.COMMON];

        characterId = actionListId;

        var actionTypes = System.Enum.GetValues(typeof(ActionData.ActionType));
        foreach (ActionData.ActionType actionType in actionTypes) {
            actionMap.Add(actionType, new ActionInfo(this));
        }
    }

    /// <summary>
    /// The ALL slot is treated as the primary action for current id, play time, speed rate and
    /// freeze.
    /// </summary>
    public string CurrentActionId {
        get {
            return actionMap[ActionData.ActionType.ALL].CurrentActionId;
        }
    }

    private ActionInfo CurrentActionInfo {
        get {
            return actionMap[ActionData.ActionType.ALL];
        }
    }

    public void SetAction(string actionId, Vector3 direction) {
        var nextAction = GetActionData(actionId);
        SetActionData(nextAction, direction);
    }

    public void SetActionData(ActionData nextAction, Vector3 direction) {
        if (nextAction == null) {
            return;
        }

        // An EFFECT action gets its own new ActionInfo in passiveActions, so several effects can
        // run at once and none replaces another. Other types reuse the slot for their type, which
        // is recreated here if Update removed it.
        if (nextAction.Type == ActionData.ActionType.EFFECT) {
            var ai = new ActionInfo(this);
            ai.SetAction(nextAction, Vector3.zero);
            passiveActions.Add(ai);
        } else {
            if (!actionMap.ContainsKey(nextAction.Type)) {
                actionMap.Add(nextAction.Type, new ActionInfo(this));
            }

            actionMap[nextAction.Type].SetAction(nextAction, direction);
                
            // Any action whose id begins with "Dash" strips the states held by the current
            // MOVEMENT action. The movement action itself stays in its slot.
            if (nextAction.ActionId.StartsWith("Dash")) {
                if (actionMap.ContainsKey(ActionData.ActionType.MOVEMENT)) {
                    actionMap[ActionData.ActionType.MOVEMENT].RemoveStates();
                }
            }
        }
    }

    public void Update(float dt) {
        bool isStop = false;

        // A false result from the die handler (for the zombie handler, once permanently dead)
        // freezes everything: no freeze countdown, no action advance and no cleanup.
        if (!dieHandler.Update()) {
            return;
        }

        // When the freeze ends, the animation speed is restored. The non-positive remainder is
        // passed to Freeze, which turns the overshoot back into play time: -0.1s at rate 1 adds
        // 0.1s.
        if (freezeDuration > 0) {
            freezeDuration -= dt;

            if (freezeDuration <= 0) {
                CallAnimSpeed(CurrentActionInfo.GetSpeedRate());
                CurrentActionInfo.Freeze(freezeDuration);
            }
        }

        foreach (var pair in actionMap) {
            if (!pair.Value.Update(dt)) {
                // A finished MOVEMENT slot loses its states, and its removal is deferred until
                // after the loop, because removing a Dictionary key while enumerating it throws
                // InvalidOperationException.
                if (pair.Key == ActionData.ActionType.MOVEMENT) {
                    pair.Value.RemoveStates();
                    isStop = true;
                }
            }
        }

        // Finished effects are only flagged here. The RemoveAll below deletes them after the loop.
        for (int i = 0, size = passiveActions.Count; i < size; ++i) {
            if (!passiveActions[i].Update(dt)) {
                passiveActions[i].RemoveStates();
                passiveActions[i].isDestroy = true;
            }
        }

        if (isStop) {
            actionMap.Remove(ActionData.ActionType.MOVEMENT);
        }

        passiveActions.RemoveAll(
            delegate(ActionInfo obj) {
                bool t = true;
                return 
                    obj.isDestroy == t;
            });
    }
    
    /// <summary>
    /// The character's own list wins over the common list when both contain the id. An unknown id
    /// gives null, which SetActionData ignores.
    /// </summary>
    public ActionData GetActionData(string actionId) {
        if (actionList.Contains(actionId)) {
            return actionList[actionId];
        } else if (commonActionList.Contains(actionId)) {
            return commonActionList[actionId];
        } else {
            return null;
        }
    }

    public float GetCurrentActionTime() {
        return CurrentActionInfo.PlayTime;
    }

    /// <summary>
    /// Attack-speed actions scale by AttackSpeed times BonusAttackSpeedRate, for example 1.2 × 1.5
    /// = 1.8. Move-speed actions use the movement pair. Every other dependency, or a missing
    /// ObjectBase, gives 1.
    /// </summary>
    public float GetSpeedRate(ActionData.SpeedDependencyType speedDependencyType) {
        if (ownerObject == null) {
            return 1;
        }

        if (speedDependencyType == ActionData.SpeedDependencyType.ATTACK_SPEED) {
            return owner.GetComponent<ObjectBase>().AttackSpeed * owner.GetComponent<ObjectBase>().BonusAttackSpeedRate;
        } else if (speedDependencyType == ActionData.SpeedDependencyType.MOVE_SPEED) {
            return owner.GetComponent<ObjectBase>().MovementSpeed * owner.GetComponent<ObjectBase>().BonusMovementSpeedRate;
        } else {
            return 1;
        }
    }

    public float GetSpeedRate() {
        return CurrentActionInfo.GetSpeedRate();
    }

    private void CallAnimSpeed(float speed) {
        if (ownerAnimationController) {
            ownerAnimationController.SetAnimSpeed(speed);
        }
    }

    /// <summary>
    /// Only the slowed share of the duration counts as frozen. For speed 0.25 and duration 2 that
    /// is 2 × 0.75 = 1.5s. If 0.5s of an earlier freeze is still left, it is subtracted, giving
    /// 1.0s. The countdown then restarts at the full new duration.
    /// </summary>
    public void Freeze(float animationSpeed, float duration) {
        float validDuration = duration * (1 - animationSpeed);

        if (freezeDuration > 0) {
            validDuration -= freezeDuration;
        }

        freezeDuration = duration;

        CallAnimSpeed(animationSpeed);
        CurrentActionInfo.Freeze(validDuration);
    }

    public float GetFreezeDuration() {
        return freezeDuration;
    }

    /// <summary>
    /// One action slot: the running ActionData, its scaled play time and the queued follow-up
    /// action. All its lookups and the die-handler checks go through the owning container.
    /// </summary>
    public class ActionInfo {
        public bool isDestroy = false;

        private float playTime;

        public ActionData currentAction;
        private ActionData nextAction;

        private ActionInfoContainer infoContainer;

        public ActionInfo(ActionInfoContainer infoContainer) {
            this.infoContainer = infoContainer;
        }

        public string CurrentActionId {
            get {
                return (currentAction != null) ? currentAction.ActionId : string.Empty;
            }
        }

        public float PlayTime {
            get {
                return playTime;
            }
        }

        public bool SetAction(ActionData action, Vector3 direction) {
            // Re-sending the running id is ignored unless the action allows repeats. The die
            // handler may also reject the action, and both cases return false before anything
            // changes.
            if (CurrentActionId == action.ActionId && !action.EnableRepeat) {
                return false;
            }

            if (!infoContainer.dieHandler.PreprocessAction(action)) {
                return false;
            }
            
            // The old action's states are removed and the timer is cleared before the switch, so
            // states and play time never carry over to the new action.
            RemoveStates();
            Reset();

            var prevActionId = ChangeCurrentAction(action);

            // Rotates the owner only for a non-zero direction and only if the action allows a
            // direction change.
            if (direction != Vector3.zero && action.EnableDirectionChange) {
                infoContainer.owner.transform.rotation = Quaternion.LookRotation(direction);
            }

            if (!string.IsNullOrEmpty(currentAction.NextActionId)) {
                nextAction = infoContainer.GetActionData(currentAction.NextActionId);
                if (nextAction == null) {
                    return false;
                }
            } else {
                nextAction = null;
            }

            PlayAnimation();
            AddState();

            // After the animation and states are applied, every IActionChanged component on the
            // owner is told the new and previous ids.
            var actionChangeds = infoContainer.owner.GetComponents(typeof(IActionChanged));
            for (var i = 0; i < actionChangeds.Length; ++i) {
                (actionChangeds[i] as IActionChanged).ActionChanged(currentAction.ActionId, prevActionId);
            }

            return true;
        }

        private void AddState() {
            if (infoContainer.dieHandler.AllowState(currentAction.ActionId)) {
                if (currentAction.StateList != null) {
                    infoContainer.ownerStateController.AddState(currentAction.ActionId, currentAction.StateList);
                }
            }
        }

        private void PlayAnimation() {
            if (!string.IsNullOrEmpty(currentAction.AnimationFilePath)) {
                if (infoContainer.ownerAnimationController) {
                    infoContainer.ownerAnimationController.PlayAnimWithSpeed(
                        currentAction.AnimationFilePath,
                        GetSpeedRate(),
                        currentAction.AnimationDrivenMoving,
                        currentAction.AnimationDrivenCamera,
                        currentAction.LimitAnimationMoving);
                }
            }
        }

        /// <summary>
        /// The replacer may redirect the id, for example to the stun action, and the replacement is
        /// then looked up in the lists. The returned previous id is null on the slot's first
        /// action.
        /// </summary>
        private string ChangeCurrentAction(ActionData action) {
            var prevActionId = currentAction == null ? null : currentAction.ActionId;

            var actionId = infoContainer.replacer.GetAction(action.ActionId);
            if (actionId == action.ActionId) {
                currentAction = action;
            } else {
                currentAction = infoContainer.GetActionData(actionId);
            }

            return prevActionId;
        }

        public float GetSpeedRate() {
            return infoContainer.GetSpeedRate(currentAction.SpeedDependency);
        }

        /// <summary>
        /// Returns false only when the action's time is used up, the die handler lets it end, and
        /// no next action is queued. A PlayTime of 0 or less never ends and only consults the die
        /// handler. Time is scaled by the speed rate: at rate 1.5 and dt 0.02 it grows 0.03 per
        /// tick, so a 0.9s action lasts 30 ticks.
        /// </summary>
        public bool Update(float dt) {
            if (currentAction == null) {
                return true;
            }

            if (currentAction.PlayTime <= 0) {
                HandleDead();
                return true;
            }

            float speedRate = GetSpeedRate();

            playTime += dt * speedRate;

            if (playTime >= currentAction.PlayTime) {
                // When the die handler refuses, the method returns true and the expired action
                // stays in the slot.
                if (HandleDead()) {
                    if (IsExistNextAction()) {
                        SetAction(nextAction, Vector3.zero);
                    } else {
                        return false;
                    }
                }
            }
            
            return true;
        }
        
        private bool HandleDead() {
            return infoContainer.dieHandler.UpdateAction(currentAction == null ? null : currentAction.ActionId);
        }

        public void Reset() {
            playTime = 0;
            nextAction = null;
        }

        public void RemoveStates() {
            if (currentAction != null) {
                infoContainer.ownerStateController.RemoveState(currentAction.ActionId);
            }
        }

        /// <summary>
        /// Winds play time back by the frozen seconds times the speed rate, which lengthens the
        /// action. A negative duration advances it instead.
        /// </summary>
        public void Freeze(float duration) {
            if (currentAction != null) {
                playTime -= (duration * GetSpeedRate());
                infoContainer.ownerStateController.OnFreezeObject(currentAction.ActionId, duration);
            }
        }

        private bool IsExistNextAction() {
            return !(nextAction == null);
        }
    }

    public System.Collections.Generic.List<ActionInfo> CurrentActionList {
        get { return actionMap.Values.ToList(); }
    }
}

/// <summary>
/// Maps an action id to a substitute id and counts how many times each mapping was requested. The
/// first substitute registered for an id is kept until its count falls to zero. isStun tracks
/// whether any current substitute is the stun action.
/// </summary>
public class ActionReplacer {
    private Dictionary<string, string> map = new Dictionary<string, string>();
    private Dictionary<string, int> actionIdCnt = new Dictionary<string, int>();

    public ActionReplacer() {
        isStun = false;
    }

    public bool isStun {
        get;
        private set;
    }

    public string GetAction(string actionId) {
        if (map.ContainsKey(actionId)) {
            return map[actionId];
        }

        return actionId;
    }

    public void SetAction(string actionId, string replaceId) {
        if (string.IsNullOrEmpty(actionId) || string.IsNullOrEmpty(replaceId)) {
            return;
        }

        // Mapping an id to itself is skipped, because the result is the same anyway.
        if (actionId == replaceId) { // 어차피 같을 경우는 패스.
            return;
        }

        if (!map.ContainsKey(actionId)) {
            map.Add(actionId, replaceId);
        }

        if (!actionIdCnt.ContainsKey(actionId)) {
            actionIdCnt.Add(actionId, 1);
        } else {
            actionIdCnt[actionId] = actionIdCnt[actionId] + 1;
        }

        // 스턴 걸림?
        if (Constants.ACTION_ID_STUN == replaceId) {
            isStun = true;
        }
    }

    /// <summary>
    /// Each call removes one request: SetAction("Attack", stun) twice needs two RemoveAction calls
    /// before "Attack" maps to itself again. An id with no count entry loses its mapping at once.
    /// </summary>
    public void RemoveAction(string actionId) {
        if (string.IsNullOrEmpty(actionId)) {
            return;
        }

        if (!actionIdCnt.ContainsKey(actionId)) {
            map.Remove(actionId);
        } else {
            actionIdCnt[actionId] = actionIdCnt[actionId] - 1;

            if (actionIdCnt[actionId] <= 0) {
                map.Remove(actionId);
            }
        }

        // 스턴 해제
        isStun = map.ContainsValue(Constants.ACTION_ID_STUN);
    }
}
