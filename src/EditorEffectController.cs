using UnityEngine;
#if UNITY_EDITOR

using UnityEditor;

#endif

public class EffectEditor : MonoBehaviour
{
    private bool playing;
    public GameObject bone;
    private double lastUpdateTime;
}

public class EffectEditorInputHandler : MonoBehaviour
{
    private bool mouseDown = false;
    private float rotationFactor = 0;
    private Transform target;


    public EffectEditorInputHandler ()
    {
    }

    private double lastStartTime = 0;

    private bool started = false;
}
