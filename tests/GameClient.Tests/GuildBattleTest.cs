using System;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 길드 전투 (길드 타워의 보스전, 길드전 결투) 를 싸우는 테스트: 스테이지가 서기를 기다리고, 기본 공격 버튼을 누르고, 결과 화면을 눌러
    // 길드 타워 씬 (길드 타워, 길드전 진영) 으로 돌아간다.
    public abstract class GuildBattleTest : GuildTestBase
    {
        protected static GameObject Me => PlayerManager.Instance.Player.PlayerGameObject;

        // 시작 버튼이 읽은 전투 씬이 LoadingStage 를 더해 플레이어가 서고, 카운트다운 (READY 셋, START!) 뒤에 플레이어의 명령이 켜진다.
        protected void WaitForTheFight<T>() where T : StageBase
        {
            RunUntil(() => StageManager.Instance.CurrentStage is T && PlayerManager.Instance.Player != null && Me != null, 20, "the battle stage");
            RunUntil(() => Me.GetComponent<ActionCommandController>().enabled, 200, "the countdown");
        }

        // 기본 공격 버튼을 거듭 누른다 (상대가 플레이어에게 다가와 맞는다)
        protected static void AttackUntil(Func<bool> done, int frames, string what)
        {
            for (int frame = 0; frame < frames && !done(); frame++)
            {
                if (frame % 10 == 0) GameObject.Find("Button_DefaultAttack").SendMessage("OnClick");
                EngineHost.Frame();
            }
            Assert.True(done(), what);
        }

        // 결과 화면: 싸움이 끝나고 끝 요청 (GuildTower/Finish, GuildWar/Lobby/FinishBattle) 의 답이 오면 뜬다.
        protected T Result<T>(T screen) where T : Component
        {
            RunUntil(() => screen.gameObject.activeSelf, 300, "the result screen");
            return screen;
        }

        // 결과 화면을 누르면 (TouchArea) 길드 타워 씬으로 돌아간다.
        protected void TouchBack(Component result)
        {
            result.transform.Find("TouchArea").SendMessage("OnClick");
            RunUntil(() => UIGuildTowerManager.IsInit, 10, "the guild tower scene");
            Frames();
        }
    }
}
