using System;
using System.Linq;
using KritikaMobile.Network.Model;
using Ralratia;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 친구 창의 페이스북 초대 버튼이 여는 초대 창 (PopupFriendInvite): 플랫폼 (RalratiaManager → 플랫폼 대역) 의 친구 목록을 받아 초대하고,
    // 플랫폼이 게임 서버에 알린 초대의 보상은 주간 매일 캐럿 (7일, 하루 150) 이다. 보상 기간 중에는 초대하지 않는다.
    public class FriendInviteTests : OfflineGameTest
    {
        public override void Dispose()
        {
            RalratiaSdk.Reset();
            base.Dispose();
        }

        PopupFriendInvite OpenInviteWindow()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Friend"));
            Frames(5);
            UILobbyManager.Instance.PopupFriendWindow.transform.Find("Button_InviteFacebook").SendMessage("OnClick");
            Frames();
            PopupFriendInvite invite = GameObject.Find("PopupFriendInvite").GetComponent<PopupFriendInvite>();
            Assert.True(invite.gameObject.activeSelf);
            return invite;
        }

        static void GoFacebook(PopupFriendInvite invite)
        {
            invite.transform.Find("Button_GoFacebook").SendMessage("OnClick");
            Frames();
            Assert.False(invite.gameObject.activeSelf);
        }

        [Fact]
        public void InvitingThePlatformFriendsGivesAWeekOfDailyKarat()
        {
            RalratiaSdk.SetFacebookFriends("Ann", "Ben");
            LogInAndSelect("1");
            GoFacebook(OpenInviteWindow());
            Assert.Equal(new[] { "Ann", "Ben" }, RalratiaManager.Instance.facebookFriendList);
            Assert.Equal(new[] { "Ann", "Ben" }, RalratiaSdk.InvitedFriends);

            // 다음에 계정을 받으면 (로그인) 보상 기간이 시작되어 있고 첫날의 캐럿이 계정 메일로 와 있다.
            LogInAndSelect("1");
            AccountManager account = AccountManager.Instance;
            Assert.True(account.fbInviteReward);
            Assert.Equal((Constants.DAILY_KARAT_MAX_DAYS_WEEKTYPE + 1, Constants.DAILY_KARAT_MAX_DAYS_WEEKTYPE - 1),
                (account.dailyKaratModuleWeek.remainDays, account.dailyKaratModuleWeek.remainCounts));
            Mail karat = Server.accountMailList.Last();
            Assert.Equal(("Facebook invite day 1", 150), (karat.message, karat.value2));

            // 같은 날 다시 받아도 그날의 캐럿은 한 번이다.
            int mails = Server.accountMailList.Count;
            LogInAndSelect("1");
            Assert.Equal((mails, 1), (Server.accountMailList.Count, Server.accountModel.dailyKaratCount2));
        }

        // 플랫폼에 친구가 없으면 초대하지 않고 보상도 없다. 보상 기간 중에는 초대 창이 남은 날을 알리고 친구 목록을 받지도 않는다.
        [Fact]
        public void NoPlatformFriendsOrARunningRewardWeekInvitesNobody()
        {
            LogInAndSelect("1");
            GoFacebook(OpenInviteWindow());
            Assert.Contains("Ralratia: no facebook account to invite from", log);
            LogInAndSelect("1");
            Assert.Empty(RalratiaSdk.InvitedFriends);
            Assert.Equal((false, 0), (AccountManager.Instance.fbInviteReward, Server.accountModel.dailyKaratCount2));

            RalratiaSdk.SetFacebookFriends("Ann");
            Server.accountModel.dailyKaratPurchaseTime2 = TimeUtil.ServerTime.AddDays(-2).ToString("yyyyMMddHHmmss");
            LogInAndSelect("1");
            GoFacebook(OpenInviteWindow());
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Friend.FacebookInviteIng"), 6),
                NGUIText.StripSymbols(UnityEngine.Object.FindObjectsOfType<Popup>().Last().labelMessage.text));
            Assert.Empty(RalratiaManager.Instance.facebookFriendList);
            Assert.Empty(RalratiaSdk.InvitedFriends);
        }
    }
}
