/*
 * Spawns a temporary line from a prefab loaded once in Init; DrawLine does nothing if that prefab
 * did not load.
 */
using UnityEngine;

public class DebugLineRenderer : SingletonMonoBehaviour<DebugLineRenderer>
{
    private GameObject debugLinePrefab = null;

    public override void Init()
    {
        debugLinePrefab = Resources.Load<GameObject>("UI/DebugLine");
    }

    public void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        if (!debugLinePrefab)
        {
            return;
        }

        GameObject line = GameObject.Instantiate(debugLinePrefab) as GameObject;
        LineRenderer lineRenderer = line.GetComponent<LineRenderer>();

        // Both ends are placed at a fixed y of 0.5, whatever height they are given.
        start = new Vector3(start.x, 0.5f, start.z);
        end = new Vector3(end.x, 0.5f, end.z);

        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, end);

        lineRenderer.SetColors(color, color);
        // The line object is destroyed after duration seconds.
        GameObject.Destroy(line, duration);
    }
}
