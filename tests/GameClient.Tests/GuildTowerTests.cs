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
    public class GuildTowerTests : GuildTestBase
    {
        const string Health = "Raid_TW_Health";

        static UIGuildTowerManager Tower => UIGuildTowerManager.Instance;

        static GuildTowerModel ServerTower(Guild guild, string towerId) => MockGuildTowerHandler.Towers(guild).Single(t => t.strTowerId == towerId);

        static GuildTowerFloorData Floor(int floor) => StaticDataManager.Instance.guildTowerData[Health].FloorList[floor - 1];

        // 길드 화면에서 길드 타워 버튼을 누른다.
        UIGuildTowerManager OpenTower(string characterId)
        {
            OpenGuild(characterId);
            return ReopenTower(false);
        }

        UIGuildTowerManager ReopenTower(bool fromLobby = true)
        {
            if (fromLobby) ReopenGuild();
            Assert.Equal("Button_GuildTower", UIGuildManager.Instance.button_1.name);
            Click(UIGuildManager.Instance.button_1);
            RunUntil(() => UIGuildTowerManager.IsInit, 10, "the guild tower screen");
            Frames();
            return Tower;
        }

        // 길드원 characterId 가 보스와 싸우고 damage 를 낸다 (보스전 시작과 끝: 스테이지 안의 일이라 다른 플레이어의 요청으로 보낸다).
        void Fight(string characterId, long damage)
        {
            Assert.DoesNotContain("error", AsCharacter(characterId, "GuildTower/Start", "TowerId", Health));
            Assert.DoesNotContain("error", AsCharacter(characterId, "GuildTower/Finish", "TowerId", Health, "Damage", damage, "BattleReport", ""));
        }

        [Fact]
        public void TheMasterBuildsAFloorWhichBringsOutItsBossAndTellsTheMembers()
        {
            Guild guild = MakeGuild("1", "Gradis", "3");
            guild.activityPoint = 1000;
            OpenTower("1");
            Assert.False(Tower.towerIconList[0].iconLock.activeSelf);
            Assert.True(Tower.towerIconList[2].iconLock.activeSelf);   // 길드 2 레벨부터
            Assert.Contains(Locale.Locale.GetFormattedNumber(1000) + "/", Tower.labelGuildActivityPoints.text);

            Click(Tower.towerIconList[0].gameObject);
            PopupSelectGuildTower select = Tower.PopupSelectGuildTower;
            Assert.True(select.gameObject.activeSelf);
            Assert.Equal("button_red", select.expansionButtonBg.spriteName);
            Click(select.buttonExpansion.gameObject);
            Frames();

            GuildTowerModel built = ServerTower(guild, Health);
            Assert.Equal((1, 0), (built.floor, built.finishFloor));
            Assert.Equal(1000 - Floor(1).BuildTowerAP, guild.activityPoint);
            Assert.Equal(1000 - Floor(1).BuildTowerAP, Tower.myGuildActivityPoints);
            Assert.True(Tower.PopupBuildGuildTowerStart.gameObject.activeSelf);
            Assert.True(Tower.towerIconList[0].iconBoss.activeSelf);

            Assert.True(Tower.pushPopup.activeSelf);   // 길드원에게 알릴지 묻는다
            Click(Tower.pushPopup.transform.Find("Button_SendPush").gameObject);
            AnswerPopup("Button_Yes");
            Assert.False(GuildTowerInfo.EnablePush(built.pushFlag, Guild.PushType.BATTLE_START));
        }

        [Fact]
        public void StartingTheBossFightShowsTheBossAndTheRankingAndLoadsItsStage()
        {
            Guild guild = MakeGuild("1", "Gradis", "3", "4");
            guild.activityPoint = 1000;
            Assert.DoesNotContain("error", AsCharacter("1", "GuildTower/Open", "TowerId", Health, "Floor", 1));
            Fight("3", 5000);
            Fight("4", 3000);
            Fight("4", 4000);
            OpenTower("1");

            Click(Tower.towerIconList[0].gameObject);
            PopupStartGuildTower start = Tower.PopupStartGuildTower;
            Assert.True(start.gameObject.activeSelf);
            long hp = (long)StaticDataManager.Instance.npcLevelStatusInfo["RAID"].StatusList[Floor(1).MonsterLevel - 1].HealthPoint;
            Assert.Equal(Locale.Locale.GetFormattedNumber(hp - 12000) + "/" + Locale.Locale.GetFormattedNumber(hp), start.bossHpGauge.label.text);
            Assert.Equal("( 2 / 2 )", start.labelTowerEncountNum.text);
            // 최대 피해 순위: Scythe 5000, Shadow 4000
            GuildTowerRankListContents[] rows = start.GuildTowerRankListController.GetComponentsInChildren<GuildTowerRankListContents>();
            Assert.Equal(new[] { "Scythe", "Shadow" }, rows.Select(row => row.labelGuildMemberName.text.Split(' ').Last()));

            Click(start.transform.Find("Button_GameStart").gameObject);
            Assert.Equal(Floor(1).SceneName, Application.loadedLevelName);
            Assert.Equal(StageData.StageType.GUILD_TOWER, StageManager.Instance.CurrentStageType);
            Assert.Equal((Health, 1), (StageManager.Instance.CurrentStageID, StageManager.Instance.guildTowerFloor));
            GuildTowerBattleMemberModel mine = PlayerManager.Instance.guildTowerInfo.MyInfo;
            Assert.Equal(1, mine.count);
            Assert.Equal(1, Server.modeRecords.Get("1").guildTowerBattles.Values.Single().count);
        }

        [Fact]
        public void AFloorWhoseBossTheMembersBeatIsBuiltAndShowsTheDamageRanking()
        {
            Guild guild = MakeGuild("1", "Gradis", "3", "4");
            guild.activityPoint = 1000;
            Assert.DoesNotContain("error", AsCharacter("1", "GuildTower/Open", "TowerId", Health, "Floor", 1));
            OpenTower("1");   // 열린 보스를 본다
            long hp = (long)StaticDataManager.Instance.npcLevelStatusInfo["RAID"].StatusList[Floor(1).MonsterLevel - 1].HealthPoint;
            Fight("3", hp / 2);
            Fight("4", hp);   // 보스를 잡는다

            GuildTowerModel built = ServerTower(guild, Health);
            Assert.Equal((-1, 1), (built.floor, built.finishFloor));
            ReopenTower();

            Assert.True(Tower.PopupGuildTowerResult.gameObject.activeSelf);
            Assert.Equal("UI.GuildTower.Sucess", Tower.PopupGuildTowerResult.labelResultTitle.text);
            Assert.Contains(Locale.Locale.Localize("UI.Common.Level").Replace("{0}", "1"), Tower.labelStatusName.text);
            Click(Tower.PopupGuildTowerResult.transform.Find("Button_Close").gameObject);

            PopupDamageRankList ranking = Tower.PopupDamageRankList;
            Assert.True(ranking.gameObject.activeSelf);
            GuildTowerRankListContents[] rows = ranking.GuildTowerRankListController.GetComponentsInChildren<GuildTowerRankListContents>();
            Assert.Equal(new[] { "Shadow", "Scythe" }, rows.Select(row => row.labelGuildMemberName.text.Split(' ').Last()));
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), "--", "0"), ranking.labelMyRank.text);
            ranking.Hide();

            // 지은 층의 보스를 다시 부른다 (소환): 그 층의 RepeatClearAP 를 낸다
            int points = guild.activityPoint;
            Click(Tower.towerIconList[0].gameObject);
            Assert.Equal("button_yellow", Tower.PopupSelectGuildTower.summonsButtonBg.spriteName);
            Click(Tower.PopupSelectGuildTower.buttonSummons.gameObject);
            Assert.Equal((1, 1), (built.floor, built.finishFloor));
            Assert.Equal(points - Floor(1).RepeatClearAP, guild.activityPoint);
            Assert.True(Tower.towerIconList[0].iconBoss.activeSelf);
        }

        [Fact]
        public void TowersRefuseWithoutTheRightThePointsTheGuildLevelOrBattlesLeft()
        {
            Guild guild = MakeGuild("1", "Gradis", "3");
            OpenTower("1");

            Click(Tower.towerIconList[0].gameObject);   // 활동 포인트가 없다
            Click(Tower.PopupSelectGuildTower.buttonExpansion.gameObject);
            Assert.Equal("UI.GuildTower.Error.NotEnoughActivityPoints", PopupMessage());
            AnswerPopup("Button_Confirm");
            Assert.Equal(-1, ServerTower(guild, Health).floor);
            Tower.PopupSelectGuildTower.Hide();

            Click(Tower.towerIconList[2].gameObject);   // 길드 레벨이 모자라 잠긴 타워는 열리지 않는다
            Assert.False(Tower.PopupSelectGuildTower.gameObject.activeSelf);

            guild.activityPoint = 1000;
            Assert.DoesNotContain("error", AsCharacter("1", "GuildTower/Open", "TowerId", Health, "Floor", 1));
            Fight("1", 100);
            Fight("1", 100);   // 오늘의 두 번을 다 싸웠다
            ReopenTower();
            Click(Tower.towerIconList[0].gameObject);
            Assert.Equal("( 0 / 2 )", Tower.PopupStartGuildTower.labelTowerEncountNum.text);
            Click(Tower.PopupStartGuildTower.transform.Find("Button_GameStart").gameObject);
            Assert.Equal("UI.GuildTower.Error.GuildTowerBattleOverBattleCount", PopupMessage());
            Assert.Equal(StaticdataConstants.SCENE_GUILDTOWER, Application.loadedLevelName);

            // 일반 길드원 (Scythe) 은 층을 짓지 못한다
            SelectCharacter("3");
            ReopenTower();
            Click(Tower.towerIconList[1].gameObject);
            Assert.Equal("button_D", Tower.PopupSelectGuildTower.expansionButtonBg.spriteName);
            Click(Tower.PopupSelectGuildTower.buttonExpansion.gameObject);
            Assert.Equal("UI.GuildTower.Error.NotEnoughAuthority", PopupMessage());
        }
    }
}
