using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 전투: 스테이지 씬 (씬 이름 = 스테이지 id) 과 그 위에 더해지는 LoadingStage 씬. 스테이지 씬은 스테이지 (StageController 와
/// 씬이 주는 스테이지 데이터), 바닥, 카메라, 섹터마다 NPC 와 게이트를 가진다. LoadingStage 는 모든 스테이지가 같이 쓰는 것:
/// 플레이어와 스트라이커, 투사체 풀, 전투 UI, 그리고 로딩 파이프라인 (LoadingStagePipelineController).
/// </summary>
public static partial class Scenes
{
	// 섹터 하나: 입구 (이전 섹터가 열고 이 섹터의 GateChecker 가 닫는 게이트), NPC 들
	sealed class SectorLayout
	{
		public float gateZ;          // 이 섹터로 들어오는 게이트의 z (0 번 섹터는 없음)
		public bool bossGate;
		public string[] npcs = new string[0];
		public Vector3[] npcPositions = new Vector3[0];
	}

	sealed class StageLayout
	{
		public Vector3 playerPosition;
		public float playerRotation;
		public int cameraRotation;
		public float length;
		public SectorLayout[] sectors;
	}

	// 씬이 주는 배치는 스테이지마다 같고 NPC 는 그 스테이지의 NPC 행 (<스테이지 id>_Npc1, <스테이지 id>_Boss1) 이다. 0 번 섹터는 시작 구역,
	// 섹터 1 은 일반 NPC 둘, 섹터 2 는 보스. 섹터 n (n ≥ 1) 의 입구 게이트는 섹터 n-1 에 있고, 섹터 n 을 깨면 열린다.
	// 첫 스테이지 (RG01_St01, 만들기 튜토리얼의 스테이지) 는 섹터 2 도 일반 NPC 둘이고 보스는 섹터 3 이다: 튜토리얼은 섹터 2 와 3 에
	// 들어올 때 다음 단계로 간다 (StageController.StartAI).
	static StageLayout Layout(string stageId)
	{
		string npc = stageId + "_Npc1";
		List<SectorLayout> sectors = new List<SectorLayout> { new SectorLayout() };
		int fights = stageId == "RG01_St01" ? 2 : 1;
		for (int n = 0; n < fights; n++)
			sectors.Add(new SectorLayout { gateZ = 4 + 18 * n, npcs = new[] { npc, npc }, npcPositions = new[] { new Vector3(-1.5f, 0, 14 + 18 * n), new Vector3(1.5f, 0, 14 + 18 * n) } });
		sectors.Add(new SectorLayout { gateZ = 4 + 18 * fights, bossGate = true, npcs = new[] { stageId + "_Boss1" }, npcPositions = new[] { new Vector3(0, 0, 14 + 18 * fights) } });
		return new StageLayout { playerPosition = Vector3.zero, playerRotation = 0, cameraRotation = 0, length = 22 + 18 * fights, sectors = sectors.ToArray() };
	}

	// 스테이지 선택이 시작하는 스테이지: 스테이지 데이터와 그 스테이지의 NPC 행이 있는 것
	public static bool IsStageScene(string scene)
	{
		return StaticDataManager.Instance.stageInfo.ContainKey(scene) && StaticDataManager.Instance.npcInfo.ContainKey(scene + "_Boss1");
	}

	// 프로젝트 설정의 충돌 표: 투사체는 자기 편과 투사체끼리, 바닥과 벽을 지나간다 (맞는 것은 상대 편 캐릭터뿐).
	static void ProjectPhysics()
	{
		int player = LayerMask.NameToLayer("Player"), enemy = LayerMask.NameToLayer("Enemy");
		int playerShot = LayerMask.NameToLayer("PlayerProjectile"), enemyShot = LayerMask.NameToLayer("EnemyProjectile");
		foreach (int shot in new[] { playerShot, enemyShot })
			foreach (int other in new[] { playerShot, enemyShot, LayerMask.NameToLayer("Default"), Constants.WALL_LAYER })
				Physics.IgnoreLayerCollision(shot, other, true);
		Physics.IgnoreLayerCollision(playerShot, player, true);
		Physics.IgnoreLayerCollision(enemyShot, enemy, true);
	}

	static void BuildStage(string stageId)
	{
		ProjectPhysics();
		StageLayout layout = Layout(stageId);
		GameObject root = new GameObject(stageId);
		root.SetActive(false);
		StageController stage = root.AddComponent<StageController>();
		stage.data = new StageData { PlayerPosition = layout.playerPosition, PlayerRotation = layout.playerRotation, CameraRotation = layout.cameraRotation };

		// 바닥: 윗면이 y = 0 인 판 (StageBase.FindGround 가 아래에서 위로 쏘아 찾는다)
		BoxCollider ground = Child<BoxCollider>(root, stageId + "_Ground");
		ground.center = new Vector3(0, -0.5f, layout.length / 2);
		ground.size = new Vector3(20, 1, layout.length + 20);

		// 카메라: CameraController (태그 CameraController) 아래 메인 카메라
		CameraController cameraController = Child<CameraController>(root, "CameraController");
		cameraController.tag = "CameraController";
		Camera camera = Child<Camera>(cameraController.gameObject, "Main Camera");
		camera.tag = "MainCamera";
		cameraController.mainCamera = camera;

		for (int id = 0; id < layout.sectors.Length; id++)
		{
			SectorLayout sector = layout.sectors[id];
			SectorController sectorController = Child<SectorController>(root, SectorController.SECTOR + id);
			sectorController.SectorID = id;
			sectorController.tag = "Sector";
			for (int n = 0; n < sector.npcs.Length; n++)
				Npc(sectorController.gameObject, sector.npcs[n], sector.npcPositions[n]);
			// 다음 섹터로 가는 게이트는 이 섹터에 있다 (이 섹터를 깨면 열린다). 다음 섹터 입구의 GateChecker 가 닫는다.
			if (id + 1 < layout.sectors.Length)
			{
				SectorLayout next = layout.sectors[id + 1];
				GateController gate = Gate(sectorController.gameObject, next.bossGate ? "Gate_Boss" : "Gate_Exit", next.gateZ, next.bossGate);
				GateChecker checker = Child<GateChecker>(root, "GateChecker " + (id + 1));
				checker.tag = "GATE";
				checker.Gate = gate.gameObject;
				checker.ClearedSectorIdToCloseTheGate = id;
				checker.transform.position = new Vector3(0, 1, next.gateZ + 4);
				BoxCollider area = checker.gameObject.AddComponent<BoxCollider>();
				area.isTrigger = true;
				area.size = new Vector3(20, 3, 2);
			}
		}
		Activate(root);
	}

	// 게이트: 연출용 창살 (열기/닫기), 통행을 막는 벽 콜라이더, 플레이어가 닿으면 열라고 하는 트리거
	static GateController Gate(GameObject sector, string name, float z, bool boss)
	{
		GateController gate = Child<GateController>(sector, name);
		gate.tag = "GATE";
		gate.IsBoss = boss;
		foreach (string bars in new[] { "GateOpen", "GateClose" })
			Child<MeshRenderer>(gate.gameObject, bars).sharedMaterial = new Material(Shader.Find("FX/GateSlide")) { name = bars };
		gate.GateOpen = gate.transform.Find("GateOpen").gameObject;
		gate.GateClose = gate.transform.Find("GateClose").gameObject;
		BoxCollider wall = Child<BoxCollider>(gate.gameObject, "Wall");
		wall.size = new Vector3(20, 3, 0.5f);
		wall.center = new Vector3(0, 1.5f, 0);
		GateTriggerController trigger = Child<GateTriggerController>(gate.gameObject, "Trigger");
		trigger.transform.localPosition = new Vector3(0, 1, -2);
		BoxCollider area = trigger.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(20, 3, 2);
		gate.transform.position = new Vector3(0, 0, z);   // 부품은 게이트 자리에 (부모를 정할 때 부품은 월드 자리를 지킨다)
		return gate;
	}

	// 씬에 놓인 NPC: 데이터 id (씬이 EnemyController 의 직렬화된 비공개 필드 NpcId 에 준다), 캐릭터 컨트롤러, 액션과 상태, 그림자.
	// AI 는 EnemyController 가 데이터의 AiScript 로 붙인다.
	static EnemyController Npc(GameObject sector, string npcId, Vector3 position)
	{
		GameObject npc = new GameObject(npcId);
		npc.transform.parent = sector.transform;
		npc.transform.position = position;
		npc.transform.rotation = Quaternion.Euler(0, 180, 0);
		npc.tag = "NPC";
		npc.layer = LayerMask.NameToLayer("Enemy");
		npc.AddComponent<CharacterController>();
		EnemyController enemy = npc.AddComponent<EnemyController>();
		typeof(EnemyController).GetField("NpcId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(enemy, npcId);
		npc.AddComponent<ActionController>();
		npc.AddComponent<StateController>();
		npc.AddComponent<BuffController>();
		npc.AddComponent<AnimationController>();
		Child<MeshRenderer>(npc, "shadow_mesh");
		return enemy;
	}

	// 모든 스테이지가 같이 쓰는 LoadingStage: 플레이어, 스트라이커, 투사체 풀, 전투 UI. 파이프라인은 맨 마지막에 깨어난다.
	static void BuildLoadingStage(string scene, Type player)
	{
		GameObject root = new GameObject(scene);
		root.SetActive(false);

		// 플레이어는 명령 (조이스틱, 버튼) 을 받고 카메라가 따라간다. 스트라이커는 자기 AI 로 움직인다.
		Fighter(root, "Player", "Player", player, typeof(ActionCommandController), typeof(PlayerCamera), typeof(AutoPlayerAiScript));
		Fighter(root, "Striker", "Striker", typeof(StrikerController), typeof(StrikerAiScript));

		ProjectileManager projectiles = Child<ProjectileManager>(root, "ProjectileManager");
		projectiles.SphereProjectilePrefab = ProjectilePrefab("SphereProjectile", typeof(SphereCollider), typeof(SphereProjectile));
		projectiles.CubeProjectilePrefab = ProjectilePrefab("CubeProjectile", typeof(BoxCollider), typeof(CubeProjectile));

		BuildStageUi(root);
		BuildModeStageUi(root);

		Child<LoadingStagePipelineController>(root, "LoadingStagePipeline");
		Activate(root);
	}

	// 전투의 프리팹: 펫 (Prefabs/Stage/NPC/Pet) 은 플레이어를 따라다니는 PetController 와 그 AI, 액션과 상태를 가진다.
	// 캐릭터의 애니메이션 묶음 (…/Animation/…) 은 게임이 이름으로 트는 대기 동작 (펫의 Stand, Stand2) 의 빈 클립을 가진다.
	// 효과와 소리 프리팹 (Effect/Prefab/…, Sound/Prefab/…) 은 FenberixEffectSystem 이다.
	static void BattlePlaceholder(string path, GameObject prefab)
	{
		if (path.StartsWith("Effect/Prefab/") || path.StartsWith("Sound/Prefab/"))
			prefab.AddComponent<FenberixEffectSystem>();
		Animation pack = prefab.GetComponent<Animation>();
		if (pack != null && path.Contains("/Animation/"))
		{
			foreach (string clip in new[] { "Stand", "Stand2" })
				pack.AddClip(new AnimationClip { name = clip, length = 1f, wrapMode = WrapMode.Loop }, clip);
			pack.clip = pack.GetClip("Stand");
		}
		if (path == "Prefabs/Stage/NPC/Pet")
		{
			prefab.AddComponent<PetController>();
			prefab.AddComponent<ActionController>();
			prefab.AddComponent<StateController>();
			prefab.AddComponent<AnimationController>();
			prefab.AddComponent<PetAiScript>();
		}
	}

	// 싸우는 캐릭터 (플레이어, 스트라이커): 레이어 Player, 캐릭터 컨트롤러와 액션, 스킬, 명령, 카메라, 자동 전투
	// (초기화 메시지 Init 을 받는 순서: 직업을 정하는 컨트롤러가 먼저, 액션과 스킬, 애니메이션은 그 뒤, 그 다음 명령)
	static GameObject Fighter(GameObject root, string name, string tag, Type controller, params Type[] more)
	{
		GameObject go = Child<Transform>(root, name).gameObject;
		go.tag = tag;
		go.layer = LayerMask.NameToLayer("Player");
		go.AddComponent<CharacterController>();
		go.AddComponent(controller);
		foreach (Type part in new[] { typeof(ActionController), typeof(StateController), typeof(BuffController), typeof(SkillController), typeof(AnimationController), typeof(EffectControllerV2) })
			go.AddComponent(part);
		foreach (Type part in more)
			go.AddComponent(part);
		return go;
	}

	// 얻은 아이템 목록: 한 줄에 다섯 칸 (UI/ItemSlot), 앞뒤 페이지 버튼
	static void ItemList(PageListController list)
	{
		list.Column = 5;
		list.Row = 1;
		list.Width = 110;
		list.Height = 110;
		Give(list, "buttonLeft", "buttonRight", "labelPage");
	}

	// 게이지: 글과 배경, 채움 그림을 가진 슬라이더
	static void Gauge(IncreaseprogressBar gauge)
	{
		UISlider slider = gauge.gameObject.AddComponent<UISlider>();
		slider.backgroundWidget = Child<UISprite>(gauge.gameObject, "Background");
		slider.foregroundWidget = Child<UISprite>(gauge.gameObject, "Foreground");
		gauge.slider = slider;
		GiveAll(gauge);
	}

	// 투사체 풀의 원본: 트리거 콜라이더와 리지드바디, 투사체 스크립트, 액션과 상태, 디버그용 렌더러
	static GameObject ProjectilePrefab(string name, Type collider, Type script)
	{
		GameObject prefab = EngineHost.CreatePrefab(name);
		((Collider)prefab.AddComponent(collider)).isTrigger = true;
		Rigidbody body = prefab.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		prefab.AddComponent<MeshRenderer>();
		prefab.AddComponent<ActionController>();
		prefab.AddComponent<StateController>();
		prefab.AddComponent(script);
		return prefab;
	}

	// 전투 UI: UIStageManager 가 필드와 이름으로 찾는 것들. 스킬 버튼 (Button_DefaultAttack … 누르면 UIInGameManager 를 거쳐
	// UIStageManager.OnClickButtonEvent), 물약 칸 (ItemSlot_0, _1), 게이지, 결과 화면 (클리어, 보상 고르기), 죽음과 일시정지 창.
	static void BuildStageUi(GameObject root)
	{
		GameObject ui = Child<UIPanel>(root, "UI Root").gameObject;
		GameObject panel = Child<UIPanel>(ui, "Root Panel").gameObject;
		// UIInGameManager 가 먼저 깨어난다 (UIStageManager 의 Init 이 그것을 찾는다)
		UIInGameManager inGame = ui.AddComponent<UIInGameManager>();
		UIStageManager stage = ui.AddComponent<UIStageManager>();

		// 이름으로 찾는 부품들
		foreach (string name in new[] { "Button_StageClear", "Ani_BossDeath_Top", "Ani_BossDeath_Bottom", "BossEncounter", "TopLeftOffset", "TopRightOffset", "TopOffset",
			"BottomRightOffset", "BottomLeftOffset", "MaoBuff", "Bg_hp", "Bg_mp" })
			Child<Transform>(panel, name);
		// 스테이지 버프 표시: 상점 버프마다 꺼진 그림의 아이콘 (쓰면 UIStageManager 가 그림 이름의 끝 "_off" 를 떼어 켠다)
		GameObject stageBuffs = Child<Transform>(panel, "StageBuffList").gameObject;
		foreach (string shopId in StaticDataManager.Instance.buffShop.Keys)
		{
			string buffId = StaticDataManager.Instance.buffShop[shopId].BuffId;
			Child<UISprite>(Child<Transform>(stageBuffs, "StageBuff_" + buffId.ToUpper()).gameObject, "Background").spriteName = "icon_" + buffId + "_off";
		}
		Child<UISprite>(panel, "CharacterBuff");
		Child<UILabel>(panel, "Label_BossName");
		GiveAll(Child<UIPanel>(panel, "StageEnter").gameObject.AddComponent<StageStartInfoController>());
		GiveAll(Child<InGamePlayerInfoController>(panel, "InGamePlayerInfo"));
		GiveAll(Child<ComboController>(panel, "Combo"));
		UIToggle auto = Child<UIToggle>(panel, "Toggle_Auto");
		Child<UISprite>(auto.gameObject, "Background_Auto");
		Child<UISprite>(auto.gameObject, "Checkmark_Auto");
		for (int i = 0; i < 2; i++)
			ItemSlotParts(Child<ItemSlot>(panel, "ItemSlot_" + i));
		Child<UIJoystick>(panel, "Joystick").tag = "joystick";
		InGameChat(panel);   // 채팅 (Scenes.StageChatAndInvite.cs)

		// 스킬 버튼: 0 은 기본 공격, 1~4 는 스킬 슬롯, 5 는 초각성 슬롯
		string[] skillButtons = { "Button_DefaultAttack", "Button_Skill_1", "Button_Skill_2", "Button_Skill_3", "Button_Skill_4", "Button_Skill_SuperAwaken" };
		for (int i = 0; i < skillButtons.Length; i++)
		{
			SkillButtonController button = Button(panel, skillButtons[i], inGame, "OnClickButtonEvent").gameObject.AddComponent<SkillButtonController>();
			button.index = i;
			Give(button, "skillIcon", "spriteCooldown", "labelNum", "selectedObject");   // 쿨타임은 플레이어의 스킬 컨트롤러에서 읽는다
			stage.skillSlotList.Add(button);
		}

		Give(stage, "GaugeField:GaugeHpController", "expField", "goldField", "clearController", "EliteStageClearController", "selectRewardController", "popupPause", "popupDie",
			"bossGauge", "ingameUIController", "lowHpWarningController", "exButtonReady", "evadeButtonEffect", "TempTimer", "Label_Timer", "bossPhaseTitleLabel", "bossPhaseDescriptionLabel",
			"petBuffController", "AutoStart", "superAwakenSlotEffect");
		DamageTexts(stage.GaugeField.GetComponent<GaugeHpController>());
		Gauge(stage.bossGauge);
		stage.bossGauge.gameObject.SetActive(false);
		foreach (Component popup in new Component[] { stage.clearController, stage.EliteStageClearController, stage.selectRewardController, stage.popupPause, stage.popupDie })
			popup.gameObject.SetActive(false);
		GiveAll(stage.AutoStart);
		GiveAll(stage.petBuffController);
		// EX 스킬 버튼 (누르면 UIInGameManager.UI_OnUseExSkill: 캐릭터의 필살기), 긴급 회피 버튼 (SpecialButtonController, 칸 번호 80:
		// 넘어졌을 때만 콜라이더가 켜지고, 누르면 UI_OnUseEvadeSkill 이 회피 스킬을 쓰고 쿨타임을 건다)
		ClickTo(Child<UIButton>(panel, "Button_ExSkill").gameObject, inGame, "UI_OnUseExSkill");
		SpecialButtonController evade = Give1(stage, "buttonEvadeSkill").GetComponent<SpecialButtonController>();
		evade.name = "Button_EvadeSkill";
		evade.index = Constants.EMERGENCYESCAPE_SKILL_INDEX;
		Give(evade, "spriteCooldown", "labelCooldown");
		ClickTo(evade.gameObject, inGame, "UI_OnUseEvadeSkill");

		// 클리어 화면: 점수 글들, 별 다섯, 얻은 아이템 목록. 누르면 (OnTouchScreen) 다음 단계로
		ClearController clear = stage.clearController;
		Give(clear, "rankSprite*5");
		GiveAll(clear);
		ItemList(clear.itemSlotList);
		ForceLabel(clear.forceLabel, clear, ForceSelectLabelController.ForceStep.STEP1, Button(clear.gameObject, "TouchArea", clear, "OnTouchScreen").gameObject);

		// 엘리트 클리어 화면: 성공 (글 하나) 과 실패, 점수 글, 드롭 칸 다섯, 보상 상자 칸, 조이스틱. 누르면 (OnTuchScreen) 스테이지 선택으로
		EliteStageClearController elite = stage.EliteStageClearController;
		elite.joystick = panel.transform.Find("Joystick").gameObject;
		Give(elite, "dropItemList*5");
		GiveAll(elite);
		Child<UILabel>(elite.Clear, "Label");
		Button(elite.gameObject, "TouchArea", elite, "OnTuchScreen");

		// 보상 고르기: 상자 셋 (Box1~3, 누르면 OnSelectReward, 안에 열린 상자 그림), 보상 아이템 셋 (ItemSlot 과 Label_Name), 버튼들
		// (여섯째가 자동 시작이 누르는 빠른 시작: 그림, 잠금, 누르면 닫히는 도움말)
		SelectRewardController reward = stage.selectRewardController;
		GiveAll(reward);
		for (int i = 0; i < 3; i++)
		{
			UISprite box = Button(reward.gameObject, "Box" + (i + 1), reward, "OnSelectReward").gameObject.AddComponent<UISprite>();
			Child<Transform>(box.gameObject, "Open").gameObject.SetActive(false);
			reward.Boxes.Add(box.gameObject);
			GameObject item = Child<Transform>(reward.gameObject, "Item" + (i + 1)).gameObject;
			ItemSlotParts(Child<ItemSlot>(item, "ItemSlot"));
			Child<UILabel>(item, "Label_Name");
			reward.Items.Add(item);
		}
		reward.buttons = new List<UIButton>();
		foreach (string name in new[] { "Button_SelectStage", "Button_NextStage", "Button_TryAgain", "Button_GotoLobby", "Button_OneMore", "Button_FastStart", "Button_Pass" })
			reward.buttons.Add(Button(reward.gameObject, name, reward, "OnClickButtonEvent"));
		FastStartButtonController fastStart = reward.buttons[5].gameObject.AddComponent<FastStartButtonController>();
		GiveAll(fastStart);
		fastStart.ToolTip.SetActive(false);
		ClickTo(fastStart.ToolTip, fastStart, "OnCloseFastStartToolTip");
		// 대신 고르는 글: 상자는 스스로 Box1~3 중 하나를 찾고, 둘째 상자는 넘긴다 (Button_Pass)
		ForceLabel(reward.forceLabel2, reward, ForceSelectLabelController.ForceStep.STEP2, null);
		ForceLabel(reward.forceLabel3, reward, ForceSelectLabelController.ForceStep.STEP3, reward.transform.Find("Button_Pass").gameObject);

		// 죽음 창: 부활 (Button_Yes) 과 포기 (Button_No) 는 창 바로 아래 (누르면 PopupWindow.OnClickButtonEvent 가 창에 알린다)
		PopupDie die = stage.popupDie;
		GiveAll(die);
		ItemList(die.itemSlotList);
		Button(die.gameObject, "Button_Yes", die, "OnClickButtonEvent");
		Button(die.gameObject, "Button_No", die, "OnClickButtonEvent");
		die.buttonYes = die.transform.Find("Button_Yes").gameObject;
		// 포기하면 보이는 도움말 (성장 안내): 닫으면 죽음 창이 스테이지를 실패로 끝낸다
		die.knowhowPopup.helpType = PopupKnowhow.HelpType.Stage;
		die.knowhowPopup.gameObject.SetActive(false);
		Button(die.knowhowPopup.gameObject, "Button_Close", die.knowhowPopup, "OnPressedButtonClosed");
		// 일시정지: 화면의 버튼 (Button_Pause) 이 여는 창, 나가기 (Button_Ok) 와 계속하기 (Button_Close)
		Button(panel, "Button_Pause", inGame, "OnClickButtonEvent");
		PopupPause pause = stage.popupPause;
		GiveAll(pause);
		ItemList(pause.itemSlotList);
		Button(pause.gameObject, "Button_Ok", pause, "OnClickButtonEvent");
		Button(pause.gameObject, "Button_Close", pause, "OnClickButtonEvent");
		GuildBattleUi(panel);
	}

	// 클리어와 보상 화면의 강제 터치 글 (ForceSelectLabelController): 화면이 켜기 전에는 꺼져 있고, 켜지면 초를 센 뒤 (자동 시작이면 1 초, 아니면 3 초)
	// 그 단계를 대신 한다 (messageTarget 의 화면에 senderGameObject 를 누른 것으로 보낸다)
	static void ForceLabel(GameObject label, MonoBehaviour screen, ForceSelectLabelController.ForceStep step, GameObject sender)
	{
		label.AddComponent<UILabel>();
		ForceSelectLabelController force = label.AddComponent<ForceSelectLabelController>();
		force.stepType = step;
		force.messageTarget = screen.gameObject;
		force.senderGameObject = sender;
		label.SetActive(false);
	}
}
