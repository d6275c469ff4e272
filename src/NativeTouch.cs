using System;
using UnityEngine;

/// <summary>
/// 네이티브 터치 인식 기능을 포함한 터치 데이터를 기억 .
/// </summary>
public class NativeTouch
{
	public int id;	// 터치의 식별 ID
	public Vector2 pos;	// 터치의 위치
	public Vector2 delta;	// 이전 frame에서 변위
	/// <summary>
	/// Not set in the constructor, so it stays at the enum default.
	/// </summary>
	public TouchPhase phase;	// 터치 상태
	public float force;	// 압력 (iPhone6s/Plus에서만 얻을 수있다)
	public float maxforce;	// 최대 압력 (iPhone6s/Plus에서만 얻을 수있다)
	public float radius;	// 터치 할 수있는 면적 반경 (iPhone6s/Plus에서만 얻을 수있다)
	public float radiusTolerance;	// 터치 영역의 반경의 허용 오차 (iPhone6s/Plus에서만 얻을 수있다)

	/// <summary>
	/// 초기화 처리가 수행 생성자.
	/// </summary>
	public NativeTouch()
	{
		// -1 marks a slot with no touch assigned.
		id = -1;
		pos = Vector2.zero;
		delta = Vector2.zero;
		// These match the NativeTouchExtraData defaults: force 1 with maxforce -1 reads as a touch
		// with no pressure data.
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
		// Omits delta and phase. Floats print with two decimals.
		return( String.Format("id: {0}, pos: {1}, force: {2:F2}, maxForce: {3:F2}, radius: {4:F2}, radiusTolerance: {5:F2}", id, pos, force, maxforce, radius, radiusTolerance) );
	}
}
