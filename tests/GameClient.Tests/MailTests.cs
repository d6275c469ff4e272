/*
 * These tests drive the mail window against the offline mock server. Each test seeds mails
 * straight into a server character's mailList with Post and then opens the lobby window with
 * OpenMailWindow. Buttons are pressed by sending "OnClick" and then advancing frames. Assertions
 * check the client managers, the row buttons and the mock server models, so every take or delete
 * must show on both sides. Each test posts its mails before it opens the window, so they are
 * already on the server when the lobby loads.
 */
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Mock;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 메일 버튼으로 여는 메일 창 (PopupMailWindow → UIMailListController, 줄은 UIMaillistContents).
    // 운영자나 친구가 보낸 메일은 서버의 캐릭터 메일함에 둔다.
    public class MailTests : OfflineGameTest
    {
        /// <summary>
        /// Static and only ever incremented, so it is shared by every test in the class. It gives
        /// each mail a unique id and makes each later mail one second older.
        /// </summary>
        static int mailSeq;

        /// <summary>
        /// Builds a mail and appends it to the mailList of the mock server character with the given
        /// id. If no character has that id, Find returns null and the Add throws. STAMINA mails
        /// come from character "2" named Ripper, and any other type comes from the GM sender key
        /// with an empty sender id. value1 and value2 carry the payload: 500 gold and 20 cash in
        /// the account test, and stamina points in the stamina tests.
        /// </summary>
        static Mail Post(string characterId, Mail.Type type, int value1, int value2 = 0, params Mail.MailItem[] items)
        {
            Mail mail = new Mail();
            // The counter is incremented before use, so the first mail of a run is test_mail_1.
            mail.mailId = "test_mail_" + (++mailSeq);
            mail.mailType = type;
            mail.fromCharacterId = type == Mail.Type.STAMINA ? "2" : string.Empty;
            mail.fromCharacterName = type == Mail.Type.STAMINA ? "Ripper" : "UI.Mail.Sender.GM";
            mail.message = "UI.Mail.Message.Stamina";
            // The mail is sent mailSeq seconds before now. For mailSeq 3 it is three seconds old,
            // so it stays well inside the three-day limit that the time-left test reads.
            mail.sendTime = MockModeRecords.NowUnixTime - mailSeq;
            mail.value1 = value1;
            mail.value2 = value2;
            // Copies the params array. With no items passed the list is empty, not null.
            mail.mailItemList = items.ToList();
            Server.accountModel.characters.Find(c => c.id == characterId).mailList.Add(mail);
            return mail;
        }

        /// <summary>
        /// Logs in as character 1, clears the account mails, builds and loads the lobby and waits
        /// for UILobbyManager.IsInit. It then clicks Button_Mail and gives the popup five frames to
        /// open before checking that it is active.
        /// </summary>
        PopupMailWindow OpenMailWindow()
        {
            LogInAndSelect("1");
            Server.accountMailList.Clear();   // 그날 첫 접속의 출석 보상 메일은 치운다
            // Scenes must be built before the lobby load, because SceneLoader.Load needs them.
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            GameObject.Find("Button_Mail").SendMessage("OnClick");
            Frames(5);
            PopupMailWindow window = UILobbyManager.Instance.PopupMailWindow;
            Assert.True(window.gameObject.activeSelf);
            return window;
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive skips inactive objects. A row whose
        /// object is switched off therefore drops out of the count.
        /// </summary>
        static List<UIMaillistContents> Rows(PopupMailWindow window)
        {
            return window.mailListController.GetComponentsInChildren<UIMaillistContents>().ToList();
        }

        // 인벤토리의 모든 탭에서 그 아이템의 개수
        static double Held(string itemId)
        {
            // Sums StackCount over every inventory tab, so the check holds whichever tab the item
            // lands in.
            return System.Enum.GetValues(typeof(ItemData.InventoryTabType)).Cast<ItemData.InventoryTabType>()
                .Sum(tab => InventoryManager.Instance.GetItems(tab, slot => slot.itemData.Id == itemId).Sum(slot => (double)slot.StackCount));
        }

        /// <summary>
        /// One frame after the click lets the handler's changes show before the next assertion.
        /// </summary>
        static void Press(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        // 계정 탭에 운영자 메일이 보이고, 받기를 누르면 골드는 캐릭터로, 캐시는 계정으로, 아이템은 인벤토리로 온다.
        [Fact]
        public void AnAccountMailIsListedAndReadingItTakesItsGoldCashAndItems()
        {
            // The mail carries 500 in value1 and 20 in value2, which the test expects back as 500
            // gold and 20 cash, plus three HPPotion.
            Mail gift = Post("1", Mail.Type.ACCOUNT, 500, 20, new Mail.MailItem { itemId = "HPPotion", count = 3 });
            int gold = ServerCharacter("1").gold;
            int cash = Server.accountModel.cash;
            PopupMailWindow window = OpenMailWindow();

            UIMaillistContents row = Assert.Single(Rows(window));
            Assert.Equal(gift.mailId, row.mailId);
            Assert.True(row.okButton.activeSelf);
            Assert.False(row.deleteButton.activeSelf);
            // The total label is the localized prefix followed by the mail count, here "…" + 1.
            Assert.Equal(Locale.Locale.Localize("UI.Mail.Label.TotalMailCount") + 1, window.mailListController.Label_TotalCount.text);
            double potions = Held("HPPotion");

            // Taking the mail swaps the row's buttons: the ok button hides and the delete button
            // shows.
            Press(row.okButton);

            Assert.True(row.deleteButton.activeSelf);
            Assert.False(row.okButton.activeSelf);
            Assert.Equal(gold + 500, PlayerManager.Instance.gold);
            Assert.Equal(cash + 20, AccountManager.Instance.Cash);
            Assert.Equal(potions + 3, Held("HPPotion"));
            // Sums over every server inventory model with that item id, because the potions may
            // sit in more than one model.
            Assert.Equal(potions + 3, ServerCharacter("1").inventory.Where(m => m.itemId == "HPPotion").Sum(m => m.count));
            Assert.True(gift.read);
            Assert.Equal(gold + 500, ServerCharacter("1").gold);
            Assert.Equal(cash + 20, Server.accountModel.cash);
            Press(window.transform.Find("Button_Close").gameObject);   // 창의 닫기
            Assert.False(window.gameObject.activeSelf);
        }

        // 메일 줄의 남은 시간: 보낸 지 사흘이 기한이라 방금 온 메일은 2일 23시간이 남았다고 보인다.
        [Fact]
        public void AMailRowShowsTheTimeLeftBeforeItExpires()
        {
            Post("1", Mail.Type.ACCOUNT, 100);
            PopupMailWindow window = OpenMailWindow();

            UIMaillistContents row = Assert.Single(Rows(window));
            // Three days minus the few seconds since sendTime rounds down to "2" days and " 23"
            // hours, each number followed by its localized unit.
            Assert.Equal(Locale.Locale.Localize("UI.MailContents.limitTime") + "2" + Locale.Locale.Localize("UI.Common.Day") + " 23" + Locale.Locale.Localize("UI.Common.Hour"), row.labelDate.text);
        }

        // 인벤토리 씬에서 바로 가기 메뉴의 메일로 연 창: 아이템 메일을 받으면 그 줄이 받았음으로 바뀐다.
        [Fact]
        public void AnItemMailTakenFromTheShortCutOutsideTheLobbyIsShownRead()
        {
            // This mail holds only items (value1 and value2 are 0), so the row must update without
            // a gold or cash change.
            Mail gift = Post("1", Mail.Type.ACCOUNT, 0, 0, new Mail.MailItem { itemId = "HPPotion", count = 3 });
            OpenMailWindow();
            // Goes to the inventory scene through the shortcut menu. After the scene change,
            // IsInit must be false because the lobby manager is gone.
            Press(GameObject.Find("Button_ShortCut"));
            Press(Object.FindObjectOfType<ShortCutController>().transform.Find(StaticdataConstants.SCENE_INVENTORY).gameObject);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_INVENTORY, 10, "the inventory");
            Frames();
            Assert.False(UILobbyManager.IsInit);
            Press(GameObject.Find("Button_ShortCut"));
            Press(Object.FindObjectOfType<ShortCutController>().transform.Find("Mail").gameObject);
            // The window is looked up in the scene here, because in the inventory scene it is not
            // reached through UILobbyManager.
            PopupMailWindow window = Object.FindObjectOfType<PopupMailWindow>();
            UIMaillistContents row = Assert.Single(Rows(window));

            Press(row.okButton);

            Assert.True(gift.read);
            Assert.True(row.deleteButton.activeSelf);
            Assert.False(UILobbyManager.IsInit);   // 로비 관리자가 인벤토리 씬에 새로 생겨 매 프레임 예외를 내지 않는다
        }

        // 스태미나 탭의 모두 받기: 안 읽은 스태미나 메일을 모두 읽어 스태미나가 오른다.
        [Fact]
        public void GainAllOnTheStaminaTabReadsEveryStaminaMail()
        {
            // Starts at 10, so two mails of 1 stamina each must leave 12 on both client and
            // server.
            ServerCharacter("1").stamina = 10;
            Mail first = Post("1", Mail.Type.STAMINA, 1);
            Mail second = Post("1", Mail.Type.STAMINA, 1);
            PopupMailWindow window = OpenMailWindow();
            window.tabs[3].value = true;   // 스태미나 탭
            Frames();
            Assert.Equal(2, Rows(window).Count);

            Press(window.gainAll);
            // An extra frame gives gain-all time to refresh every row after the take.
            Frames();

            Assert.Equal(12, PlayerManager.Instance.currentCharacterInfo.stamina);
            Assert.Equal(12, ServerCharacter("1").stamina);
            Assert.True(first.read && second.read);
            Assert.All(Rows(window), row => Assert.True(row.deleteButton.activeSelf));
        }

        // 읽은 메일의 지우기 버튼이 그 메일을 지우고, 모두 지우기가 탭의 나머지를 지운다.
        [Fact]
        public void TheDeleteButtonAndDeleteAllRemoveMails()
        {
            Mail read = Post("1", Mail.Type.ACCOUNT, 100);
            // Every mail is marked read before the window opens, so each row shows its delete
            // button.
            read.read = true;
            Post("1", Mail.Type.ACCOUNT, 100).read = true;
            Post("1", Mail.Type.ACCOUNT, 100).read = true;
            PopupMailWindow window = OpenMailWindow();
            Assert.Equal(3, Rows(window).Count);

            // Picks the row by mailId, because the row order is not asserted.
            Press(Rows(window).Find(row => row.mailId == read.mailId).deleteButton);
            Frames();
            Assert.Equal(2, Rows(window).Count);
            Assert.DoesNotContain(ServerCharacter("1").mailList, m => m.mailId == read.mailId);

            Press(window.deleteAll);
            Frames();
            Assert.Empty(Rows(window));
            Assert.Empty(ServerCharacter("1").mailList);
            // Delete-all must also empty the client-side accountMailList, and the total label must
            // fall to 0.
            Assert.Empty(PlayerManager.Instance.currentCharacterInfo.mailContainer.accountMailList);
            Assert.Equal(Locale.Locale.Localize("UI.Mail.Label.TotalMailCount") + 0, window.mailListController.Label_TotalCount.text);
        }

        // 친구 창의 현재 친구 줄의 선물 버튼: 그 친구의 메일함에 스태미나 메일을 보낸다 (하루에 한 번).
        [Fact]
        public void AFriendRowsGiftButtonSendsAStaminaMail()
        {
            // The friendship is set in both directions, which the test relies on to list Ripper in
            // character 1's friend window.
            Server.modeRecords.friends["1"] = new List<string> { "2" };
            Server.modeRecords.friends["2"] = new List<string> { "1" };
            OpenMailWindow();
            GameObject.Find("Button_Friend").SendMessage("OnClick");
            Frames(5);
            FriendListContents ripper = UILobbyManager.Instance.PopupFriendWindow.friendList.GetComponentInChildren<FriendListContents>();
            Assert.Equal("Ripper", ripper.labelId.text);

            // Sending the gift must put a STAMINA mail from Gradi in character 2's box, disable
            // the button and count one send.
            Press(ripper.buttonFriendListContents.gameObject);

            Mail sent = Assert.Single(ServerCharacter("2").mailList);
            Assert.Equal(Mail.Type.STAMINA, sent.mailType);
            Assert.Equal("Gradi", sent.fromCharacterName);
            Assert.False(ripper.buttonFriendListContents.isEnabled);
            Assert.Equal(1, PlayerManager.Instance.currentCharacterInfo.friendContainer.staminaSendCount);
        }

        // 스태미나가 가득하면 스태미나 메일은 받기도 모두 받기도 되지 않는다: 메일은 안 읽은 채 남는다.
        [Fact]
        public void StaminaMailIsNotTakenOverTheMaximum()
        {
            // With stamina at staminaMax, both take and gain-all must leave the mail unread, keep
            // the ok button and leave stamina unchanged.
            ServerCharacter("1").stamina = ServerCharacter("1").staminaMax;
            Mail mail = Post("1", Mail.Type.STAMINA, 1);
            PopupMailWindow window = OpenMailWindow();
            window.tabs[3].value = true;
            Frames();
            UIMaillistContents row = Assert.Single(Rows(window));

            Press(row.okButton);
            Press(window.gainAll);
            Frames();

            Assert.False(mail.read);
            Assert.True(row.okButton.activeSelf);
            Assert.Equal(ServerCharacter("1").staminaMax, ServerCharacter("1").stamina);
            Assert.Equal(ServerCharacter("1").staminaMax, PlayerManager.Instance.currentCharacterInfo.stamina);
        }
    }
}
