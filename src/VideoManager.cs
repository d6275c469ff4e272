using System.IO;
using UnityEngine;

/// <summary>
/// 동영상 파일 위치. 서버의 videoDownloadUrl에서 받은 동영상은 persistentDataPath에 "이름.mp4"로 둔다.
/// </summary>
public class VideoManager : SingletonMonoBehaviour<VideoManager>
{
	const string VIDEO_EXTENSION = ".mp4";

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// videoName의 동영상 파일 경로. 예: "Kritika_Mobile_Intro" → persistentDataPath/Kritika_Mobile_Intro.mp4
	/// </summary>
	public string GetVideoPath(string videoName)
	{
		return Path.Combine(Application.persistentDataPath, videoName + VIDEO_EXTENSION);
	}
}
