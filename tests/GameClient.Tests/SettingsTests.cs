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

        [Fact]
        public void TheSettingWindowAppliesAndKeepsQualitySoundAndPushChoices()
        {
            RalratiaSdk.Reset();
            RalratiaManager.Instance.Initialize();   // 부트 씬이 하는 것: 플랫폼의 알림 설정을 읽는다
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();

            Click(GameObject.Find("Button_Option").transform);
            PopupEnvironmentSettingWindow window = UILobbyManager.Instance.PopupEnvironmentSetting;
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
    }
}
