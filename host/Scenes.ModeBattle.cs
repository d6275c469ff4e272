using System;
using System.Collections.Generic;
using System.Linq;
using StaticData;
using UnityEngine;

/// <summary>
/// 모드의 전투 씬: 아레나 (씬 Arena), 팀 아레나 (Arena_02 와 그 위에 더해지는 LoadingTeamArenaStage), 몬스터 웨이브 (MW_…),
/// 시련의 탑의 맵 (OrdealTW_Map…), 월드 레이드 (WR_…). 씬마다 그 모드의 스테이지 컨트롤러와 바닥, 카메라, 그 모드가 싸우는 것
/// (아레나 상대, 웨이브의 NPC, 탑의 섹터, 레이드 보스) 을 가진다. 모드의 전투 UI (UIArenaManager …) 는 LoadingStage 에 있다
/// (팀 아레나의 UI 는 그 스테이지 씬에).
/// </summary>
public static partial class Scenes
{
	// 모드의 스테이지 씬 이름 → 그 씬을 만드는 것
	static readonly Dictionary<string, Action<string>> modeStages = new Dictionary<string, Action<string>>
	{
		{ "Arena", BuildArenaStage },
		{ "MW_St01", BuildMonsterWaveStage },
		{ "OrdealTW_Map01", BuildTowerStage },
		{ "WR_St01", BuildWorldRaidStage },
		{ "Arena_02", BuildTeamArenaStage },
		{ LOADING_TEAM_ARENA_STAGE, BuildLoadingTeamArenaStage },
		{ StaticdataConstants.ARENA_RIVALBATTLEOPPONENT, scene => BuildArenaRivalBattleOpponent() },   // 라이벌전 상대 화면 (Scenes.Modes.cs)
	};

	// 팀 아레나의 스테이지 (TeamArenaStageController) 가 LoadingStage 대신 더하는 씬
	const string LOADING_TEAM_ARENA_STAGE = "LoadingTeamArenaStage";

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

	// 몬스터 웨이브 (MonsterWaveController): 웨이브마다 WaveController (번호, 그 아래 씬에 놓인 NPC 들 — 스폰될 때까지 꺼진다) 와
	// 스테이지의 웨이브 목록 (웨이브마다 한꺼번에 살아 있는 NPC 의 수; 0 번은 시작 전). 1 번 웨이브부터 되풀이된다.
	// 1 번은 졸개 넷, 2 번은 보스와 졸개 둘이 플레이어 앞 6~10 에 선다.
	static void BuildMonsterWaveStage(string scene)
	{
		GameObject root;
		MonsterWaveController stage = ModeStageRoot<MonsterWaveController>(scene, Vector3.zero, 20, null, out root);
		stage.RepeatStartWave = 1;
		stage.WaveList = new List<StageData.MonsterWaveData>
		{
			new StageData.MonsterWaveData { MaxEnemyCount = 0 },
			new StageData.MonsterWaveData { MaxEnemyCount = 2 },
			new StageData.MonsterWaveData { MaxEnemyCount = 3 },
		};
		Wave(root, 1, new[] { scene + "_Npc1", scene + "_Npc1", scene + "_Npc1", scene + "_Npc1" },
			new[] { new Vector3(-2, 0, 6), new Vector3(2, 0, 6), new Vector3(-2, 0, 8), new Vector3(2, 0, 8) });
		Wave(root, 2, new[] { scene + "_Boss1", scene + "_Npc1", scene + "_Npc1" },
			new[] { new Vector3(0, 0, 10), new Vector3(-3, 0, 8), new Vector3(3, 0, 8) });
		Activate(root);
	}

	static void Wave(GameObject root, int number, string[] npcs, Vector3[] positions)
	{
		WaveController wave = Child<WaveController>(root, "Wave" + number);
		wave.Wave = number;
		for (int n = 0; n < npcs.Length; n++)
			wave.EnemyList.Add(Npc(wave.gameObject, npcs[n], positions[n]));
	}

	// 시련의 탑의 맵 (TowerStageController): 섹터 둘. 섹터 1 의 층에는 웨이브 둘 (졸개 둘, 그들이 쓰러지면 졸개 둘 더) 과 다음 섹터로 가는
	// 게이트 (층을 깨면 열리고, 플레이어가 그 트리거에 닿으면 다음 섹터로), 섹터 2 는 보스 층 (보스 하나). 섹터마다 들어서는 자리가 있다.
	static void BuildTowerStage(string scene)
	{
		GameObject root;
		ModeStageRoot<TowerStageController>(scene, Vector3.zero, 40, null, out root);
		TowerSectorController first = TowerSector(root, 1, Vector3.zero);
		TowerSectorController boss = TowerSector(root, 2, new Vector3(0, 0, 24));
		TowerFloorController floor = TowerFloor(first, 1, false, boss);
		TowerWave(floor, 0, 0, new[] { scene + "_Npc1", scene + "_Npc1" }, new[] { new Vector3(-1.5f, 0, 6), new Vector3(1.5f, 0, 6) });
		TowerWave(floor, 1, 2, new[] { scene + "_Npc1", scene + "_Npc1" }, new[] { new Vector3(-1.5f, 0, 8), new Vector3(1.5f, 0, 8) });
		TowerWave(TowerFloor(boss, 2, true, null), 0, 0, new[] { scene + "_Boss1" }, new[] { new Vector3(0, 0, 30) });

		TowerGateController gate = Child<TowerGateController>(first.gameObject, "Gate");
		gate.tag = "GATE";
		gate.sectorController = first;
		gate.transform.position = new Vector3(0, 0, 14);
		TowerGateTriggerController trigger = Child<TowerGateTriggerController>(gate.gameObject, "Trigger");
		trigger.transform.localPosition = new Vector3(0, 1, 0);
		BoxCollider area = trigger.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(20, 3, 2);
		Activate(root);
	}

	static TowerSectorController TowerSector(GameObject root, int id, Vector3 entry)
	{
		TowerSectorController sector = Child<TowerSectorController>(root, TowerSectorController.SECTOR + id);
		sector.SectorID = id;
		sector.entryPoint = Child<Transform>(sector.gameObject, "EntryPoint");
		sector.entryPoint.position = entry;
		return sector;
	}

	static TowerFloorController TowerFloor(TowerSectorController sector, int number, bool boss, TowerSectorController next)
	{
		TowerFloorController floor = Child<TowerFloorController>(sector.gameObject, "Floor " + number);
		floor.floorNumber = number;
		floor.isBossFloor = boss;
		floor.nextSector = next;
		return floor;
	}

	// 층의 웨이브: 순서, 나오는 조건 (그 층에서 쓰러진 수), 그 아래 씬에 놓인 NPC 들
	static void TowerWave(TowerFloorController floor, int order, int deadEnemyCount, string[] npcs, Vector3[] positions)
	{
		TowerWaveController wave = Child<TowerWaveController>(floor.gameObject, "Wave" + order);
		wave.order = order;
		wave.deadEnemyCount = deadEnemyCount;
		for (int n = 0; n < npcs.Length; n++)
			Npc(wave.gameObject, npcs[n], positions[n]);
	}

	// 월드 레이드 (WorldRaidDoppelGangerStageController): 보스는 서버가 고른 캐릭터의 도플갱어 (DoppelgangerController, 적 편의 NPC 로
	// 플레이어 앞 6 에 선다) 로, 플레이어처럼 싸우는 캐릭터다: 액션, 스킬, 명령과 자동 전투 AI. 카메라에는 레이드 연출의 클립이 있다.
	static void BuildWorldRaidStage(string scene)
	{
		GameObject root;
		ModeStageRoot<WorldRaidDoppelGangerStageController>(scene, Vector3.zero, 20, "WorldRaid", out root);
		GameObject boss = Fighter(root, "Doppelganger", "NPC", typeof(DoppelgangerController), typeof(ActionCommandController), typeof(AutoPlayerAiScript));
		boss.layer = LayerMask.NameToLayer("Enemy");
		boss.transform.position = new Vector3(0, 0, 6);
		boss.transform.rotation = Quaternion.Euler(0, 180, 0);
		Child<MeshRenderer>(boss, "shadow_mesh");
		Activate(root);
	}

	// 팀 아레나 (TeamArenaStageController): 라운드마다 같은 순서의 팀원과 상대가 맞선다. 팀원 셋 (TeamArenaMateController, 플레이어 편,
	// 스테이지의 시작 자리에 선다) 과 상대 셋 (TeamArenaOpponentController, 3 만큼 떨어져 마주 선다) 은 꺼진 채 있고 그 라운드에 켜진다.
	// 모두 플레이어처럼 싸우는 캐릭터다. 카메라에는 아레나의 연출 클립이 있다. 팀 아레나의 UI 는 이 씬에 있어 스테이지를 가리킨다.
	static void BuildTeamArenaStage(string scene)
	{
		GameObject root;
		TeamArenaStageController arena = ModeStageRoot<TeamArenaStageController>(scene, Vector3.zero, 10, "Arena", out root);
		arena.teamMatePointer = EngineHost.CreatePrefab("TeamMatePointer");
		arena.opponentPointer = EngineHost.CreatePrefab("OpponentPointer");
		for (int i = 0; i < 3; i++)
		{
			GameObject mate = Fighter(root, "TeamArenaMate" + i, "ArenaMate", typeof(TeamArenaMateController), typeof(ActionCommandController), typeof(PlayerCamera), typeof(AutoPlayerAiScript));
			mate.SetActive(false);
			arena.TeamArenaMateObjects.Add(mate);
			GameObject opponent = Fighter(root, "TeamArenaOpponent" + i, "ArenaOpponent", typeof(TeamArenaOpponentController), typeof(ActionCommandController), typeof(AutoPlayerAiScript));
			opponent.layer = LayerMask.NameToLayer("Enemy");
			opponent.transform.position = new Vector3(0, 0, 3);
			opponent.transform.rotation = Quaternion.Euler(0, 180, 0);
			opponent.SetActive(false);
			arena.TeamArenaOpponentObjects.Add(opponent);
		}
		BuildTeamArenaUi(root, arena);
		Activate(root);
	}

	// 팀 아레나의 LoadingStage: LoadingStage 와 같은 것 (플레이어, 스트라이커, 투사체 풀, 전투 UI, 파이프라인) 이되, 플레이어는 팀의 첫 자리
	// (고른 캐릭터) 의 팀원 (TeamArenaMateController) 이다. 싸우는 것은 스테이지의 팀원들이고, 스테이지가 그의 명령을 끈다.
	static void BuildLoadingTeamArenaStage(string scene)
	{
		BuildLoadingStage(scene, typeof(TeamArenaMateController));
	}

	// 팀 아레나의 전투 UI (UITeamArenaManager): 라운드 시간 (틀 안의 글), 카운트다운, 라운드의 이김과 짐 표시, 양 팀의 아이콘 (보통과 이번 라운드의 것),
	// 긴급 회피 버튼, 결과 창 (PopupTeamArenaResult: 이김·짐, 라운드 점수, 라운드마다의 아이콘, 점수 보상, 라운드 보상 알림). 결과 창의 검은 바탕을
	// 누르면 팀 아레나 화면으로 돌아간다 (OnHide).
	static void BuildTeamArenaUi(GameObject root, TeamArenaStageController stage)
	{
		UITeamArenaManager team = Child<UITeamArenaManager>(root, "TeamArenaUI");
		team.teamArenaStageController = stage;
		Give(team, "teamArenaController", "teamArenaController/Timer", "teamArenaController/Timer/Label_Timer", "teamArenaController/CountDown", "teamArenaController/winIcon",
			"teamArenaController/loseIcon", "teamArenaController/arenaBuffList", "teamArenaController/emergencyButton", "teamArenaController/playerList*3",
			"teamArenaController/roundPlayerList*3", "teamArenaController/opponentList*3", "teamArenaController/roundOpponentList*3", "teamArenaResultPopup");
		GiveAll(team.emergencyButton);
		foreach (List<TeamArenaIconController> icons in new[] { team.playerList, team.roundPlayerList, team.opponentList, team.roundOpponentList })
			icons.ForEach(icon => GiveAll(icon));
		team.winIcon.SetActive(false);
		team.loseIcon.SetActive(false);

		PopupTeamArenaResult result = team.teamArenaResultPopup;
		Give(result, "playerList*3", "opponentList*3");
		GiveAll(result);
		foreach (TeamArenaResultIcon icon in result.playerList.Concat(result.opponentList))
		{
			Give(icon, "winList*1", "loseList*1");
			GiveAll(icon);
		}
		Child<UILabel>(result.popupRoundReward, "Label_RoundReward");
		result.popupRoundReward.SetActive(false);
		ClickTo(result.popupRoundReward, result, "HideRoundReward");   // 라운드 보상 알림은 누르면 닫힌다
		Button(result.gameObject, "ButtonBlack", result, "OnHide");
		result.gameObject.SetActive(false);
	}

	// LoadingStage 의 모드 전투 UI: 그 모드가 아니면 스스로 숨는다.
	static void BuildModeStageUi(GameObject root)
	{
		BuildArenaUi(root);
		BuildMonsterWaveUi(root);
		BuildTowerTrialUi(root);
		BuildRaidUi(root);
	}

	// 월드 레이드의 전투 UI (UIRaidInGameManager): 최고와 이번 대미지, 새 기록 표시, 남은 시간 (틀 안의 글), 카운트다운, 시즌의 남은 시간 게이지,
	// 보스 격노 연출, 결과 창 (WorldRaidClearController: 대미지, 시간, 골드, 보상 칸과 이름, 새 기록; 누르면 월드 레이드 화면으로).
	static void BuildRaidUi(GameObject root)
	{
		UIRaidInGameManager raid = Child<UIRaidInGameManager>(root, "RaidUI");
		Give(raid, "raidUI", "raidUI/newMark", "raidUI/labelHighScore", "raidUI/labelCurrentScore", "raidUI/Timer/labelTimer", "raidUI/CountDown", "raidUI/timeGauge",
			"raidUI/bossRageDirecting", "clearController");
		Gauge(raid.timeGauge);
		GiveAll(raid.clearController);
		Button(raid.clearController.gameObject, "Button_Close", raid.clearController, "OnClickCloseResult");
		raid.bossRageDirecting.SetActive(false);
		raid.clearController.newScore.SetActive(false);
		raid.clearController.gameObject.SetActive(false);
	}

	// 시련의 탑의 전투 UI (UITowerTrialManager): 층 글, 남은 시간 (틀 안의 글), 카운트다운, 결과 창 (TowerTrialRewardController: 깬 층과
	// 시간, 골드의 사냥·클리어·합계, 클리어 보상 칸, 얻은 아이템 칸 다섯, 클리어와 실패 표시). 결과 창을 누르면 탑 선택 화면으로 (OnTuchScreen).
	static void BuildTowerTrialUi(GameObject root)
	{
		UITowerTrialManager tower = Child<UITowerTrialManager>(root, "TowerTrialUI");
		Give(tower, "towerTrialController", "towerTrialController/timer", "towerTrialController/timer/Label_Timer", "towerTrialController/Label_Floor", "towerTrialController/CountDown",
			"RewardController");
		TowerTrialRewardController reward = tower.RewardController;
		Give(reward, "dropItemList*5");
		GiveAll(reward);
		Child<UILabel>(reward.Clear, "Label");
		Button(reward.gameObject, "TouchArea", reward, "OnTuchScreen");
		reward.gameObject.SetActive(false);
	}

	// 몬스터 웨이브의 전투 UI (UIMonsterWaveManager): 남은 시간과 처치 수 (틀 안의 글), 카운트다운, 점수 보상 알림, 결과 창
	// (MonsterWaveRewardController: 점수와 골드의 사냥·클리어·합계, 보상 칸 여섯, 클리어와 실패 표시, 로비와 다시하기 버튼).
	static void BuildMonsterWaveUi(GameObject root)
	{
		UIMonsterWaveManager wave = Child<UIMonsterWaveManager>(root, "MonsterWaveUI");
		Give(wave, "monsterWaveController", "monsterWaveController/Timer/Label_Timer", "monsterWaveController/KillCount/Label_KillCount", "monsterWaveController/CountDown",
			"RewardController", "popupScoreRewardInfo");
		wave.Label_KillCount.text = "0";
		MonsterWaveRewardController reward = wave.RewardController;
		Give(reward, "ItemList*6", "newScore", "iconScorex:UISprite", "iconGoldx:UISprite");
		foreach (GameObject item in reward.ItemList)
		{
			ItemSlotParts(Child<ItemSlot>(item, "ItemSlot"));
			Child<UILabel>(item, "Label");
		}
		GiveAll(reward);
		Child<UILabel>(reward.Clear, "Label");   // 첫 클리어 알림
		foreach (string name in Enum.GetNames(typeof(UIMonsterWaveManager.ButtonType)))
			Button(reward.gameObject, name, wave, "OnClickButtonEvent");
		GiveAll(wave.popupScoreRewardInfo);
		ClickTo(wave.popupScoreRewardInfo.gameObject, "Button_Close", wave.popupScoreRewardInfo, "Hide");   // 점수 보상 알림은 Hide 로 닫는다
		foreach (GameObject hidden in new[] { reward.iconScorex, reward.iconGoldx, reward.addedGold, reward.gameObject, wave.popupScoreRewardInfo.gameObject })
			hidden.SetActive(false);
	}

	// 대미지 글이 뜨는 곳 (GaugeHpController): HP 게이지와 대미지 글의 원본
	static GameObject DamageField(GameObject parent, string name)
	{
		GaugeHpController gauges = Child<GaugeHpController>(parent, name);
		DamageTexts(gauges);
		return gauges.gameObject;
	}

	// HP 게이지 (NPC 머리 위, 풀의 원본) 와 대미지 글 (숫자 글과 물리/마법 방어 표시, 튀어 오르는 것은 자신) 의 원본
	static void DamageTexts(GaugeHpController gauges)
	{
		gauges.gaugeHp = EngineHost.CreatePrefab("GaugeHp");
		Gauge(gauges.gaugeHp.AddComponent<IncreaseprogressBar>());
		gauges.damageTxt = EngineHost.CreatePrefab("DamageText");
		FloatingHeader header = gauges.damageTxt.AddComponent<FloatingHeader>();
		header.label = gauges.damageTxt.AddComponent<UILabel>();
		header.labelMtPt = Child<UILabel>(gauges.damageTxt, "LabelMtPt");
		header.tweenTarget = gauges.damageTxt.transform;
		gauges.damageCriticalTxt = gauges.damageTxt;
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
		arena.buttonPause = Button(arena.gameObject, "buttonPause", arena, "OnControlPause");
		arena.buttonPlay = Button(arena.gameObject, "buttonPlay", arena, "OnControlPause");
		Give(arena, "skillSlotList*5", "PopupArenaResult");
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
		ClickTo(result.PopupArenaScoreRewardInfo.gameObject, "Button_Close", result.PopupArenaScoreRewardInfo, "Hide");
		foreach (GameObject hidden in new[] { result.labelCashx, result.labelScorex, result.PopupArenaScoreRewardInfo.gameObject, result.gameObject })
			hidden.SetActive(false);
		foreach (List<GameObject> marks in new[] { result.playerMembersAwakenEffect, result.playerDies, result.opponentMembersAwakenEffect, result.opponentDies })
			marks.ForEach(mark => mark.SetActive(false));
	}
}
