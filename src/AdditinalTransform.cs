/*
 * Serializable holder pairing a Unity Transform with a separately stored local position.
 */
using UnityEngine;
using System;

[Serializable]
public class AdditinalTransform
{
    public Transform transform;
    public Vector3 localPosition;

    public AdditinalTransform()
    {
    }

    /// <summary>
    /// Leaves localPosition at its default zero vector rather than reading it from the transform.
    /// </summary>
    public AdditinalTransform(Transform transform)
    {
        this.transform = transform;
    }
}
