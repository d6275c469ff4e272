using System;

/// <summary>
/// 터치 데이터 압력과 영역에 대한 정보
/// </summary>
public class NativeTouchExtraData
{
	public int id;	// 터치의 식별 ID
	public float force;	// 압력 (iPhone6s/Plus에서만 얻을 수있다)
	public float maxforce;	// 최대 압력 (iPhone6s/Plus에서만 얻을 수있다)
	public float radius;	// 터치 할 수있는 면적 반경 (iPhone6s/Plus에서만 얻을 수있다)
	public float radiusTolerance;	// 터치 영역의 반경의 허용 오차 (iPhone6s/Plus에서만 얻을 수있다)

	/// <summary>
	/// 초기화 처리가 수행 생성자.
	/// </summary>
	public NativeTouchExtraData()
	{
		// A fresh instance reads as no pressure data: force 1 and maxforce -1, which is the same
		// as NativeTouch.
		id = -1;
		force = 1.0f;
		maxforce = -1.0f;
		radius = -1.0f;
		radiusTolerance = 0.0f;
	}

	/// <summary>
	/// 문자열로 변환.
	/// </summary>
	/// <returns>문자열 </returns>
	public override string ToString()
	{
		// F2 rounds to two decimals, so a force of 0.456 prints as 0.46.
		return( String.Format("id: {0}, force: {1:F2}, maxForce: {2:F2}, radius: {3:F2}, radiusTolerance: {4:F2}", id, force, maxforce, radius, radiusTolerance) );
	}
}
