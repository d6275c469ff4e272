using System.Linq;
using System.Collections.Generic;
using Ralratia;
using StaticData;
using UnityEngine;
using Xunit;
using Box = PopupEnvironmentSettingWindowCheckBox;

namespace GameClient.Tests
{
    // 로비의 설정 창 (PopupEnvironmentSettingWindow): 그래픽 품질, 배경음과 효과음, 서버와 기기 알림.
    public class SettingsTests : OfflineGameTest
    {
        static void Click(Component button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        static Box Choice(List<Box> boxes, Box.CheckBoxValue value) => boxes.Single(box => box.value == value);

        // 부트 씬이 하는 것 (플랫폼의 알림 설정을 읽는다) 뒤에 Gradi 로 로비에 들어가 설정 버튼을 누른다.
        PopupEnvironmentSettingWindow OpenSettingWindow(string characterId = "1")
        {
            RalratiaSdk.Reset();
            RalratiaManager.Instance.Initialize();
            LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();

            Click(GameObject.Find("Button_Option").transform);
            return UILobbyManager.Instance.PopupEnvironmentSetting;
        }

        [Fact]
        public void TheSettingWindowAppliesAndKeepsQualitySoundAndPushChoices()
        {
            PopupEnvironmentSettingWindow window = OpenSettingWindow();
            Assert.True(window.gameObject.activeSelf);
            Click(window.tabs[1]);   // 설정 탭
            EngineHost.Frame(0.6f);
            Assert.True(window.Setting.activeSelf);
            Assert.True(Choice(window.AllPush, Box.CheckBoxValue.On).GetComponent<UIToggle>().value);

            Click(Choice(window.Graphic, Box.CheckBoxValue.Low));
            Click(Choice(window.BgSound, Box.CheckBoxValue.Off));
            Click(Choice(window.EffectSound, Box.CheckBoxValue.Off));
            Click(Choice(window.ServerPush, Box.CheckBoxValue.Off));
            Click(Choice(window.LocalPush, Box.CheckBoxValue.Off));

            UserSettingManager quality = UserSettingManager.Instance;
            Assert.Equal((UserSettingManager.GraphicsQuality.Low, false, false), (quality.graphicsQuality, quality.showShadow, quality.highQualShader));
            Assert.Equal((int)UserSettingManager.GraphicsQuality.Low, PlayerPrefs.GetInt("GraphicsQuality", -1));
            Assert.True(SoundManager.Instance.MuteBgm);
            Assert.True(SoundManager.Instance.MuteSfx);
            Assert.Equal((1, 1), (PlayerPrefs.GetInt("MuteBgm"), PlayerPrefs.GetInt("MuteSfx")));
            // 서버 알림도 기기 알림도 끄면 모든 알림이 꺼진다: 플랫폼에 그렇게 알린다.
            bool push = true, notice = true;
            RalratiaSdk.GetPushSetting((p, n) => { push = p; notice = n; });
            Assert.Equal((false, false), (push, notice));
            Assert.True(Choice(window.AllPush, Box.CheckBoxValue.Off).GetComponent<UIToggle>().value);
            Assert.Equal("false", PlayerPrefsManager.Instance.GetStringAccount("LocalPushNoticeSetting"));
        }

        // 정보 탭의 버튼들: 도움말, 약관, 문의 (링크가 "Ralratia" 라 플랫폼의 문의 화면) 는 플랫폼에 그 화면을 보여 달라고 하고, 커뮤니티는 그 링크를 연다.
        // 계정 정보는 손님이면 플랫폼 로그인을, 로그인했으면 플랫폼의 서비스 화면을 연다. 캐릭터 선택은 지금 캐릭터를 앞에 두고 홀로 간다.
        [Fact]
        public void TheSettingWindowsInfoButtonsShowThePlatformsPagesAndCharacterSelectReturnsToTheHall()
        {
            PopupEnvironmentSettingWindow window = OpenSettingWindow("7");
            Assert.True(window.ContactUsButton.activeSelf && window.ProvisionButton.activeSelf && window.CommunityButton.activeSelf);
            foreach (string button in new[] { "Button_Help", "Button_Provision", "Button_ContactUs", "Button_Community", "Button_GoHIVE" })
                Click(window.transform.Find(button));
            Assert.Equal(new[] { "webview:300001", "terms", "inquire" }, RalratiaSdk.ShownPages.Skip(RalratiaSdk.ShownPages.Count - 3));
            Assert.Contains("Application.OpenURL: http://community.example/", log);
            Assert.Equal(LoginType.PLATFORM, RalratiaSdk.Account.loginType);
            Click(window.transform.Find("Button_GoHIVE"));
            Assert.Equal("service", RalratiaSdk.ShownPages.Last());

            Click(window.transform.Find("Button_GoCharacterSelect"));
            RunUntil(() => UICharacterManager.IsInit, 10, "the hall");
            Assert.Equal(StaticdataConstants.SCENE_HALL, Application.loadedLevelName);
            Assert.Equal("Reaper", AccountManager.Instance.characterInfoList[0].name);
        }

        // 손님은 설정 창의 로그인으로 플랫폼 계정에 로그인하고, 그 뒤의 설정 창은 로그아웃을 준다. 로그아웃하면 시작 화면으로 가고
        // (그 로그아웃 버튼은 시작 화면을 다시 읽는다), 그 로그인 버튼으로 홀에 돌아온다. 손님 로그인의 경고에 아니오로 답하면 시작 화면에 남는다.
        [Fact]
        public void TheSettingWindowSignsTheGuestInAndOutAndTheStartScreenSignsInAgain()
        {
            PopupEnvironmentSettingWindow window = OpenSettingWindow();
            Assert.Equal((true, false), (window.LoginButton.activeSelf, window.LogOutButton.activeSelf));
            Click(GameObject.Find("Button_LogIn").transform);
            Assert.Equal(LoginType.PLATFORM, RalratiaSdk.Account.loginType);
            Assert.False(RalratiaManager.Instance.isGuestLogin);
            Assert.True(SceneInitializationManager.Instance.isLogin);

            // 캐릭터 선택 (홀) 을 거쳐 다시 들어온 로비의 설정 창은 로그아웃을 준다.
            Click(window.transform.parent.Find("Button_Character"));
            RunUntil(() => UICharacterManager.IsInit, 10, "the hall");
            Frames(5);
            Click(GameObject.Find("Button_Select").transform);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby again");
            Frames();
            Click(GameObject.Find("Button_Option").transform);
            window = UILobbyManager.Instance.PopupEnvironmentSetting;
            Assert.Equal((false, true), (window.LoginButton.activeSelf, window.LogOutButton.activeSelf));

            Click(GameObject.Find("Button_LogOut").transform);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_START, 10, "the start screen");
            Frames();
            StartController start = Object.FindObjectOfType<StartController>();
            Assert.Null(RalratiaSdk.Account);
            Assert.False(SceneInitializationManager.Instance.isLogin);
            Assert.True(start.loginBtn.gameObject.activeSelf && start.loginGuestBtn.gameObject.activeSelf);

            // 시작 화면의 로그아웃 버튼 (ShowLogout): 플랫폼에서 로그아웃하고 시작 화면을 다시 읽는다.
            Click(GameObject.Find("Button_Logout").transform);
            Frames();
            Assert.True(start == null);
            start = Object.FindObjectOfType<StartController>();
            Assert.Equal(StaticdataConstants.SCENE_START, Application.loadedLevelName);
            Assert.False(RalratiaManager.Instance.isAutoLogin);
            Assert.True(start.loginBtn.gameObject.activeSelf && start.loginGuestBtn.gameObject.activeSelf);

            // 손님 로그인은 경고를 띄운다: 아니오면 로그인하지 않는다.
            Click(start.loginGuestBtn);
            Popup warning = Object.FindObjectOfType<Popup>();
            Assert.Equal(Locale.Locale.Localize("UI.Start.GuestWarning"), warning.message);
            Click(warning.buttonNo);
            Assert.Null(RalratiaSdk.Account);
            Assert.Equal(StaticdataConstants.SCENE_START, Application.loadedLevelName);

            Click(start.loginBtn);
            RunUntil(() => UICharacterManager.IsInit, 10, "the hall");
            Frames(5);
            Assert.Equal(LoginType.PLATFORM, RalratiaSdk.Account.loginType);
            Assert.Equal(11, UICharacterManager.Instance.GetComponentsInChildren<CharacterSelectListContents>().Count(row => !string.IsNullOrEmpty(row.characterId)));
        }
    }
}
