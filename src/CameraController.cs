using UnityEngine;
using StaticData;

/// <summary>
/// The object tagged "CameraController" that holds the main camera. Besides the orbit camera
/// (PlayerCamera on the player), it plays camera-path animations: TurnOnPath takes a
/// CameraAnimationInfo, plays its clip around the player and steps the field of view through its
/// keys; TurnOffPath (or the clip's end) hands the camera back to PlayerCamera.
/// </summary>
public class CameraController : MonoBehaviour
{
	public Camera mainCamera;
	public Animation pathAnimation;

	private Transform playerTr;
	private bool isPathOn;
	private bool followPlayer;
	private float pathTime;
	private float pathLength;
	private float defaultFov;
	private CameraAnimationInfo currentInfo;

	void Awake()
	{
		if (mainCamera == null)
			mainCamera = GetComponentInChildren<Camera>();
		if (pathAnimation == null)
			pathAnimation = GetComponentInChildren<Animation>();
		if (mainCamera != null)
			defaultFov = mainCamera.fieldOfView;
	}

	public void SetPlayerTr(Transform tr)
	{
		playerTr = tr;
	}

	public void PlayerSet(GameObject player)
	{
		SetPlayerTr(player != null ? player.transform : null);
	}

	private Transform PlayerTr
	{
		get
		{
			if (playerTr == null)
			{
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				if (player != null)
					playerTr = player.transform;
			}
			return playerTr;
		}
	}

	private void SetPlayerCameraActive(bool active)
	{
		if (PlayerTr == null)
			return;
		PlayerCamera playerCamera = PlayerTr.GetComponent<PlayerCamera>();
		if (playerCamera != null)
			playerCamera.isActive = active;
	}

	/// <summary>
	/// message: "info" (CameraAnimationInfo) and, optionally, "move" (false keeps the path where it
	/// starts instead of carrying it along with the player).
	/// </summary>
	public void TurnOnPath(MessageData message)
	{
		CameraAnimationInfo info = message.Get("info") as CameraAnimationInfo;
		if (info == null)
			return;

		object move = message.Get("move");
		followPlayer = move == null || (bool)move;
		currentInfo = info;

		if (PlayerTr != null)
		{
			transform.position = PlayerTr.position;
			transform.rotation = PlayerTr.rotation;
		}

		AnimationStart(info.cameraAnimationPath);
	}

	public void AnimationStart(string animationPath)
	{
		SetPlayerCameraActive(false);
		if (mainCamera != null && !isPathOn)
			defaultFov = mainCamera.fieldOfView;

		isPathOn = true;
		pathTime = 0f;
		pathLength = 0f;

		if (string.IsNullOrEmpty(animationPath) || pathAnimation == null)
			return;

		string clipName = System.IO.Path.GetFileNameWithoutExtension(animationPath);
		AnimationClip clip = pathAnimation.GetClip(clipName);
		if (clip == null && SingletonMonoBehaviour<AssetBundleManagerInternal>.IsInit)
		{
			clip = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<AnimationClip>(animationPath + ".anim");
			if (clip != null)
				pathAnimation.AddClip(clip, clipName);
		}
		if (clip != null)
		{
			pathLength = clip.length;
			pathAnimation.Play(clipName);
		}
	}

	public void TurnOffPath()
	{
		if (!isPathOn)
			return;

		isPathOn = false;
		currentInfo = null;
		if (pathAnimation != null)
			pathAnimation.Stop();
		if (mainCamera != null)
			mainCamera.fieldOfView = defaultFov;

		SetPlayerCameraActive(true);
	}

	void Update()
	{
		if (!isPathOn)
			return;

		pathTime += Time.deltaTime;

		if (followPlayer && PlayerTr != null)
		{
			transform.position = PlayerTr.position;
			transform.rotation = PlayerTr.rotation;
		}

		// The last key whose time has come sets the field of view.
		if (currentInfo != null && currentInfo.fovInfoList != null && mainCamera != null)
		{
			foreach (CameraAnimationInfo.FovInfo fovInfo in currentInfo.fovInfoList)
			{
				if (fovInfo.time <= pathTime)
					mainCamera.fieldOfView = fovInfo.fov;
			}
		}

		if (pathLength > 0f && pathTime >= pathLength)
			TurnOffPath();
	}
}
