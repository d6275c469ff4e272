/*
 * Supplies frame delta time scaled by a base time scale that Init resets to 1, plus the time since
 * the current level loaded.
 */
using UnityEngine;

public class TimeManager : SingletonMonoBehaviour<TimeManager>
{
    float _baseTimeScale = 1f;

    public float baseTimeScale
    {
        get { return _baseTimeScale; }
    }

    public override void Init()
    {
        _baseTimeScale = 1f;
    }
    
    public float deltaTime => Time.deltaTime * _baseTimeScale;

    public float stageTime => Time.timeSinceLevelLoad;
}
