using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 홀과 로비가 Resources 에서 읽는 프리팹: 게임 코드가 그 안에서 찾는 컴포넌트와 부품만 가진다.
/// </summary>
public static partial class Scenes
{
	// 홀과 로비의 프리팹 (경로), 이 파일이 모르는 경로면 null
	static GameObject LobbyPrefab(string path)
	{
		switch (path)
		{
			case "UI/CharacterCreateSelectButton": return CharacterCreateSelectButtonPrefab();
		}
		return null;
	}

	// 만들기 화면의 직업 버튼: 누르면 (OnClick) 만들기 화면 (Panel_Create, 깨어날 때 찾는다) 의 OnButtonEvent 가 이 버튼과 함께 불린다. 직업 버튼끼리 한 묶음의 토글이다.
	static GameObject CharacterCreateSelectButtonPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("CharacterCreateSelectButton");
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<UIButton>();
		prefab.AddComponent<UIToggle>().group = 1;
		prefab.AddComponent<UIButtonMessage>().functionName = "OnButtonEvent";
		GiveAll(prefab.AddComponent<CharacterCreateSelectButton>());
		return prefab;
	}
}
