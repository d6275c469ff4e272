/*
 * Base for awaken mission conditions, holding a required Count and a shallow Clone.
 */
namespace StaticData.AwakenMission.Condition
{
    /// <summary>
    /// 条件
    /// </summary>
    [System.Serializable]
    public class Base
    {
        /// <summary>
        /// Keeps 1 when the XML omits Count.
        /// </summary>
        public long Count = 1;

        public object Clone()
        {
            // MemberwiseClone copies every field of the runtime subclass, and reference fields
            // stay shared.
            return this.MemberwiseClone();
        }
    }
}
