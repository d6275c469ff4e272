/*
 * Drives the lobby's know-how popup through the offline game: a test shapes or picks a server
 * character, logs it in, and OpenKnowhow loads the lobby and clicks Button_Knowhow. The asserts
 * read which entries of buttonList are active for the level band, where two of them sit, and each
 * button's BG_Red sprite name, which marks its state as button_blue, button_red or button_D.
 * Clicking an open button shows its help page, whose Go button loads that feature's scene; a
 * locked one only shows a message with its opening level.
 */
using System.Collections.Generic;
using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 노하우 버튼이 여는 창 (PopupKnowhow, UI/Panel_Knowhow): 캐릭터 레벨 구간의 노하우 (KnowHowData) 를 버튼으로 보이고,
    // 기준을 채운 것과 아직 열리지 않은 것을 색으로 보이며, 누르면 도움말과 그 화면으로 가는 버튼.
    public class KnowhowTests : OfflineGameTest
    {
        /// <summary>
        /// Runs frames after OnClick so the popup's reaction is applied before the next assert.
        /// </summary>
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        PopupKnowhow OpenKnowhow()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            // Waits until the loaded level is the lobby and its manager has also initialised.
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            Click(GameObject.Find("Button_Knowhow"));
            return Object.FindObjectOfType<PopupKnowhow>();
        }

        /// <summary>
        /// buttonList is indexed by the KnowhowType value cast to int.
        /// </summary>
        static GameObject Button(PopupKnowhow popup, PopupKnowhow.KnowhowType type) => popup.buttonList[(int)type];

        static string Color(PopupKnowhow popup, PopupKnowhow.KnowhowType type) => Button(popup, type).transform.Find("BG_Red").GetComponent<UISprite>().spriteName;

        [Fact]
        public void TheLobbyKnowhowShowsTheLevelsAdviceMarksTheMetOnesAndItsHelpGoesToTheScreen()
        {
            // A level 1 skill added before login makes the skill level sum 1, which turns the
            // Skill button blue.
            ServerCharacter("1").skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01", skillLevel = 1 });
            LogInAndSelect("1");   // Gradi 30 레벨: 21~100 구간
            PopupKnowhow popup = OpenKnowhow();

            Assert.True(popup.gameObject.activeSelf);
            var expected = new[] { PopupKnowhow.KnowhowType.Enhance, PopupKnowhow.KnowhowType.Skill, PopupKnowhow.KnowhowType.Combine,
                PopupKnowhow.KnowhowType.Socket, PopupKnowhow.KnowhowType.Meteor, PopupKnowhow.KnowhowType.Guild };
            // Names of active buttons are sorted on both sides, so only the set of types counts,
            // and each button must be named after its enum value.
            Assert.Equal(expected.Select(type => type.ToString()).OrderBy(name => name), popup.buttonList.Where(b => b.activeSelf).Select(b => b.name).OrderBy(name => name));
            Assert.Equal(new Vector3(132, 126, 0), Button(popup, PopupKnowhow.KnowhowType.Skill).transform.localPosition);   // 두 번째 칸
            Assert.Equal(new Vector3(-190, -42, 0), Button(popup, PopupKnowhow.KnowhowType.Meteor).transform.localPosition);  // 다섯 번째 칸
            Assert.Equal("button_blue", Color(popup, PopupKnowhow.KnowhowType.Skill));    // 스킬 레벨 합 1
            Assert.Equal("button_red", Color(popup, PopupKnowhow.KnowhowType.Enhance));   // 강화한 장비가 없다
            Assert.Equal("button_red", Color(popup, PopupKnowhow.KnowhowType.Guild));

            // 누르면 도움말 페이지, 닫기는 목록으로, 목록에서 닫기는 창을 닫는다
            Click(Button(popup, PopupKnowhow.KnowhowType.Skill));
            Assert.True(popup.popupHelp.gameObject.activeSelf);
            Assert.False(popup.popupButtonList.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.Die.KnowhowPopup.Button.Skill"), popup.popupHelp.labelTitle.text);
            Assert.Equal(Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.Skill"), popup.popupHelp.labelDescription.text);
            Click(popup.transform.Find("Button_Close").gameObject);
            Assert.True(popup.popupButtonList.activeSelf);
            Assert.False(popup.popupHelp.gameObject.activeSelf);

            // 도움말의 가기 버튼은 그 화면으로
            Click(Button(popup, PopupKnowhow.KnowhowType.Skill));
            var loaded = new List<string>();
            // Passing loaded.Add records every scene the click asks to load, so the Go button must
            // load the skill scene and nothing else.
            Scenes.BuildScenes(loaded.Add);
            Click(popup.popupHelp.transform.Find("Button_Go").gameObject);
            Assert.Equal(new[] { StaticdataConstants.SCENE_SKILL }, loaded);
        }

        [Fact]
        public void AdviceOfAFeatureNotOpenAtTheLevelIsGreyAndOnlyTellsItsLevel()
        {
            LogInAndSelect("9");   // Burst 2 레벨: 1~20 구간, 뽑기 (3 레벨) 와 제작 (5 레벨) 은 아직 열리지 않았다
            PopupKnowhow popup = OpenKnowhow();
            Assert.Equal("button_D", Color(popup, PopupKnowhow.KnowhowType.GambleBox));
            Assert.Equal("button_D", Color(popup, PopupKnowhow.KnowhowType.Manufacture));
            Assert.Equal("button_red", Color(popup, PopupKnowhow.KnowhowType.Skill));

            // A grey button only shows a message ending with its opening level and keeps the list
            // instead of opening help.
            Click(Button(popup, PopupKnowhow.KnowhowType.GambleBox));
            Assert.EndsWith(" " + StaticData.Constants.OPEN_GAMBLE_LEVEL + "[-].", Object.FindObjectOfType<Popup>().message);
            Assert.False(popup.popupHelp.gameObject.activeSelf);
            Assert.True(popup.popupButtonList.activeSelf);
        }
    }
}
