/*
 * Turns an input direction into a world-space direction relative to the camera's view of the
 * player, and projects world points into screen pixels.
 */
using UnityEngine;

/// <summary>
/// Camera에 관련한 기능들을 모아두는 유틸 클래스입니다.
/// </summary>
public static class CameraUtil
{
    public static Vector3 GetWorldDirection(Vector3 direction, Transform player, Transform camera)
    {
        Vector3 forward = player.position - camera.position;
        forward.y = 0.0f;
        forward = forward.normalized;
        // Right is the flattened forward turned a quarter turn about Y, so forward (0,0,1) gives
        // right (1,0,0); direction.y is ignored and the result is not renormalized.
        Vector3 right = new Vector3(forward.z, 0.0f, -forward.x);
        forward = direction.x * right + direction.z * forward;
        return forward;
    }
    public static Vector3 ConvertToScreenSpace(Vector3 worldVector,Camera screenCamera)
    {
        return  screenCamera.WorldToScreenPoint(worldVector);
    }
}
