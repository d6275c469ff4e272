using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;
using Grade = StaticData.ItemData.ItemGrade;

namespace GameClient.Tests
{
    // 로비의 조합 버튼이 여는 화면 (씬 Combine, UICombineManager): 등급 버튼을 누르면 재료 창이 뜨고, 채우기와 조합 버튼을 누른다.
    public class CombineTests : ItemScreenTest
    {
        UICombineManager screen;

        void OpenCombine()
        {
            OpenFromLobby("Button_Combine", () => UICombineManager.IsInit);
            screen = UICombineManager.Instance;
        }

        PopupCombineSelectGrade Select => screen.PopupCombineSelectGrade;

        // 재료 창의 조합 버튼에 보인 골드
        static int ShownGold(GameObject button) => int.Parse(button.GetComponentsInChildren<UILabel>().First(label => label.name == "Label_Gold").text.Replace(",", ""));

        static List<long> Ids(Grade grade) => ServerInventory().Where(m => m.equipPart == -1 && StaticDataManager.Instance.itemInfo[m.itemId].Grade == grade
            && ItemData.IsEnhanceable(StaticDataManager.Instance.itemInfo[m.itemId].EquipInfo.Part)).Select(m => m.id).ToList();

        // 승급 탭의 하급 버튼: 채우기 버튼이 하급 장비 여섯으로 칸을 채우고, 조합 버튼을 누르면 그 골드를 내고 여섯이 중급 하나가 된다.
        [Fact]
        public void CombiningSixLowItemsMakesOneMiddleItemForTheShownGold()
        {
            LogInAndSelect("1");
            OpenCombine();
            int gold = PlayerManager.Instance.gold;
            List<long> materials = Ids(Grade.Low);
            List<long> before = ServerInventory().Select(m => m.id).ToList();

            Press("Button_0");   // 하급
            Assert.True(Select.gameObject.activeSelf);
            Press("Button_FillSlot");
            int price = ShownGold(Select.buttonGold);
            Assert.Equal(InventoryManager.Instance.GetCombinationGoldCost(Grade.Low, 6, InventoryManager.CombineType.UPGRADE), price);
            Press("Button_CombineGold");
            Seconds(3);

            InventoryModel made = ServerInventory().Single(m => !before.Contains(m.id));
            Assert.Equal(Grade.Middle, StaticDataManager.Instance.itemInfo[made.itemId].Grade);
            Assert.Equal(6, materials.Count);
            Assert.All(materials, id => Assert.Null(Served(id)));
            Assert.All(materials, id => Assert.Null(Item(id)));
            Assert.Equal(made.itemId, Item(made.id).itemData.Id);
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.True(screen.PopupCombineResult.gameObject.activeSelf);
            Assert.Equal(made.id, screen.PopupCombineResult.itemSlot.itemSlotInfo.UniqueId);
        }
    }
}
