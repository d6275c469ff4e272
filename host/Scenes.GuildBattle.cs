using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 길드 전투의 스테이지 씬: 길드 타워 층의 보스 씬 (GuildTowerFloorData.SceneName, GuildTowerStageController: 웨이브 1 에 레이드
/// 보스 하나) 과 길드전 결투 씬 (GuildTowerData.GuildWarSceneName, GuildWarStageController: 방어자 캐릭터). 그리고 모든 스테이지가
/// 같이 쓰는 LoadingStage 의 길드 전투 UI (UIGuildTowerInGameManager, UIGuildWarInGameManager: 그 스테이지에서만 켜진다).
/// </summary>
public static partial class Scenes
{
	static readonly Dictionary<string, Action<string>> guildStages = new Dictionary<string, Action<string>>
	{
		{ "Raid_TW_Health_Boss", BuildGuildTowerStage },
		{ "GuildWar_Raid_TW_Health", BuildGuildWarStage },
	};

	public static bool IsGuildStageScene(string scene)
	{
		return guildStages.ContainsKey(scene);
	}

	static void BuildGuildStage(string scene)
	{
		guildStages[scene](scene);
	}

	// 길드 전투의 무대: 꺼 둔 뿌리의 스테이지 (플레이어는 가운데, 상대는 앞쪽 +z), 윗면이 y = 0 인 바닥, 카메라
	static T GuildStageRoot<T>(string scene) where T : StageBase
	{
		ProjectPhysics();
		GameObject root = new GameObject(scene);
		root.SetActive(false);
		T stage = root.AddComponent<T>();
		stage.data = new StageData { PlayerPosition = Vector3.zero, PlayerRotation = 0, CameraRotation = 0 };
		BoxCollider ground = Child<BoxCollider>(root, scene + "_Ground");
		ground.center = new Vector3(0, -0.5f, 0);
		ground.size = new Vector3(30, 1, 30);
		CameraController cameraController = Child<CameraController>(root, "CameraController");
		cameraController.tag = "CameraController";
		Camera camera = Child<Camera>(cameraController.gameObject, "Main Camera");
		camera.tag = "MainCamera";
		cameraController.mainCamera = camera;
		return stage;
	}

	// 길드 타워 보스 씬 (씬 이름이 보스의 NPC id): 웨이브는 0 번 (시작 전) 과 1 번 (보스 하나). 보스는 웨이브 1 에 있어 숨은 채
	// 시작하고, 스테이지가 불러내 카운트다운 뒤에 깨운다. 보스의 능력치는 난이도 배율 "EASY_GuildTower" (1 배) 로: 길드 타워의
	// 보스 HP (GuildTowerInfo.GetTotalBossHP) 는 층의 몬스터 레벨의 RAID HP 그대로다.
	static void BuildGuildTowerStage(string scene)
	{
		GuildTowerStageController stage = GuildStageRoot<GuildTowerStageController>(scene);
		stage.data.NpcDifficultyStatusRatePostFix = "_GuildTower";
		stage.WaveList.Add(new StageData.MonsterWaveData { MaxEnemyCount = 0 });
		stage.WaveList.Add(new StageData.MonsterWaveData { MaxEnemyCount = 1 });
		WaveController wave = Child<WaveController>(stage.gameObject, "Wave1");
		wave.Wave = 1;
		EnemyController boss = Npc(wave.gameObject, scene, new Vector3(0, 0, 8));
		boss.Wave = 1;
		wave.EnemyList.Add(boss);
		Activate(stage.gameObject);
	}

	// 길드전 결투 씬 (씬 이름이 길드전 탑 데이터의 id): 방어자는 상대 캐릭터 (태그 ArenaOpponent, 레이어 Enemy) 로, 꺼진 채 앞쪽에
	// 플레이어를 보고 서 있다가 스테이지가 켜고 Init 을 보낸다 (GuildWarOpponentController 가 GuildWarManager 의 상대로 직업과 능력치,
	// 모델을 정한다). 카운트다운 뒤에 그 자동 전투 AI 가 플레이어에게 달려든다.
	static void BuildGuildWarStage(string scene)
	{
		GuildWarStageController stage = GuildStageRoot<GuildWarStageController>(scene);
		GameObject opponent = Fighter(stage.gameObject, "GuildWarOpponent", "ArenaOpponent", typeof(GuildWarOpponentController), typeof(ActionCommandController), typeof(AutoPlayerAiScript));
		opponent.layer = LayerMask.NameToLayer("Enemy");
		opponent.transform.position = new Vector3(0, 0, 6);
		opponent.transform.rotation = Quaternion.Euler(0, 180, 0);
		opponent.SetActive(false);
		stage.opponentObject = opponent;
		Activate(stage.gameObject);
	}

	// LoadingStage 의 길드 전투 UI (전투 UI 의 Root Panel 아래): 매니저마다 자기 오브젝트 (싱글톤은 둘째 것을 오브젝트째 지운다).
	static void GuildBattleUi(GameObject panel)
	{
		// 길드 타워: 남은 시간 (묶음 "Timer" 안, 마지막 3 초에는 묶음이 꺼지고 카운트다운이 센다), 카운트다운, 전투 중 피해 순위
		UIGuildTowerInGameManager tower = Child<UIGuildTowerInGameManager>(panel, "GuildTowerInGame");
		Give(tower, "guildTowerController", "guildTowerController/Timer/Label_Timer", "guildTowerController/CountDown", "guildTowerController/rankController", "GuildTowerClearController");
		GiveAll(tower.rankController);
		// 결과 화면 (처음엔 꺼져 있다): 성공·실패 그림, 층과 보스 이름, 남은 시간, 낸 피해, 남은 횟수, GSP, 보스 HP 게이지.
		// 누르면 (OnTouchScreen) 길드 타워로, 실패면 도움말 (성장 안내, 결과 화면이 꺼진 뒤에 뜨니 그 옆에 있다) 을 닫은 뒤에.
		GuildTowerClearController clear = tower.GuildTowerClearController;
		clear.gameObject.SetActive(false);
		Give(clear, "bossGauge");
		Gauge(clear.bossGauge);
		clear.PopupKnowhow = Child<PopupKnowhow>(tower.gameObject, "GuildTowerKnowhow");
		GiveAll(clear);
		clear.PopupKnowhow.helpType = PopupKnowhow.HelpType.Stage;
		clear.PopupKnowhow.gameObject.SetActive(false);
		Button(clear.PopupKnowhow.gameObject, "Button_Close", clear.PopupKnowhow, "OnPressedButtonClosed");
		Button(clear.gameObject, "TouchArea", clear, "OnTouchScreen");

		// 길드전: 남은 시간 (묶음 "Timer" 안), 카운트다운과 그 동안의 방어자 번호, 결과 화면 (처음엔 꺼져 있다: 승패 그림, 낸 피해와
		// 깎은 비율, 승점, GSP 칸). 결과 화면을 누르면 (OnTouchScreen) 길드전 진영으로.
		UIGuildWarInGameManager war = Child<UIGuildWarInGameManager>(panel, "GuildWarInGame");
		Give(war, "guildWarController", "guildWarController/Timer/Label_Timer", "guildWarController/CountDown", "guildWarController/defenderNo", "guildWarController/defenderNo/labelDefenderNo",
			"GuildWarRewardController");
		GuildWarRewardController reward = war.GuildWarRewardController;
		reward.gameObject.SetActive(false);
		GiveAll(reward);
		Button(reward.gameObject, "TouchArea", reward, "OnTouchScreen");
	}
}
