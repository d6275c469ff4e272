using Xunit;

namespace GameClient.Tests
{
    // 스테이지의 채팅 (전투 UI 의 InGameChatController): 로비에서 채팅 서버 (prosody) 에 들어간 채로 스테이지에 들어가, 전투 중에
    // 채팅 창으로 보내고 받은 것이 화면의 한 줄과 창에 보인다.
    public class InGameChatTests : ChatTest
    {
        // 스테이지에 들어가 (로비가 채팅 서버에 들어가 첫 채널에 든다) 한 줄 칸을 펼치고 채팅 창을 연다.
        InGameChatController EnterStageChat()
        {
            EnterStage();
            Wait(() => MatriXClient.Instance.joined, "joining the first channel");
            InGameChatController chat = UnityEngine.Object.FindObjectOfType<InGameChatController>();
            Assert.False(chat.messageField.activeSelf);
            Click(chat, InGameChatController.ButtonType.Button_Expand);
            Assert.True(chat.messageField.activeSelf && chat.hideButton.activeSelf && !chat.expandButton.activeSelf);
            Click(chat, InGameChatController.ButtonType.Button_OpenChatWindow);
            Frames();
            Assert.True(chat.chattingWindow.gameObject.activeSelf);
            return chat;
        }

        static void Click(InGameChatController chat, InGameChatController.ButtonType button)
        {
            chat.transform.Find(button.ToString()).SendMessage("OnClick");
        }

        static void Say(PopupChattingWindow window, string text)
        {
            window.inputControl.value = text;
            window.inputControl.Submit();
        }

        [Fact]
        public void AChannelMessageAndAWhisperShowInTheStagesChat()
        {
            using (ChatPeer ripper = new ChatPeer("Ripper", "ripper-password"))
            {
                InGameChatController chat = EnterStageChat();
                Say(chat.chattingWindow, "hello from the stage");
                Wait(() => chat.messageLabel.text.Contains("<Gradi> hello from the stage"), "the channel message on the stage's line");
                Assert.Contains("<Gradi> hello from the stage", chat.chattingWindow.messageField.text);

                ripper.Whisper("Gradi", "nice run");
                Wait(() => chat.messageLabel.text.Contains("<Ripper> nice run"), "the whisper on the stage's line");
                Assert.Contains(MatriXClient.Instance.whisperMessageQueue, line => line.Contains("<Ripper> nice run"));
            }
        }

        // 받은 글에 금칙어 표 (ForbiddenWords, 영어) 의 낱말이 있으면 (띄어쓰기와 대소문자를 가리지 않고) 글 대신 금칙어 안내가 보인다.
        [Fact]
        public void AMessageWithAForbiddenWordShowsTheForbiddenNotice()
        {
            InGameChatController chat = EnterStageChat();
            Say(chat.chattingWindow, "call the Game Master");
            string notice = "<Gradi> " + Locale.Locale.Localize("UI.Chatting.ForbiddenMessage");
            Wait(() => chat.messageLabel.text.Contains(notice), "the forbidden notice on the stage's line");
            Assert.Contains(notice, chat.chattingWindow.messageField.text);
            Assert.DoesNotContain("Game Master", chat.chattingWindow.messageField.text);
        }
    }
}
