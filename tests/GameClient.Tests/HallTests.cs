using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 홀 (캐릭터 화면, UICharacterManager): 로그인한 뒤 시작 화면처럼 홀을 읽고, 플레이어가 누르는 것을 누른다.
    public class HallTests : StageTest
    {
        UICharacterManager hall;

        void OpenHall()
        {
            LogIn();
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_HALL);
            RunUntil(() => UICharacterManager.IsInit, 10, "the hall");
            for (int i = 0; i < 5; i++) EngineHost.Frame(0.1f);   // 첫 캐릭터는 0.1 초 뒤에 골라진다
            hall = UICharacterManager.Instance;
        }

        // NGUI 는 누른 오브젝트에 OnClick 을 보낸다. 서버의 답은 다음 프레임에 온다.
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        CharacterSelectListContents Row(string name)
        {
            return hall.GetComponentsInChildren<CharacterSelectListContents>().FirstOrDefault(row => row.characterName == name);
        }

        static Popup Shown => UnityEngine.Object.FindObjectOfType<Popup>();

        // 메시지 상자를 확인 (또는 예) 으로 닫는다.
        static void Answer(bool yes = true)
        {
            Popup popup = Shown;
            Click(popup.oneButton.activeSelf ? popup.labelConfirmButton.transform.parent.gameObject : (yes ? popup.buttonYes : popup.buttonNo).gameObject);
        }

        static string Localize(string key) => Locale.Locale.Localize(key);

        [Fact]
        public void CreatingACharacterPutsItInTheHallListAndOnTheServer()
        {
            Server.accountModel.characters.RemoveAll(c => c.classType == ClassData.ClassType.IceMagician);
            OpenHall();

            // 빈 자리를 눌러 만들기 화면을 열고, 직업을 고르고, 이름을 확인한 뒤 만든다.
            Click(hall.GetComponentsInChildren<CharacterSelectListContents>().First(row => string.IsNullOrEmpty(row.characterId)).gameObject);
            Click(GameObject.Find("Button_IceMagician"));
            Assert.Equal((string)StaticDataManager.Instance.ClassInfo[ClassData.ClassType.IceMagician.ToString()].ClassTypeLabel, hall.create.Label_Class.text);
            hall.create.InputText.value = "Neo";
            Click(GameObject.Find("Button_NameCheck"));
            Assert.Equal(string.Format(Localize("UI.Hall.CharacterCreate.ErroType.Success"), "Neo"), Shown.message);
            Answer();
            GameObject.Find("Button_Create").SendMessage("OnClick");
            RunUntil(() => Row("Neo") != null, 3, "the new character in the hall list");

            CharacterModel made = Server.accountModel.characters.Single(c => c.name == "Neo");
            Assert.Equal((ClassData.ClassType.IceMagician, 1), (made.classType, made.level));
            Assert.Equal(made.id, Row("Neo").characterId);
            Assert.Contains(AccountManager.Instance.characterInfoList, c => c.id == made.id && c.classType == ClassData.ClassType.IceMagician);
            // 새 캐릭터로 첫 스테이지 (만들기 튜토리얼) 에 들어간다.
            RunUntil(() => Application.loadedLevelName == "RG01_St01", 10, "the first stage");
            Assert.Equal("Neo", PlayerManager.Instance.currentCharacterInfo.name);

            // 스테이지가 돈다: 파이프라인이 새 캐릭터 (IceMagician) 를 세우고, 튜토리얼 오버레이 (UI/Tutorial) 가 전투 화면 위에 첫 단계의 말을 띄운다.
            // 첫 단계 (step0) 는 일시정지와 자동 전투를 숨기고, 스킬 칸 1 을 비워 잠근다.
            TutorialManager tutorial = TutorialManager.Instance;
            RunUntil(() => PlayerManager.Instance.Player?.PlayerGameObject != null && tutorial.currentPrefabController != null, 30, "the stage and the tutorial");
            TutorialPrefabController overlay = tutorial.currentPrefabController;
            Assert.Equal("IceMagician", PlayerManager.Instance.Player.playerController.ClassInfo.Id);
            Assert.Equal(Localize("Tutorial.TutoCreateCharacter.Step0"), overlay.DialogueLabel.text);
            Assert.True(StageManager.Instance.IsPlaying());
            Assert.Null(GameObject.Find("Button_Pause"));
            Assert.Null(GameObject.Find("Toggle_Auto"));
            Assert.False(UIStageManager.Instance.skillSlotList[1].GetComponent<BoxCollider>().enabled);

            // 말은 다음 버튼으로 넘긴다. 3, 4 단계는 조이스틱을 가리키고 (다음 버튼이 숨는다) 화면을 누르면 (DefaultCollider) 넘어간다.
            for (int step = 0; step < 3; step++) Click(overlay.NextButton.gameObject);
            Assert.Equal(3, tutorial.currentStep);
            Assert.False(overlay.NextButton.gameObject.activeSelf);
            Assert.True(overlay.TouchPoint.activeSelf && overlay.Shadow.gameObject.activeSelf);
            Assert.True(GameObject.FindGameObjectWithTag("joystick").activeSelf);
            Click(overlay.DefaultCollider.gameObject);
            Click(overlay.DefaultCollider.gameObject);

            // 5 단계: 오버레이 없이 싸운다. 섹터 1 을 깨면 돌아와 (6 단계) 말을 하는 동안 플레이어를 멈춘다.
            Assert.Equal(5, tutorial.currentStep);
            Assert.False(overlay.gameObject.activeSelf);
            ClearSector(1);
            Assert.Equal(6, tutorial.currentStep);
            Seconds(1);
            Assert.True(overlay.gameObject.activeSelf && overlay.NextButton.gameObject.activeSelf);
            Click(overlay.NextButton.gameObject);
            Click(overlay.NextButton.gameObject);
            Click(overlay.NextButton.gameObject);
            Assert.False(overlay.gameObject.activeSelf);   // 9 단계: 다시 싸운다

            // 섹터 2 에 들어서면 (10 단계) 1 초 뒤에 게임이 멈추고 스킬 칸 1 을 가리킨다: 누르는 자리 (TouchCollider) 가 그 칸 위에 있다.
            Stick(new Vector2(0, 1));
            RunUntil(() => tutorial.currentStep == 10, 300, "entering sector 2");
            Stick(Vector2.zero);
            RunUntil(() => Time.timeScale == 0, 60, "the pause at the skill slot");
            GameObject skill = UIStageManager.Instance.skillSlotList[1].gameObject;
            Assert.True(overlay.gameObject.activeSelf);
            Assert.False(overlay.DefaultCollider.gameObject.activeSelf);
            Assert.Equal(skill.transform.position, overlay.TouchCollider.transform.position);
            Assert.True(skill.GetComponent<BoxCollider>().enabled);
            Click(overlay.TouchCollider.gameObject);
            Assert.Equal(11, tutorial.currentStep);
            Assert.Equal(1, Time.timeScale);
            Assert.False(overlay.gameObject.activeSelf);

            // 섹터 2 를 깨고 보스 구역 (섹터 3) 에 들어서면 (12 단계) 게임이 멈추고 말을 한다. 14 단계에서 다시 싸운다.
            ClearSector(2);
            Stick(new Vector2(0, 1));
            RunUntil(() => tutorial.currentStep == 12, 300, "entering sector 3");
            Stick(Vector2.zero);
            Assert.Equal(0, Time.timeScale);
            Assert.True(overlay.gameObject.activeSelf && overlay.NextButton.gameObject.activeSelf);
            Click(overlay.NextButton.gameObject);
            Click(overlay.NextButton.gameObject);
            Assert.Equal(14, tutorial.currentStep);
            Assert.Equal(1, Time.timeScale);
            Assert.False(overlay.gameObject.activeSelf);

            // 보스를 쓰러뜨리면 클리어 화면이 서버가 준 경험치와 골드 (첫 클리어 보상의 골드는 빼고: 스테이지와 주운 골드) 를 보인다.
            PlayToTheClear();
            ClearController clear = UIStageManager.Instance.clearController;
            Assert.Equal(made.exp.ToString(), clear.labelExpValue.text);
            Assert.Equal((made.gold - StaticDataManager.Instance.clearRewardInfo["RG01_St01_EASY"].Gold).ToString(), clear.labelGoldValue.text);
            Assert.True(tutorial.IsCurrentTutorial(TutorialManager.CreateTutorial));

            // 보상 화면: 상자 하나를 고르고 캐시로 하나 더 고르면 버튼들이 뜨는 자리에서 튜토리얼의 마지막 단계 (15) 가 다시 하기와 다음
            // 스테이지를 숨기고 끝난다. 마지막에는 로비 버튼만 눌린다 (로비에서 장비 튜토리얼이 기다려 다른 버튼은 꺼진다).
            OpenTheRewardBoxes();
            Press("Box1");
            Seconds(3);
            Press("Button_OneMore");
            Answer();
            List<UIButton> buttons = UIStageManager.Instance.selectRewardController.buttons;
            Assert.Null(tutorial.CurrentTutorial);
            Assert.True(tutorial.IsTutorialDone(TutorialManager.CreateTutorial));
            Assert.Contains(StaticDataManager.Instance.tutorialInfo.tutorialDataList.FindIndex(t => t.id == TutorialManager.CreateTutorial) + 1, Server.accountModel.tutorialList);
            Assert.False(buttons.Exists(b => (b.name == "Button_TryAgain" || b.name == "Button_NextStage") && b.gameObject.activeSelf));
            Seconds(3);
            Press("Box2");
            Seconds(2);
            Assert.Equal(new[] { "Button_GotoLobby" }, buttons.Where(b => b.gameObject.activeSelf && b.isEnabled).Select(b => b.name));
        }

        [Fact]
        public void TheCreateScreenRefusesAnEmptyForbiddenTakenOrUncheckedName()
        {
            Server.accountModel.characters.RemoveAll(c => c.classType == ClassData.ClassType.Lolita);
            int count = Server.accountModel.characters.Count;
            OpenHall();
            Click(hall.GetComponentsInChildren<CharacterSelectListContents>().First(row => string.IsNullOrEmpty(row.characterId)).gameObject);

            foreach ((string name, string message) in new[] {
                ("", Localize("UI.Hall.CharacterCreate.ErroType.EmptyName")),
                ("TheAdmin", Localize("UI.Hall.CharacterCreate.ErroType.OutOfForm")),            // 금칙어 표 (ForbiddenWords)
                ("gradi", string.Format(Localize("UI.Hall.CharacterCreate.ErroType.Preexist"), "gradi")) })
            {
                hall.create.InputText.value = name;
                Click(GameObject.Find("Button_NameCheck"));
                Assert.Equal(message, Shown.message);
                Assert.False(hall.create.isCheckedName);
                Answer();
            }
            // 확인하지 않은 이름으로 만들기
            hall.create.InputText.value = "Neo";
            Click(GameObject.Find("Button_Create"));
            Assert.Equal(Localize("UI.Hall.CharacterCreate.ErroType.IsNotCheckedName"), Shown.message);
            Answer();

            Assert.Equal(count, Server.accountModel.characters.Count);
            Assert.True(hall.create.gameObject.activeSelf);
            // 뒤로 버튼: 선택 화면으로 돌아간다
            Click(hall.create.transform.Find("Button_Back").gameObject);
            Assert.False(hall.create.gameObject.activeSelf);
            Assert.True(hall.select.activeSelf);
        }

        // 목록에서 캐릭터를 고르고 그 줄의 삭제 버튼을 누른다.
        void PressDelete(string name)
        {
            Click(Row(name).gameObject);
            Click(Row(name).selectContent.transform.Find("Button_Delete").gameObject);
        }

        // 이름을 적는 창에 적고 확인을 누른다.
        void TypeName(string name)
        {
            Assert.True(hall.TypeCharacterNamePop.gameObject.activeSelf);
            hall.TypeCharacterNamePop.InputField.value = name;
            Click(hall.TypeCharacterNamePop.transform.Find("Button_Yes").gameObject);
        }

        [Fact]
        public void DeletingACharacterAsksForItsNameAndTakesItOffTheListAndTheServer()
        {
            OpenHall();
            PressDelete("Lolita");
            Assert.Equal(string.Format(Localize("UI.Hall.CharacterSelect.deleteCharacter"), "[FF6E00]'Lolita'[-]"), Shown.message);
            Answer();
            TypeName("Lolita");

            Assert.Equal(string.Format(Localize("UI.Hall.CharacterSelect.deleteCharacterComplete"), "'Lolita'"), Shown.message);
            Assert.Null(Row("Lolita"));
            Assert.DoesNotContain(AccountManager.Instance.characterInfoList, c => c.name == "Lolita");
            Assert.DoesNotContain(Server.accountModel.characters, c => c.name == "Lolita");
        }

        [Fact]
        public void DeletingIsRefusedForAGuildMemberAndForAWronglyTypedName()
        {
            OpenHall();

            // 고르지 않은 줄의 삭제 버튼은 아무것도 묻지 않는다.
            Click(Row("Ice").selectContent.transform.Find("Button_Delete").gameObject);
            Assert.Null(Shown);

            // 길드에 든 캐릭터 (홀을 연 뒤 길드에 들었다) 는 서버의 삭제 확인이 거절한다.
            ServerCharacter("11").guildMember = new GuildMember { guildId = 7, guildName = "Knights" };
            PressDelete("Lolita");
            Assert.Equal(Localize("UI.Hall.CharacterCreate.ErroType.GuildExist"), Shown.message);
            Answer();
            Assert.False(hall.TypeCharacterNamePop.gameObject.activeSelf);

            // 이름을 틀리게 적으면 지우지 않고, 확인하면 이름을 다시 묻는다.
            PressDelete("Ice");
            Answer();
            TypeName("Iced");
            Assert.Equal(Localize("UI.Hall.CharacterSelect.typeNameFail"), Shown.message);
            Answer();
            Assert.True(hall.TypeCharacterNamePop.gameObject.activeSelf);

            Assert.NotNull(Row("Ice"));
            Assert.NotNull(Row("Lolita"));
            Assert.Equal(11, Server.accountModel.characters.Count);
        }

        // 길드를 만든 캐릭터 (오프라인 서버의 계정에 그 길드원 정보가 생긴다) 로 다시 로그인하면, 클라이언트가 계정의 길드를 읽고 홀의 줄이 길드 이름을 보인다.
        [Fact]
        public void ACharacterThatMadeAGuildLogsInAgainAndItsHallRowShowsTheGuild()
        {
            LogInAndSelect("7");   // Reaper, 70 레벨, 골드 5,500,000
            PlayerManager.Instance.currentCharacterInfo.guildController.CreateGuild("Knights");   // 길드 화면의 만들기
            Frames();
            Assert.Equal(GuildMember.StatusType.ACCEPT, ServerCharacter("7").guildMember.status);

            OpenHall();   // 다시 로그인한다

            Assert.Equal("Knights", AccountManager.Instance.characterInfoList.Find(c => c.id == "7").guildMember.guildName);
            Assert.Equal("Knights", Row("Reaper").transform.Find("guildLabel").GetComponent<UILabel>().text);
        }

        CharacterSupportContents Support(int order) => hall.characterSupportContents.Find(s => s.index == order);

        // 서브 자리에 넣은 캐릭터: 서버의 순서가 바뀌고, 시즌 직업 도움말 (시즌 직업은 Gradiberserker 와 Ripper) 의 레벨 구간 표가
        // 메인 (Gradi, 30 레벨: 25~34) 과 서브 (Ripper, 20 레벨: 15~24) 의 구간을 표시한다. 특화 탭은 특화 스킬의 구간이다. 닫기로 닫는다.
        [Fact]
        public void PuttingACharacterInASupportSlotUpdatesTheOrderOnTheServerAndTheSeasonClassHelpMarksIt()
        {
            OpenHall();
            // 그날 첫 로그인의 홀에 뜬 이벤트 출석 창: 닫으면 이번 달 출석 화면이 열리고, 그 화면도 닫기로 닫힌다.
            Assert.True(hall.popupUpdateAttendReward.gameObject.activeSelf);
            Assert.True(hall.popupUpdateAttendReward.GetComponentsInChildren<ReturnAccountRewardContents>()[0].selected.gameObject.activeSelf);   // 첫날에 받은 표시
            Click(hall.popupUpdateAttendReward.transform.Find("Button_Close").gameObject);
            Assert.False(hall.popupUpdateAttendReward.gameObject.activeSelf);
            Click(UnityEngine.Object.FindObjectOfType<UIEventAttend>().transform.Find("Button_Close").gameObject);
            Assert.Null(UnityEngine.Object.FindObjectOfType<UIEventAttend>());
            Click(Support(2).gameObject);
            Click(Row("Ripper").gameObject);

            CharInfo ripper = AccountManager.Instance.GetCharInfo("Ripper");
            Assert.Equal(2, ServerCharacter("2").order);
            Assert.Equal(2, ripper.order);
            Assert.Equal(ripper.classData.iconSpriteName, Support(2).Icon.spriteName);
            Assert.True(Row("Ripper").supportMark.activeSelf);
            Assert.Null(UIToggle.GetActiveToggle(2));

            Click(hall.transform.Find("Button_SeasonClassHelp").gameObject);
            PopupSeasonClassInfo help = hall.PopupSeasonClassInfo;
            Assert.True(help.gameObject.activeSelf);
            Assert.Equal(Localize("UI.Hall.SeasonClass.MainSub"), help.labelTabInfo.text);
            SeasonClassListContents[] rows = help.SeasonClassListController.GetComponentsInChildren<SeasonClassListContents>();
            Assert.Equal(7, rows.Length);
            Assert.Equal((string.Format(Localize("UI.Hall.SeasonClass.Level"), 25, 34), "Attack power +30", "Max HP +150"), (rows[2].label_0.text, rows[2].label_1.text, rows[2].label_2.text));
            Assert.Equal(new[] { (false, false), (false, true), (true, false), (false, false) }, rows.Take(4).Select(row => (row.selectedList[0].activeSelf, row.selectedList[1].activeSelf)));

            Click(help.tabs[1].gameObject);
            rows = help.SeasonClassListController.GetComponentsInChildren<SeasonClassListContents>();
            Assert.Equal(Localize("UI.Hall.SeasonClass.Individual"), help.labelTabInfo.text);
            Assert.Equal(new[] { string.Format(Localize("UI.Hall.SeasonClass.Level"), 5, 34), string.Format(Localize("UI.Hall.SeasonClass.Level"), 35, 70) }, rows.Select(row => row.label_0.text));
            Click(help.transform.Find("Button_Close").gameObject);
            Assert.False(help.gameObject.activeSelf);
        }

        [Fact]
        public void ChangingTheMainCharacterTwiceInADayIsRefused()
        {
            Server.accountModel.lastMainCharacterChanged = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            OpenHall();
            Click(Support(1).gameObject);
            Click(Row("Ripper").gameObject);
            Answer();   // 메인 캐릭터를 바꿀지 묻는다

            Assert.Equal(Localize("UI.Hall.UpdateOrder.Error.MainAlreadyChanged"), Shown.message);
            Assert.Equal((1, 0), (ServerCharacter("1").order, ServerCharacter("2").order));
            Assert.Equal(1, AccountManager.Instance.GetCharInfo("Gradi").order);
        }
    }
}
