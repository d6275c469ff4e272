/*
 * Turns horizontal drags into yaw. Each drag rotates every registered target, or this object
 * itself when no targets have been added.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseDragWheelController : MonoBehaviour
{
	private void Start()
	{
		this.mTrans = base.transform;
	}

	private void OnDrag(Vector2 delta)
	{
		// Clearing the notification means that releasing the touch after a drag sends no click.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		if(this.targetList.Count > 0)
		{
			for(int i = 0; i < this.targetList.Count; i++)
			{
				if(this.targetList[i] != null)
				{
					// Pre-multiplying yaws about the parent's Y axis; with speed 1, a delta.x of
					// 10 turns -5 degrees.
					this.targetList[i].localRotation = Quaternion.Euler(0f, -0.5f * delta.x * this.speed, 0f) * this.targetList[i].localRotation;
				}
			}
		}
		else
		{
			this.mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * this.speed, 0f) * this.mTrans.localRotation;
		}
	}

	public void AddTarget(Transform _target)
	{
		this.targetList.Add(_target);
	}

	private Transform mTrans;

	public float speed = 1f;

	private List<Transform> targetList = new List<Transform>();
}
