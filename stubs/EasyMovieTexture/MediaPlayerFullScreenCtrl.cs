// Stand-in for the Easy Movie Texture video plug-in: MediaPlayerFullScreenCtrl. No video device here: a movie ends on the next frame.
using UnityEngine;

public class MediaPlayerFullScreenCtrl : MonoBehaviour
{
	public delegate void VideoEnd();

	public VideoEnd callBackMethods;

	string url;

	public void Play(string url)
	{
		this.url = url;
	}

	void Update()
	{
		if (url == null)
			return;
		url = null;
		if (callBackMethods != null)
			callBackMethods();
	}
}
