/// <summary>
/// 스테이지 전투용 스테이터스 계산기의 형식. StageStatusCalculator 가 이것을 바탕 형식으로 둔다 (이것을 거쳐 부르는 곳은 없다).
/// </summary>
public interface StatusCalculator
{
}
