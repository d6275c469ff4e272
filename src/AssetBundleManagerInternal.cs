using System.Collections;
using System.IO;
using StaticData;
using UnityEngine;

/// <summary>
/// 게임 데이터를 읽어 주는 관리자. 정적 데이터 파일은 엔진의 Resources에서 읽는다.
/// </summary>
public class AssetBundleManagerInternal : SingletonMonoBehaviour<AssetBundleManagerInternal>
{
	public delegate void OnProgress(float progress, string label);

	public delegate void MessageHandler(string msg);

	// 번들을 내려받아 둘 곳에 남아 있어야 하는 공간 (바이트)
	public const long REQUIRED_DISK_SPACE = 50L * 1024 * 1024;

	// 번들과 정적 데이터를 다 읽었으면 true
	public bool isLoad { get; private set; }

	// 내려받을 공간이 모자라 진행할 수 없으면 true
	public bool diskError { get; private set; }

	// 기본 에셋 씬(DefaultAssetBundle)까지 읽었으면 true
	private bool initBundle = false;

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	// path는 확장자까지 쓴 파일 이름 (예: "BinaryStaticData/ItemList_b.bytes"). Resources는 확장자 없이 찾는다. 없으면 null.
	public T LoadStaticData<T>(string path) where T : Object
	{
		string extension = Path.GetExtension(path);
		return Resources.Load<T>(path.Substring(0, path.Length - extension.Length));
	}

	public bool IsInitBundle()
	{
		return initBundle;
	}

	/// <summary>
	/// 패치: 번들 서버가 없으므로 번들은 함께 실린 Resources에서 읽는다. 공간을 확인하고 정적 데이터를 읽은 뒤 isLoad를 켠다.
	/// </summary>
	public void LoadAssetBundle(OnProgress progress, MessageHandler message)
	{
		if (isLoad)
		{
			return;
		}
		StartCoroutine(LoadAssetBundleInternal(progress, message));
	}

	private IEnumerator LoadAssetBundleInternal(OnProgress progress, MessageHandler message)
	{
		diskError = !HasDiskSpace(Application.persistentDataPath, REQUIRED_DISK_SPACE);
		if (diskError)
		{
			PopupNotice.Open(PopupNotice.type.DiskSpaceFail);
			yield break;
		}

		if (message != null)
		{
			message(Locale.Locale.Localize("UI.Loading.Text"));
		}
		if (progress != null)
		{
			progress(0f, Locale.Locale.Localize("UI.Loading.Text"));
		}

		StaticDataManager staticData = SingletonMonoBehaviour<StaticDataManager>.Instance;
		yield return StartCoroutine(staticData.InitDataWithLoadingBar(progress));

		if (!staticData.isInitData)
		{
			Debug.LogError("AssetBundleManagerInternal: static data could not be loaded");
			yield break;
		}

		if (progress != null)
		{
			progress(1f, Locale.Locale.Localize("UI.Loading.Text"));
		}
		isLoad = true;
	}

	private static bool HasDiskSpace(string path, long required)
	{
		try
		{
			DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
			return drive.AvailableFreeSpace >= required;
		}
		catch (System.Exception)
		{
			// 드라이브를 알 수 없는 곳(가상 파일 시스템 등)은 확인하지 않는다.
			return true;
		}
	}

	/// <summary>
	/// 에셋 경로(확장자까지)로 번들의 에셋을 읽는다. 번들은 함께 실린 Resources이므로 확장자 없이 찾는다. 없으면 null.
	/// </summary>
	public T LoadResource<T>(string path) where T : Object
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		string extension = Path.GetExtension(path);
		return Resources.Load<T>(path.Substring(0, path.Length - extension.Length));
	}

	/// <summary>
	/// 씬을 떠날 때 그 씬의 번들에서 읽은 에셋을 내린다.
	/// </summary>
	public IEnumerator UnloadLevelBundle(string levelName)
	{
		yield return Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 기본 에셋 씬이 열리면 기본 번들이 준비된 것이다: 시작 씬으로 넘어간다.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == StaticdataConstants.DEFAULT_ASSET)
		{
			initBundle = true;
			Application.LoadLevel(StaticdataConstants.SCENE_START);
		}
	}
}
