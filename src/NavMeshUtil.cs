/*
 * Computes a unit direction from one point toward another that follows a path on the NavMesh
 * rather than a straight line.
 */
using UnityEngine;


public class NavMeshUtil {
	
	
	public static Vector3	GetDirection(Vector3 from , Vector3 to ) {
		
		var dir = Vector3.zero;
		NavMeshHit hit;
		NavMesh.SamplePosition(from, out hit, 2f, 1);
		var from2 = hit.position;
		NavMesh.SamplePosition(to , out hit, 2f, 1);
		var to2 = hit.position;
		var navPath = new NavMeshPath();
		NavMesh.CalculatePath(from2, to2, -1, navPath);
		if (navPath.corners.Length > 2)
		{
			// Corner 0 is the start, so a first turn within 2 units counts as reached and the
			// direction aims at the following corner instead.
			if (Vector3.Distance(navPath.corners[1], from) < 2)
			{
				dir = navPath.corners[2] - from;
			}
			else
			{
				dir = navPath.corners[1] - from;
			}
		}
		else
		{
			dir = to - from;
		}
		dir.Normalize();
		return dir;
	}
}
