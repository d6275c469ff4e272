/*
 * Drives the guild screens of the offline game the way a player would: it sends OnClick to NGUI
 * objects, steps frames so server replies arrive, and then checks both the offline server's
 * records (Server.modeRecords, the account's characters) and the client's labels. GuildTestBase
 * holds the shared steps. AsCharacter makes requests as another character of the same offline
 * account. MakeGuild uses it to build guilds before the tested character logs in. OpenGuild logs
 * in and reaches the guild screen from the lobby, and ReopenGuild reloads the lobby so the screen
 * re-reads server state after a character switch or a server-side change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Mock;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 길드 화면들을 여는 길과 다른 플레이어 (오프라인 서버가 가진 계정의 다른 캐릭터) 의 길드 요청 (다른 화면은 ItemScreenTest 의 것으로 누른다)
    public abstract class GuildTestBase : ItemScreenTest
    {
        // 다른 플레이어가 보낸 요청: 오프라인 서버가 그 캐릭터로 답한다. 답 (오류면 그 코드) 을 돌려준다.
        protected string AsCharacter(string characterId, string route, params object[] data)
        {
            // Null means no reply has come yet. A null response is stored as an empty string so
            // the wait still ends. An error is stored as "error " plus its code, which lets
            // callers reject it with DoesNotContain("error").
            string answer = null;
            // The account id and characterId are passed so the offline server answers as that
            // character rather than as the one logged in on the client.
            NetworkManager.Instance.Request(route, MessageData.Data(data), response => answer = response ?? string.Empty,
                error => { answer = "error " + error.ErrorCode; return true; }, Server.accountModel.id, characterId);
            // The route is the failure message if no reply comes within the limit of 5 given to
            // RunUntil.
            RunUntil(() => answer != null, 5, route);
            return answer;
        }

        // 다른 플레이어의 길드: 그 캐릭터가 만들고, members 가 가입 신청을 해 받아들여진다 (자동 가입).
        protected Guild MakeGuild(string masterId, string name, params string[] members)
        {
            // Adds the creation price to the master's gold so the Create request is not refused
            // for gold, whatever gold the character already held.
            ServerCharacter(masterId).gold += MockGuildHandler.CREATE_PRICE;
            // Math.Max only raises the level. A character already at or above CREATE_LEVEL keeps
            // its own level.
            ServerCharacter(masterId).level = Math.Max(ServerCharacter(masterId).level, MockGuildHandler.CREATE_LEVEL);
            // Any error answer fails the test here, before the guild is looked up.
            Assert.DoesNotContain("error", AsCharacter(masterId, "Guild/Create", "guildName", name));
            // The guild is found by its exact name after creation. Callers pass distinct names, so
            // Find meets only one match.
            Guild guild = Server.modeRecords.guilds.Find(g => g.guildName == name);
            // With autoAccept on, each Guild/Request below makes the member accepted at once.
            guild.autoAccept = true;
            foreach (string member in members)
                Assert.DoesNotContain("error", AsCharacter(member, "Guild/Request", "guildId", guild.guildId));
            // Turned back off so every guild starts with manual acceptance.
            // AutoAcceptLetsRequestsInAtOnce relies on this when it finds the toggle off, and
            // TheMasterAcceptsAndDeclinesJoinRequests relies on it for its requests to wait.
            guild.autoAccept = false;
            return guild;
        }

        // 로비에서 길드 버튼을 누른다 (UILobbyManager 의 Button_Guild).
        protected UIGuildManager OpenGuild(string characterId = "1")
        {
            // Log in and select first, then build the scenes; ReopenGuild needs both before it can
            // load the lobby.
            LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            return ReopenGuild();
        }

        // 로비로 돌아가 길드 버튼을 다시 누른다.
        protected UIGuildManager ReopenGuild()
        {
            // The lobby is loaded again each time, so the guild screen is rebuilt from what the
            // server returns now and not from an earlier screen.
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            // One more frame after IsInit so the lobby's buttons are active before GameObject.Find
            // looks for Button_Guild.
            Frames();
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Guild"));
            RunUntil(() => UIGuildManager.IsInit, 10, "the guild screen");
            Frames();
            // The screen is returned only after its own IsInit and a frame, so callers can read
            // its tabs and lists at once.
            return UIGuildManager.Instance;
        }

        // NGUI 는 누른 오브젝트에 OnClick 을 보낸다. 서버의 답은 다음 프레임에 온다.
        protected static void Click(GameObject go)
        {
            // The frame afterwards lets a request sent by the click get its reply before the
            // caller asserts.
            go.SendMessage("OnClick");
            Frames();
        }

        protected static void Click(string name)
        {
            // GameObject.Find only finds active objects, so a hidden button fails here with its
            // name instead of a null reference later.
            GameObject go = GameObject.Find(name);
            Assert.True(go != null, name + " is not on the screen");
            Click(go);
        }

        // 떠 있는 메시지 상자 (UI/Popup) 의 글과 그 버튼
        protected static Popup ShownPopup()
        {
            // Only popups active in the hierarchy count. The result is null when none is shown.
            return UnityEngine.Object.FindObjectsOfType<Popup>().LastOrDefault(p => p.gameObject.activeInHierarchy);   // 마지막에 뜬 것
        }

        protected static string PopupMessage()
        {
            Popup shown = ShownPopup();
            // Null when no popup is up, so tests can tell "no message" from an empty message.
            return shown == null ? null : shown.message;
        }

        protected static void AnswerPopup(string button)
        {
            // Answering with no popup shown fails the test rather than clicking nothing.
            Popup shown = ShownPopup();
            Assert.NotNull(shown);
            // First throws if the popup has no button of that name, so a wrong button name stops
            // the test here.
            Click(shown.GetComponentsInChildren<UIButton>().First(b => b.name == button).gameObject);
        }

        // 화면의 도움말 버튼이 도움말 창을 띄우고, 그 닫기 버튼이 닫는다.
        protected static void OpenAndCloseHelp(GameObject help)
        {
            // Button_Help must be active on the current screen, and help is the window it is
            // expected to open.
            Click("Button_Help");
            Assert.True(help.activeSelf);
            Click(help.transform.Find("Button_Close").gameObject);
            Assert.False(help.activeSelf);
        }

        protected static GuildMember ServerMember(string characterId)
        {
            // Find returns null if the character id is unknown, and then the property access
            // throws. A null guildMember is how tests see that a character left, was refused, or
            // was banned.
            return Server.accountModel.characters.Find(c => c.id == characterId).guildMember;
        }

        protected static T[] Shown<T>(Component under) where T : Component
        {
            // The default GetComponentsInChildren skips inactive children, so hidden list rows are
            // not counted.
            return under.GetComponentsInChildren<T>();
        }
    }

    // 로비의 길드 버튼이 여는 길드 화면 (UIGuildManager, GuildController): 찾기, 만들기, 가입, 관리, 탈퇴, 메시지, 출석
    public class GuildTests : GuildTestBase
    {
        static UIGuildManager Screen => UIGuildManager.Instance;

        [Fact]
        public void RecommendedListAndSearchShowTheServersGuilds()
        {
            // Rippers has master 2 and member 3, and Shadows only its master, so both pass the 1~9
            // member filter below.
            MakeGuild("2", "Rippers", "3");
            MakeGuild("4", "Shadows");
            OpenGuild("1");
            OpenAndCloseHelp(Screen.helpPopup);
            Assert.Equal(UIGuildManager.TabMenuType.Recommand, Screen.selectedType);
            Assert.False(Screen.tabs[0].GetComponent<UIButton>().isEnabled);   // 길드가 없으면 내 길드 탭은 잠긴다

            Click("Button_Option");
            Click("Option_0");   // 길드원 1~9 명
            // The filter's request is answered within Click's frame, so the list is read right
            // after.
            string[] listed = Shown<GuildListContents>(Screen.GuildListController).Select(row => row.labelGuildName.text).ToArray();
            Assert.Equal(new[] { "Rippers", "Shadows" }, listed);
            Assert.Equal("Rippers", Screen.GuildInfoWindow.labelGuildName.text);   // 첫 길드를 고른다

            // The value is set on the input directly; only the search button is clicked.
            Screen.inputSearchGuild.value = "Shadows";
            Click("Button_Search");
            Assert.True(Screen.resultSearchGuild.gameObject.activeSelf);
            Assert.Equal("Shadows", Screen.resultSearchGuild.labelGuildName.text);
            Assert.Equal("Shadows", Screen.GuildInfoWindow.labelGuildName.text);
            Assert.True(Screen.button_backRecommandList.activeSelf);
        }

        static string Localize(string key) => Locale.Locale.Localize(key);

        // 만들기 팝업 (PopupGuildCreate) 에 이름을 넣고 중복 확인을 누른다.
        static void CheckName(string name)
        {
            Screen.PopupGuildCreate.inputId.value = name;
            Click("Button_CheckGuildName");
        }

        [Fact]
        public void CreatingAGuildChecksTheNameAndPaysTheGold()
        {
            // Five million of the 5,500,000 goes on creation: 590 checks that 500,000 is left on
            // the server and in the client.
            OpenGuild("7");   // Reaper, 70 레벨, 골드 5,500,000
            Click(Screen.button_0);   // 추천 탭에서는 길드 만들기 버튼
            Assert.True(Screen.PopupGuildCreate.gameObject.activeSelf);

            CheckName("Reapers");
            Assert.Equal(string.Format(Localize("UI.Hall.CharacterCreate.ErroType.Success"), "Reapers"), PopupMessage());
            AnswerPopup("Button_Confirm");
            Click("Button_CreateGuild");
            AnswerPopup("Button_Yes");   // 이름과 비용을 묻는다
            Frames();

            // Single also proves the name was created only once.
            Guild made = Server.modeRecords.guilds.Single(g => g.guildName == "Reapers");
            Assert.Equal("Reaper", made.masterName);
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_MASTER, ServerMember("7").grade);
            Assert.Equal(500000, ServerCharacter("7").gold);
            Assert.Equal(500000, (int)PlayerManager.Instance.currentCharacterInfo.gold);
            Assert.Equal(UIGuildManager.TabMenuType.MyGuild, Screen.selectedType);
            Assert.Equal("Reapers", Screen.GuildInfoWindow.labelGuildName.text);
            Assert.Equal(new[] { "Reaper" }, Shown<GuildMemberListContents>(Screen.GuildMemberListController).Select(row => row.labelName.text));
            Assert.True(Screen.tabs[2].gameObject.activeSelf);   // 길드장에게는 관리 탭
        }

        [Fact]
        public void GuildCreationIsRefusedForATakenNameTooLittleGoldOrTooLowALevel()
        {
            MakeGuild("2", "Rippers");
            OpenGuild("1");   // Gradi, 골드 110,000
            Click(Screen.button_0);

            // "rippers" in lower case is refused against "Rippers", so the name check here ignores
            // case, and the input is cleared afterwards.
            CheckName("rippers");
            Assert.Equal("UI.Guild.Error.DuplicateGuildName", PopupMessage());
            Assert.Equal(string.Empty, Screen.PopupGuildCreate.inputId.value);
            AnswerPopup("Button_Confirm");
            // Pressing create with the cleared name, not yet checked, gives the check-first error.
            Click("Button_CreateGuild");   // 확인하지 않은 이름
            Assert.Equal("UI.Guild.Error.IsNotDuplicateNameCheck", PopupMessage());
            AnswerPopup("Button_Confirm");

            // The name itself passes. Gradi's 110,000 gold is then too little, so no guild is
            // written.
            CheckName("Gradis");
            AnswerPopup("Button_Confirm");
            Click("Button_CreateGuild");
            Assert.Equal("UI.SelectStage.NotEnoughRequestGold", PopupMessage());
            AnswerPopup("Button_No");
            Assert.DoesNotContain(Server.modeRecords.guilds, g => g.guildName == "Gradis");

            // 30 레벨이 안 된 캐릭터 (Shadow, 13 레벨) 는 만들기 창을 열지 못한다
            SelectCharacter("4");
            ReopenGuild();
            Click(Screen.button_0);
            Assert.Equal(string.Format(Localize("UI.Guild.NotEnoughCharacterLevel"), "30"), PopupMessage());
            Assert.False(Screen.PopupGuildCreate.gameObject.activeSelf);
        }

        [Fact]
        public void AJoinRequestWaitsForTheGuildAndCanBeCancelled()
        {
            // Member 3 joins through autoAccept. After that MakeGuild turns it off, so Gradi's
            // request below only waits.
            MakeGuild("2", "Rippers", "3");
            OpenGuild("1");
            Click("Button_Option");
            Click("Option_0");
            // button_1 is one slot whose name follows the state: GuildJoin before the request,
            // JoinCancel after it.
            Assert.Equal("Button_GuildJoin", Screen.button_1.name);

            Click(Screen.button_1);
            Frames();
            Assert.Equal(GuildMember.StatusType.REQUEST, ServerMember("1").status);
            Assert.True(Screen.acceptedGuild.gameObject.activeSelf);
            Assert.Equal("Rippers", Screen.acceptedGuild.labelGuildName.text);
            Assert.Equal(Localize("UI.Guild.AcceptWait"), Screen.acceptedGuild.labelAccept.text);
            Assert.Equal("Button_JoinCancel", Screen.button_1.name);

            Click(Screen.button_1);
            Assert.Equal(string.Format(Localize("UI.Guild.RequestJoinCancel"), "Rippers"), PopupMessage());
            AnswerPopup("Button_Yes");
            Frames();
            // Cancelling removes the member record entirely instead of leaving a status behind.
            Assert.Null(ServerMember("1"));
            Assert.False(Screen.acceptedGuild.gameObject.activeSelf);
        }

        [Fact]
        public void AutoAcceptLetsRequestsInAtOnce()
        {
            // Gradi is the master here, so the auto-join toggle is shown, and it starts off.
            MakeGuild("1", "Gradis");
            OpenGuild("1");
            UIToggle autoJoin = Screen.GuildInfoWindow.button_AutoJoin.GetComponent<UIToggle>();
            Assert.True(autoJoin.gameObject.activeSelf);
            Assert.False(autoJoin.value);

            // The click writes autoAccept straight to the server's guild record.
            Click(autoJoin.gameObject);
            Assert.True(Server.modeRecords.guilds.Single(g => g.guildName == "Gradis").autoAccept);

            // 자동 가입 길드를 고른 Scythe 의 가입 버튼은 자동 가입 (Button_AutoJoin): 누르면 바로 길드원이 된다
            SelectCharacter("3");
            ReopenGuild();
            Click("Button_Option");
            Click("Option_0");
            Assert.Equal("Button_AutoJoin", Screen.button_1.name);
            Click(Screen.button_1);
            Frames();
            Assert.Equal(GuildMember.StatusType.ACCEPT, ServerMember("3").status);
            // Switching back and reopening reloads the member list and the toggle from the server.
            SelectCharacter("1");
            ReopenGuild();
            Assert.Equal(new[] { "Gradi", "Scythe" }, Shown<GuildMemberListContents>(Screen.GuildMemberListController).Select(row => row.labelName.text));
            Assert.True(Screen.GuildInfoWindow.button_AutoJoin.GetComponent<UIToggle>().value);
        }

        [Fact]
        public void TheMasterAcceptsAndDeclinesJoinRequests()
        {
            // Both requests are made as other characters after autoAccept was reset, so they
            // arrive as pending requests for the master.
            Guild guild = MakeGuild("1", "Gradis");
            AsCharacter("3", "Guild/Request", "guildId", guild.guildId);
            AsCharacter("4", "Guild/Request", "guildId", guild.guildId);
            OpenGuild("1");
            Assert.True(Screen.guildManageNew.activeSelf);   // 새 가입 신청

            Click(Screen.tabs[2].gameObject);   // 관리 탭: 가입 신청 목록
            Frames();
            GuildMemberListContents[] requests = Shown<GuildMemberListContents>(Screen.GuildMemberListController);
            // Sorted before comparing, so the assertion does not depend on the row order of the
            // list.
            Assert.Equal(new[] { "Scythe", "Shadow" }, requests.Select(row => row.labelName.text).OrderBy(n => n));

            Click(requests.Single(row => row.labelName.text == "Scythe").GuildAcceptRefusal.transform.Find("Button_Accept").gameObject);
            Frames();
            Assert.Equal(GuildMember.StatusType.ACCEPT, ServerMember("3").status);
            Click(Shown<GuildMemberListContents>(Screen.GuildMemberListController).Single(row => row.labelName.text == "Shadow").GuildAcceptRefusal.transform.Find("Button_Refusal").gameObject);
            // Refusing also deletes the member record, and with both requests handled the request
            // list is empty.
            Assert.Null(ServerMember("4"));
            Assert.Empty(Shown<GuildMemberListContents>(Screen.GuildMemberListController));

            Click(Screen.tabs[0].gameObject);   // 내 길드 탭: 길드원
            Assert.Equal(new[] { "Gradi", "Scythe" }, Shown<GuildMemberListContents>(Screen.GuildMemberListController).Select(row => row.labelName.text));
            // Two accepted members out of the level-1 limit of ten.
            Assert.Contains("2/10", Screen.GuildInfoWindow.labelGuildInfo.text);
        }

        [Fact]
        public void FindingAndJoiningAreRefusedForAnUnknownNameOrAFullGuild()
        {
            // Master 2 plus members 3 through 11 makes ten accepted members, the full level-1
            // count checked on the next line.
            MakeGuild("2", "Rippers", "3", "4", "5", "6", "7", "8", "9", "10", "11");   // 1 레벨 길드는 10 명까지
            Assert.Equal(10, MockGuildHandler.Members(Server.modeRecords.guilds[0].guildId, GuildMember.StatusType.ACCEPT).Count);
            OpenGuild("1");

            Screen.inputSearchGuild.value = "Nobody";
            Click("Button_Search");
            Assert.Equal("UI.Guild.Error.NotFound", PopupMessage());
            // The result panel stays hidden when nothing is found.
            Assert.False(Screen.resultSearchGuild.gameObject.activeSelf);
            AnswerPopup("Button_Confirm");

            Screen.inputSearchGuild.value = "Rippers";
            Click("Button_Search");
            Click(Screen.button_1);   // 가입
            // Character 1 can still search for the full guild; the refusal comes only on joining,
            // and no record is made for 1.
            Assert.Equal("UI.Guild.Error.GuildMemberMax", PopupMessage());
            Assert.Null(ServerMember("1"));
        }

        // 내 길드 탭의 길드원 줄
        static GuildMemberListContents MemberRow(string name)
        {
            // Single fails if the name has no row or more than one, which also catches duplicate
            // rows.
            return Shown<GuildMemberListContents>(Screen.GuildMemberListController).Single(row => row.labelName.text == name);
        }

        // 길드원 줄의 관리 버튼을 눌러 관리 팝업을 열고 그 버튼을 누른다.
        static void Manage(string name, Func<PopupGuildMemberAdmin, UIButton> button)
        {
            // The admin popup must be open before the chosen button is taken from it.
            Click(MemberRow(name).buttonAdmin);
            Assert.True(Screen.PopupGuildMemberAdmin.gameObject.activeSelf);
            Click(button(Screen.PopupGuildMemberAdmin).gameObject);
        }

        [Fact]
        public void TheMasterAppointsAManagerBansAMemberAndHandsTheGuildOver()
        {
            MakeGuild("1", "Gradis", "3", "4", "5");
            OpenGuild("1");
            // The master's own row has no admin button; other members' rows do.
            Assert.False(MemberRow("Gradi").buttonAdmin.activeSelf);
            Assert.True(MemberRow("Scythe").buttonAdmin.activeSelf);

            Manage("Scythe", admin => admin.button_1);   // 부길드장 임명
            Assert.Equal(string.Format(Localize("UI.Guild.RequestChangeManager"), "Scythe"), PopupMessage());
            AnswerPopup("Button_Yes");
            Frames();
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_MANAGER, ServerMember("3").grade);
            Assert.True(MemberRow("Scythe").iconManager.activeSelf);

            Manage("Scythe", admin => admin.button_1);   // 부길드장에게는 같은 버튼이 길드원으로 되돌리기 (Button_ChangeMember)
            Assert.Equal("Button_ChangeMember", Screen.PopupGuildMemberAdmin.button_1.name);
            Assert.Equal(string.Format(Localize("UI.Guild.RequestChangeMemeber"), "Scythe"), PopupMessage());
            AnswerPopup("Button_Yes");
            Frames();
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_COMMON, ServerMember("3").grade);
            Assert.False(MemberRow("Scythe").iconManager.activeSelf);

            Manage("Shadow", admin => admin.button_2);   // 추방
            AnswerPopup("Button_Yes");
            Frames();
            Assert.Null(ServerMember("4"));
            Assert.DoesNotContain(Shown<GuildMemberListContents>(Screen.GuildMemberListController), row => row.labelName.text == "Shadow");

            Manage("Assassin", admin => admin.button_0);   // 길드장 넘기기
            AnswerPopup("Button_Yes");
            Frames();
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_MASTER, ServerMember("5").grade);
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_COMMON, ServerMember("1").grade);
            Assert.Equal("Assassin", Server.modeRecords.guilds.Single().masterName);
            Assert.False(Screen.isMaster);
            Assert.False(Screen.tabs[2].gameObject.activeSelf);
            Assert.True(MemberRow("Assassin").iconGuildMaster.activeSelf);
        }

        [Fact]
        public void ManagementIsRefusedBeyondThreeManagersForManagersAndAbsentMembersAndWithoutTheRight()
        {
            MakeGuild("1", "Gradis", "2", "3", "4", "5", "6");
            // Ripper, Scythe and Shadow are set as managers on the server before login, which
            // fills the three-manager limit.
            foreach (string id in new[] { "2", "3", "4" }) ServerMember(id).grade = GuildMember.GUILDMEMBER_GRADE_MANAGER;
            // Last access is set 15 days back in Unix milliseconds, past the 14-day limit checked
            // by the hand-over below.
            ServerMember("6").lastAccessTime = MockModeRecords.NowUnixTime - (long)TimeSpan.FromDays(15).TotalMilliseconds;
            OpenGuild("1");

            // The promotion is confirmed first; the refusal only comes in the server's reply, so
            // the grade stays common.
            Manage("Assassin", admin => admin.button_1);
            AnswerPopup("Button_Yes");
            Assert.Equal("UI.Guild.Error.GuildManagerMax", PopupMessage());
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_COMMON, ServerMember("5").grade);
            AnswerPopup("Button_Confirm");

            Manage("Ripper", admin => admin.button_2);   // 부길드장은 추방하지 못한다
            Assert.Equal("UI.Guild.Error.NotAllowManagerBan", PopupMessage());
            AnswerPopup("Button_Confirm");
            Assert.NotNull(ServerMember("2"));

            Manage("DemonBlade", admin => admin.button_0);   // 14 일 넘게 오지 않은 길드원에게는 넘기지 못한다
            Assert.Equal("UI.Guild.Error.CannotChangeMaster", PopupMessage());
            AnswerPopup("Button_Confirm");
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_COMMON, ServerMember("6").grade);

            // 일반 길드원 (Assassin) 에게는 관리 탭도, 관리 버튼도, 자동 가입과 메시지 수정 버튼도 없다
            SelectCharacter("5");
            ReopenGuild();
            Assert.False(Screen.tabs[2].gameObject.activeSelf);
            Assert.All(Shown<GuildMemberListContents>(Screen.GuildMemberListController), row => Assert.False(row.buttonAdmin.activeSelf));
            Assert.False(Screen.GuildInfoWindow.button_AutoJoin.activeSelf);
            Assert.False(Screen.GuildInfoWindow.button_ChangeMsg.activeSelf);
        }

        [Fact]
        public void AMemberLeavesAndALoneMasterDisbands()
        {
            // Gradi joins as an ordinary member, so leaving asks the leave question and not the
            // disband one.
            MakeGuild("2", "Rippers", "1");
            OpenGuild("1");
            Click(Screen.GuildInfoWindow.button_Leave);
            Assert.Equal("UI.Guild.RequestLeaveAutoOff", PopupMessage());
            AnswerPopup("Button_Yes");
            Frames();
            Assert.Null(ServerMember("1"));
            Assert.Equal(UIGuildManager.TabMenuType.Recommand, Screen.selectedType);
            Assert.Null(PlayerManager.Instance.currentCharacterInfo.guildController.myGuild);

            // After leaving, Gradi can found a guild alone, and a master with no members who
            // leaves disbands it.
            MakeGuild("1", "Solo");
            ReopenGuild();
            Click(Screen.GuildInfoWindow.button_Leave);
            Assert.Equal("UI.Guild.RequestDestroy", PopupMessage());
            AnswerPopup("Button_Yes");
            Frames();
            Assert.DoesNotContain(Server.modeRecords.guilds, g => g.guildName == "Solo");
            Assert.Null(ServerMember("1"));
            Assert.Equal(UIGuildManager.TabMenuType.Recommand, Screen.selectedType);
        }

        // 부길드장이 탈퇴하면 길드가 없으니 관리 탭도 사라진다.
        [Fact]
        public void AManagerWhoLeavesLosesTheAdminTab()
        {
            MakeGuild("2", "Rippers", "1");
            // The grade is changed on the server before login, so the client opens with manager
            // rights and the admin tab.
            ServerMember("1").grade = GuildMember.GUILDMEMBER_GRADE_MANAGER;
            OpenGuild("1");
            Assert.True(Screen.tabs[2].gameObject.activeSelf);
            Click(Screen.GuildInfoWindow.button_Leave);
            AnswerPopup("Button_Yes");
            Frames();
            Assert.Null(ServerMember("1"));
            Assert.False(Screen.tabs[2].gameObject.activeSelf);
        }

        [Fact]
        public void AMasterWithMembersCannotLeave()
        {
            // With Scythe still in the guild, the master is told to hand over first, and nothing
            // changes on the server.
            MakeGuild("1", "Gradis", "3");
            OpenGuild("1");
            Click(Screen.GuildInfoWindow.button_Leave);
            Assert.Equal("UI.Guild.DelegatMaster", PopupMessage());
            AnswerPopup("Button_Confirm");
            Assert.Equal(GuildMember.GUILDMEMBER_GRADE_MASTER, ServerMember("1").grade);
            Assert.Single(Server.modeRecords.guilds);
        }

        [Fact]
        public void TheMasterChangesTheGuildMessage()
        {
            MakeGuild("1", "Gradis", "3");
            OpenGuild("1");
            Assert.Equal(Localize("UI.Guild.Message.Default"), Screen.GuildInfoWindow.labelGuildMessage.text);

            Click(Screen.GuildInfoWindow.button_ChangeMsg);
            Assert.True(Screen.PopupGuildMsgChange.gameObject.activeSelf);
            // The new text is set on the input directly, and the change button sends it.
            Screen.PopupGuildMsgChange.inputId.value = "Tower tonight";
            Click("Button_Change");
            Frames();

            // Checked on both sides: the server's guild record and the label on the info window.
            Assert.Equal("Tower tonight", Server.modeRecords.guilds.Single().message);
            Assert.Equal("Tower tonight", Screen.GuildInfoWindow.labelGuildMessage.text);
            Assert.False(Screen.PopupGuildMsgChange.gameObject.activeSelf);
        }

        [Fact]
        public void AttendanceGivesTheGuildItsPointsOnceADay()
        {
            MakeGuild("2", "Rippers", "1");
            OpenGuild("1");
            GameObject attend = MemberRow("Gradi").buttonAttendCheck;
            Assert.True(attend.activeSelf);
            // Only the character's own row has an attendance button.
            Assert.False(MemberRow("Ripper").buttonAttendCheck.activeSelf);
            Assert.True(attend.GetComponent<UIButton>().isEnabled);

            Click(attend);
            Frames();
            Guild guild = Server.modeRecords.guilds.Single();
            // One attendance adds ATTEND_AP to the guild's total and to Gradi's daily points, and
            // the client's guild copy matches both.
            Assert.Equal(MockGuildHandler.ATTEND_AP, guild.activityPoint);
            Assert.Equal(MockGuildHandler.ATTEND_AP, ServerMember("1").dailyActivityPoint);
            Assert.Equal(MockGuildHandler.ATTEND_AP, PlayerManager.Instance.currentCharacterInfo.guildController.myGuild.activityPoint);
            Assert.Contains(Locale.Locale.GetFormattedNumber(MockGuildHandler.ATTEND_AP) + "/", Screen.GuildInfoWindow.labelGuildInfo.text);
            // 내 오늘 활동 포인트와 하루 최대치 (Guild/DailyAP)
            Assert.Contains(Locale.Locale.GetFormattedNumber(MockGuildHandler.ATTEND_AP) + "/" + Locale.Locale.GetFormattedNumber(Constants.GUILD_MEMBER_DAILY_MAX_AP), Screen.GuildInfoWindow.labelGuildInfo.text);
            // After the click, the attendance button is disabled but not hidden.
            Assert.False(MemberRow("Gradi").buttonAttendCheck.GetComponent<UIButton>().isEnabled);
            string message = string.Format(Localize("UI.Guild.CheckAttendMessage"), MockGuildHandler.ATTEND_AP);
            Assert.Contains(GameObject.Find("UISystemMessage").GetComponentsInChildren<UILabel>(), label => label.text == message);

            // The state comes back from the server after the reload, so the button stays disabled
            // for the rest of the day.
            ReopenGuild();   // 하루에 한 번: 다시 와도 출석 버튼은 꺼져 있다
            Assert.False(MemberRow("Gradi").buttonAttendCheck.GetComponent<UIButton>().isEnabled);
        }
    }
}
