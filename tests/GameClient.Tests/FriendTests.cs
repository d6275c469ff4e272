using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Mock;
using StaticData;
using UnityEngine;
using Xunit;
using Apply = KritikaMobile.Network.Mock.MockFriendNetworkHandler.Apply;

namespace GameClient.Tests
{
    // 로비의 친구 버튼으로 여는 친구 창 (PopupFriendWindow): 오프라인 서버의 다른 플레이어는 계정의 다른 캐릭터들이다.
    // 다른 플레이어가 한 일 (보낸 친구 신청) 은 서버의 기록에 둔다.
    public class FriendTests : OfflineGameTest
    {
        PopupFriendWindow OpenFriendWindow(string characterId)
        {
            LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            GameObject.Find("Button_Friend").SendMessage("OnClick");
            Frames(5);
            PopupFriendWindow window = UILobbyManager.Instance.PopupFriendWindow;
            Assert.True(window.gameObject.activeSelf);
            return window;
        }

        static List<FriendListContents> Rows(PopupFriendWindow window)
        {
            return window.friendList.GetComponentsInChildren<FriendListContents>().OrderBy(row => row.Index).ToList();
        }

        static List<string> Names(PopupFriendWindow window)
        {
            return Rows(window).Select(row => row.labelId.text).ToList();
        }

        static void ApplyTo(string fromId, string toId)
        {
            Apply apply = new Apply();
            apply.id = (++Server.modeRecords.lastApplyId).ToString();
            apply.fromCharacterId = fromId;
            apply.toCharacterId = toId;
            apply.time = MockModeRecords.NowUnixTime;
            Server.modeRecords.applies.Add(apply);
        }

        static void Press(PopupFriendWindow window, TypeButtonContoller button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        // 메시지 상자의 글 (색 표시를 뺀 것)
        static string PopupMessage()
        {
            return NGUIText.StripSymbols(Object.FindObjectsOfType<Popup>().Last().labelMessage.text);
        }

        // 친구가 없으면 추천 탭이 열려 친구가 아닌 다른 캐릭터를 보인다. 한 줄의 신청 버튼을 누르면 서버에 신청이 남고 줄이 빠진다.
        [Fact]
        public void WithNoFriendsTheSuggestionsShowAndARowsButtonSendsARequest()
        {
            PopupFriendWindow window = OpenFriendWindow("1");
            Assert.True(window.tabs[1].value);
            List<string> others = Server.accountModel.characters.Where(c => c.id != "1").Select(c => c.name).ToList();
            Assert.Equal(others.OrderBy(n => n), Names(window).OrderBy(n => n));

            // 목록 옆의 화살표: 아래는 다섯 줄 넘게 있는 줄들로 (줄 높이 105), 위는 처음 자리로 목록을 옮긴다
            Click(window, "Button_MoveDown");
            Assert.Equal(30f + (others.Count - 5) * 105, window.friendList.transform.localPosition.y);
            Click(window, "Button_MoveUp");
            Assert.Equal(-58f, window.friendList.transform.localPosition.y);

            Rows(window).Find(row => row.labelId.text == "Ripper").buttonFriendListContents.SendMessage("OnClick");   // 줄의 신청 버튼
            Frames();

            Assert.Contains(Server.modeRecords.applies, a => a.fromCharacterId == "1" && a.toCharacterId == ServerCharacterNamed("Ripper").id);
            Assert.DoesNotContain("Ripper", PlayerManager.Instance.currentCharacterInfo.friendContainer.suggestList.Select(f => f.name));
            Assert.Equal(Locale.Locale.Localize("UI.Friend.FriendRequestSuccess"), PopupMessage());
        }

        // 추천 탭의 줄을 누르고 상세 정보 버튼을 누르면 그 캐릭터의 상세 정보 창이 장비, 펫, 메테오와 함께 열린다.
        [Fact]
        public void ASuggestedCharactersDetailsShowItsGear()
        {
            PopupFriendWindow window = OpenFriendWindow("5");
            Rows(window).Find(row => row.labelId.text == "Gradi").SendMessage("OnClick");
            Assert.Equal("Gradi", window.labelCharacterName.text);
            Press(window, window.buttonType_1);   // 상세 정보
            PopupCharDetailInfo info = window.popupCharDetailInfo;
            Assert.True(info.gameObject.activeSelf);
            Assert.EndsWith(" / Gradi", info.labelCharName.text);
            Assert.Equal("Work_WEAPON_High", info.equipments[0].itemSlotInfo.itemData.Id);
            Assert.Equal("Work_Pet_Rare_1", info.equipments[info.equipments.Count - 1].itemSlotInfo.itemData.Id);   // 마지막 칸: 일반 장착 펫 (1040)
            Assert.Equal(new[] { "Work_Meteor_Special_Middle", "Work_Meteor_Normal_Low" }, info.meteors.Take(2).Select(slot => slot.itemSlotInfo.itemData.Id));   // 세트 1 의 1, 2 칸
            Assert.True(window.tabs[1].value);   // 창의 탭은 상세 정보 창의 탭과 다른 묶음
        }

        // 찾기 창에 이름을 넣고 찾으면 그 캐릭터가 보이고, 친구 신청 버튼이 신청한다.
        [Fact]
        public void SearchingANameShowsTheCharacterAndItsButtonSendsARequest()
        {
            PopupFriendWindow window = OpenFriendWindow("1");
            PopupFriendSearch search = window.PopupFriendSearch;
            Click(window, "Button_FriendSearch");
            Assert.True(search.gameObject.activeSelf);
            search.inputId.value = "Scythe";
            Click(search, "Button_Search");
            Frames();
            Assert.True(search.friendInfo.activeSelf);
            Assert.Equal("Scythe", search.labelCharacterName.text);

            Click(search, "Button_Friend");
            Frames();
            Assert.Contains(Server.modeRecords.applies, a => a.fromCharacterId == "1" && a.toCharacterId == ServerCharacterNamed("Scythe").id);
            Assert.False(search.friendInfo.activeSelf);
            Click(search, "Button_Close");
            Assert.False(search.gameObject.activeSelf);
        }

        // 받은 신청 탭: 고른 신청을 수락하면 친구가 되고 (양쪽 모두), 다른 신청은 거절하면 지워진다.
        [Fact]
        public void AReceivedRequestIsAcceptedAndAnotherDeclined()
        {
            ApplyTo("2", "1");
            ApplyTo("3", "1");
            PopupFriendWindow window = OpenFriendWindow("1");
            window.tabs[2].value = true;
            Frames();
            Assert.Equal(new[] { "Ripper", "Scythe" }, Names(window).OrderBy(n => n));

            Rows(window).Find(row => row.labelId.text == "Ripper").buttonFriendListContents.SendMessage("OnClick");   // 줄의 수락 버튼
            Frames();
            Assert.Equal(new[] { "Scythe" }, Names(window));
            Assert.True(MockFriendNetworkHandler.IsFriend("1", "2") && MockFriendNetworkHandler.IsFriend("2", "1"));
            Assert.StartsWith(Locale.Locale.Localize("UI.Friend.Title") + " : 1/", window.labelFriendNum.text);

            window.friendList.OnSelecFriendListContents(0);
            Assert.Equal("Scythe", window.labelCharacterName.text);
            Press(window, window.buttonType_0);   // 거절
            Assert.Empty(Names(window));
            Assert.Empty(Server.modeRecords.applies);
            Assert.False(MockFriendNetworkHandler.IsFriend("1", "3"));
        }

        // 모두 수락: 받은 신청이 모두 친구가 된다.
        [Fact]
        public void AcceptAllMakesEveryApplicantAFriend()
        {
            ApplyTo("2", "1");
            ApplyTo("3", "1");
            Click(OpenFriendWindow("1"), "Button_AcceptAll");
            Assert.Empty(Server.modeRecords.applies);
            Assert.Equal(new[] { "Ripper", "Scythe" }, PlayerManager.Instance.currentCharacterInfo.friendContainer.friendList.Select(f => f.name).OrderBy(n => n));
            Assert.True(MockFriendNetworkHandler.IsFriend("3", "1"));
        }

        // 현재 친구 탭: 모두에게 스태미나를 보내면 친구들의 메일함에 스태미나 메일이 가고 줄의 보내기 버튼이 꺼진다.
        // 고른 친구를 지우면 (확인 상자의 예) 양쪽 모두 친구가 아니다.
        [Fact]
        public void StaminaGoesToEveryFriendAndASelectedFriendIsDeleted()
        {
            ApplyTo("2", "1");
            ApplyTo("3", "1");
            Click(OpenFriendWindow("1"), "Button_AcceptAll");
            GameObject.Find("Button_Friend").SendMessage("OnClick");   // 닫고 다시 연다
            GameObject.Find("Button_Friend").SendMessage("OnClick");
            Frames(5);
            PopupFriendWindow window = UILobbyManager.Instance.PopupFriendWindow;
            Assert.True(window.tabs[0].value);
            Assert.Equal(2, Rows(window).Count(row => row.buttonFriendListContents.isEnabled));

            Click(window, "Button_SendStaminaAll");
            foreach (string friend in new[] { "2", "3" })
                Assert.Single(ServerCharacter(friend).mailList, m => m.mailType == Mail.Type.STAMINA && m.fromCharacterId == "1");
            Assert.All(Rows(window), row => Assert.False(row.buttonFriendListContents.isEnabled));
            Assert.Equal(2, PlayerManager.Instance.currentCharacterInfo.friendContainer.staminaSendCount);

            window.friendList.OnSelecFriendListContents(Rows(window).FindIndex(row => row.labelId.text == "Scythe"));
            Press(window, window.buttonType_0);   // 지우기
            Popup confirm = Object.FindObjectsOfType<Popup>().Last();
            confirm.SendMessage("OnClickButtonEvent", confirm.buttonYes.gameObject);
            Frames();
            Assert.Equal(new[] { "Ripper" }, Names(window));
            Assert.False(MockFriendNetworkHandler.IsFriend("1", "3") || MockFriendNetworkHandler.IsFriend("3", "1"));
        }

        // 신청이 거절되는 것: 자기 자신, 이미 친구, 이미 신청함, 친구 목록이 가득 참. 서버의 오류 번호마다 로비가 그 글을 보인다.
        [Fact]
        public void RequestsToOneselfAFriendTwiceOrWithAFullListAreRefused()
        {
            ApplyTo("2", "1");
            Click(OpenFriendWindow("1"), "Button_AcceptAll");
            UILobbyManager lobby = UILobbyManager.Instance;

            lobby.FriendRequest("1");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Friend.FriendSameAccount"), PopupMessage());
            lobby.FriendRequest("2");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Friend.FriendAlreadyExist"), PopupMessage());
            lobby.FriendRequest("3");
            Frames();
            lobby.FriendRequest("3");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Friend.FriendAlreadyRequest"), PopupMessage());
            Assert.Single(Server.modeRecords.applies, a => a.fromCharacterId == "1");

            // 레벨에 맞는 최대 수만큼 친구가 있다 (FriendData)
            List<string> mine = Server.modeRecords.friends["1"];
            while (mine.Count < PlayerManager.Instance.currentCharacterInfo.friendContainer.MaxStaminaSendCount)
                mine.Add("gone" + mine.Count);
            lobby.FriendRequest("4");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Friend.FriendMaxSelf"), PopupMessage());
            Assert.DoesNotContain(Server.modeRecords.applies, a => a.toCharacterId == "4");
        }

        static void Click(Component window, string button)
        {
            window.transform.Find(button).SendMessage("OnClick");
            Frames();
        }

        static KritikaMobile.Network.Model.CharacterModel ServerCharacterNamed(string name)
        {
            return Server.accountModel.characters.Find(c => c.name == name);
        }
    }
}
