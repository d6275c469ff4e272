using UnityEngine;

/// <summary>
/// A pad or screen direction (x, y) as a direction on the ground plane (x, 0, z = y).
/// </summary>
public static class Vector2Extension
{
	public static Vector3 ToVector3XZ(this Vector2 value)
	{
		return new Vector3(value.x, 0f, value.y);
	}
}
