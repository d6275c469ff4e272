using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 로비의 강화 버튼이 여는 화면 (씬 Enhance, UIEnhanceManager): 목록에서 장비를 누르고, 재료를 누르고, 골드·캐시 버튼을 누른다.
    public class EnhanceTests : OfflineGameTest
    {
        UIEnhanceManager screen;

        // 로비에서 강화 버튼을 누른다
        void OpenEnhance()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Enhance"));
            RunUntil(() => UIEnhanceManager.IsInit, 10, "the enhance screen");
            Frames();
            screen = UIEnhanceManager.Instance;
        }

        // 플레이어처럼 로비로 돌아가고 나서 엔진을 내린다 (화면의 것들이 살아 있는 게임 상태에서 꺼진다)
        public override void Dispose()
        {
            if (UIEnhanceManager.IsInit)
            {
                GameObject.Find("Button_GoLobby").SendMessage("OnClick");
                Frames();
            }
            base.Dispose();
        }

        // 목록에 보인 그 아이템의 칸을 누른다 (NGUI 는 누른 오브젝트에 OnClick 을 보낸다)
        static void Press(Component list, long uniqueId)
        {
            ItemSlot slot = Array.Find(list.GetComponentsInChildren<ItemSlot>(), s => s.itemSlotInfo != null && s.itemSlotInfo.UniqueId == uniqueId);
            Assert.True(slot != null, "no slot shows " + uniqueId);
            slot.SendMessage("OnClick");
            Frames();
        }

        void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
            Frames();
        }

        // 떠 있는 메시지 상자
        static Popup Shown() => UnityEngine.Object.FindObjectOfType<Popup>();

        static void Yes()
        {
            Shown().buttonYes.SendMessage("OnClick");
            Frames();
        }

        // 연출 (3 초) 뒤에 결과 창이 채워진다
        static void Seconds(int seconds)
        {
            for (int i = 0; i < seconds; i++) EngineHost.Frame(1f);
        }

        // 엔진의 난수가 처음에 draw 를 만족하는 값을 내도록 씨앗을 정한다
        static void SeedSoThat(Func<float, bool> draw)
        {
            int seed = Enumerable.Range(0, 1000).First(s => { UnityEngine.Random.InitState(s); return draw(UnityEngine.Random.value); });
            UnityEngine.Random.InitState(seed);
        }

        static SlotData Item(long id) => InventoryManager.Instance.GetItemData(Tab.EQUIPMENT_TAB, id);

        static InventoryModel Served(long id) => Server.accountModel.characters.Find(c => c.id == "1").inventory.Find(m => m.id == id);

        [Fact]
        public void EnhancingWithGoldPaysTheMaterialsPriceSpendsItAndRaisesTheLevel()
        {
            LogInAndSelect("1");
            OpenEnhance();
            int gold = PlayerManager.Instance.gold;

            Press(screen.itemList, 1013);   // Work_WEAPON_Rare +2
            Press(screen.PopupEnhanceSelectedItem.materialList, 1002);   // Work_HEAD_Low
            PopupEnhanceSelectedItem selected = screen.PopupEnhanceSelectedItem;
            SlotData.EnhanceCostInfo cost = SlotData.GetEnhanceCost(Item(1013), Item(1002).itemData);
            Assert.Equal(cost.EnhanceGold.ToString(), selected.GoldButton2.labelValue.text);
            Assert.Contains(Mathf.FloorToInt(cost.Probability * 100f) + "%", selected.GoldButton2.labelProbability.text);
            SeedSoThat(draw => draw < cost.Probability);
            Press("Button_Gold2");
            Seconds(4);

            Assert.Equal((3, 1), (Served(1013).enhanceLevel, Served(1013).enhanceCount));
            Assert.Equal(3, Item(1013).enhanceLevel);
            Assert.Null(Served(1002));
            Assert.Null(Item(1002));
            Assert.Equal((gold - cost.EnhanceGold, gold - cost.EnhanceGold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.True(screen.PopupEnhanceResult.success.activeSelf);
            Assert.EndsWith(" +3", screen.PopupEnhanceResult.labelItemNameNext.text);
        }
    
        // 캐시 강화는 재료 없이 장비 자기 등급의 확률로, 실패 횟수만큼 깎인 값을 낸다. 표의 확률을 넘는 수가 나오면 실패다.
        [Fact]
        public void EnhancingWithCashPaysTheDiscountedCashAndFailsAsTheRateSays()
        {
            Served(1012).enhanceCount = 2;   // Work_WEAPON_Rare +6, 두 번 실패했다
            LogInAndSelect("1");
            OpenEnhance();
            int cash = AccountManager.Instance.Cash;

            Press(screen.itemList, 1012);
            EnhanceDiscoutButtonContents cashButton = (EnhanceDiscoutButtonContents)screen.PopupEnhanceSelectedItem.CashButton2;
            SlotData.EnhanceCostInfo cost = SlotData.GetEnhanceCost(Item(1012), Item(1012).itemData);
            int price = StaticFunctions.GetDiscountedCash(2, cost.EnhanceCash);
            Assert.True(price < cost.EnhanceCash);
            Assert.Equal(price.ToString(), cashButton.discountedLabel.text);
            Press("Button_Cash2");
            SeedSoThat(draw => draw >= cost.Probability);
            Yes();
            Seconds(4);

            Assert.Equal((6, 3), (Served(1012).enhanceLevel, Served(1012).enhanceCount));
            Assert.Equal(6, Item(1012).enhanceLevel);
            Assert.Equal((cash - price, cash - price), (AccountManager.Instance.Cash, Server.accountModel.cash));
            Assert.True(screen.PopupEnhanceResult.fail.activeSelf);
            Assert.False(screen.PopupEnhanceResult.success.activeSelf);
            Assert.EndsWith(" +6", screen.PopupEnhanceResult.labelItemNameNext.text);
        }
    }
}
