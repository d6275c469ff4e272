using System.Collections.Generic;

namespace StaticData
{
    /// <summary>
    /// Parameter tables for the combat formulas, one table per stat.
    /// </summary>
    [System.Serializable]
    public class AttackPower
    {
        /// <summary> 防御力算出テーブル </summary>
        public Table Armor;
        /// <summary> クリティカル倍率算出テーブル </summary>
        public Table Critical;
        /// <summary> 奥義強化時の加算倍率算出テーブル </summary>
        public Table ExGaugeBonusRate;
        /// <summary> クリティカル発生率(攻撃側）算出テーブル </summary>
        public Table CriticalChanceRate;
        /// <summary> 　クリティカル発生率(防御側）算出テーブル </summary>
        public Table CriticalChanceRateDef;
        /// <summary> クリティカル倍率（攻撃側）算出テーブル </summary>
        public Table CriticalDamage;
        /// <summary> クリティカル倍率(防御側）強算出テーブル </summary>
        public Table CriticalDamageDef;
        /// <summary> 攻撃反射倍率（攻撃側）算出テーブル </summary>
        public Table Thorns;
        /// <summary> 攻撃反射倍率(防御側）強算出テーブル </summary>
        public Table ThornsDef;
        /// <summary> 逃走成功率算出テーブル </summary>
        public Table EscapeSuccessRate;
        /// <summary> 追加Buff効果時間算出テーブル </summary>
        public Table AdditionalBuffDuration;
        /// <summary> 攻撃力算出テーブル </summary>
        public Table AttackDamage;
        /// <summary> 被ダメージ減算倍率算出テーブル </summary>
        public Table ReceivingDamageReduction;
        /// <summary> 攻撃力レートをスキルカテゴリで変更する </summary>
        public List<AttackPowerRateByActionCategory> APRTableByActionCategory;

        /// <summary>
        /// One formula's parameters. The result is expected to stay within Min to Max.
        /// </summary>
        [System.Serializable]
        public class Table
        {
            /// <summary> 基準値 </summary>
            public float BaseValue;
            /// <summary> 最大値 </summary>
            public float Max;
            /// <summary> 最小値 </summary>
            public float Min;
            /// <summary> 変化率 </summary>
            public float RateOfChange;
            /// <summary> 最低必要値リスト </summary>
            [System.Xml.Serialization.XmlArrayItemAttribute("MinimumDemandValue", typeof(float))]
            [System.Xml.Serialization.XmlArray("MinimumDemandValueList")]
            public List<float> MinimumDemandValueList;
        }

        /// <summary>
        /// Overrides the attack power rate for one action category.
        /// </summary>
        [System.Serializable]
        public class AttackPowerRateByActionCategory
        {
            /// <summary> スキルカテゴリ </summary>
            public ActionData.CategoryType Category;
            /// <summary> 攻撃力のレート </summary>
            public float AttackPowerRate;
        }
    }
}
