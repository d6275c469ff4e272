/*
 * Drives the guild war screens against the mock server, from the war overview through the field of
 * defenders to the duel stage and its result. Tests create guilds, seed war state directly in the
 * server's mode records or through Attack requests, then open the screens and check labels against
 * both the records and the constants. The field reuses the tower manager, so Field and Defender
 * read UIGuildTowerManager, while Duel and Opponent read the current stage each time they are
 * accessed. The constructor fixes the account timezone before any test runs, because the server
 * date decides whether a war exists and which day's results are shown.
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
    // 길드 화면의 길드전 버튼이 여는 화면 (UIGuildWarManager: GuildWar/Info, 순위, 보상), 그 입장 버튼이 여는 길드전 진영
    // (UIGuildTowerManager: GuildWar/Lobby/*), 방어자 화면 (UIGuildWarEntranceManager: 결투 시작).
    // 오프라인 서버의 길드는 만든 순서로 둘씩 맞붙는다: Gradi 의 Gradis (Scythe) 와 Ripper 의 Rippers (Shadow).
    public class GuildWarTests : GuildBattleTest
    {
        // 일요일에는 길드전이 없다: 서버 시각 (UTC 와 계정의 시간대) 이 일요일이 아니도록 시간대를 고른다 (UTC -12 ~ +12 시).
        public GuildWarTests()
        {
            // Worked example: at Sunday 05:00 UTC hours is -12, moving server time to Saturday
            // 17:00. At Sunday 18:00 UTC it is +12, moving it to Monday 06:00. On any other day
            // the offset is 0.
            DateTime utc = DateTime.UtcNow;
            int hours = utc.DayOfWeek != DayOfWeek.Sunday ? 0 : (utc.Hour < 12 ? -12 : 12);
            // The offset is stored in milliseconds, e.g. 12 hours is 43,200,000.
            Server.accountModel.timezoneRawOffset = hours * 3600 * 1000;
        }

        static UIGuildWarManager War => UIGuildWarManager.Instance;

        static UIGuildTowerManager Field => UIGuildTowerManager.Instance;

        /// <summary>
        /// Set by TwoGuilds, or filled by hand in the last test, which creates its guilds one at a
        /// time.
        /// </summary>
        Guild ours, theirs;

        void TwoGuilds()
        {
            // Creation order matters: ours is made first and theirs second, so the two are paired
            // against each other.
            ours = MakeGuild("1", "Gradis", "3");
            theirs = MakeGuild("2", "Rippers", "4");
        }

        // 길드 화면에서 길드전 버튼을 누른다.
        UIGuildWarManager OpenWar(string characterId = "1")
        {
            OpenGuild(characterId);
            // OpenGuild already shows the guild screen, so the lobby step is skipped.
            return ReopenWar(false);
        }

        UIGuildWarManager ReopenWar(bool fromLobby = true)
        {
            if (fromLobby) ReopenGuild();
            Click("Button_GuildWar");
            RunUntil(() => UIGuildWarManager.IsInit, 10, "the guild war screen");
            Frames();
            return War;
        }

        // 길드전 화면의 입장 버튼: 길드전 진영 (처음엔 상대 진영)
        void EnterField()
        {
            Click("Button_Enter_GuildWar");
            RunUntil(() => UIGuildTowerManager.IsInit, 10, "the guild war field");
            Frames();
        }

        // 진영의 방어자 칸: 타워 tower 의 n 번째
        static GuildWarMemberListContents Defender(int tower, int n = 0)
        {
            // Defender slots are children named Member_0, Member_1 and so on; Transform.Find
            // returns null for a missing slot, and GetComponent on null throws.
            return Field.guildWarMemberGroupList[tower].transform.Find("Member_" + n).GetComponent<GuildWarMemberListContents>();
        }

        // 길드원 characterId 의 결투 (다른 길드원의 것이거나 지난번의 것: 그 결투 스테이지가 보내는 시작과 끝을 그 캐릭터로 보낸다)
        void Attack(string characterId, int number, bool won)
        {
            Assert.DoesNotContain("error", AsCharacter(characterId, "GuildWar/Lobby/StartBattle", "Number", number));
            // A won attack leaves the defender at 0 HP, while a lost one sends 5000 as remaining
            // HP; the point sent is always 0 here.
            Assert.DoesNotContain("error", AsCharacter(characterId, "GuildWar/Lobby/FinishBattle", "Clear", won, "Point", 0, "RemainHp", won ? 0 : 5000, "Number", number));
        }

        // 진영에서 방어자 칸을 누르면 그 방어자 화면이 열린다.
        void OpenDefender(int tower)
        {
            Click(Defender(tower).gameObject);
            RunUntil(() => UIGuildWarEntranceManager.IsInit, 10, "the defender screen");
            Frames();
        }

        static GuildWarStageController Duel => StageManager.Instance.CurrentStage as GuildWarStageController;

        static GuildWarOpponentController Opponent => Duel.opponent.controller;

        // 방어자 화면의 결투 시작 (buttonGameStart): GuildWar/Lobby/StartBattle 의 답으로 방어자가 지키는 탑의 길드전 씬을 읽는다.
        // 카운트다운 뒤에 방어자의 AI 가 켜진다.
        void StartDuel()
        {
            // Goes through the real button so StartBattle and the scene load run as they do for a
            // player.
            Click(UIGuildWarEntranceManager.Instance.buttonGameStart);
            WaitForTheFight<GuildWarStageController>();
        }

        [Fact]
        public void TheWarScreenShowsTodaysWarTheMembersContributionsAndTheSeasonRanking()
        {
            TwoGuilds();
            // Cash is recorded first to prove that confirming the season window gives nothing when
            // there is no reward.
            int cash = Server.accountModel.cash;
            OpenWar();
            // 새 길드의 첫 방문: 새 시즌 창이 뜬다. 받을 보상이 없어도 확인은 창을 닫고 오류 상자를 띄우지 않는다
            PopupGuildWarStartSeason season = UnityEngine.Object.FindObjectOfType<PopupGuildWarStartSeason>();
            Assert.True(season.gameObject.activeSelf);
            Click(season.transform.Find("Button_Confirm").gameObject);
            Assert.False(season.gameObject.activeSelf);
            // Collects the messages of all active popups, so any unexpected error box shows up in
            // the array.
            string[] boxes = UnityEngine.Object.FindObjectsOfType<Popup>().Where(p => p.gameObject.activeInHierarchy).Select(p => p.message).ToArray();
            Assert.Equal(new[] { Locale.Locale.Localize("UI.Guild.GuildWarAttacker") }, boxes);   // 공격자 알림뿐: 오류 상자는 없다
            // Confirming also leaves the GuildWar reward status at 1.
            Assert.Equal((cash, 1), (Server.accountModel.cash, PlayerManager.Instance.RewardInfo.stageRewardInfo["GuildWar"].status));
            OpenAndCloseHelp(War.helpPopup.gameObject);

            GuildWarDetailInfo info = War.guildWarInfo;
            // The label shows one more than the mock's CurrentSeason.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.GuildWar.Season"), MockModeRecords.CurrentSeason + 1), info.seasonCountLabel.text);
            Assert.Equal("Gradis", info.myGuild.guildName.text);
            Assert.Equal("icon_attacker_on", info.attackerIcon.spriteName);   // 처음엔 길드원 모두가 공격자다
            Assert.Equal("Rippers", info.otherGuild.guildName.text);
            // The player's own MyRanking row is dropped and the names sorted, so the check does
            // not depend on row order.
            string[] members = War.rankingListController.GetComponentsInChildren<GuildWarContributionButtonContents>().Where(row => row.name != "MyRanking").Select(row => row.nameLabel.text).ToArray();
            Assert.Equal(new[] { "Gradi", "Scythe" }, members.OrderBy(n => n));

            Click(War.rankingListController.transform.Find("Tab_CurrentSeason").gameObject);   // 이번 시즌 길드 순위
            string[] guilds = War.rankingListController.GetComponentsInChildren<GuildWarRankingButtonContents>().Where(row => row.name != "MyRanking").Select(row => row.nameLabel.text).ToArray();
            Assert.Equal(new[] { "Gradis", "Rippers" }, guilds);
            // The MyRanking row under the current season tab points at the player's guild.
            Assert.Equal("Gradis", War.rankingListController.transform.Find("CurrentSeason/MyRanking").GetComponent<GuildWarRankingButtonContents>().nameLabel.text);

            Click("Button_ShowRankingReward");   // 시즌 순위 보상표
            Assert.True(War.rewardInfo.gameObject.activeSelf);
            Assert.Equal(4, War.rewardInfo.rewardContents.Count(row => row.gameObject.activeSelf));
            Click(War.rewardInfo.transform.Find("Button_Close").gameObject);
            Assert.False(War.rewardInfo.gameObject.activeSelf);

            // 다음 날: 어제의 대전 (0 대 0) 의 결과 창이 뜨고, 닫기 버튼이 닫는다
            Server.modeRecords.guildWarDays[ours.guildId] = TimeUtil.GetServerTime(Server.accountModel.timezoneRawOffset).AddDays(-1).ToString("yyyyMMdd");
            ReopenWar();
            Assert.True(War.guildWarResult.gameObject.activeSelf);
            Click(War.guildWarResult.transform.Find("Button_Close").gameObject);
            Assert.False(War.guildWarResult.gameObject.activeSelf);
        }

        // 진영과 결투: 상대 진영의 방어자 (Ripper) 에게 결투를 걸면 그 탑의 결투 씬에서 Ripper 가 방어자 체력으로 선다. 플레이어가 쓰러뜨리면
        // 결투는 이기고 GuildWar/Lobby/FinishBattle 이 길드에 1 점, 플레이어에게 승점과 GSP 를 준다. 결과 화면을 누르면 진영에서 그 방어자가 쓰러져 있다.
        [Fact]
        public void EnteringTheWarShowsBothSidesAndADuelThatFellsTheDefenderScoresForTheGuild()
        {
            TwoGuilds();
            OpenWar();
            EnterField();
            Assert.True(Field.isShowGuildWar);
            // Entering first shows the enemy field.
            Assert.True(Field.isEnemyWarField);
            Assert.Equal(("Ripper", "Shadow"), (Defender(0).labelName.text, Defender(1).labelName.text));   // 상대 길드원이 타워마다 차례로 지킨다
            Assert.Equal("Rippers", Field.guildWarGroup.labelEnemyGuildName.text);

            // Toggles to our field and back, leaving the enemy field open for the duel.
            Click("Button_ChangeFieldType");   // 우리 진영
            Assert.False(Field.isEnemyWarField);
            Assert.Equal(("Gradi", "Scythe"), (Defender(0).labelName.text, Defender(1).labelName.text));
            Click("Button_ChangeFieldType");

            OpenDefender(0);   // Ripper 에게 결투를 건다
            UIGuildWarEntranceManager entrance = UIGuildWarEntranceManager.Instance;
            OpenAndCloseHelp(entrance.helpPopup);
            Assert.Equal("Ripper", entrance.labelName.text);
            // An untouched defender shows full HP.
            Assert.Equal("100%", entrance.labelHp.text);
            // The camp name comes from the static data of the tower this defender guards.
            Assert.Equal((string)StaticDataManager.Instance.guildTowerData["Raid_TW_Health"].Name, entrance.labelCampName.text);
            Assert.True(entrance.buttonGameStart.activeSelf);
            int gsp = MockModeRecords.ItemCount(ServerCharacter("1"), Constants.ITEM_GSP);

            StartDuel();
            Assert.Equal("GuildWar_Raid_TW_Health", Application.loadedLevelName);
            Assert.Equal(StageData.StageType.GUILD_WAR, StageManager.Instance.CurrentStageType);
            Assert.Equal("Ripper", GuildWarManager.Instance.opponentModel.name);
            // Starting the duel uses up one of the day's battles.
            Assert.Equal(Constants.GUILD_WAR_COUNT_MAX - 1, GuildWarManager.Instance.guildWarLobbyInfo.remainBattleCount);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.GuildWar.Defender.Number"), "1"), UIGuildWarInGameManager.Instance.labelDefenderNo.text);
            Assert.Equal(ClassData.ClassType.Ripper, Opponent.ClassInfo.ClassTypeName);
            // The defender starts at the full HP the server sent for this opponent.
            Assert.Equal((float)Server.guildWarOpponentModel.maxHp, Opponent.CurrentHealthPoint);
            Assert.Equal("Ripper", GameObject.Find("Label_BossName").GetComponent<UILabel>().text);

            AttackUntil(() => Opponent.isDead, 30 * 30, "the defender falls");
            // Once the defender is down, the stage should clear within a short wait.
            RunUntil(() => StageManager.Instance.IsCleared(), 10, "the win");
            GuildWarRewardController result = Result(UIGuildWarInGameManager.Instance.GuildWarRewardController);
            Assert.True(result.win.activeSelf);
            Assert.Equal(Duel.opponentDamage.ToString(), result.labeBossDamage.text);
            // The defender was taken from full HP to nothing.
            Assert.Equal("100.00%", result.reducedPercent.text);
            Assert.Equal(Constants.GUILD_WAR_WINP0INT.ToString(), result.labelWinningPoint.text);
            Assert.Equal(Constants.GUILD_WAR_WINGSP.ToString(), result.labelGsp.text);
            // The win adds one to our guild's score and gives the player the win points and GSP,
            // checked on the server records.
            Assert.Equal(1, Server.modeRecords.guildWars[ours.guildId].ourScore);
            Assert.Equal(Constants.GUILD_WAR_WINP0INT, Server.modeRecords.Point("1", "GuildWar").point);
            Assert.Equal(gsp + Constants.GUILD_WAR_WINGSP, MockModeRecords.ItemCount(ServerCharacter("1"), Constants.ITEM_GSP));

            TouchBack(result);
            // Back on the enemy field, where the felled defender now shows the death icon.
            Assert.True(Field.isEnemyWarField);
            Assert.True(Defender(0).iconDie.activeSelf);
            Assert.Equal("1", Field.guildWarGroup.labelMyScore.text);
        }

        // 시간 (30 초) 이 다 되도록 방어자를 쓰러뜨리지 못하면 결투는 진다: 방어자는 남은 체력을 지니고 (GuildWar/Lobby/FinishBattle 의
        // RemainHp), 길드는 점수를 얻지 못한다. 결과 화면은 낸 피해와 깎은 비율을 보이고, 진영의 방어자는 그 체력 비율이다.
        [Fact]
        public void ADuelThatRunsOutOfTimeIsLostAndTheDefenderKeepsTheHpLeft()
        {
            TwoGuilds();
            OpenWar();
            EnterField();
            OpenDefender(0);
            StartDuel();
            // One hit is made first so the damage and rate checks below are not on zero.
            AttackUntil(() => Duel.opponentDamage > 0, 300, "the defender hit");

            RunUntil(() => StageManager.Instance.IsFailed(), 30 * 30, "the end of the time");
            Assert.False(Opponent.isDead);
            Assert.Equal("0:00.0", UIGuildWarInGameManager.Instance.Label_Timer.text);
            GuildWarRewardController result = Result(UIGuildWarInGameManager.Instance.GuildWarRewardController);
            Assert.True(result.lose.activeSelf);
            // The HP rate is truncated current HP over max HP, e.g. 3456.7 of 5000 gives 3456 /
            // 5000 = 0.6912.
            int damage = Duel.opponentDamage, maxHp = Server.guildWarOpponentModel.maxHp;
            Assert.Equal(damage.ToString(), result.labeBossDamage.text);
            // The reduced rate is formatted with two decimals, e.g. 1544 of 5000 gives 30.88%.
            Assert.Equal(((float)damage / maxHp * 100f).ToString("0.00") + "%", result.reducedPercent.text);
            Assert.Equal("0", result.labelWinningPoint.text);
            float left = (float)(int)Opponent.CurrentHealthPoint / maxHp;
            Assert.Equal(left, Server.modeRecords.guildWarDefenders[theirs.guildId][0].remainHpRate);
            Assert.Equal(0, Server.modeRecords.guildWars[ours.guildId].ourScore);

            TouchBack(result);
            Assert.False(Defender(0).iconDie.activeSelf);
            // The field shows the floored percent of the kept rate, e.g. 0.6912 becomes 69.
            Assert.Equal(Mathf.FloorToInt(left * 100).ToString(), Defender(0).labelHpPercent.text);
        }

        [Fact]
        public void TheEnemysAttacksShowOnOurFieldAndInTheWarLogAndTheMasterCallsTheMembersToAttack()
        {
            TwoGuilds();
            // Number is the defender position: Ripper wins against defender 0 (Gradi) and Shadow
            // loses against defender 1 (Scythe).
            Attack("2", 0, true);   // Ripper 가 Gradi 를 쓰러뜨린다
            Attack("4", 1, false);   // Shadow 는 Scythe 에게 진다
            OpenWar();
            EnterField();
            // Toggles from the enemy field to ours, where the attacks landed.
            Click("Button_ChangeFieldType");
            Assert.True(Defender(0).iconDie.activeSelf);
            // A defender beaten in a won attack shows 0 percent.
            Assert.Equal("0", Defender(0).labelHpPercent.text);
            Assert.Equal("1", Defender(1).labelAttackedCount.text);   // 막아낸 수
            // One won attack gives the enemy one point.
            Assert.Equal("1", Field.guildWarGroup.labelEnemyScore.text);

            Click("Button_BattleLog");
            PopupGuildWarBattleLog log = UnityEngine.Object.FindObjectOfType<PopupGuildWarBattleLog>();
            // The first tab lists our guild's attacks, of which there are none yet.
            Assert.Empty(log.GetComponentsInChildren<GuildWarBattleLogContent>());   // 우리는 아직 공격하지 않았다
            Click(log.tabs[1].gameObject);   // 상대의 공격
            GuildWarBattleLogContent[] rows = log.GetComponentsInChildren<GuildWarBattleLogContent>();
            // Rows follow the order in which the attacks were sent.
            Assert.Equal(new[] { ("Ripper", "Gradi"), ("Shadow", "Scythe") }, rows.Select(row => (row.labelName.text, row.labelOpponentName.text)));
            Assert.Equal(Locale.Locale.Localize("UI.GuildWar.BattleLog.ResultWin"), rows[0].labelResult.text);
            Click(log.transform.Find("Button_Close").gameObject);
            Assert.False(log.gameObject.activeSelf);

            Assert.False(Field.buttonLockPushGuildWar.activeSelf);
            Click("Button_PushGuildWarOpenPopup");
            Click(Field.pushGuildWarPopup.transform.Find("Button_PushGuildWar").gameObject);
            // After the master sends the call, our war's push flag no longer allows a
            // REQUEST_ATTACK push.
            Assert.False(GuildTowerInfo.EnablePush(Server.modeRecords.guildWars[ours.guildId].pushFlag, Guild.PushType.REQUEST_ATTACK));
            Assert.True(Field.buttonLockPushGuildWar.activeSelf);   // 오늘은 다시 보내지 못한다
            // The locked button only answers with the already-sent message.
            Click(Field.buttonLockPushGuildWar);
            Assert.Equal(Locale.Locale.Localize("UI.GuildWar.SendPushComplete"), PopupMessage());
        }

        [Fact]
        public void TheAttackerListShowsTheChosenMembersAndNeedsAFullTeamToSave()
        {
            TwoGuilds();
            OpenWar();
            EnterField();
            Click("Button_AttackMember");
            PopupGuildWarSelectAttacker attackers = UnityEngine.Object.FindObjectOfType<PopupGuildWarSelectAttacker>();
            Frames();
            // Both members start selected, giving a count of 2 against GUILD_WAR_ATTACKER_MAX.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.GuildWar.SelectAttacker.ListTitle"), 2, Constants.GUILD_WAR_ATTACKER_MAX), attackers.labelListTitle.text);
            GuildWarSelectAttackerContents scythe = attackers.GetComponentsInChildren<GuildWarSelectAttackerContents>().Single(row => row.labelName.text == "Scythe");
            Assert.True(scythe.buttonRelease.activeSelf);

            Click(scythe.gameObject);   // 줄을 누르면 그 길드원의 상세 정보 (Common/CharacterInfo)
            PopupCharDetailInfo info = GameObject.Find("PopupCharDetailInfo").GetComponent<PopupCharDetailInfo>();
            Assert.True(info.gameObject.activeSelf);
            Assert.EndsWith(" / Scythe", info.labelCharName.text);
            Click(info.gameObject);   // 창을 누르면 닫힌다
            Assert.False(info.gameObject.activeSelf);

            // Releasing Scythe drops the count to 1 and swaps the row to its select button.
            Click(scythe.buttonRelease);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.GuildWar.SelectAttacker.ListTitle"), 1, Constants.GUILD_WAR_ATTACKER_MAX), attackers.labelListTitle.text);
            Assert.True(scythe.buttonSelect.activeSelf);

            // Saving is called directly on the popup; with too few attackers it is refused.
            attackers.OnClickSave();   // 공격자는 24 명이어야 저장된다
            Assert.Equal("UI.GuildWar.SelectAttacker.Error.NotEnoughAttacker", PopupMessage());
            // The refusal leaves the server list unchanged, so Scythe is still an attacker there.
            Assert.Contains("3", Server.modeRecords.guildWarAttackers[ours.guildId]);
        }

        [Fact]
        public void LastSeasonsPlaceIsRewardedWhenTheNewSeasonIsShown()
        {
            TwoGuilds();
            // The ranking is seeded for the season before the current one, the one the
            // start-season window rewards.
            int last = MockModeRecords.CurrentSeason - 1;
            Server.modeRecords.guildWarRankings[last] = new GuildWarRankingListModel
            {
                seasonNo = last,
                rankingList = new System.Collections.Generic.List<GuildWarRankingModel>
                {
                    new GuildWarRankingModel { guildId = ours.guildId, guildName = "Gradis", point = 9 },
                    new GuildWarRankingModel { guildId = theirs.guildId, guildName = "Rippers", point = 3 },
                },
            };
            // The personal reward reads the lastPoint of the player's GuildWar record.
            Server.modeRecords.Point("1", "GuildWar").lastPoint = 2 * Constants.GUILD_WAR_WINP0INT;   // 지난 시즌에 둘을 쓰러뜨렸다
            int cash = Server.accountModel.cash;
            OpenWar();

            PopupGuildWarStartSeason season = UnityEngine.Object.FindObjectOfType<PopupGuildWarStartSeason>();
            Assert.True(season.gameObject.activeSelf);
            // Our guild is first, and the second value is formatted with F2 as 50.00.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.GuildWar.RewardSeason.MyGuildRank"), 1, (50f).ToString("F2")), season.labelMyRank.text);
            Assert.True(season.rewardItemList.All(slot => slot.gameObject.activeSelf));   // 1 위: 캐시와 GSP

            Click(season.transform.Find("Button_Confirm").gameObject);
            // The reward arrives as exactly one mail, while account cash stays the same.
            Mail mail = Assert.Single(ServerCharacter("1").mailList);   // 보상은 메일함에: 캐시, GSP 와 개인 보상
            Assert.Equal((cash, 500), (Server.accountModel.cash, mail.value2));
            Assert.Equal(new[] { (Constants.ITEM_GSP, 5000), ("Bronze_GambleBox_Key", 1) }, mail.mailItemList.Select(item => (item.itemId, item.count)));
            Assert.Equal(1, PlayerManager.Instance.RewardInfo.stageRewardInfo["GuildWar"].status);
            // A second reward request answers status 1 and adds no mail, so the reward is given
            // once.
            Assert.Contains("\"status\":1", AsCharacter("1", "Reward/Get/GuildWar"));   // 한 번만: 다시 받으면 아무것도 없다
            Assert.Single(ServerCharacter("1").mailList);

            Click(War.rankingListController.transform.Find("Tab_LastSeason").gameObject);   // 지난 시즌 길드 순위
            GuildWarRankingButtonContents[] rows = War.rankingListController.GetComponentsInChildren<GuildWarRankingButtonContents>().Where(row => row.name != "MyRanking").ToArray();
            // Rank, name and points of last season's rows match the seeded ranking.
            Assert.Equal(new[] { ("1", "Gradis", "9"), ("2", "Rippers", "3") }, rows.Select(row => (row.rankLabel.text, row.nameLabel.text, row.contentsLabel.text)));
        }

        [Fact]
        public void DuelsAreRefusedToNonAttackersAfterTheDaysBattlesAndOnOurOwnDefendersAndWithoutAnOpponentGuild()
        {
            MakeGuild("1", "Gradis", "3");
            OpenWar();
            // With only one guild there is no opponent, so entering is refused and the field never
            // opens.
            Click("Button_Enter_GuildWar");   // 맞붙을 길드가 없다: 길드원이 24 명이 안 되는 길드는 들어가지 못한다
            Assert.Equal("UI.GuildWar.Popup.MinimumMemberRequired", PopupMessage());
            Assert.False(UIGuildTowerManager.IsInit);

            theirs = MakeGuild("2", "Rippers", "4");
            // The first guild's return value was not kept, so ours is read back from the server's
            // guild list.
            ours = Server.modeRecords.guilds[0];
            ReopenWar();
            EnterField();
            Click("Button_ChangeFieldType");
            // Index 1 on our field is Scythe, one of our own members, so no duel button is shown.
            OpenDefender(1);   // 우리 길드원 (Scythe): 볼 수만 있다
            Assert.False(UIGuildWarEntranceManager.Instance.buttonGameStart.activeSelf);

            // Removing character 1 from our attackers makes the duel request below fail with
            // NotAttacker.
            Server.modeRecords.guildWarAttackers[ours.guildId].Remove("1");   // 길드장이 공격자에서 뺐다
            ReopenWar();
            EnterField();   // 지난번에 본 우리 진영이 열린다
            Click("Button_ChangeFieldType");
            OpenDefender(0);
            Click(UIGuildWarEntranceManager.Instance.buttonGameStart);
            Assert.Equal("UI.GuildWar.GuildWarEntrance.Error.NotAttacker", PopupMessage());

            Server.modeRecords.guildWarAttackers[ours.guildId].Add("1");
            // Two attacks use up the day's battles, so the next start is refused for lack of
            // tickets.
            Attack("1", 1, false);
            Attack("1", 1, false);   // 오늘의 두 번을 다 싸웠다
            ReopenWar();
            EnterField();
            OpenDefender(0);
            Click(UIGuildWarEntranceManager.Instance.buttonGameStart);
            Assert.Equal("UI.GuildWar.GuildWarEntrance.Error.NotEnoughTicket", PopupMessage());
            // The refusal keeps the player on the entrance scene instead of loading the duel.
            Assert.Equal(StaticdataConstants.SCENE_GUILDWARENTRANCE, Application.loadedLevelName);
        }
    }
}
