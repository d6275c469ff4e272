using UnityEngine;

/// <summary>
/// Despite the file's Manager folder, this is a plain static helper.
/// </summary>
public class MathUtil
{
    /// <summary>
    /// prob를 기준으로 성공지점을 판정함.
    /// </summary>
    /// <param name="min">Min</param>
    /// <param name="max">Max</param>
    /// <param name="prob">Prob</param>
    public static bool RandomSuccess(float min, float max, float prob)
    {
        if (min == prob) return false;
        if (max == prob) return true;
        if (prob < min && prob > max) return false;

        if (min == max) return true;

        // Succeeds when prob is at least a random value drawn from the float range min to max. For
        // example, min 0, max 100 and prob 30 succeed about 30% of the time.
        return prob >= Random.Range(min, max);
    }
}
