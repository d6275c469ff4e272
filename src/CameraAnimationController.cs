using UnityEngine;

/// <summary>
/// 메인 카메라에 붙어서, 카메라 경로 애니메이션(CameraController.TurnOnPath 가 재생하는 클립)이 끝난 뒤
/// 카메라의 Animation 을 멈춘다. resetTransform 이 true 이면 카메라를 부모 기준 제자리로 돌려놓고,
/// false 이면 마지막 장면의 위치를 그대로 둔다.
/// </summary>
public class CameraAnimationController : MonoBehaviour
{
	public void TurnOff(bool resetTransform)
	{
		Animation cameraAnimation = GetComponent<Animation>();
		if (cameraAnimation != null)
		{
			cameraAnimation.Stop();
		}

		if (resetTransform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
	}
}
