/*
 * Handles death for players and champions with a three-step deadState. At 0 the owner is alive. At
 * 2 death has been noticed, and only actions in the static allowDeadAction set may run or add
 * states. At 3 (ActionController.PermDeadState) DyingMsg has fired OnDieObject and Update stops
 * the container. Reset returns to 0 for resurrection.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using StaticData;

public class ZombieActionDieHandler : ActionDieHandler {
    private readonly ActionInfoContainer aic;
    private int deadState;

    private readonly System.Collections.Generic.HashSet<string> allowDeadAction;

    public ZombieActionDieHandler(ActionInfoContainer aic) {
        this.aic = aic;
        this.allowDeadAction = SingletonMonoBehaviour<StaticDataManager>.Instance.generalInfo.allowDeadAction.actionIdSet;
    }

    public void Reset() {
        this.deadState = 0;
    }

    /// <summary>
    /// Death is seen here, where an alive state becomes 2. A permanently dead owner makes the
    /// container skip its whole update.
    /// </summary>
    public bool Update() {
        bool result = true;

        if (aic.ownerObject != null && aic.ownerObject.isDead) {
            if (this.deadState == 0) {
                this.deadState = 2;
            } else if (this.deadState > 2) {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// While dying, starting an action that is not allowed triggers the death notification and
    /// rejects the action. At state 3 every action passes this check.
    /// </summary>
    public bool PreprocessAction(ActionData action) {
        bool valid = true;

        if (this.deadState > 0) {
            if (!AllowActionWhenDead(action.ActionId)) {
                if (this.deadState < 3) {
                    DyingMsg();
                    valid = false;
                }
            }
        }

        return valid;
    }

    public bool AllowState(string actionId) {
        return this.deadState == 0 || AllowActionWhenDead(actionId);
    }

    /// <summary>
    /// An expired action, or a missing id, that is not allowed while dying fires the death
    /// notification and returns false, so ActionInfo.Update does not chain to the next action.
    /// </summary>
    public bool UpdateAction(string actionId) {
        if (this.deadState > 0) {
            if (this.deadState < 3) {
                if (string.IsNullOrEmpty(actionId) || !AllowActionWhenDead(actionId)) {
                    DyingMsg();
                    return false;
                } 
            }
        }

        return true;
    }

    /// <summary>
    /// The state &lt; 3 guard makes the notification fire at most once per life. It calls
    /// OnDieObject on every ObjectBase component of the owner.
    /// </summary>
    protected void DyingMsg() {
        if (this.deadState < 3) {
            this.deadState = ActionController.PermDeadState;
            foreach (var ob in aic.ownerObject.gameObject.GetComponents<ObjectBase>()) {
                ob.OnDieObject();
            }
        }
    }


    protected bool AllowActionWhenDead(string actionId) {
        return this.allowDeadAction.Contains(actionId);
    }
}
