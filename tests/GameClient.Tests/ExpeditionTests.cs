using System;
using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;
using Mode = ModeListController.StageModeType;

namespace GameClient.Tests
{
    // 원정: 로비 → 도전 모드 → 원정 화면 (씬 Expedition) → 대원 넷 (전투력 순으로 미리 골라진다) → 시작 (Expedition/Start) → 지역마다 전투 (Expedition/Play)
    // → 결과 팝업 → 닫기 (대원 고르기로). 원정은 하루에 한 번이다.
    public class ExpeditionTests : ModeTest
    {
        UIExpeditionManager OpenExpedition()
        {
            EnterMode(Mode.MONSTERWAVE, () => UIChallengeModeManager.IsInit);
            Press("Button_Expedition");
            RunUntil(() => UIExpeditionManager.IsInit, 10, "the expedition screen");
            Frames();
            return UIExpeditionManager.Instance;
        }

        static ExpeditionSelectMemberContents Row(UIExpeditionManager screen, string name)
        {
            return Array.Find(screen.ExpeditionSelectMemberController.GetComponentsInChildren<ExpeditionSelectMemberContents>(), row => row.labelName.text == name);
        }

        // 전투 연출은 턴마다 시간이 걸린다 (턴 0.8 초, 맞는 연출 0.6 초): 0.1 초씩 프레임을 돌린다.
        void PlayUntil(Func<bool> done, string what)
        {
            for (int frame = 0; frame < 3000 && !done(); frame++)
                EngineHost.Frame(0.1f);
            Assert.True(done(), what + " did not come:\n" + string.Join("\n", log));
        }

        [Fact]
        public void FourMembersClearTheAreasAndTheResultShowsTheirExperience()
        {
            LogInAndSelect("1");   // 계정에 40 레벨 캐릭터 (Reaper, 70 레벨) 가 있어야 열린다
            UIExpeditionManager screen = OpenExpedition();
            Assert.True(screen.SelectMember.activeSelf);
            OpenAndClose("Button_Help", screen.helpPopup.transform);
            Assert.Equal(new[] { 0, 1, 2, 3 }, screen.ExpeditionSelectMemberController.selectedExpeditionMembers);
            Assert.True(Row(screen, "Gradi").IsSelected);
            Press(Row(screen, "Shadow"), "Button_Select");   // 40 레벨 대원으로 바꾼다
            Press(Row(screen, "Reaper"), "Button_Select");
            Assert.Equal(StaticDataManager.Instance.expeditionStageTable.StageList.Count, screen.mapIconList.Count);

            Press("Button_Start");

            Assert.True(screen.Battle.activeSelf);
            Assert.Equal(new[] { "Gradi", "Reaper", "Ripper", "Scythe" }, screen.battleMemberListData.ConvertAll(c => c.name).OrderBy(n => n));
            PlayUntil(() => screen.PopupExpeditionResult.gameObject.activeSelf, "the result");

            int areas = StaticDataManager.Instance.expeditionStageTable.StageList.Count;
            Assert.Equal(areas, Server.accountModel.expeditionMaxArea);
            Assert.Equal(string.Join("\n", screen.battleMemberListData.ConvertAll(c => c.name)), screen.PopupExpeditionResult.labelMembers.text);
            int reaper = screen.battleMemberListData.FindIndex(c => c.name == "Reaper");
            Assert.Equal("+" + 70 * 10 * areas, screen.PopupExpeditionResult.labelExps.text.Split('\n')[reaper]);   // 70 레벨의 지역 경험치 × 지역 수
            Assert.False(AccountManager.Instance.isEnableExpedition);

            // 닫기 (ButtonBlack): 첫 1 초는 듣지 않고, 그 뒤엔 창을 닫아 대원 고르기 화면으로 돌아간다 (오늘 다녀온 대원 넷을 보인다)
            Press(screen.PopupExpeditionResult, "ButtonBlack");
            Assert.True(screen.PopupExpeditionResult.gameObject.activeSelf);
            for (int i = 0; i < 11; i++) EngineHost.Frame(0.1f);
            Press(screen.PopupExpeditionResult, "ButtonBlack");
            Assert.False(screen.PopupExpeditionResult.gameObject.activeSelf);
            Assert.True(screen.SelectMember.activeSelf);
            Assert.False(screen.Battle.activeSelf);
            Assert.True(screen.panelEndMemberList.activeSelf);
            Assert.Equal(new[] { "Gradi", "Reaper", "Ripper", "Scythe" }, screen.ExpeditionEndMemberList.ConvertAll(m => m.labelName.text).OrderBy(n => n));
        }

        // 거절: 대원이 없거나, 40 레벨 대원이 없으면 시작하지 않고, 넷이 안 되면 그대로 갈지 묻는다. 오늘 원정을 마쳤으면 서버가 거절한다.
        [Fact]
        public void TheExpeditionRefusesNoMemberNoLevel40MemberAsksAboutFewerThanFourAndRefusesASecondRunToday()
        {
            Server.accountModel.expeditionLastClear = DateTime.UtcNow.ToString("yyyyMMddHHmmss");   // 오늘 이미 다녀왔다
            LogInAndSelect("1");
            UIExpeditionManager screen = OpenExpedition();

            Press("Button_Start");   // 미리 골라진 넷에는 40 레벨 대원이 없다
            string level = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_EXPEDITION_ACCOUTLEVEL.ToString());
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Expedition.SelectMemberNotEnoughLevel"), level), ShownPopup.message);
            AnswerPopup(true);

            foreach (string name in new[] { "Gradi", "Ripper", "Scythe", "Shadow" })
                Press(Row(screen, name), "Button_Select");
            Press("Button_Start");
            Assert.Equal("UI.Expedition.SelectMemberNone", ShownPopup.message);
            AnswerPopup(true);

            Press(Row(screen, "Reaper"), "Button_Select");
            Press("Button_Start");
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Expedition.SelectMemberNotEnoughMax"), "1"), ShownPopup.message);
            AnswerPopup(true);   // 한 명으로 간다: 오늘은 이미 다녀왔다
            Assert.Equal("UI.Expedition.Error.ExpeditionAlreadyClear", ShownPopup.message);
            Assert.False(screen.Battle.activeSelf);
        }
    }
}
