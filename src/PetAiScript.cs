/*
 * Runs a pet-following state machine as a coroutine. ActivateAI starts FSM, which calls the
 * current state's handler on every other frame until DeactivateAI clears isActive. INIT caches the
 * ActionController and then hands over to IDLE. IDLE finds the player, measures the NavMesh path
 * length to it, and then stands, waits, warps behind the player or switches to CHASE. CHASE issues
 * "Run" actions along the path corners until the pet is close enough. In arena and rival-battle
 * stages the measured length is always 1, so the pet only stands there.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 従魔のAI。どこにいるか、行動できるかを管理する
/// </summary>
public class PetAiScript : MonoBehaviour
{
    /// <summary> 待機状態の時に近づく距離 </summary>
    private const float MIN_DISTANCE_TO_MOVE = 4f;
    /// <summary> 移動する距離 </summary>
    private const float MAX_DISTANCE_TO_MOVE = 6f;

    /// <summary>
    /// The transform the pet follows. While it is null, Idle tries again on each pass to read it
    /// from PetController.PlayerTr.
    /// </summary>
    public Transform parentTr;

    /// <summary>
    /// AIの状態
    /// </summary>
    private enum PetState
    {
        INIT, IDLE, APPEAR, CHASE, NONE
    }

    private PetState state;
    
    /// <summary>
    /// 現在のAIが動いたいるかどうか
    /// </summary>
    private bool isActive;

    /// <summary>
    /// パーティクルやモーション等のキャラクター動作管理者
    /// </summary>
    protected ActionController actionController;

    void Start()
    {
    }

    IEnumerator FSM()
    {
        // This flag flips after every yield, so state handlers run on alternate frames and the
        // frames in between do nothing.
        bool update = true;
        while (isActive)
        {
            if (update)
            {
                switch (state)
                {
                    case PetState.INIT:
                        InitStriker();
                        break;
                    case PetState.IDLE:
                        Idle();
                        break;
                    case PetState.APPEAR:
                        break;
                    case PetState.CHASE:
                        Chase();
                        break;
                    default:
                        break;
                }
            }
            
            update = !update;
            yield return null;
        }
    }

    public void ActivateAI()
    {
        // The guard stops a second FSM coroutine from starting while one is already running.
        if (!isActive)
        {
            isActive = true;
            state = PetState.INIT;
            StartCoroutine(FSM());
        }
    }

    public void DeactivateAI()
    {
        if (isActive)
        {
            isActive = false;
            state = PetState.NONE;
        }
    }

    private void InitStriker()
    {
        actionController = gameObject.GetComponent<ActionController>();
        state = PetState.IDLE;
    }

    private void Idle()
    {
        // While the current action is still playing, Idle leaves the state unchanged and tries
        // again two frames later.
        if (isActing())
        {
            return;
        }

        if (parentTr == null)
        {
            parentTr = GetComponent<PetController>().PlayerTr;

            // アリーナまたはライバル戦の場合は既に転送済みなので、ここでは転送しない
            if (parentTr != null
                && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.ARENA
                && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.RIVAL_BATTLE)
            {
                // This puts the pet two units behind the player, and only on the pass where
                // parentTr is first found.
                transform.localPosition = parentTr.localPosition - parentTr.forward * 2;
            }
        }

        if (parentTr == null)
        {
            state = PetState.IDLE;
            actionController.StartAction("Stand", Vector3.zero);
        }
        else
        {
            float length = GetPathLength(parentTr.position);
            // The thresholds give four bands: under 2 plays Stand, 2 up to 4 keeps the current
            // action, over 6 warps the pet behind the player, and 4 to 6 chases. For example, a
            // length of 5 selects CHASE.
            if (length < MIN_DISTANCE_TO_MOVE - 2)
            {
                actionController.StartAction("Stand", Vector3.zero);

                state = PetState.IDLE;
            }
            else if (length < MIN_DISTANCE_TO_MOVE)
            {
                state = PetState.IDLE;
            }
            else if (length > MAX_DISTANCE_TO_MOVE)
            {
                this.transform.position = parentTr.position - parentTr.forward * 2;
                state = PetState.IDLE;
            }
            else
            {
                state = PetState.CHASE;
            }
        }
    }

    private void Chase()
    {
        // NavMesh上の位置に補正する
        NavMeshHit hit;
        NavMesh.SamplePosition(transform.position, out hit, 2.0f, 1);
        NavMeshHit moveHit;
        NavMesh.SamplePosition(parentTr.position, out moveHit, 2.0f, 1);

        NavMeshPath path = new NavMeshPath();
        NavMesh.CalculatePath(hit.position, moveHit.position, NavMesh.AllAreas, path);

        // The corners include the start and end points, so more than two corners means the path
        // has at least one bend.
        if (path.corners.Length > 2)
        {
            // 始点から２番目の座標と、次の座標の間であったら、次の座標を
            //　見続けていると頭カクカクのおかしな動きが発生するため、
            // 始点から１番目の座標と、次の座標に移動してから、目的地を見る、
            // 座標に移動する
            if (Vector3.Distance(path.corners[1], this.gameObject.transform.position) < 2f)
            {
                Move(path.corners[2] - transform.position);
            }
            else
            {
                Move(path.corners[1] - transform.position);
            }

        }
        else
        {
            // With two or fewer corners, the pet runs straight toward the player.
            Move(parentTr.position - this.transform.position);
        }

        // Chase falls back to IDLE below 4. It never warps, even when the player is farther than
        // 6, until Idle runs again.
        if (GetPathLength(parentTr.position) < MIN_DISTANCE_TO_MOVE)
        {
            state = PetState.IDLE;
        }
    }

    /// <summary>
    /// 目標位置までの経路の距離を計算する
    /// </summary>
    /// <returns></returns>
    private float GetPathLength(
         Vector3 targetPosition)
    {
        // アリーナまたはライバル戦の場合は経路計算をせず、
        // 常に近くにいるものとして扱う
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA 
            || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE)
        {
            // A length of 1 is under the Stand threshold of 2, so Idle always plays Stand in these
            // stages.
            return 1;
        }

        // NavMesh上の位置に補正する
        NavMeshHit hit;
        NavMesh.SamplePosition(transform.position, out hit, 2.0f, 1);
        NavMeshHit moveHit;
        NavMesh.SamplePosition(targetPosition, out moveHit, 2.0f, 1);

        NavMeshPath path = new NavMeshPath();
        NavMesh.CalculatePath(hit.position, moveHit.position, NavMesh.AllAreas, path);

        // The array holds the pet position, then every corner, then the target, and the loop below
        // sums the gaps between them. If no corners are found, the result is the straight-line
        // distance.
        Vector3[] pos = new Vector3[path.corners.Length + 2];
        pos[0] = this.transform.position;
        pos[pos.Length - 1] = targetPosition;
        for (int i = 0; i < path.corners.Length; ++i)
        {
            pos[i + 1] = path.corners[i];
        }

        float length = 0;
        for (int i = 0; i < pos.Length - 1; ++i)
        {
            length += Vector3.Distance(pos[i], pos[i + 1]);
        }

        return length;
    }

    /// <summary>
    /// 原点から、引数で渡した方向へ向かって移動する
    /// </summary>
    /// <param name="direction">移動する方向</param>
    protected void Move(Vector3 direction)
    {
        direction = direction.SetY(0);
        actionController.StartAction("Run", direction);
    }

    /// <summary>
    /// モーションやパーティクルが動いているかどうか
    /// </summary>
    /// <returns>動いている場合はtrue</returns>
    private bool isActing()
    {
        // The pet counts as acting while the current action's PlayTime is above zero.
        return actionController.GetActionData(actionController.CurrentActionId).PlayTime > 0;
    }

}
