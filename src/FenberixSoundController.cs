/*
 * Plays a random clip from soundList on the object's AudioSource when the effect starts, unless
 * sound effects are muted. It stops the clip on detach and reports startTime plus the longest clip
 * as its total time.
 */
using UnityEngine;
using System.Collections.Generic;

public class FenberixSoundController : IFenberixEffectController {

    public enum PlayType
    {
        Random,
    }

    public PlayType playType;

    /// <summary>
    /// 사운드 파일 랜덤으로 뽑아서 플레이 시킴
    /// </summary>
    public List<AudioClip> soundList = new List<AudioClip> ();

    AudioSource source;

    private double startTimeInPreview = 0;

    public override void StartEffect ()
    {
        if (source == null)
        {
            source = GetComponent<AudioSource> ();
        }
		
        if (source != null)
        {
            if (source.isPlaying)
            {
                source.Stop ();
            }

            if (soundList.Count > 0)
            {
                // With integer bounds, Random.Range excludes the maximum, so any index from 0 to
                // Count - 1 can be picked.
                source.clip = soundList [Random.Range (0, soundList.Count)];
            }

            if (source.clip != null && !SingletonMonoBehaviour<SoundManager>.Instance.MuteSfx ) 
			{
				// playTime follows the chosen clip only when that clip plays; while muted, it
				// keeps its earlier value.
				playTime = source.clip.length;
                source.PlayDelayed (0);
            }
        }
    }

    public override void Detach (GameObject returnTo)
    {
        finished = true;
		
        if (source && source.isPlaying)
        {
            source.Stop ();
        }
    }
 
    public override float GetTotalPlayTime ()
    {
        if (source == null)
        {
            source = GetComponent<AudioSource> ();
        }
        float maxTime = source != null && source.clip != null ? source.clip.length : 0;
        foreach (AudioClip clip in soundList)
        {
            if (clip != null && clip.length > maxTime)
            {
                maxTime = clip.length;
            }
        }
        
        // Example: startTime 0.5 with clips of 1.2 and 2 seconds returns 2.5.
        return startTime + maxTime; 
    }
}
