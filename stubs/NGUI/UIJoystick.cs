// Stand-in for an NGUI add-on: UIJoystick, the on-screen stick. prevPosition is the stick's last direction (-1..1 per axis);
// with no touch screen here it moves only when NGUI's drag messages reach it.
using UnityEngine;

public class UIJoystick : MonoBehaviour
{
	public Vector2 prevPosition;
	public float radius = 100f;

	Vector2 drag;

	public void ShowJoystick()
	{
		gameObject.SetActive(true);
	}

	void OnPress(bool pressed)
	{
		if (!pressed)
		{
			drag = Vector2.zero;
			prevPosition = Vector2.zero;
		}
	}

	void OnDrag(Vector2 delta)
	{
		drag += delta;
		if (drag.magnitude > radius)
			drag = drag.normalized * radius;
		prevPosition = drag / radius;
	}
}
