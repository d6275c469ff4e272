/*
 * Tests the game's chat against the local prosody server. ChatTest hands the server's address and
 * domain to the NetworkManager, reruns its init, and waits in real time for chat results that
 * arrive on another thread. ChatTests loads the lobby, waits for the client to join its first
 * channel and opens the chat window. It then checks channel moves, channel, whisper and guild
 * messages, what is refused, and that chat stays off without a server. Each test class gets one
 * ChatServer through the xUnit class fixture, created before the test class's constructor reads
 * its address.
 */
using System;
using System.Diagnostics;
using System.Threading;
using KritikaMobile.Network;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 이 기계의 채팅 서버 (prosody) 와 MatriXClient 로 주고받는 테스트의 바탕: 부트 씬이 NetworkManager 에 주듯 채팅 서버의 주소와
    // 도메인을 준다. 스테이지 안의 채팅 (InGameChatTests) 도 쓰므로 StageTest 위에 있다.
    public abstract class ChatTest : StageTest, IClassFixture<ChatServer>
    {
        /// <summary>
        /// Sets the chat address before starting InitData, since the client reads these fields
        /// while initialising.
        /// </summary>
        protected ChatTest()
        {
            NetworkManager network = NetworkManager.Instance;
            network.chatServerUrl = ChatServer.Address;
            network.chatServerHostName = ChatServer.Domain;
            network.StartCoroutine(network.InitData());
            RunUntil(() => network.isInit, 10, "network");
        }

        public override void Dispose()
        {
            // Closes the chat client before the base cleanup runs so its thread and connection do
            // not outlive the test.
            if (MatriXClient.IsInit) MatriXClient.Instance.Close(true);
            base.Dispose();
        }

        // 채팅은 자기 스레드에서 서버와 주고받으므로 실제 시간으로 (10초까지) 프레임을 돌리며 기다린다.
        protected void Wait(Func<bool> done, string what)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (!done() && waited.Elapsed < TimeSpan.FromSeconds(10))
            {
                EngineHost.Frame();
                Thread.Sleep(10);
            }
            // The condition is checked once more, so a result reached on the last frame still
            // passes; a failure dumps the whole log.
            Assert.True(done(), what + " did not happen:\n" + string.Join("\n", log));
        }
    }

    // 로비의 채팅 (ChattingComponent → PopupChattingWindow) 이 채팅 서버와 주고받는다.
    public class ChatTests : ChatTest
    {
        // 로비에 들어가면 채팅 서버에 가입·로그인하고 첫 채널에 들어간다. 채팅 버튼을 누르면 창이 열린다.
        PopupChattingWindow OpenLobbyChat()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            // Joining happens over the network, so it is waited for in real time before the window
            // opens.
            Wait(() => MatriXClient.Instance.joined, "joining the first channel");
            return OpenChatWindow();
        }

        /// <summary>
        /// Clicking the lobby's chat button must show the window at once, after one frame.
        /// </summary>
        PopupChattingWindow OpenChatWindow()
        {
            ChattingComponent chat = UnityEngine.Object.FindObjectOfType<ChattingComponent>();
            chat.buttonChat.SendMessage("OnClick");
            Frames();
            Assert.True(chat.chattingWindow.gameObject.activeSelf);
            return chat.chattingWindow;
        }

        /// <summary>
        /// Expected channel label: the localised self-channel prefix, a space and the index.
        /// </summary>
        static string Channel(int index)
        {
            return Locale.Locale.Localize("UI.Chatting.Channel.Self") + " " + index;
        }

        [Fact]
        public void AChosenChannelsMessageComesBackFromTheChatServerIntoTheWindow()
        {
            LogInAndSelect("1");
            PopupChattingWindow window = OpenLobbyChat();
            Wait(() => window.channel.labelChannel.text == Channel(1), "the channel label");

            // Submitting the channel field's number moves the client to that room.
            window.channel.inputChannel.value = "7";
            window.channel.inputChannel.Submit();
            Wait(() => window.channel.labelChannel.text == Channel(7), "moving to channel 7");
            Assert.Equal(7, MatriXClient.Instance.roomIndex);

            window.inputControl.value = "hello channel seven";
            window.inputControl.Submit();
            // The input is emptied on submit; the message appears only after the server echoes it
            // back.
            Assert.Equal(string.Empty, window.inputControl.value);
            // Messages are shown as the sender's character name in angle brackets, then the text.
            Wait(() => window.messageField.text.Contains("<Gradi> hello channel seven"), "the message in the window");

            window.inputControl.value = "by the button";   // 보내기 버튼
            window.transform.Find("Button_Send_Temp").SendMessage("OnClick");
            Wait(() => window.messageField.text.Contains("<Gradi> by the button"), "the button's message in the window");
        }

        [Fact]
        public void AWhisperReachesTheOtherPlayerAndTheAnswerShowsOnTheWhisperTab()
        {
            LogInAndSelect("1");
            using (ChatPeer ripper = new ChatPeer("Ripper", "ripper-password"))
            {
                PopupChattingWindow window = OpenLobbyChat();
                window.tabs[1].value = true;   // 귓속말 탭
                window.messageTarget.value = "Ripper";
                window.inputControl.value = "psst";
                window.inputControl.Submit();
                Assert.True(ripper.Received("<body>psst</body>"));
                // The client also records its own sent whisper in the main message queue, tagged
                // with the target.
                Assert.Contains(MatriXClient.Instance.messageQueue, line => line.Contains("<TO : Ripper> psst"));

                ripper.Whisper("Gradi", "heard you");
                Wait(() => window.messageField.text.Contains("<Ripper> heard you"), "the answer on the whisper tab");
                // The whisper tab keeps the earlier sent whisper too, shown under the partner's
                // name.
                Assert.Contains("<Ripper> psst", window.messageField.text);
            }
        }

        // 받는 이를 쓰지 않고 귓속말 탭에서 전체 탭으로 갔다가 돌아오면 받는 이 칸은 비어 있다: 안내 글이 받는 이가 되지 않는다.
        [Fact]
        public void LeavingTheWhisperTabWithoutATargetLeavesTheTargetEmptyOnReturn()
        {
            LogInAndSelect("1");
            PopupChattingWindow window = OpenLobbyChat();
            window.tabs[1].SendMessage("OnClick");
            window.tabs[0].SendMessage("OnClick");
            window.tabs[1].SendMessage("OnClick");
            Assert.Equal(string.Empty, window.messageTarget.value);
            Assert.Equal(Locale.Locale.Localize("UI.Chatting.Target"), window.messageTargetField.text);
        }

        [Fact]
        public void AGuildMembersMessageGoesToTheGuildRoomAndShowsOnTheGuildTab()
        {
            LogInAndSelect("7");   // Reaper, 70 레벨, 골드 5,500,000
            // Creating the guild and fetching its status fills myGuild before the lobby loads.
            GuildController guild = PlayerManager.Instance.currentCharacterInfo.guildController;
            guild.CreateGuild("Talkers");   // 길드 화면의 만들기, 그리고 화면이 받는 내 길드 상태
            Frames();
            guild.GetMyGuildStatus();
            Frames();
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Wait(() => MatriXClient.Instance.joined, "joining the first channel");
            // 길드 화면이 내 길드 상태를 받으면 길드 방에 들어간다.
            MatriXClient.Instance.JoinGuildRoom(guild.myGuild.guildId.ToString());
            PopupChattingWindow window = OpenChatWindow();
            // The guild tab is enabled only once the character has a guild.
            Assert.True(window.tabs[2].GetComponent<UIButton>().isEnabled);

            window.tabs[2].value = true;   // 길드 탭
            window.inputControl.value = "guild hello";
            window.inputControl.Submit();
            Wait(() => window.messageField.text.Contains("<Reaper> guild hello"), "the guild message on the guild tab");
            // Exactly one entry lands in the guild queue.
            Assert.Single(MatriXClient.Instance.guildMessageQueue);
            // The main queue may hold the guild message only as a line starting with the first
            // message colour.
            Assert.DoesNotContain(MatriXClient.Instance.messageQueue, line => line.Contains("guild hello") && !line.StartsWith(Chatting.MessageColors[0]));
        }

        // 보내지 않는 것: 빈 글, 시스템 메시지처럼 "/" 로 시작하는 글, 자기 자신에게 귓속말. 채널은 1~9999 의 숫자만, 지금 채널이 아닐 때만 옮긴다.
        [Fact]
        public void EmptySystemLikeAndSelfWhispersAreNotSentAndBadChannelsAreNotJoined()
        {
            LogInAndSelect("1");
            PopupChattingWindow window = OpenLobbyChat();
            foreach (string text in new[] { "", "/give me" })
            {
                window.inputControl.value = text;
                window.inputControl.Submit();
                Assert.Equal(string.Empty, window.inputControl.value);
            }
            window.tabs[1].value = true;
            window.messageTarget.value = "Gradi";
            window.inputControl.value = "to myself";
            window.inputControl.Submit();
            Assert.Equal(string.Empty, window.inputControl.value);
            window.tabs[0].value = true;
            window.inputControl.value = "only this";
            window.inputControl.Submit();
            Wait(() => window.messageField.text.Contains("<Gradi> only this"), "the message");
            // Extra frames give any wrongly sent message time to arrive before the queues are
            // counted.
            Frames(10);
            Assert.Single(MatriXClient.Instance.messageQueue);
            Assert.Empty(MatriXClient.Instance.whisperMessageQueue);

            // 0 and 10000 are out of range and "seven" is not a number; 1 is the current channel,
            // so each submit leaves the label and room index at 1.
            foreach (string channel in new[] { "0", "10000", "seven", "1" })
            {
                window.channel.inputChannel.value = channel;
                window.channel.inputChannel.Submit();
                Frames();
                Assert.Equal(Channel(1), window.channel.labelChannel.text);
                Assert.Equal(1, MatriXClient.Instance.roomIndex);
            }
        }

        // 채팅 서버를 주지 않으면 (지금의 오프라인 서버처럼) 채팅은 꺼져 있다.
        [Fact]
        public void WithoutAChatServerTheChatStaysOff()
        {
            NetworkManager network = NetworkManager.Instance;
            // Clears the address the base constructor set, and InitData is rerun so the client
            // sees no server.
            network.chatServerUrl = string.Empty;
            network.chatServerHostName = string.Empty;
            network.StartCoroutine(network.InitData());
            RunUntil(() => network.isInit, 10, "network");
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            // The sleep and frames give the chat thread time to try connecting before the checks.
            Thread.Sleep(200);
            Frames(10);
            Assert.False(MatriXClient.Instance.connected);
            // The client logs this line when it finds no chat server configured.
            Assert.Contains("MatriXClient: no chat server", log);
        }
    }
}
