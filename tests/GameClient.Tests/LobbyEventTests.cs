using System;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 이벤트와 보상: 접속 시간 보상, 출석, 성장 패키지, 스태미나 소비 보상.
    public class LobbyEventTests : OfflineGameTest
    {
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        void EnterLobby(string characterId = "1")
        {
            LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
        }

        static string Today => TimeUtil.GetServerTime(Server.accountModel.timezoneRawOffset).ToString("yyyyMMdd");

        [Fact]
        public void APlayTimeRewardIsTakenOnceAndArrivesByMail()
        {
            // 오늘 이미 11 분을 놀았다 (기기에 남은 오늘의 접속 시간, 서버가 아는 오늘).
            Server.timeEventDate = Today;
            Server.timeRewardListIdx = "1";
            PlayerPrefs.SetString(Server.GetKey() + Constants.TODAY_TOTAL_CONNECTING_TIME, TimeSpan.FromMinutes(11).Ticks.ToString());
            PlayerPrefs.SetString(Server.GetKey() + Constants.LAST_EVENT_UPDATE_TIME, DateTime.UtcNow.ToString());
            EnterLobby();
            int mails = ServerCharacter("1").mailList.Count;

            Click(GameObject.Find("Button_ConnectingReward"));
            PopupConnectingReward popup = UILobbyManager.Instance.PopupConnectingReward;
            ConnectingRewardInfo first = popup.rewardInfoList[0], second = popup.rewardInfoList[1];
            Assert.Equal((ConnectingRewardInfo.RewardState.PossibleGet, ConnectingRewardInfo.RewardState.TimeNotYet), (first.CurrentRewardState, second.CurrentRewardState));
            Click(first.rewardButton.gameObject);

            Assert.Equal(ConnectingRewardInfo.RewardState.AleadyGet, first.CurrentRewardState);
            Assert.Equal(Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.GetReward"), UnityEngine.Object.FindObjectOfType<UISystemMessage>().goList[0].GetComponentInChildren<UILabel>().text);
            Assert.Equal(1, AccountManager.Instance.timeReward);
            Assert.Equal(1, Server.timeReward);
            Mail mail = ServerCharacter("1").mailList.Last();
            Assert.Equal((Mail.Type.EVENT, 1000), (mail.mailType, mail.value1));   // 첫 줄의 보상: 골드 1000

            // 받은 줄의 버튼은 눌리지 않고, 다시 보낸 요청은 서버가 거절한다. 아직 시간이 되지 않은 줄도 눌리지 않는다.
            Click(first.rewardButton.gameObject);
            Click(second.rewardButton.gameObject);
            first.clickRewardButton();
            Frames();
            Assert.Equal(mails + 1, ServerCharacter("1").mailList.Count);
            Assert.Equal(1, Server.timeReward);
        }
    }
}
