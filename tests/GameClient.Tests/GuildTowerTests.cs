/*
 * Drives the guild tower screen end to end against the mock server. Each test builds guilds and
 * seeds tower state through direct requests. It then opens the screen from the guild screen and
 * clicks through popups, boss fights and result screens. Tower, Stage, Boss and InGame read the
 * current singletons on every access, so they reflect whichever screen or stage is loaded at that
 * moment. Server-side outcomes are checked through ServerTower and the mode records, and expected
 * numbers come from the static floor data through Floor. Fight sends requests without touching the
 * screen, so each test opens or reopens the tower after its Fight calls so the screen can show
 * their effects.
 */
using System;
using System.Linq;
using KritikaMobile.Network.Mock;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 길드 화면의 길드 타워 버튼이 여는 화면 (UIGuildTowerManager, GuildTowerInfo: GuildTower/*): 층 짓기, 보스전 시작, 피해 순위
    public class GuildTowerTests : GuildBattleTest
    {
        /// <summary>
        /// Tower id used by every test here; it keys both the server towers and the static
        /// guildTowerData entry.
        /// </summary>
        const string Health = "Raid_TW_Health";

        static UIGuildTowerManager Tower => UIGuildTowerManager.Instance;

        /// <summary>
        /// Single throws if the mock holds no tower with this id or more than one, so a test fails
        /// loudly instead of reading the wrong tower.
        /// </summary>
        static GuildTowerModel ServerTower(Guild guild, string towerId) => MockGuildTowerHandler.Towers(guild).Single(t => t.strTowerId == towerId);

        /// <summary>
        /// Floor numbers are 1-based while FloorList is 0-based, so Floor(1) reads FloorList[0].
        /// </summary>
        static GuildTowerFloorData Floor(int floor) => StaticDataManager.Instance.guildTowerData[Health].FloorList[floor - 1];

        // 길드 화면에서 길드 타워 버튼을 누른다.
        UIGuildTowerManager OpenTower(string characterId)
        {
            // OpenGuild already brings up the guild screen, so the reopen skips the lobby step by
            // passing false.
            OpenGuild(characterId);
            return ReopenTower(false);
        }

        UIGuildTowerManager ReopenTower(bool fromLobby = true)
        {
            // Called without an argument after Fight or SelectCharacter, the guild screen is
            // reopened first so the tower reloads the server's new state.
            if (fromLobby) ReopenGuild();
            // Checks that button_1 really is the tower button before clicking it, so a changed
            // button layout fails here rather than opening some other screen.
            Assert.Equal("Button_GuildTower", UIGuildManager.Instance.button_1.name);
            Click(UIGuildManager.Instance.button_1);
            // Waits up to the given limit for the tower manager to finish its setup, and names the
            // wait for the failure message.
            RunUntil(() => UIGuildTowerManager.IsInit, 10, "the guild tower screen");
            Frames();
            return Tower;
        }

        // 길드원 characterId 의 보스전 (다른 길드원의 것이거나 지난번의 것: 그 스테이지가 보내는 시작과 끝을 그 캐릭터로 보낸다)
        void Fight(string characterId, long damage)
        {
            // AsCharacter returns the response text, and any "error" in it fails the test at the
            // request that caused it.
            Assert.DoesNotContain("error", AsCharacter(characterId, "GuildTower/Start", "TowerId", Health));
            // The empty BattleReport and the given damage are all the finish needs for the server
            // to record the member's attempt.
            Assert.DoesNotContain("error", AsCharacter(characterId, "GuildTower/Finish", "TowerId", Health, "Damage", damage, "BattleReport", ""));
        }

        static GuildTowerStageController Stage => StageManager.Instance.CurrentStage as GuildTowerStageController;

        static EnemyController Boss => Stage.enemyList[0] as EnemyController;

        static UIGuildTowerInGameManager InGame => UIGuildTowerInGameManager.Instance;

        // 시작 팝업의 보스전 시작 (Button_GameStart): GuildTower/Start 의 답으로 층의 보스 씬을 읽는다. 카운트다운 뒤에 보스가 깨어난다.
        void StartBossFight()
        {
            // Goes through the real start button so the GuildTower/Start request and the scene
            // load run as they do for a player.
            Click(Tower.PopupStartGuildTower.transform.Find("Button_GameStart").gameObject);
            WaitForTheFight<GuildTowerStageController>();
        }

        [Fact]
        public void TheMasterBuildsAFloorWhichBringsOutItsBossAndTellsTheMembers()
        {
            Guild guild = MakeGuild("1", "Gradis", "3");
            // 1000 points leaves room for the build cost, which the assertions below subtract from
            // this starting value.
            guild.activityPoint = 1000;
            OpenTower("1");
            OpenAndCloseHelp(Tower.helpPopup);
            Assert.False(Tower.towerIconList[0].iconLock.activeSelf);
            // Index 2 is the tower that stays locked for this guild's level, while index 0 is
            // open.
            Assert.True(Tower.towerIconList[2].iconLock.activeSelf);   // 길드 2 레벨부터
            Assert.Contains(Locale.Locale.GetFormattedNumber(1000) + "/", Tower.labelGuildActivityPoints.text);

            Click(Tower.towerIconList[0].gameObject);
            PopupSelectGuildTower select = Tower.PopupSelectGuildTower;
            Assert.True(select.gameObject.activeSelf);
            Assert.Equal("button_red", select.expansionButtonBg.spriteName);
            Click(select.buttonExpansion.gameObject);
            Frames();

            GuildTowerModel built = ServerTower(guild, Health);
            // (1, 0): floor 1 is open for its boss while no floor has been finished yet.
            Assert.Equal((1, 0), (built.floor, built.finishFloor));
            // The build cost is taken from both the server guild and the screen's own copy, so
            // both are checked against the same value.
            Assert.Equal(1000 - Floor(1).BuildTowerAP, guild.activityPoint);
            Assert.Equal(1000 - Floor(1).BuildTowerAP, Tower.myGuildActivityPoints);
            Assert.True(Tower.PopupBuildGuildTowerStart.gameObject.activeSelf);
            Assert.True(Tower.towerIconList[0].iconBoss.activeSelf);

            Assert.True(Tower.pushPopup.activeSelf);   // 길드원에게 알릴지 묻는다
            Click(Tower.pushPopup.transform.Find("Button_SendPush").gameObject);
            AnswerPopup("Button_Yes");
            // After the push is sent, the tower's push flag no longer allows a BATTLE_START push;
            // the assertion reads built, fetched before the push, so it expects that object to
            // show the later change.
            Assert.False(GuildTowerInfo.EnablePush(built.pushFlag, Guild.PushType.BATTLE_START));

            // 건설 연출 창: 2.6 초 뒤에 결과 (지은 층) 를 보이고, 닫기 버튼이 닫는다
            PopupBuildGuildTowerStart build = Tower.PopupBuildGuildTowerStart;
            // Polls with a generous limit, since the result only appears once the build animation
            // has played.
            RunUntil(() => build.resultInfo.activeSelf, 120, "the build result");
            // The icon in the build window reports the floor just built as finished.
            Assert.Equal(1, build.towerIcon.info.finishFloor);
            Click(build.transform.Find("Button_Close").gameObject);
            Assert.False(build.gameObject.activeSelf);
        }

        // 보스전: 시작 팝업의 남은 HP 와 순위, 보스 씬에서 남은 HP 로 깨어난 보스, 전투 중 순위 (나는 이번 전투의 피해로 맨 아래에서),
        // 시간이 다 되면 보스를 남긴 채 끝나고 (시간 끝은 클리어다) 낸 피해를 GuildTower/Finish 로 보낸다. 결과 화면과 서버의 기록. 타워로 돌아가 뒤로 가면 길드 화면이다.
        [Fact]
        public void TheBossFightStartsAtTheHpTheMembersLeftAndSendsTheDamageDealtWhenTheTimeRunsOut()
        {
            Guild guild = MakeGuild("1", "Gradis", "3", "4");
            guild.activityPoint = 1000;
            // Opens floor 1 straight on the server, skipping the build popup already covered by
            // the first test.
            Assert.DoesNotContain("error", AsCharacter("1", "GuildTower/Open", "TowerId", Health, "Floor", 1));
            // Three fights total 5000 + 3000 + 4000 = 12000 damage, so the boss starts at hp -
            // 12000 below.
            Fight("3", 5000);
            Fight("4", 3000);
            Fight("4", 4000);
            OpenTower("1");

            Click(Tower.towerIconList[0].gameObject);
            PopupStartGuildTower start = Tower.PopupStartGuildTower;
            Assert.True(start.gameObject.activeSelf);
            // Boss HP comes from the RAID level table, indexed by the floor's MonsterLevel minus
            // one.
            long hp = (long)StaticDataManager.Instance.npcLevelStatusInfo["RAID"].StatusList[Floor(1).MonsterLevel - 1].HealthPoint;
            Assert.Equal(Locale.Locale.GetFormattedNumber(hp - 12000) + "/" + Locale.Locale.GetFormattedNumber(hp), start.bossHpGauge.label.text);
            // Character 1 has not fought yet, so both of today's battles remain.
            Assert.Equal("( 2 / 2 )", start.labelTowerEncountNum.text);
            // 최대 피해 순위: Scythe 5000, Shadow 4000
            GuildTowerRankListContents[] rows = start.GuildTowerRankListController.GetComponentsInChildren<GuildTowerRankListContents>();
            // Only the last word of each label is compared, so a prefix such as the rank number is
            // dropped; each member appears once with their best hit, Shadow's 4000 beating their
            // 3000.
            Assert.Equal(new[] { "Scythe", "Shadow" }, rows.Select(row => row.labelGuildMemberName.text.Split(' ').Last()));
            // GSP is read before the fight so the reward can be checked as a difference.
            int gsp = MockModeRecords.ItemCount(ServerCharacter("1"), Constants.ITEM_GSP);

            StartBossFight();
            Assert.Equal(Floor(1).SceneName, Application.loadedLevelName);
            Assert.Equal(StageData.StageType.GUILD_TOWER, StageManager.Instance.CurrentStageType);
            Assert.Equal((Health, 1), (StageManager.Instance.CurrentStageID, StageManager.Instance.guildTowerFloor));
            // Starting the fight already counts a battle, both on the client and in the server
            // record below.
            Assert.Equal(1, PlayerManager.Instance.guildTowerInfo.MyInfo.count);
            GuildTowerBattleMemberModel record = Server.modeRecords.Get("1").guildTowerBattles.Values.Single();
            Assert.Equal(1, record.count);
            Assert.Equal((hp - 12000f, (float)hp), (Boss.CurrentHealthPoint, Boss.TotalHealthPoint));
            Assert.True(UIStageManager.Instance.bossGauge.gameObject.activeSelf);
            // The player is listed last with no damage yet, highlighted with the colour tag.
            Assert.Equal("1 Scythe\n2 Shadow\n[00FE01]3 Gradi[-]\n", InGame.rankController.labelUserList.text);

            AttackUntil(() => Stage.BossDamage > 0, 300, "the boss hit");
            long damage = Stage.BossDamage;
            // Compared with a tolerance of 1, since the boss HP is a float and the damage a long.
            Assert.Equal(hp - 12000f - damage, Boss.CurrentHealthPoint, 1f);
            Assert.EndsWith("[00FE01]" + Locale.Locale.GetFormattedNumber(damage) + "[-]\n", InGame.rankController.labelDamage.text);

            // 시간 (60 초) 이 다 되면 싸움이 끝난다: 보스는 남고 클리어다
            RunUntil(() => StageManager.Instance.IsCleared(), 60 * 30, "the end of the time");
            Assert.Equal("0:00.0", InGame.Label_Timer.text);
            Assert.False(Boss.isDead);
            GuildTowerClearController result = Result(InGame.GuildTowerClearController);
            Assert.True(result.clear.activeSelf);
            Assert.Equal(Locale.Locale.GetFormattedNumber(damage), result.labeBossDamage.text);
            Assert.Equal(Locale.Locale.GetFormattedNumber(damage), result.labeTotallDamage.text);
            // One battle used out of two.
            Assert.Equal("1 / 2", result.labelBattleCount.text);
            Assert.Equal(Constants.GUILD_TOWER_BATTLE_DEFAULT_GSP.ToString(), result.labelGsp.text);
            Assert.Equal(damage, record.damage);
            Assert.Equal(gsp + Constants.GUILD_TOWER_BATTLE_DEFAULT_GSP, MockModeRecords.ItemCount(ServerCharacter("1"), Constants.ITEM_GSP));
            // A fight that ends on time leaves the floor open and unfinished on the server.
            Assert.Equal((1, 0), (ServerTower(guild, Health).floor, ServerTower(guild, Health).finishFloor));

            TouchBack(result);
            Assert.Equal(StaticdataConstants.SCENE_GUILDTOWER, Application.loadedLevelName);
            // One press from the tower returns to the guild screen.
            Click("Button_GoLobby");   // 한 번의 뒤로 가기로 길드 화면
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_GUILD, 10, "the guild screen");
        }

        // 길드원들이 보스를 거의 다 깎아 두었고 (Scythe), 플레이어가 보스전에서 마지막 HP 를 깎아 잡는다: 보스가 쓰러지면 싸움이 끝나고
        // GuildTower/Finish 로 층이 지어진다. 길드 타워로 돌아가면 지은 결과와 피해 순위가 뜬다.
        [Fact]
        public void AFloorWhoseBossThePlayerFinishesOffIsBuiltAndShowsTheDamageRanking()
        {
            Guild guild = MakeGuild("1", "Gradis", "3", "4");
            guild.activityPoint = 1000;
            Assert.DoesNotContain("error", AsCharacter("1", "GuildTower/Open", "TowerId", Health, "Floor", 1));
            OpenTower("1");   // 열린 보스를 본다
            long hp = (long)StaticDataManager.Instance.npcLevelStatusInfo["RAID"].StatusList[Floor(1).MonsterLevel - 1].HealthPoint;
            // Leaves exactly 100 HP, e.g. hp 50000 minus 49900, so the player can finish the boss.
            Fight("3", hp - 100);
            ReopenTower();
            Click(Tower.towerIconList[0].gameObject);
            StartBossFight();
            Assert.Equal(100f, Boss.CurrentHealthPoint);

            AttackUntil(() => Boss.isDead, 600, "the boss falls");
            RunUntil(() => StageManager.Instance.IsCleared(), 300, "the clear");
            GuildTowerClearController result = Result(InGame.GuildTowerClearController);
            Assert.True(result.clear.activeSelf);
            long damage = Stage.BossDamage;
            // The killing blow may overshoot, so the damage is at least the 100 HP left, not equal
            // to it.
            Assert.True(damage >= 100);
            Assert.Equal(Locale.Locale.GetFormattedNumber(damage), result.labeBossDamage.text);
            GuildTowerModel built = ServerTower(guild, Health);
            // Killing the boss finishes floor 1 and leaves no floor open, shown by -1.
            Assert.Equal((-1, 1), (built.floor, built.finishFloor));

            TouchBack(result);
            Assert.True(Tower.PopupGuildTowerResult.gameObject.activeSelf);
            // Compared against the raw key text, which is what the label shows in this test setup.
            Assert.Equal("UI.GuildTower.Sucess", Tower.PopupGuildTowerResult.labelResultTitle.text);
            Assert.Contains(Locale.Locale.Localize("UI.Common.Level").Replace("{0}", "1"), Tower.labelStatusName.text);
            Click(Tower.PopupGuildTowerResult.transform.Find("Button_Close").gameObject);

            PopupDamageRankList ranking = Tower.PopupDamageRankList;
            Assert.True(ranking.gameObject.activeSelf);
            GuildTowerRankListContents[] rows = ranking.GuildTowerRankListController.GetComponentsInChildren<GuildTowerRankListContents>();
            Assert.Equal(new[] { "Scythe", "Gradi" }, rows.Select(row => row.labelGuildMemberName.text.Split(' ').Last()));
            // Gradi is second behind Scythe's near-full damage, and the rank line is formatted
            // from the localized template with the rank and formatted damage.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), "2", Locale.Locale.GetFormattedNumber(damage)), ranking.labelMyRank.text);
            Click(ranking.transform.Find("Button_Close").gameObject);
            Assert.False(ranking.gameObject.activeSelf);

            // 지은 층의 보스를 다시 부른다 (소환): 그 층의 RepeatClearAP 를 낸다
            int points = guild.activityPoint;
            Click(Tower.towerIconList[0].gameObject);
            Assert.Equal("button_yellow", Tower.PopupSelectGuildTower.summonsButtonBg.spriteName);
            Click(Tower.PopupSelectGuildTower.buttonSummons.gameObject);
            // Summoning reopens floor 1 while it stays finished, and the check reads it through
            // the object fetched at the kill.
            Assert.Equal((1, 1), (built.floor, built.finishFloor));
            Assert.Equal(points - Floor(1).RepeatClearAP, guild.activityPoint);
            Assert.True(Tower.towerIconList[0].iconBoss.activeSelf);
        }

        // 보스에게 쓰러지면 싸움은 실패로 끝난다: 그때까지 낸 피해는 GuildTower/Finish 로 보내 세고 (보스는 남는다), 결과 화면은 실패를
        // 보인다. 누르면 도움말 (성장 안내) 이 뜨고, 닫으면 길드 타워로 돌아간다.
        [Fact]
        public void APlayerFelledByTheBossFailsTheFightButTheDamageDealtCounts()
        {
            Guild guild = MakeGuild("1", "Gradis");
            guild.activityPoint = 1000;
            Assert.DoesNotContain("error", AsCharacter("1", "GuildTower/Open", "TowerId", Health, "Floor", 1));
            OpenTower("1");
            Click(Tower.towerIconList[0].gameObject);
            StartBossFight();
            AttackUntil(() => Stage.BossDamage > 0, 300, "the boss hit");
            PlayerController me = PlayerManager.Instance.Player.playerController;
            // The HP cut lets the boss fell the player within the wait below instead of the fight
            // running out of time.
            me.ChangeStatus(ObjectBase.StatusType.HP, true, -99.99f);   // 싸우다 HP 가 바닥났다

            RunUntil(() => me.isDead, 30 * 30, "the player falls");
            GuildTowerClearController result = Result(InGame.GuildTowerClearController);
            // Falling to the boss is a failed stage, unlike running out of time in the other test.
            Assert.True(StageManager.Instance.IsFailed());
            Assert.True(result.fail.activeSelf);
            Assert.False(result.clear.activeSelf);
            long damage = Stage.BossDamage;
            Assert.Equal(Locale.Locale.GetFormattedNumber(damage), result.labeBossDamage.text);
            // The damage dealt before falling is still stored on the server record.
            Assert.Equal(damage, Server.modeRecords.Get("1").guildTowerBattles.Values.Single().damage);
            Assert.Equal((1, 0), (ServerTower(guild, Health).floor, ServerTower(guild, Health).finishFloor));

            // The click is sent as a message directly to the touch area, and later to the help
            // popup's close button.
            result.transform.Find("TouchArea").SendMessage("OnClick");
            Assert.True(result.PopupKnowhow.gameObject.activeSelf);
            result.PopupKnowhow.transform.Find("Button_Close").SendMessage("OnClick");
            RunUntil(() => UIGuildTowerManager.IsInit, 10, "the guild tower screen");
        }

        [Fact]
        public void TowersRefuseWithoutTheRightThePointsTheGuildLevelOrBattlesLeft()
        {
            Guild guild = MakeGuild("1", "Gradis", "3");
            OpenTower("1");

            // The activity points were never set in this test, so building is refused.
            Click(Tower.towerIconList[0].gameObject);   // 활동 포인트가 없다
            Click(Tower.PopupSelectGuildTower.buttonExpansion.gameObject);
            Assert.Equal("UI.GuildTower.Error.NotEnoughActivityPoints", PopupMessage());
            AnswerPopup("Button_Confirm");
            // The refusal leaves no floor open on the server.
            Assert.Equal(-1, ServerTower(guild, Health).floor);
            Click(Tower.PopupSelectGuildTower.transform.Find("Button_Close").gameObject);

            // Index 2 is locked at this guild level, so clicking it opens no popup.
            Click(Tower.towerIconList[2].gameObject);   // 길드 레벨이 모자라 잠긴 타워는 열리지 않는다
            Assert.False(Tower.PopupSelectGuildTower.gameObject.activeSelf);

            guild.activityPoint = 1000;
            Assert.DoesNotContain("error", AsCharacter("1", "GuildTower/Open", "TowerId", Health, "Floor", 1));
            Fight("1", 100);
            // Two fights use up today's battles, shown as ( 0 / 2 ) below.
            Fight("1", 100);   // 오늘의 두 번을 다 싸웠다
            ReopenTower();
            Click(Tower.towerIconList[0].gameObject);
            Assert.Equal("( 0 / 2 )", Tower.PopupStartGuildTower.labelTowerEncountNum.text);
            Click(Tower.PopupStartGuildTower.transform.Find("Button_GameStart").gameObject);
            Assert.Equal("UI.GuildTower.Error.GuildTowerBattleOverBattleCount", PopupMessage());
            // The refusal keeps the player on the tower scene instead of loading the boss scene.
            Assert.Equal(StaticdataConstants.SCENE_GUILDTOWER, Application.loadedLevelName);

            // 일반 길드원 (Scythe) 은 층을 짓지 못한다
            SelectCharacter("3");
            ReopenTower();
            Click(Tower.towerIconList[1].gameObject);
            // A member sees a different expansion button sprite from the master's button_red.
            Assert.Equal("button_D", Tower.PopupSelectGuildTower.expansionButtonBg.spriteName);
            Click(Tower.PopupSelectGuildTower.buttonExpansion.gameObject);
            Assert.Equal("UI.GuildTower.Error.NotEnoughAuthority", PopupMessage());
        }
    }
}
