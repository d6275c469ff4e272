/*
 * Drives a legacy Animation component for an editor preview, playing either one clip or an ordered
 * list of clips back to back. Play and PlayGroup start playback and set totalPlayTime, Update
 * moves through the list as each clip ends, and SampleAnimation poses the model at a given time
 * and then stops. Group mode holds whenever group is non-null, and Play(string) and Stop clear it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EditorAnimationController : MonoBehaviour
{
	private bool play;
	public bool loopAnimation;

	[HideInInspector] public float totalPlayTime;
	private Animation animationComponent;
	private AnimationState currentAnimationState;

	// play multiple clip
	private List<string> group;
	/// <summary>
	/// Position in group of the clip now playing; Update and SampleAnimation both set it.
	/// </summary>
	private int currentIndexInGroup;

	/// <summary>
	/// Time across the whole group is the lengths of all earlier clips plus the current state's
	/// time, e.g. clips of 2s and 3s at index 1 with state time 0.5 give 2.5.
	/// </summary>
	public float currentAnimationTime
	{
		get
		{
			if (group == null)
			{
				return currentAnimationState.time;
			}
			else
			{
				float time = 0;
				for (int i = 0; i < currentIndexInGroup; i++)
				{
					var clip = animationComponent.GetClip(group[i]);
					time += clip.length;
				}
				return time + currentAnimationState.time;
			}
		}
	}

	private Transform bipTr;
	public bool IsPlaying()
	{
		return animationComponent ? animationComponent.isPlaying : false;
	}

	private void Start()
	{
		animationComponent = GetComponent<Animation>();
		bipTr = transform.Find("Bip01");
	}

	public void PlayGroup(List<string> list)
	{
		group = list;
		currentIndexInGroup = 0;

		play = true;
			
		totalPlayTime = 0;
		foreach (var item in group)
		{
			var clip = animationComponent.GetClip(item);
			totalPlayTime += clip.length;
		}

		PlayNext();
	}

	private void PlayNext()
	{
		if (animationComponent == null)
		{
			animationComponent = GetComponent<Animation>();
		}

		// Moves the root to the Bip01 bone's ground position, so the next clip starts where the
		// previous one left the body.
		if (bipTr != null)
		{
			Vector3 pos = bipTr.position;
			pos.y = 0f;
			transform.position = pos;
		}

		animationComponent.clip = animationComponent.GetClip(group[currentIndexInGroup]);
		animationComponent.Play(group[currentIndexInGroup]);
		currentAnimationState = animationComponent[animationComponent.clip.name];
	}

	/// <summary>
	/// In group mode t is seconds across the whole group; otherwise it is a fraction of
	/// totalPlayTime.
	/// </summary>
	public void SampleAnimation(float t)
	{
		if (group != null)
		{
			// Walks the clips subtracting their lengths, e.g. lengths 2 and 3 with t = 4 give
			// index 1 and t = 2.
			int index = 0;
			foreach (var item in group)
			{
				var clip = animationComponent.GetClip(item);
				if (t <= clip.length)
				{
					break;
				}
				else
				{
					index++;
					t -= clip.length;
				}
			}

			// A t past the group's total clamps to the end of the last clip.
			if (index >= group.Count)
			{
				index = group.Count - 1;
				t = animationComponent.GetClip(group[index]).length;
			}

			currentIndexInGroup = index;
			animationComponent.clip = animationComponent.GetClip(group[index]);
			animationComponent.Play(group[index]);
			currentAnimationState = animationComponent[group[index]];
			currentAnimationState.time = t;
		}
		else
		{
			if (!animationComponent.isPlaying)
			{
				animationComponent.Play();
			}

			currentAnimationState.time = t * totalPlayTime;
		}


		// The state is enabled only for the sample; clearing play afterwards keeps Update from
		// advancing to another clip.
		currentAnimationState.enabled = true;

		animationComponent.Sample();

		currentAnimationState.enabled = false;
		animationComponent.Stop();
		play = false;

		loopAnimation = false;
	}

	public string Play(string clipName)
	{
		// 播放clip以后就不再使用播放group
		group = null;

		if (animationComponent == null)
		{
			animationComponent = GetComponent<Animation>();
		}

		animationComponent.clip = animationComponent.GetClip(clipName);
		animationComponent.Play(clipName);

		play = true;

		currentAnimationState = animationComponent[clipName];
		totalPlayTime = currentAnimationState.length;
		return clipName;
	}

	public void Play()
	{
		if (group == null)
		{
			Play(animationComponent.clip.name);
		}
		else
		{
			PlayGroup(group);
		}
	}

	public void Pause()
	{
		currentAnimationState.speed = 0f;
	}

	public void Resume()
	{
		currentAnimationState.speed = 1f;
		animationComponent.Play();
		play = true;
	}

	/// <summary>
	/// Resets only the bookkeeping; it does not call Stop on the Animation component.
	/// </summary>
	public void Stop()
	{
		play = false;
		currentIndexInGroup = 0;
		group = null;
	}

	private void Update()
	{
		// Reaching here means the current clip has finished; at the end of the group without
		// loopAnimation nothing is restarted.
		if (play && !animationComponent.isPlaying)
		{
			if (group != null)
			{
				if (group.Count > 0)
				{
					currentIndexInGroup++;
					if (currentIndexInGroup >= group.Count)
					{
						if (loopAnimation)
						{
							currentIndexInGroup = 0;
							PlayNext();
						}
					}
					else
					{
						PlayNext();
					}
				}
			}
			else
			{
				if (loopAnimation)
				{
					animationComponent.Play();
				}
			}
		}
	}
}
