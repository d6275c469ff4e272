/// <summary>
/// Holds one hit's damage and skill id along with a snapshot of the attacker; when no attacker is
/// given, AttackInfo keeps its defaults of instance 0, empty id, EVENT rank and level 1.
/// </summary>
public class DamageInfo
{
    public AttackInfo attackInfo;
    public float damage;
    public string skillId;

    public DamageInfo(ObjectBase attacker, float _damage, string _skillId)
    {
        attackInfo = new AttackInfo();
        ReadAttacker(attacker);
        damage = _damage;
        skillId = _skillId;
    }

    private void ReadAttacker(ObjectBase attacker)
    {
        if (!attacker)
        {
            return;
        }

        attackInfo.instanceId = attacker.GetInstanceID();
        attackInfo.level = attacker.Level;
        attackInfo.dataId = attacker.GetDataId();
        attackInfo.rank = attacker.GetRank();
    }
}
