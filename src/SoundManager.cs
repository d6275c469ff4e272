using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 배경음(BGM) 하나와 효과음(SFX)들을 재생한다. 음소거 설정은 PlayerPrefs에 남는다.
/// 소리 파일은 Resources 경로(확장자 없이)로 찾는다.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	private const string MuteBgmKey = "MuteBgm";
	private const string MuteSfxKey = "MuteSfx";

	/// <summary>
	/// 로비 계열 화면이 공통으로 트는 배경음
	/// </summary>
	public class BgmHelper
	{
		public const string LobbyBgm = "Sound/Wave/BGM/bgm_Lobby";

		private readonly SoundManager owner;

		public BgmHelper(SoundManager owner)
		{
			this.owner = owner;
		}

		public void PlayLobbyBGM()
		{
			owner.PlayBgm(LobbyBgm);
		}
	}

	private AudioSource bgmSource;
	private readonly List<AudioSource> sfxSources = new List<AudioSource>();
	private readonly Dictionary<string, AudioClip> bgmCache = new Dictionary<string, AudioClip>();
	private BgmHelper bgmHelper;

	// 지금 틀고 있는 배경음 경로 (없으면 null)
	public string currentBgm { get; private set; }

	public bool MuteBgm { get; private set; }
	public bool MuteSfx { get; private set; }

	public BgmHelper BGMHelper
	{
		get
		{
			if (bgmHelper == null)
			{
				bgmHelper = new BgmHelper(this);
			}
			return bgmHelper;
		}
	}

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
		MuteBgm = PlayerPrefs.GetInt(MuteBgmKey, 0) == 1;
		MuteSfx = PlayerPrefs.GetInt(MuteSfxKey, 0) == 1;
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		bgmSource.playOnAwake = false;
		bgmSource.mute = MuteBgm;
	}

	/// <summary>
	/// 배경음 클립을 읽어 둔다. 없는 파일이면 null.
	/// </summary>
	public AudioClip GetBgmByName(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		AudioClip clip;
		if (!bgmCache.TryGetValue(path, out clip) || clip == null)
		{
			clip = Resources.Load<AudioClip>(path);
			bgmCache[path] = clip;
		}
		return clip;
	}

	/// <summary>
	/// 같은 배경음이 이미 나오고 있으면 그대로 둔다.
	/// </summary>
	public void PlayBgm(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		if (currentBgm == path && bgmSource.isPlaying)
		{
			return;
		}

		currentBgm = path;
		bgmSource.Stop();
		bgmSource.clip = GetBgmByName(path);
		bgmSource.mute = MuteBgm;
		bgmSource.Play();
	}

	public void StopBgm()
	{
		currentBgm = null;
		bgmSource.Stop();
	}

	/// <summary>
	/// 효과음을 한 번 튼다. 끝난 소스는 다시 쓴다. 음소거 중이면 소리 없이 재생된다.
	/// </summary>
	public AudioSource PlaySfx(string path, float volume)
	{
		AudioSource source = sfxSources.Find(s => s != null && !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			sfxSources.Add(source);
		}

		source.clip = string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
		source.volume = volume;
		source.loop = false;
		source.mute = MuteSfx;
		source.Play();
		return source;
	}

	/// <summary>
	/// 효과음을 모두 멈추고 소스를 치운다.
	/// </summary>
	public void ClearSfx()
	{
		foreach (AudioSource source in sfxSources)
		{
			if (source != null)
			{
				source.Stop();
				Destroy(source);
			}
		}
		sfxSources.Clear();
	}

	public void SetBgmMute(bool mute)
	{
		MuteBgm = mute;
		bgmSource.mute = mute;
		PlayerPrefs.SetInt(MuteBgmKey, mute ? 1 : 0);
	}

	public void SetSoundEffectMute(bool mute)
	{
		MuteSfx = mute;
		foreach (AudioSource source in sfxSources)
		{
			if (source != null)
			{
				source.mute = mute;
			}
		}
		PlayerPrefs.SetInt(MuteSfxKey, mute ? 1 : 0);
	}
}
