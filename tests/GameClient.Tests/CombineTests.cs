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
    
        // 한꺼번에 조합: 하급 열둘이면 조합 두 번. 확인하면 두 번의 골드를 내고 중급 둘이 나와 결과 상자에 보인다.
        [Fact]
        public void CombiningAllLowItemsMakesOneMiddleItemPerSixForTheirGold()
        {
            string[] low = { "Work_WEAPON_Low", "Work_HEAD_Low", "Work_UPPER_Low", "Work_LOWER_Low", "Work_HAND_Low", "Work_FOOT_Low" };
            for (int i = 0; i < low.Length; i++) GiveServerItem(2001 + i, low[i]);
            LogInAndSelect("1");
            OpenCombine();
            int gold = PlayerManager.Instance.gold;
            List<long> materials = Ids(Grade.Low);
            List<long> before = ServerInventory().Select(m => m.id).ToList();
            int price = InventoryManager.Instance.GetCombinationGoldCost(Grade.Low, 6, InventoryManager.CombineType.UPGRADE);

            Press("Button_0");
            Press("Button_CombineAll");
            Yes();
            Seconds(6);

            List<InventoryModel> made = ServerInventory().Where(m => !before.Contains(m.id)).ToList();
            Assert.Equal(12, materials.Count);
            Assert.Equal(2, made.Count);
            Assert.All(made, m => Assert.Equal(Grade.Middle, StaticDataManager.Instance.itemInfo[m.itemId].Grade));
            Assert.All(materials, id => Assert.Null(Served(id)));
            Assert.All(materials, id => Assert.Null(Item(id)));
            Assert.Equal((gold - 2 * price, gold - 2 * price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            GambleRandomBoxAniController box = screen.PopupCombineAllResult;
            Assert.True(box.gameObject.activeSelf);
            Assert.Equal(made.Select(m => m.itemId).OrderBy(id => id), box.getItems.Take(2).Select(got => got.GetComponent<GambleGetItemContents>().itemSlot.itemSlotInfo.itemData.Id).OrderBy(id => id));
        }
    
        // 부위 변경 탭의 슈페리어 무작위 조합: 슈페리어 여섯을 골라 조합하면 다른 슈페리어가 나오고, 결과 창의 재조합 버튼을 누르고
        // 확인하면 그 회차의 마오 코인을 내고 또 다른 슈페리어로 바뀐다.
        [Fact]
        public void ReCombiningARandomSuperiorResultSwapsItForTheRoundsMaoCoins()
        {
            GiveServerItem(2001, "Work_HEAD_Superior");
            LogInAndSelect("1");
            OpenCombine();
            screen.tabs[(int)UICombineManager.TabMenuType.CHANGE_PART].SendMessage("OnClick");
            Frames();
            Press("Button_4");   // 슈페리어
            Press("RANDOM");
            foreach (long id in new long[] { 1101, 1102, 1103, 1104, 1105, 2001 })
                Press(Select.combineItemList, id);
            Press("Button_CombineLapis");
            Seconds(3);
            PopupCombineResult result = screen.PopupCombineResult;
            long first = result.itemSlot.itemSlotInfo.UniqueId;
            Assert.Equal(Grade.Superior, Item(first).itemData.Grade);
            Assert.True(result.maoCoinGroup.activeSelf);
            int coins = InventoryManager.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN);
            int price = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(row => row.Type == ConstantsData.MaoCoinType.ItemReCombine && row.Grade == Grade.Superior && row.Round == 1).Count;
            Assert.Equal(price.ToString(), result.labelNeedMaoCoin.text);

            Press("Button_ReCombine");
            Yes();
            Seconds(3);

            long second = result.itemSlot.itemSlotInfo.UniqueId;
            Assert.NotEqual(first, second);
            Assert.Null(Served(first));
            Assert.Null(Item(first));
            Assert.Equal(Grade.Superior, StaticDataManager.Instance.itemInfo[Served(second).itemId].Grade);
            Assert.Equal(Served(second).itemId, Item(second).itemData.Id);
            Assert.Equal(coins - price, InventoryManager.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN));
            Assert.Equal(coins - price, Server.accountModel.petTicketList.Find(m => m.itemId == StaticdataConstants.MAO_COIN).count);
            Assert.Equal(PopupCombineResult.maxRemainReCombineCount - 1, result.remainReCombineCount);
        }
    }
}
