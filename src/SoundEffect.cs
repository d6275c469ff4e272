/*
 * Plays a one-shot sound through SoundManager once its start delay elapses, using the delay, clip
 * path and volume from the runtime sound table. Play disables the effect right after starting the
 * sound, so later Update calls return false. LateUpdate stops the returned source once elapsed
 * time passes EndTime.
 */
using UnityEngine;
using StaticData;

/// <summary>
/// Sound Effect.
/// </summary>
public class SoundEffect : SingleEffect
{
    private StaticData.SoundRuntimeEffect soundEffectInfo;
    private AudioSource soundEffect = null;

    public SoundEffect(GameObject owner, StaticData.Effect effectInfo, float spdFactor)
        : base(owner, effectInfo, spdFactor)
    {
        InitializeEffect(owner, effectInfo.EffectId);
        // Runs after the base constructor has set Enabled, so a zero start delay plays the sound
        // here.
        Update(0);
    }

    private void InitializeEffect(GameObject owner, string effectId)
    {
        soundEffectInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.soundRuntimeEffectInfo[effectId];
        if (soundEffectInfo == null)
            return;

        // The sound table's delay replaces the one the base constructor copied from effectInfo.
        startTime = soundEffectInfo.StartTime;
    }

    public override void LateUpdate()
    {
        if (elpasedTime > soundEffectInfo.EndTime && soundEffect != null)
        {
            soundEffect.Stop();
        }
    }

    protected override void Play()
    {
        soundEffect = SingletonMonoBehaviour<SoundManager>.Instance.PlaySfx(soundEffectInfo.DefaultEffectPath, soundEffectInfo.Volume);
        Enabled = false;        // 그냥 플레이만 하므로..
    }

    protected override void InitFunc(GameObject owner, StaticData.Effect effectInfo)
    {
        InitializeEffect(owner, effectInfo.EffectId);
    }

    protected override bool UpdateFunc()
    {
        return Enabled;
    }

    public override void Stop()
    {
    }
}
