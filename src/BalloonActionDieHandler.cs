using UnityEngine;

public class BalloonActionDieHandler : ActionDieHandler {
    private readonly ActionInfoContainer aic;

    int deadState;

    public BalloonActionDieHandler(ActionInfoContainer aic) {
        this.aic = aic;
    }

    /// <summary>
    /// Zero means alive, allowing reuse.
    /// </summary>
    public void Reset() {
        deadState = 0;
    }
    
    public bool Update() {
        //死んだか
        bool result = true;
        // Only this path can move deadState off 0; the other checks refuse actions only after
        // Update has seen the owner dead.
        if(aic.ownerObject != null && aic.ownerObject.isDead) {
            DyingMsg();
            //アクション開始をリフューズさせる
            result = false;
        }
        return result;
    }

    public bool PreprocessAction(StaticData.ActionData action) {
        //死んでいるならすべて拒否
        bool result = true;
        if(deadState > 0) {
            DyingMsg();
            result = false;
        }
        return result;
    }

    /// <summary>
    /// 行動可能か
    /// </summary>
    /// <param name="actionId">行動のID</param>
    /// <returns></returns>
    public bool AllowState(string actionId) {
        return deadState == 0;
    }

    public bool UpdateAction(string actionId) {
        //死んでいるならすべて拒否
        if(deadState > 0) {
            DyingMsg();
            return false;
        }
        return true;
    }

    protected void DyingMsg() {
        // Only the first call notifies behaviours; deadState then stays 3 until Reset, so later
        // refusals never repeat OnDieObject.
        if(deadState < 3) {
            deadState = 3;
            //消滅開始を宣言したので。
            ObjectBase[] list = aic.ownerObject.gameObject.GetComponents<ObjectBase>();
            for(int i = 0, m = list.Length; i < m; i++) {
                list[i].OnDieObject();
            }
        }
    }
}
