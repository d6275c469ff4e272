/*
 * Adds an IsClassOf check to ClassData.ClassType that relates class codes through fixed numeric
 * offsets of 100 and 200.
 */
namespace StaticData
{
    public static class ClassDataClassTypeExtensions
    {
        /// <summary>
        /// 基底クラスか調べる
        /// </summary>
        /// <param name="classType">クラス</param>
        /// <param name="baseClass">調べる基底クラス</param>
        /// <returns>基底クラスならtrue</returns>
        public static bool IsClassOf(this ClassData.ClassType classType, ClassData.ClassType baseClass)
        {
            // An exact match always passes. Otherwise only one offset is tried: 205 against 5
            // gives 205-200=5, so true; 105 against 5 is true; 205 against 105 is false.
            if (classType.Equals(baseClass))
            {
                return true;
            }
            else if ((int) classType >= 200)
            {
                //Exジョブは200を引くと下位ジョブになる
                return ((int) classType - 200) == (int) baseClass;
            }
            else
            {
                //それ以外は100を引くと基底クラスになる
                return ((int) classType - 100) == (int) baseClass;
            }
        }
    }
}
