/*
 * Unity component exposing a bone GameObject and a publicly settable last-update time, with
 * private playback state.
 */
using UnityEngine;



public class ParticleEditor : MonoBehaviour
{
    public double lastUpdateTime { get; set; }
    
    private bool playing = false;
    private double elapsedTime = 0;
    public GameObject bone;

    public ParticleEditor()
    {
    }
}
