/// <summary>
/// 스테이지 전투용 스테이터스 계산 (방어구 데미지 감소율, 치명타 적중율, 전투력). StageStatusCalculator 가 구현한다.
/// </summary>
public interface StatusCalculator
{
}
