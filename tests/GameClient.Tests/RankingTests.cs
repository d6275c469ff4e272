using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using SeasonPoint = KritikaMobile.Network.Mock.MockModeRecords.SeasonPoint;

namespace GameClient.Tests
{
    // 랭킹 화면 (씬 Rank, 로비의 랭킹 버튼): 모드마다 1~3 위, 모드를 누르면 상세 랭킹 (줄을 누르면 그 플레이어의 장비), 지난 시즌 1~3 위.
    // 플레이어는 오프라인 서버의 계정의 캐릭터들이다.
    public class RankingTests : ModeTest
    {
        UIRankManager OpenRank()
        {
            Scenes.BuildScenes(scene => scenes.Add(scene));
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Rank"));
            RunUntil(() => UIRankManager.IsInit, 10, "the rank screen");
            Frames();
            return UIRankManager.Instance;
        }

        static DetailRankingController Detail => UIRankManager.Instance.detailRanking.GetComponent<DetailRankingController>();

        // 모드의 1~3 위 이름 (랭킹 고르기 화면의 순서: 전투력, 마스터 레벨, 타워, 아레나, 팀 아레나, 몬스터 웨이브)
        static string[] Top3(int mode)
        {
            return UIRankManager.Instance.selectRanking.GetComponent<SelectRankingController>().top3List[mode].GetComponent<Top3RankingList>().top3List
                .Select(row => row.GetComponent<Top3RankingContents>().labelCharName.text).ToArray();
        }

        // 상세 랭킹의 보이는 줄의 이름
        static string[] Rows()
        {
            return Detail.ranks.Where(row => row.gameObject.activeSelf).Select(row => row.labelCharName.text).ToArray();
        }

        static void Tap(Component row)
        {
            row.SendMessage("OnClick");
            Frames();
        }

        // 장비 칸에 보이는 아이템 (부위 → 아이템)
        static string Shown(string part)
        {
            ItemSlot slot = Detail.equips.Find(s => s.name == "Equip-" + part);
            return slot.gameObject.activeSelf ? slot.itemSlotInfo.itemData.Id : null;
        }

        // 랭킹 고르기의 1~3 위, 전투력 랭킹의 줄 (서버의 캐릭터들을 전투력 순으로), 고른 줄의 장비와 상세 정보 창.
        [Fact]
        public void TheRankScreenShowsTheTop3AndATappedPlayersGearInTheFightingPowerRanking()
        {
            // Gradi 가 무기의 세공 소켓에 오팔을 박은 뒤, Ripper 로 랭킹을 본다.
            ServerCharacter("1").inventory.Find(m => m.id == 1011).gemSocketType = SocketType.Opal;
            LogInAndSelect("1");
            InventoryManager.Instance.RequestEquipGemSocket(1011, 1017);
            Frames();
            SelectCharacter("2");
            UIRankManager screen = OpenRank();
            Press("Button_Help");   // 도움말: 닫기 버튼으로 닫힌다
            Assert.True(screen.helpPopup.activeSelf);
            Press(screen.helpPopup.transform, "Button_Close");
            Assert.False(screen.helpPopup.activeSelf);

            Assert.Equal(StaticdataConstants.SCENE_RANK, scenes.Last());
            Assert.Equal(new[] { "Gradi", "Ripper", "Scythe" }, Top3(0));   // 전투력 3000, 2000, 1500

            Press("Button_FightingPower");
            Assert.True(screen.detailRanking.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.Status.FightingPower"), screen.labelRankTitle.text);
            Assert.Equal(new[] { "Gradi", "Ripper", "Scythe", "Shadow", "Assassin" }, Rows());
            Assert.Equal(ServerCharacter("1").power.ToString(), Detail.ranks[0].labelPower.text);
            Assert.Equal("1 / 3", Detail.labelPage.text);   // 열한 명, 다섯 줄씩

            // 첫 줄 (Gradi) 이 골라져 있고 그 장비가 보인다: 무기에는 박은 오팔
            Assert.True(Detail.ranks[0].IsSelected);
            Assert.Equal("Work_WEAPON_High", Shown("weapon"));
            Assert.Equal("TestHeavyArmorHead1", Shown("head"));
            ItemSlot weapon = Detail.equips.Find(s => s.name == "Equip-weapon");
            Assert.True(weapon.socketCarving.gameObject.activeSelf);
            Assert.Contains(StaticDataManager.Instance.itemInfo["Work_Socket_OPAL_Low"].Name, weapon.socketCarving.labelName.text);

            Tap(Detail.ranks[2]);   // Scythe: 장착한 것이 없다
            Assert.Null(Shown("weapon"));
            Tap(Detail.ranks[0]);
            Assert.Equal("Work_WEAPON_High", Shown("weapon"));

            Press("Button_CharInfo");
            PopupCharDetailInfo info = screen.popupCharDetailInfo;
            Assert.True(info.gameObject.activeSelf);
            Assert.EndsWith(" / Gradi", info.labelCharName.text);
            Assert.Equal("Work_WEAPON_High", info.equipments[0].itemSlotInfo.itemData.Id);
            Assert.Equal("TestHeavyArmorHead1", info.equipments[1].itemSlotInfo.itemData.Id);

            // 로비 버튼: 상세 랭킹에서는 랭킹 고르기로, 거기서는 로비로 돌아간다.
            info.SendMessage("OnClick");
            Press("Button_GoLobby");
            Assert.True(UIRankManager.Instance.selectRanking.activeSelf);
            Press("Button_GoLobby");
            Assert.Equal(StaticdataConstants.SCENE_LOBBY, scenes.Last());
        }

        // 지난 시즌 탭: 지난 시즌에 기록이 있는 캐릭터만 점수 순으로 (없는 칸은 비어 있다), 누르면 서버가 준 장비로 그 캐릭터의 상세 정보 창을 연다.
        [Fact]
        public void TheLastSeasonTabShowsLastSeasonsTopThreeAndOpensTheirInfo()
        {
            LastSeason("3", "Arena", 50);   // Scythe
            LastSeason("1", "Arena", 120);  // Gradi
            LogInAndSelect("2");
            UIRankManager screen = OpenRank();
            Press("Button_Arena");
            Tap(screen.seasonTabs[1]);

            Assert.True(screen.lastSeason.activeSelf);
            Assert.False(screen.detailRanking.activeSelf);
            LastSeasonController last = screen.lastSeason.GetComponent<LastSeasonController>();
            Assert.Equal(new[] { "Gradi", "Scythe", "" }, last.rankingTop3List.Select(top => top.GetComponent<LastSeasonRankingContents>().labelCharacterName.text));

            Tap(last.rankingTop3List[0].transform);
            PopupCharDetailInfo info = screen.popupCharDetailInfo;
            Assert.True(info.gameObject.activeSelf);
            Assert.EndsWith(" / Gradi", info.labelCharName.text);
            Assert.Equal("Work_WEAPON_High", info.equipments[0].itemSlotInfo.itemData.Id);
            Assert.Equal("Test_Warrior_Avatar_Weapon", info.equipments[9].itemSlotInfo.itemData.Id);
        }

        static void LastSeason(string characterId, string mode, long point)
        {
            SeasonPoint season = Server.modeRecords.Point(characterId, mode);
            season.season = KritikaMobile.Network.Mock.MockModeRecords.CurrentSeason - 1;
            season.point = point;
        }

        static string MyRank(string rank, string percent)
        {
            return string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rank, percent);
        }

        // 이번 시즌 점수가 없으면 순위가 없다: 1~3 위와 상세 랭킹의 줄에 없고, 내 순위는 0 (0.00) 이다 (팀 아레나도, 오른 층이 없는 타워 트라이얼도).
        // 점수가 있으면 리그 (직업) 탭은 리그 안의 순위, 전체 탭은 전체 순위.
        [Fact]
        public void WithoutPointsThisSeasonAPlayerIsNotRanked()
        {
            LogInAndSelect("1");
            Send<MonsterWaveRewardModel>("MonsterWave/CharacterUpdate", MessageData.Data("Clear", true, "StageId", "MW_St01", "Point", 300, "KillCount", 40, "Gold", 0));
            OpenRank();
            Assert.Equal(new[] { "", "", "" }, Top3(2));   // 타워: 아무도 오르지 않았다
            Assert.Equal(new[] { "", "", "" }, Top3(3));   // 아레나
            Assert.Equal(new[] { "", "", "" }, Top3(4));   // 팀 아레나
            Assert.Equal(new[] { "Gradi", "", "" }, Top3(5));   // 몬스터 웨이브: 점수가 있는 Gradi 만
            Press("Button_MonsterWave");
            Assert.True(Detail.tabs[1].value);   // 직업 랭킹: Gradi 혼자
            Assert.Equal(new[] { "Gradi" }, Rows());
            Assert.Equal(MyRank("1", "100.00"), Detail.labelMyRank.text);
            Tap(Detail.tabs[0]);
            Assert.Equal(MyRank("1", (100f / 11).ToString("f2")), Detail.labelMyRank.text);
            Assert.Equal(new[] { "Gradi" }, Rows());

            SelectCharacter("2");   // Ripper: 몬스터 웨이브도 팀 아레나도 점수가 없다
            OpenRank();
            Press("Button_MonsterWave");
            Assert.Equal(MyRank("0", "0.00"), Detail.labelMyRank.text);
            Press("Button_GoLobby");
            Press("Button_TeamArena");
            Assert.Equal(MyRank("0", "0.00"), Detail.labelMyRank.text);
            Assert.False(Detail.teamArenaRanks[0].gameObject.activeSelf);
            Press("Button_GoLobby");
            Press("Button_TowerTrial");
            Assert.Equal(MyRank("0", "0.00"), Detail.labelMyRank.text);   // 오른 층이 없다
            Assert.Empty(Rows());
        }

        // 전투력, 마스터 레벨, 타워 트라이얼에는 시즌이 없다: 남은 시간 대신 "기한 없음", 상세 랭킹에 지난 시즌 탭이 없다.
        // 시즌이 있는 아레나, 팀 아레나, 몬스터 웨이브는 남은 시간과 지난 시즌 탭. 마스터 레벨의 줄은 마스터 레벨 표시와 순위를 보인다.
        [Fact]
        public void RankingsWithoutSeasonsShowNoCountdownAndNoLastSeasonTab()
        {
            Server.modeRecords.Point("2", "Arena").point = 10;   // 아레나 점수는 Ripper 만
            LogInAndSelect("2");
            SelectRankingController select = OpenRank().selectRanking.GetComponent<SelectRankingController>();
            string[] left = select.rankingRemainSeasonTimeList.Select(label => label.text).ToArray();
            string termless = Locale.Locale.Localize("UI.Rank.Termless");
            Assert.Equal(new[] { termless, termless, termless }, left.Take(3));
            Assert.All(left.Skip(3), text => Assert.EndsWith(Locale.Locale.Localize("UI.Common.Minute"), text));

            Press("Button_MasterLevel");
            Assert.False(UIRankManager.Instance.seasonTabs[1].gameObject.activeSelf);
            Assert.True(Detail.ranks[0].masterLevel.gameObject.activeSelf);
            Assert.Equal("1", Detail.ranks[1].labelRank.text);   // 모두 마스터 레벨 1
            Press("Button_GoLobby");
            Press("Button_Arena");
            Assert.True(UIRankManager.Instance.seasonTabs[1].gameObject.activeSelf);
            Assert.False(Detail.ranks[0].masterLevel.gameObject.activeSelf);
        }

        // 상세 랭킹은 다섯 줄씩: 앞으로 넘기면 다음 다섯, 마지막 페이지에는 남은 줄만. 첫 페이지에는 뒤로, 마지막 페이지에는 앞으로 화살표가 없다.
        [Fact]
        public void TheRankingIsPagedByFiveRows()
        {
            LogInAndSelect("2");
            OpenRank();
            Press("Button_FightingPower");
            Assert.False(Detail.buttonBack.activeSelf);
            Press(Detail.page.transform, "Button_ItemList_Forward");
            Assert.Equal(new[] { "DemonBlade", "Reaper", "Side", "Burst", "Ice" }, Rows());
            Assert.Equal("2 / 3", Detail.labelPage.text);
            Press(Detail.page.transform, "Button_ItemList_Forward");
            Assert.Equal(new[] { "Lolita" }, Rows());
            Assert.False(Detail.buttonForward.activeSelf);
            Press(Detail.page.transform, "Button_ItemList_Back");
            Press(Detail.page.transform, "Button_ItemList_Back");
            Assert.Equal("1 / 3", Detail.labelPage.text);
            Assert.Equal("Gradi", Rows()[0]);
        }
    }
}
