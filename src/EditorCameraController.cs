/*
 * Orbit camera for the editor preview that circles, zooms and pans around a pivot, either a
 * followed bone or a stored ground point. Follow parents the camera to the target's UI_Bone child,
 * and Stop detaches it while keeping the last pivot. Awake publishes the shared instance.
 */
using UnityEngine;

public class EditorCameraController : MonoBehaviour
{

	public static EditorCameraController instance;

	private bool follow;
	private static readonly float CameraBaseY = 3;
	private Transform targetTr;

	private float _offsetY;

	public float offsetY
	{
		get { return _offsetY; }
		set
		{
		_offsetY = value;
			transform.position = new Vector3(transform.position.x, CameraBaseY + _offsetY, transform.position.z);
		}
	}


	private Vector3 targetGroundPosition;

	/// <summary>
	/// Pivot sits at height offsetY, with x and z from the followed bone or else from
	/// targetGroundPosition.
	/// </summary>
	private Vector3 targetPosition
	{
		get
		{
			return targetTr ? new Vector3(targetTr.position.x, offsetY, targetTr.position.z) : new Vector3(targetGroundPosition.x, offsetY, targetGroundPosition.z);
		}
	}
	private Transform tr;

	public void Follow(GameObject target)
	{
		offsetY = 0;
		targetTr = target.transform.Find("UI_Bone");
		follow = true;
		tr.forward = (targetPosition - tr.position).normalized;
		tr.parent = targetTr;

	}

	public void Stop()
	{
		// Keeps the pivot where the followed bone was, so orbiting continues around the same
		// point.
		targetGroundPosition = targetTr != null ? targetPosition : Vector3.zero;
		targetTr = null;
		follow = false;
		gameObject.transform.parent = null;
	}

	void Awake ()
	{
		instance = this;
		tr = transform;

		targetGroundPosition = Vector3.zero;
	}
	
	void LateUpdate ()
	{
		//鼠标滚轮控制是否视野放大缩小
		if (Input.GetAxis("Mouse ScrollWheel") > 0)
		{
			// Scales the distance to the pivot, e.g. 10 units becomes 9.8 on scroll up and 10.2 on
			// scroll down.
			tr.position = (tr.position - targetPosition) * 0.98f + targetPosition;
		}
		else if (Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			tr.position = (tr.position - targetPosition) * 1.02f + targetPosition;
		}

		float x = Input.GetAxis("Mouse X");
		float y = Input.GetAxis("Mouse Y");

		if (x > 0 || x < 0)
		{
			if (Input.GetMouseButton(1))
			{
				tr.RotateAround(targetPosition, Vector3.up, x *2);		
			}
			
		}
		if (y > 0 || y < 0)
		{
			if (Input.GetMouseButton(1))
			{
				tr.RotateAround(targetPosition, tr.right, -y*2);
			}
		}

		if (y > 0 || y < 0)
		{
			if (Input.GetMouseButton(0))
			{
				offsetY -= y * 0.5f;
			}
		}

		if (x > 0 || x < 0)
		{
			if (Input.GetMouseButton(0) && !follow)
			{
				// Moves the pivot and the camera together, so the orbit centre stays at the same
				// place relative to the camera.
				targetGroundPosition -= tr.right * x * 0.5f;
				tr.position -= tr.right * x * 0.5f;
			}
		}
	}
}
