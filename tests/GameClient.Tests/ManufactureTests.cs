using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 로비의 유물 제작 버튼이 여는 화면 (씬 Manufacture, UIManufactureManager): 등급 칸을 누르면 제작 창이 뜨고,
    // 부위를 골라 제작하면 재료와 골드가 나가고 그 부위, 그 등급의 장비가 들어온다.
    public class ManufactureTests : OfflineGameTest
    {
        UIManufactureManager screen;

        void OpenManufacture()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_MANUFACTURE);   // UILobbyManager 의 Button_Manufacture
            RunUntil(() => UIManufactureManager.IsInit, 10, "the manufacture screen");
            Frames();
            screen = UIManufactureManager.Instance;
        }

        void GiveMaterial(string characterId, string itemId, int count)
        {
            ServerCharacter(characterId).inventory.Add(new InventoryModel { id = 2100, itemId = itemId, count = count, equipPart = -1 });
        }

        static void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
            Frames();
        }

        static Popup ShownPopup()
        {
            return UnityEngine.Object.FindObjectOfType<Popup>();
        }

        // 제작한 장비는 캐릭터 레벨대 (5 단위 내림) 의 것이고 출하된 검류 장비는 1 레벨대뿐이다: 1 번 캐릭터 (Gradiberserker) 를 4 레벨로
        void StartAsALowLevelSwordsman()
        {
            ServerCharacter("1").level = 4;
            LogInAndSelect("1");
            OpenManufacture();
        }

        int HeldOnServer(string itemId)
        {
            return ServerCharacter("1").inventory.Where(m => m.itemId == itemId).Sum(m => m.count);
        }

        // 방어구 하급 칸 → 투구 → 제작, 연출이 끝나 얻은 것 창이 뜰 때까지
        void MakeLowHead()
        {
            Press("Grade_armor_Low");
            Assert.True(screen.PopupManufactureBox.gameObject.activeSelf);
            Press("Item_HEAD");
            Press("Button_Make");
        }

        void WaitForTheResult()
        {
            RunUntil(() => screen.PopupManufactureGetItem.gameObject.activeSelf, 300, "the manufacture result");
            Frames(20);
        }

        [Fact]
        public void MakingALowHeadUsesTheMaterialsAndGoldAndGivesALowHeadTheCharacterWears()
        {
            GiveMaterial("1", "Making_Armor_Material", Constants.LOW_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT);
            StartAsALowLevelSwordsman();
            GambleBox box = StaticDataManager.Instance.gambleBoxData.GambleBoxList.Find(b => b.Id == "HeadMakingBox_Low");
            int gold = ServerCharacter("1").gold;
            Assert.Equal("3/999", screen.requiredItemInfoList[1].transform.Find("normalMaterialCountLabel").GetComponent<UILabel>().text);

            List<long> before = ServerCharacter("1").inventory.ConvertAll(m => m.id);

            MakeLowHead();
            WaitForTheResult();

            Assert.Equal(0, HeldOnServer("Making_Armor_Material"));
            Assert.Equal(gold - box.RequiredGold, ServerCharacter("1").gold);
            Assert.Equal(gold - box.RequiredGold, PlayerManager.Instance.gold);
            InventoryModel made = Assert.Single(ServerCharacter("1").inventory, m => !before.Contains(m.id));
            ItemData head = InventoryManager.Instance.GetItemData(Tab.EQUIPMENT_TAB, made.id).itemData;
            Assert.Equal(made.itemId, head.Id);
            Assert.Equal((ItemData.Equip.PartType.HEAD, ItemData.ItemGrade.Low, ItemData.Equip.CategoryType.SWORD_TYPE), (head.EquipInfo.Part, head.Grade, head.EquipInfo.Category));
            Assert.Equal(0, InventoryManager.Instance.GetKeyCount("Making_Armor_Material"));
            Assert.Equal(made.itemId, screen.PopupManufactureGetItem.item.GetComponent<GambleGetItemContents>().itemSlot.itemSlotInfo.itemData.Id);
            Assert.Equal("0/999", screen.requiredItemInfoList[1].transform.Find("normalMaterialCountLabel").GetComponent<UILabel>().text);
        }

        [Fact]
        public void ShortMaterialsArePaidInCashAfterTheCashQuestion()
        {
            GiveMaterial("1", "Making_Armor_Material", 1);
            StartAsALowLevelSwordsman();
            int cash = Server.accountModel.cash;
            List<long> before = ServerCharacter("1").inventory.ConvertAll(m => m.id);
            int price = GambleBoxController.MaterialToCash("HeadMakingBox", 2, GambleBoxController.QualityType.Low);

            MakeLowHead();
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Manufacture.NotEnoughTicket"), 2, Locale.Locale.GetFormattedNumber(price)), ShownPopup().message);
            ShownPopup().buttonYes.SendMessage("OnClick");
            Frames();
            WaitForTheResult();

            Assert.Equal(0, HeldOnServer("Making_Armor_Material"));
            Assert.Equal(cash - price, Server.accountModel.cash);
            Assert.Equal(cash - price, AccountManager.Instance.Cash);
            InventoryModel made = Assert.Single(ServerCharacter("1").inventory, m => !before.Contains(m.id));
            Assert.Equal(ItemData.Equip.PartType.HEAD, StaticDataManager.Instance.itemInfo[made.itemId].EquipInfo.Part);
        }

        [Fact]
        public void HigherGradesWaitForTheirLevelAndMakingWaitsForTheGold()
        {
            GiveMaterial("9", "Making_Armor_Material", 10);
            ServerCharacter("9").gold = 500;   // 하급 제작 1000
            LogInAndSelect("9");               // 2 레벨
            OpenManufacture();
            int items = ServerCharacter("9").inventory.Count;

            Press("Grade_armor_Special");
            Assert.Equal("UI.Manufacture.Special.LevelLimit", ShownPopup().message);
            Assert.False(screen.PopupManufactureBox.gameObject.activeSelf);
            UnityEngine.Object.DestroyImmediate(ShownPopup().gameObject);
            Press("Grade_armor_Hero");
            Assert.Equal("UI.Manufacture.Hero.LevelLimit", ShownPopup().message);
            UnityEngine.Object.DestroyImmediate(ShownPopup().gameObject);

            MakeLowHead();
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), ShownPopup().message);
            Assert.False(screen.PopupManufactureBoxOpenMotion.gameObject.activeSelf);
            Assert.Equal(10, ServerCharacter("9").inventory.Where(m => m.itemId == "Making_Armor_Material").Sum(m => m.count));
            Assert.Equal(500, ServerCharacter("9").gold);
            Assert.Equal(items, ServerCharacter("9").inventory.Count);
        }
    }
}
