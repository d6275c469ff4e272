using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 씬 이동. 돌아갈 씬은 PlayerManager의 씬 스택에 (씬 이름, 그 씬에 넘길 값)으로 쌓는다.
/// 스택의 맨 위는 지금 씬의 항목이고, 그 아래가 돌아갈 씬이다.
/// </summary>
public static class SceneLoader
{
	/// <summary>
	/// scene으로 간다.
	/// param: 도착한 씬이 GetPrevScene().Value로 읽는 값.
	/// addStack: 돌아올 수 있게 쌓는다 (돌아올 곳은 backScene, 없으면 지금 씬).
	/// clearStack: 먼저 스택을 비운다.
	/// </summary>
	public static void Load(string scene, string param = null, bool addStack = false, bool clearStack = false, string backScene = null)
	{
		PlayerManager playerManager = SingletonMonoBehaviour<PlayerManager>.Instance;

		if (clearStack)
		{
			playerManager.ClearAllSceneStack();
		}

		if (addStack)
		{
			string from = string.IsNullOrEmpty(backScene) ? Application.loadedLevelName : backScene;
			if (!string.IsNullOrEmpty(from) && from != scene && playerManager.GetPrevScene().Key != from)
			{
				playerManager.SetPrevSceneStack(from, null);
			}
			playerManager.SetPrevSceneStack(scene, param);
		}
		else if (param != null)
		{
			// 맨 위가 이미 그 씬의 항목이면 (결과 화면에서 그 씬으로 돌아갈 때) 새로 쌓지 않고 값만 바꾼다.
			if (playerManager.GetPrevScene().Key == scene)
			{
				playerManager.ForcePopPrevSceneStack();
			}
			playerManager.SetPrevSceneStack(scene, param);
		}

		Application.LoadLevel(scene);
	}

	/// <summary>
	/// 지금 씬의 항목을 내리고 그 아래 씬으로 돌아간다. 돌아갈 곳이 없으면 로비로.
	/// </summary>
	public static void LoadBack()
	{
		PlayerManager playerManager = SingletonMonoBehaviour<PlayerManager>.Instance;

		KeyValuePair<string, string> top = playerManager.GetPrevScene();
		if (!string.IsNullOrEmpty(top.Key) && top.Key == Application.loadedLevelName)
		{
			playerManager.ForcePopPrevSceneStack();
			top = playerManager.GetPrevScene();
		}

		Application.LoadLevel(string.IsNullOrEmpty(top.Key) ? StaticdataConstants.SCENE_LOBBY : top.Key);
	}
}
