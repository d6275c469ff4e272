/// <summary>
/// 스테이지 전투용 스테이터스 계산 (방어구 데미지 감소율, 치명타 적중율, 전투력). StageStatusCalculator 가 구현한다.
/// </summary>
public interface StatusCalculator
{
	float GetDamageReductionRate(int attackerLevel, float defenderArmor);

	float GetCriticalChanceRate(int defenderLevel, float attackerCriticalChance);

	int GetPower(int level, float attackPower, float armor, float criticalChance, float attackDamage, float receivingDamageReduction, float hp, float mp);
}
