/// <summary>
/// Evaluates the data-driven activation conditions used by skills. A condition named None always
/// holds, and an HP condition compares the owner's health, either absolute or as a fraction of
/// total, against a value using a named operator. Any other name, a null condition or an unknown
/// operator evaluates to false. A separate helper rolls a probability against Unity's random value.
/// </summary>
public class SkillActivationInfoChecker
{
    const string ConditionNone = "None";
    const string ConditionNameHp = "HP";
    const string ConditionOpGT = "GreaterThan";
    const string ConditionOpLT = "LessThan";
    const string ConditionOpEQ = "Equal";

    public static bool CheckActivationCondition(StaticData.ActivationCondition condition, ObjectBase ob)
    {
        if (condition == null)
            return false;
        
        bool b = false;

        if (condition.conditionName == SkillActivationInfoChecker.ConditionNone)
        {
            b = true;
        }
        else if(condition.conditionName == SkillActivationInfoChecker.ConditionNameHp)
        {
            b = SkillActivationInfoChecker.CheckConditionHp(condition, ob);
        }
        return b;
    }

    /// <summary>
    /// Passes when a random value between 0 and 1 is at most value, so a value of 1 or more always
    /// passes and a negative value never does.
    /// </summary>
    public static bool CheckProbability(float value)
    {
        var result = UnityEngine.Random.value <= value;
        return result;
    }

    static bool CheckConditionHp(StaticData.ActivationCondition condition, ObjectBase ob)
    {
        float target = 0;

        // With isRate set, HP is compared as a fraction: 300 of 1000 gives 0.3, which passes
        // LessThan 0.5.
        if (condition.isRate)
        {
            target = ob.CurrentHealthPoint / ob.TotalHealthPoint;
        }
        else
        {
            target = ob.CurrentHealthPoint;
        }

        return CheckConditionOp(condition.conditionOp, target, condition.conditionValue);
    }

    private static bool CheckConditionOp(string op, float value, float stand)
    {
        var result = false;
        if (op == SkillActivationInfoChecker.ConditionOpEQ)
        {
            // Exact float comparison, so Equal holds only for identical values.
            result = value == stand;
        }
        else if (op == SkillActivationInfoChecker.ConditionOpGT)
        {
            result = value > stand;
        }
        else if (op == SkillActivationInfoChecker.ConditionOpLT)
        {
            result = value < stand;
        }

        return result;
    }
}
