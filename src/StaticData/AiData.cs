using System.Collections.Generic;

namespace StaticData
{
    /// <summary>
    /// AI behaviour for one enemy. It combines HP, skill-use and cooldown triggers, and each
    /// trigger picks an action from its tables.
    /// </summary>
    [System.Serializable]
    public class AiData : IStaticData
    {
        /// <summary> 行動の形状 </summary>
        public CollisionShape CollisionShape;
        /// <summary> シールドの種類(アリーナ用) </summary>
        public SetShieldState.ShieldType ShiledType;
        /// <summary> HP率による発動条件 </summary>
        public List<AiHpTrigger> HpTriggerList;
        /// <summary> スキル使用回数による発動条件 </summary>
        public AiSkillUseTrigger SkillUseCountTrigger;
        /// <summary> スキルのクールダウンによる発動条件 </summary>
        public AiAllSkillCoolDownTrigger SkillCoolDownTrigger;

        /// <summary> Ai用行動情報 </summary>
        [System.Serializable]
        public class AiAction
        {
            /// <summary> 発動方式 </summary>
            public AiActionType ActionType;
            /// <summary> 距離（NORMAL＝追いかける距離、MOVE_RANDOM＝ランダム移動距離、KEEP_DISTANCE＝円の中心との距離） </summary>
            public float Distance;
            /// <summary> ダッシュ可否（移動用） </summary>
            public bool UseDash;
            /// <summary> 継続時間（移動用） </summary>
            public float Duration;
            /// <summary> 選択確率（使われない） </summary>
            public float Probability = 1.0f;

            public enum AiActionType
            {
                NORMAL,             //敵に向かって任意の距離移動する（通常はこれ）
                MOVE_RANDOM,        //移動中心の半径Distanceの(X、Z)軸に沿った長方形内でランダムに止まった位置まで移動する
                KEEP_DISTANCE,      //指定した円の中心から一定距離内に入ったら止まる移動方法で移動する
                NO_ACTION           //何もしない (トリガーだけ消費する)
            }
        }

        /// <summary>
        /// A trigger holds a default action table and a separate table for when HP is low.
        /// </summary>
        [System.Serializable]
        public abstract class AiTigger
        {
            /// <summary>
            /// 確率制行動テーブル
            /// </summary>
            public List<AiAction> DefaultProbTable;
            /// <summary>
            /// 残りＨＰ少時の行動テーブル
            /// </summary>
            public List<AiAction> LowPowerProbTable;
        }

        [System.Serializable]
        public class AiHpTrigger : AiTigger
        {
            /// <summary>
            /// Defaults to 1.0, which is full HP, when the XML gives no value.
            /// </summary>
            public float HpRate = 1.0f;
        }

        [System.Serializable]
        public class AiSkillUseTrigger : AiTigger
        {
            public int SkillCount;
        }

        [System.Serializable]
        public class AiAllSkillCoolDownTrigger : AiTigger
        {
            /// <summary> 設定された秒数の間隔で判定を行う </summary>
            public float Interval = 10.0f;
        }

        /// <summary>
        /// Values are matched by name in the XML, so renaming one breaks existing data.
        /// </summary>
        public enum AiStageType
        {
            NONE,               //設定なし
            WD_DOPPELGANGER,    //日課のデータ
            GW_OPPONENT,        //アリーナのデータ
        }


        public override void Postprocess()
        {
        }
    }
}
