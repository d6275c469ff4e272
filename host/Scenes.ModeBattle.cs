using System;
using System.Collections.Generic;
using System.Linq;
using StaticData;
using UnityEngine;

/// <summary>
/// 모드의 전투 씬: 아레나 (씬 Arena), 팀 아레나 (Arena_02 와 그 위에 더해지는 LoadingTeamArenaStage), 몬스터 웨이브 (MW_…),
/// 시련의 탑의 맵 (OrdealTW_Map…), 월드 레이드 (WR_…). 씬마다 그 모드의 스테이지 컨트롤러와 바닥, 카메라, 그 모드가 싸우는 것
/// (아레나 상대, 웨이브의 NPC, 탑의 섹터, 레이드 보스) 을 가진다. 모드의 전투 UI (UIArenaManager …) 는 LoadingStage 에 있다.
/// </summary>
public static partial class Scenes
{
	// 모드의 스테이지 씬 이름 → 그 씬을 만드는 것
	static readonly Dictionary<string, Action<string>> modeStages = new Dictionary<string, Action<string>>
	{
		{ "Arena", BuildArenaStage },
	};

	// 카메라 경로 클립 (씬의 메인 카메라의 Animation 에 든 것) 의 길이
	const float CAMERA_CLIP_LENGTH = 2f;

	// 모드 스테이지의 뿌리: 스테이지 컨트롤러 T (씬이 주는 시작 자리), 바닥, 카메라 (CameraController 아래 메인 카메라, 그 Animation 에
	// cameraStage 의 카메라 경로 클립들과 CameraAnimationController)
	static T ModeStageRoot<T>(string scene, Vector3 playerPosition, float length, string cameraStage, out GameObject root) where T : StageBase
	{
		ProjectPhysics();
		root = new GameObject(scene);
		root.SetActive(false);
		T stage = root.AddComponent<T>();
		stage.data = new StageData { PlayerPosition = playerPosition, PlayerRotation = 0, CameraRotation = 0 };

		BoxCollider ground = Child<BoxCollider>(root, scene + "_Ground");
		ground.center = new Vector3(0, -0.5f, length / 2);
		ground.size = new Vector3(20, 1, length + 20);

		CameraController cameraController = Child<CameraController>(root, "CameraController");
		cameraController.tag = "CameraController";
		Camera camera = Child<Camera>(cameraController.gameObject, "Main Camera");
		camera.tag = "MainCamera";
		cameraController.mainCamera = camera;
		Animation clips = camera.gameObject.AddComponent<Animation>();
		if (cameraStage != null)
			foreach (CameraAnimationInfo info in StaticDataManager.Instance.stageInfo[cameraStage].CameraAnimationInfoList)
				clips.AddClip(new AnimationClip { name = info.cameraAnimationPath, length = CAMERA_CLIP_LENGTH }, info.cameraAnimationPath);
		cameraController.pathAnimation = clips;
		camera.gameObject.AddComponent<CameraAnimationController>();
		return stage;
	}

	// 아레나 (일반, 복수전, 라이벌전): 플레이어는 앞에, 상대 (ArenaOpponentController, 꺼진 채 — 스테이지가 켠다) 는 3 만큼 떨어져 마주 선다.
	// 상대는 플레이어처럼 싸우는 캐릭터다: 액션, 스킬, 명령과 자동 전투 AI.
	static void BuildArenaStage(string scene)
	{
		GameObject root;
		ArenaStageController arena = ModeStageRoot<ArenaStageController>(scene, Vector3.zero, 10, "Arena", out root);
		GameObject opponent = Fighter(root, "ArenaOpponent", "ArenaOpponent", typeof(ArenaOpponentController), typeof(ActionCommandController), typeof(AutoPlayerAiScript));
		opponent.layer = LayerMask.NameToLayer("Enemy");
		opponent.transform.position = new Vector3(0, 0, 3);
		opponent.transform.rotation = Quaternion.Euler(0, 180, 0);
		opponent.SetActive(false);
		arena.ArenaOpponentObject = opponent;
		Activate(root);
	}

	// LoadingStage 의 모드 전투 UI: 그 모드가 아니면 스스로 숨는다.
	static void BuildModeStageUi(GameObject root)
	{
		BuildArenaUi(root);
	}

	// 대미지 글이 뜨는 곳 (GaugeHpController): HP 게이지와 대미지 글의 원본
	static GameObject DamageField(GameObject parent, string name)
	{
		GaugeHpController gauges = Child<GaugeHpController>(parent, name);
		gauges.gaugeHp = EngineHost.CreatePrefab("GaugeHp");
		Gauge(gauges.gaugeHp.AddComponent<IncreaseprogressBar>());
		gauges.damageTxt = EngineHost.CreatePrefab("DamageText");
		FloatingHeader header = gauges.damageTxt.AddComponent<FloatingHeader>();
		header.label = gauges.damageTxt.AddComponent<UILabel>();
		header.labelMtPt = Child<UILabel>(gauges.damageTxt, "LabelMtPt");
		header.tweenTarget = gauges.damageTxt.transform;
		gauges.damageCriticalTxt = gauges.damageTxt;
		return gauges.gameObject;
	}

	// 아레나의 전투 UI (UIArenaManager): 양쪽의 HP, MP 게이지와 이름, 레벨, 직업 아이콘, 시간 (틀 안의 글), 카운트다운, 스킬 칸 다섯
	// (스킬 슬롯 1~4 와 초각성), 일시정지와 계속 버튼, PvP 버프 아이콘들, 결과 창 (PopupArenaResult: 대미지 줄 넷, 팀원 칸, 보상).
	// 결과 창의 검은 바탕 (buttonBlack) 을 누르면 창이 상대 고르기로 돌아간다 (OnHide).
	static void BuildArenaUi(GameObject root)
	{
		UIArenaManager arena = Child<UIArenaManager>(root, "ArenaUI");
		Give(arena, "ingameUIController", "Timer/labelTimer", "CountDown");
		GameObject panel = arena.ingameUIController;
		Child<ComboController>(panel, "Combo");
		GiveAll(panel.transform.Find("Combo").GetComponent<ComboController>());
		Child<UISprite>(panel, "CharacterBuff");
		foreach (string shopId in StaticDataManager.Instance.buffShop.Keys)
		{
			BuffData buff = StaticDataManager.Instance.buff[StaticDataManager.Instance.buffShop[shopId].BuffId];
			if (buff.Category == "PvP")
				Child<UISprite>(Child<Transform>(panel, "ArenaBuff_" + buff.Id.ToUpper()).gameObject, "Background").spriteName = buff.IconFilePath + "_off";
		}
		arena.GaugeField = DamageField(panel, "GaugeField");
		Give(arena, "skillSlotList*5", "buttonPause", "buttonPlay", "PopupArenaResult");
		for (int i = 0; i < arena.skillSlotList.Count; i++)
		{
			arena.skillSlotList[i].index = i + 1;
			Give(arena.skillSlotList[i], "skillIcon", "spriteCooldown", "labelNum", "selectedObject");
		}
		GiveAll(arena);
		foreach (IncreaseprogressBar gauge in new[] { arena.playerHp, arena.playerMp, arena.opponentHp, arena.opponentMp })
			Gauge(gauge);
		GiveAll(arena.lowHpWarningController);
		GiveAll(arena.petBuffController);
		arena.buttonPause.gameObject.AddComponent<UIButtonMessage>().target = arena.gameObject;
		arena.buttonPause.GetComponent<UIButtonMessage>().functionName = "OnControlPause";
		arena.buttonPlay.gameObject.AddComponent<UIButtonMessage>().target = arena.gameObject;
		arena.buttonPlay.GetComponent<UIButtonMessage>().functionName = "OnControlPause";
		arena.buttonPlay.gameObject.SetActive(false);
		ArenaResultPopup(arena.PopupArenaResult);
	}

	static void ArenaResultPopup(PopupArenaResult result)
	{
		result.buttonBlack = Button(result.gameObject, "ButtonBlack", result, "OnHide");
		Give(result, "damageList*4", "playerMembers*3", "playerMembersAwakenEffect*3", "playerDies*3", "opponentMembers*3", "opponentMembersAwakenEffect*3", "opponentDies*3",
			"labelCashx:UILabel", "labelScorex:UILabel");
		GiveAll(result);
		foreach (ArenaResultDamageList row in result.damageList)
		{
			GiveAll(row);
			Gauge(row.playerDamageBar);
			Gauge(row.opponentDamageBar);
		}
		foreach (GameObject member in result.playerMembers.Concat(result.opponentMembers))
		{
			Child<UISprite>(member, "IconClassType");
			Child<UILabel>(member, "LabelLevel");
		}
		GiveAll(result.PopupArenaScoreRewardInfo);
		foreach (GameObject hidden in new[] { result.labelCashx, result.labelScorex, result.PopupArenaScoreRewardInfo.gameObject, result.gameObject })
			hidden.SetActive(false);
		foreach (List<GameObject> marks in new[] { result.playerMembersAwakenEffect, result.playerDies, result.opponentMembersAwakenEffect, result.opponentDies })
			marks.ForEach(mark => mark.SetActive(false));
	}
}
