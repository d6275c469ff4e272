/*
 * Sets this object's y to zero every frame and keeps its x and z.
 */
using UnityEngine;

public class GroundAnchor : MonoBehaviour
{
	void Update()
	{
		var pos = transform.position;
		pos.y = 0;
		transform.position = pos;
	}
}
