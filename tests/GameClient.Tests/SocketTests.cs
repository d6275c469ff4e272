using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 소켓과 보석: 강화 화면의 소켓 세공 탭, 로비의 보석 버튼이 여는 화면 (씬 Socket, UISocketManager).
    public class SocketTests : ItemScreenTest
    {
        static SocketCarvingIngredientData.IngredientData Carving(ItemData.ItemGrade grade) => StaticDataManager.Instance.socketCarvingIngredientData.SocketCarvingIngredientList.Find(row => row.Grade == grade);

        // 소켓 세공 탭: 장비를 누르고 같은 등급의 재료를 누르고 골드 버튼을 누르면, 재료와 골드와 라피스를 내고 루비~오닉스 소켓이 새겨진다.
        // 장신구를 캐시로 새기면 오팔 소켓이 된다.
        [Fact]
        public void SocketCarvingCarvesAGemSocketForGoldAndMaterialOrAnOpalSocketIntoAnAccessoryForCash()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Enhance", () => UIEnhanceManager.IsInit);
            UIEnhanceManager screen = UIEnhanceManager.Instance;
            int gold = PlayerManager.Instance.gold, cash = AccountManager.Instance.Cash, lapis = Held(StaticdataConstants.LAPIS);
            SocketCarvingIngredientData.IngredientData rare = Carving(ItemData.ItemGrade.Rare), legendary = Carving(ItemData.ItemGrade.Legendary);

            screen.tabs[(int)UIEnhanceManager.TabMenuType.SocketCarve].SendMessage("OnClick");
            Frames();
            Press(screen.itemList, 1013);   // Work_WEAPON_Rare
            Assert.Equal(new long[] { 1012 }, Shown(screen.PopupEnhanceSelectedItem.materialList).Select(slot => slot.UniqueId));   // 같은 등급
            Press(screen.PopupEnhanceSelectedItem.materialList, 1012);
            Assert.Equal(rare.Gold.ToString(), screen.PopupEnhanceSelectedItem.GoldButton2.labelValue.text);
            Press("Button_Gold2");
            Seconds(4);

            SocketType carved = Served(1013).gemSocketType;
            Assert.InRange(carved, SocketType.Ruby, SocketType.Onyx);
            Assert.Equal(carved, Item(1013).gemSocketType);
            Assert.Null(Served(1012));
            Assert.Null(Item(1012));
            Assert.Equal("UI.SocketCarving.SlotDesc." + ((ItemData.SocketCarvingPart)carved), screen.PopupEnhanceResult.EnhanceChangeAbillityInfo.labelSocketCarvingResult.text);
            screen.HideEnhanceResult();   // 결과 창을 닫는다

            Press(screen.itemList, 1014);   // Work_NECK_Legendary
            Press("Button_Cash2");
            Yes();
            Seconds(4);

            Assert.Equal(SocketType.Opal, Served(1014).gemSocketType);
            Assert.Equal(SocketType.Opal, Item(1014).gemSocketType);
            Assert.Equal((gold - rare.Gold, gold - rare.Gold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.Equal((cash - legendary.Cash, cash - legendary.Cash), (AccountManager.Instance.Cash, Server.accountModel.cash));
            Assert.Equal(lapis - rare.Lapis - legendary.Lapis, Held(StaticdataConstants.LAPIS));
            Assert.Equal(lapis - rare.Lapis - legendary.Lapis, InventoryManager.Instance.GetKeyCount(StaticdataConstants.LAPIS));
        }
    }
}
