/*
 * Unity component exposing a bone GameObject, with a private playback flag and timestamp.
 */
using UnityEngine;



public class MeshEffectEditor : MonoBehaviour
{
    private bool playing = false;
    private double lastUpdateTime = 0;
    public GameObject bone;

    public MeshEffectEditor()
    {
    }
}
