using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    ///  バフデータ
    /// </summary>
    [System.Serializable]
    public class BuffData : IStaticData, System.ICloneable
    {
        /// <summary>  分類 </summary>
        public string Category;

        /// <summary> バフの種類 </summary>
        public Bufftype Type;

        /// <summary> アイコンパス </summary>
        public string IconFilePath;

        /// <summary> 死亡時に解除するか </summary>
        public bool RemoveWhenDie = true;

        /// <summary> Ui表示可否 </summary>
        public bool ShowUi;

        /// <summary> 読み込むエフェクトのパスリスト </summary>
        public List<string> EffectPath;

        /// <summary> 即時発動か？ </summary>
        public bool Instant = true;

        /// <summary> レベル別の効果 </summary>
        [System.Xml.Serialization.XmlArray("Levels")]
        public List<BuffLevelData> LevelList;

        /// <summary>
        /// バフの種類
        /// </summary>
        public enum Bufftype
        {
            /// <summary>
            /// Values are matched by name in the XML. NONE is 0 and is the default.
            /// </summary>
            NONE = 0,    
            CURSE, //デバフ
            BLESS, //バフ
        }

        public enum GlobalBuffType
        {
            NONE = 0,
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>Clone結果</returns>
        public object Clone()
        {
            // LevelList and EffectPath are shared references, so changing them on the copy also
            // changes the original. Fields that are not listed take their defaults.
            return new BuffData
            {
                Category      = this.Category,
                Type          = this.Type,
                IconFilePath  = this.IconFilePath,
                RemoveWhenDie = this.RemoveWhenDie,
                ShowUi        = this.ShowUi,
                LevelList     = this.LevelList,
                EffectPath    = this.EffectPath,
                Instant       = this.Instant,
            };
        }

        public override void Postprocess()
        {
        }
    }

    /// <summary>
    /// バフのレベル別データ
    /// </summary>
    [System.Serializable]
    public class BuffLevelData
    {
        /// <summary>  バフのレベル  </summary>
        public int Level;

        /// <summary> 効果時間 </summary>
        public float Duration;

        /// <summary> 付与するステート </summary>
        [System.Xml.Serialization.XmlArray("States")]
        public List<StateBase> StateList;
        
        /// <summary>BuffStateが付与される確率。0.0か1.0を指定すると必ず成功する。0.0は初期値の仕様に合わせている。</summary>
        public float SuccessRate = 1f;
    }
}
