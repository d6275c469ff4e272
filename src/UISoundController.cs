/*
 * Plays a UI sound effect on this GameObject, either by instantiating a prefab loaded through the
 * asset bundle manager or by popping an instance from the effect pool. Paths with a "/{0}/"
 * segment get the current language, then "en" if nothing is found. Play needs soundPrefab, loaded
 * by the prefabName setter or Start; PlayFromPool starts a countdown that Update uses to finish
 * the pooled effect.
 */
using System;
using Locale;
using UnityEngine;

public class UISoundController : MonoBehaviour
{
	public GameObject soundPrefab;

	public string _prefabName;

	private GameObject instance;

	private float playTime = -1f;

	/// <summary>
	/// A null or empty name is ignored, and the same name again reloads only when soundPrefab is
	/// missing.
	/// </summary>
	public string prefabName
    {
		get
		{
			return _prefabName;
		}
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			if (_prefabName == value && soundPrefab != null)
			{
				return;
			}
			_prefabName = value;
			if (value.Contains("/{0}/"))
			{
				_prefabName = string.Format(value, Locale.Locale.CurrentLanguage());
			}
			soundPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(_prefabName + ".prefab");
			if (soundPrefab == null)
			{
				// A name without "{0}" formats to itself, so this retry repeats the same load.
				_prefabName = string.Format(value, "en");
				soundPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(_prefabName + ".prefab");
				if (soundPrefab == null)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Total duration is playTime times Repeat, so 0.5 s repeated 3 times gives 1.5; it is -1
	/// without an instance or effect component.
	/// </summary>
	public float soundLength
    {
		get
        {
			if (instance == null)
            {
				return -1f;
            }
			FenberixEffectSystem component = instance.GetComponent<FenberixEffectSystem>();
			if (component == null)
            {
				return -1f;
            }
			return component.playTime * (float)component.Repeat;
        }
    }

	/// <summary>
	/// True only when the prefab root has an effect system and a direct child has a sound
	/// controller.
	/// </summary>
	private bool IsSoundEffect()
	{
		if (soundPrefab.GetComponent<FenberixEffectSystem>() == null)
		{
			return false;
		}
		foreach (Transform transform in soundPrefab.transform)
		{
			if (transform.gameObject.GetComponent<FenberixSoundController>())
			{
				return true;
			}
		}
		return false;
	}

	public void PlayFromPool(string path)
	{
		string path2 = path;
		if (path.Contains("/{0}/"))
		{
			path2 = string.Format(path, Locale.Locale.CurrentLanguage());
		}
		this.instance = FenberixEffectPool.instance.Pop(path2);
		if (this.instance == null)
		{
			path2 = string.Format(path, "en");
			this.instance = FenberixEffectPool.instance.Pop(path2);
			if (this.instance == null)
			{
				return;
			}
		}
		FenberixEffectSystem component = this.instance.GetComponent<FenberixEffectSystem>();
		component.Attach(base.gameObject);
		// Play never sets this countdown, so only pooled instances are finished by Update.
		this.playTime = component.playTime * (float)component.Repeat;
	}

	public void Play()
	{
		if (soundPrefab == null || !IsSoundEffect())
		{
			return;
		}
		// The earlier instance is finished and destroyed so a restart does not leave it alive.
		if (this.instance != null)
		{
			this.instance.GetComponent<FenberixEffectSystem>().FinishEffect(true);
			UnityEngine.Object.DestroyImmediate(this.instance);
		}
		this.instance = UnityEngine.Object.Instantiate<GameObject>(soundPrefab);
		this.instance.GetComponent<FenberixEffectSystem>().Attach(base.gameObject);
	}

	private void Stop()
	{
		if (this.instance != null && this.instance.GetComponent<FenberixEffectSystem>() != null)
		{
			this.instance.GetComponent<FenberixEffectSystem>().FinishEffect(base.gameObject);
		}
	}

	private void Start()
	{
		// A serialized name is loaded as is, with no language substitution or "en" fallback.
		if (soundPrefab == null && !string.IsNullOrEmpty(_prefabName))
		{
			soundPrefab = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(_prefabName + ".prefab");
		}
	}

	private void Update()
	{
		if (this.playTime > 0f && this.instance != null)
		{
			this.playTime -= Time.deltaTime;
			// After this, playTime stays negative, so the countdown idles until the next
			// PlayFromPool.
			if (this.playTime < 0f)
			{
				this.instance.GetComponent<FenberixEffectSystem>().FinishEffect(base.gameObject);
				this.instance = null;
			}
		}
	}
}
