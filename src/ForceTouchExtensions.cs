using UnityEngine;
/// <summary>
/// 확장 메서드.
/// </summary>
public static class ForceTouchExtensions {
	/// <summary>
	/// 확장 추가 데이터를 얻습니다.
	/// </summary>
	/// <returns>확장 추가 데이터</returns>
	/// <param name="touch">인식 대상의 터치.</param>
	public static NativeTouchExtraData GetExtraData(this Touch touch)
	{
		// Data is looked up only by fingerId. The Unity Touch and NGUI UICamera.Touch overloads
		// behave the same.
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId) );
	}
	/// <summary>
	/// 확장 추가 데이터를 얻습니다.
	/// </summary>
	/// <returns>확장 추가 데이터</returns>
	/// <param name="touch">터치.</param>
	public static NativeTouchExtraData GetExtraData(this UICamera.Touch touch)
	{
		// Use this to read several fields at once; each single-value getter below makes its own
		// plugin lookup.
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId) );
	}

	/// <summary>
	/// 강도를 얻습니다. iPhone6s/Plus가 아닌 경우 일정 금액 (1.0f)가 반환됩니다.
	/// </summary>
	/// <returns>강도 (0.0f ... 1.0f)</returns>
	/// <param name="touch">인식 대상의 터치.</param>
	public static float GetForce(this Touch touch)
	{
		// Performs a fresh plugin lookup on every call. Values read through separate getters may
		// come from different lookups.
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).force );
	}

	/// <summary>
	/// 강도를 얻습니다. iPhone6s/Plus가 아닌 경우 일정 금액 (1.0f)가 반환됩니다.
	/// </summary>
	/// <returns>강도 (0.0f ... 1.0f)</returns>
	/// <param name="touch">터치.</param>
	public static float GetForce(this UICamera.Touch touch)
	{
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).force );
	}

	/// <summary>
	/// 최대 강도를 얻습니다. iPhone6s/Plus가 아닌 경우 -1.0f가 반환됩니다.
	/// </summary>
	/// <returns>최대 강도 (0.0f ... 1.0f)</returns>
	/// <param name="touch">인식 대상의 터치.</param>
	public static float GetMaxForce(this Touch touch)
	{
		// A result of -1 is outside the documented range and means no pressure data. Check for it
		// before dividing force by maxforce.
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).maxforce );
	}

	/// <summary>
	/// 최대 강도를 얻습니다. iPhone6s/Plus가 아닌 경우 -1.0f가 반환됩니다.
	/// </summary>
	/// <returns>최대 강도 (0.0f ... 1.0f)</returns>
	/// <param name="touch">터치.</param>
	public static float GetMaxForce(this UICamera.Touch touch)
	{
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).maxforce );
	}

	/// <summary>
	/// 반경을 얻습니다.
	/// </summary>
	/// <returns>반경 (0.0f ...)</returns>
	/// <param name="touch">인식 대상의 터치.</param>
	public static float GetRadius(this Touch touch)
	{
		// A radius of -1 is the unset default, below the documented range of 0 and up, so treat it
		// as missing.
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).radius );
	}

	/// <summary>
	/// 반경을 얻습니다.
	/// </summary>
	/// <returns>반경 (0.0f ...)</returns>
	/// <param name="touch">터치.</param>
	public static float GetRadius(this UICamera.Touch touch)
	{
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).radius );
	}

	/// <summary>
	/// 반경의 허용 오차를 얻습니다.
	/// </summary>
	/// <returns>반경의 허용 오차 (0.0f ...)</returns>
	/// <param name="touch">인식 대상의 터치.</param>
	public static float GetRadiusTolerance(this Touch touch)
	{
		// The tolerance defaults to 0, which cannot be told apart from a real reading of 0.
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).radiusTolerance );
	}

	/// <summary>
	/// 반경의 허용 오차를 얻습니다.
	/// </summary>
	/// <returns>반경의 허용 오차 (0.0f ...)</returns>
	/// <param name="touch">터치.</param>
	public static float GetRadiusTolerance(this UICamera.Touch touch)
	{
		return( ForceTouchPlugin.GetTouchExtraData(touch.fingerId).radiusTolerance );
	}

}
