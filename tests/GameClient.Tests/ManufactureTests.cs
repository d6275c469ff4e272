/*
 * These tests open the Manufacture scene from the lobby for a chosen character and seed making
 * materials straight into the mock server inventory. They then press a grade tile, a part and
 * Button_Make, and wait for the result popup. The made item is found as the only server inventory
 * model whose id was not there before the make. Gold, cash and material counts are checked on both
 * server and client, and the failure cases check that nothing was spent or added.
 */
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
    // 부위를 골라 제작하면 재료와 골드가 나가고 그 부위, 그 등급의, 캐릭터가 낄 수 있는 장비가 들어온다.
    public class ManufactureTests : ItemScreenTest
    {
        /// <summary>
        /// Set by OpenManufacture, which every test calls before the helpers that read it.
        /// </summary>
        UIManufactureManager screen;

        // 제작 화면은 5 레벨부터 열린다: 7 번 캐릭터 (Scythe_01, 65 레벨), 6 번 캐릭터 (8 레벨), 1 번 캐릭터 (Gradiberserker, 30 레벨)
        void OpenManufacture(string characterId)
        {
            LogInAndSelect(characterId);
            OpenFromLobby("Button_Manufacture", () => UIManufactureManager.IsInit);
            screen = UIManufactureManager.Instance;
        }

        void GiveMaterial(string characterId, string itemId, int count)
        {
            // Adds one unequipped model (equipPart -1) with id 2100. Each test calls it before
            // OpenManufacture, so the material is already there when the character logs in.
            ServerCharacter(characterId).inventory.Add(new InventoryModel { id = 2100, itemId = itemId, count = count, equipPart = -1 });
        }

        int HeldOnServer(string characterId, string itemId)
        {
            // Sums count over every model with that item id, so split stacks are added together.
            return ServerCharacter(characterId).inventory.Where(m => m.itemId == itemId).Sum(m => m.count);
        }

        // 등급 칸 → 부위 → 제작
        void Make(string tile, string part)
        {
            Press(tile);
            Assert.True(screen.PopupManufactureBox.gameObject.activeSelf);
            Press(part);
            Press("Button_Make");
        }

        // 연출이 끝나 얻은 것 창이 뜰 때까지
        void WaitForTheResult()
        {
            // The making animation is long, so the wait allows 300. The 20 frames after it let the
            // popup fill in its item slot.
            RunUntil(() => screen.PopupManufactureGetItem.gameObject.activeSelf, 300, "the manufacture result");
            Frames(20);
        }

        [Fact]
        public void MakingALowHeadUsesTheMaterialsAndGoldAndGivesALowHeadTheCharacterWears()
        {
            // Gives exactly the low-grade requirement, so the make must leave 0 on the server and
            // in the client.
            GiveMaterial("7", "Making_Armor_Material", Constants.LOW_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT);
            OpenManufacture("7");
            GambleBox box = StaticDataManager.Instance.gambleBoxData.GambleBoxList.Find(b => b.Id == "HeadMakingBox_Low");
            int gold = ServerCharacter("7").gold;
            // This material label drops from "3/999" to "0/999" once the make uses the material.
            Assert.Equal("3/999", screen.requiredItemInfoList[1].transform.Find("normalMaterialCountLabel").GetComponent<UILabel>().text);

            // A snapshot of the model ids, so the new item can be told apart afterwards.
            List<long> before = ServerCharacter("7").inventory.ConvertAll(m => m.id);

            Make("Grade_armor_Low", "Item_HEAD");
            WaitForTheResult();

            Assert.Equal(0, HeldOnServer("7", "Making_Armor_Material"));
            Assert.Equal(gold - box.RequiredGold, ServerCharacter("7").gold);
            Assert.Equal(gold - box.RequiredGold, PlayerManager.Instance.gold);
            InventoryModel made = Assert.Single(ServerCharacter("7").inventory, m => !before.Contains(m.id));
            ItemData head = InventoryManager.Instance.GetItemData(Tab.EQUIPMENT_TAB, made.id).itemData;
            Assert.Equal(made.itemId, head.Id);
            // The grade, the part and the character's scythe category must all match.
            Assert.Equal((ItemData.Equip.PartType.HEAD, ItemData.ItemGrade.Low, ItemData.Equip.CategoryType.SCYTHE_TYPE), (head.EquipInfo.Part, head.Grade, head.EquipInfo.Category));
            Assert.Equal(0, InventoryManager.Instance.GetKeyCount("Making_Armor_Material"));
            Assert.Equal(made.itemId, screen.PopupManufactureGetItem.item.GetComponent<GambleGetItemContents>().itemSlot.itemSlotInfo.itemData.Id);
            Assert.Equal("0/999", screen.requiredItemInfoList[1].transform.Find("normalMaterialCountLabel").GetComponent<UILabel>().text);

            screen.PopupManufactureGetItem.transform.Find("Button_Close").gameObject.SendMessage("OnClick");   // 얻은 것 창을 닫는다
            Frames();
            Assert.False(screen.PopupManufactureGetItem.gameObject.activeSelf);
        }

        // 무기 칸 (MAIN_WEAPON): 모자란 재료는 캐시를 묻고, 예를 누르면 그 캐시로 30 레벨 캐릭터의 무기를 만든다.
        [Fact]
        public void ShortMaterialsArePaidInCashAfterTheCashQuestion()
        {
            GiveMaterial("1", "Making_Weapon_Material", 1);
            OpenManufacture("1");
            int cash = Server.accountModel.cash;
            List<long> before = ServerCharacter("1").inventory.ConvertAll(m => m.id);
            // With one material held, the test prices the two that are missing at low quality.
            int price = GambleBoxController.MaterialToCash("WeaponMakingBox", 2, GambleBoxController.QualityType.Low);

            Make("Grade_weapon_Low", "Item_MAIN_WEAPON");
            // The cash question names the two missing materials and the price. The cash must stay
            // unchanged until Yes is pressed.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Manufacture.NotEnoughTicket"), 2, Locale.Locale.GetFormattedNumber(price)), Shown().message);
            Assert.Equal(cash, Server.accountModel.cash);
            Yes();
            WaitForTheResult();

            // The material that was held is used as well, so none is left after paying the rest in
            // cash.
            Assert.Equal(0, HeldOnServer("1", "Making_Weapon_Material"));
            Assert.Equal(cash - price, Server.accountModel.cash);
            Assert.Equal(cash - price, AccountManager.Instance.Cash);
            InventoryModel made = Assert.Single(ServerCharacter("1").inventory, m => !before.Contains(m.id));
            ItemData weapon = StaticDataManager.Instance.itemInfo[made.itemId];
            Assert.Equal((ItemData.Equip.PartType.WEAPON, ItemData.Equip.CategoryType.SWORD_TYPE), (weapon.EquipInfo.Part, weapon.EquipInfo.Category));
        }

        [Fact]
        public void HigherGradesWaitForTheirLevelAndMakingWaitsForTheGold()
        {
            GiveMaterial("6", "Making_Armor_Material", 10);
            ServerCharacter("6").gold = 500;   // 하급 제작 1000
            OpenManufacture("6");              // 8 레벨
            int items = ServerCharacter("6").inventory.Count;

            // Special and Hero are refused with their level-limit keys for an 8th-level character,
            // and the box does not open.
            Press("Grade_armor_Special");
            Assert.Equal("UI.Manufacture.Special.LevelLimit", Answered());
            Assert.False(screen.PopupManufactureBox.gameObject.activeSelf);
            Press("Grade_armor_Hero");
            Assert.Equal("UI.Manufacture.Hero.LevelLimit", Answered());

            // The low make is refused for lack of gold. The open motion never shows, and the
            // materials, gold and item count stay as they were.
            Make("Grade_armor_Low", "Item_HEAD");
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), Shown().message);
            Assert.False(screen.PopupManufactureBoxOpenMotion.gameObject.activeSelf);
            Assert.Equal(10, HeldOnServer("6", "Making_Armor_Material"));
            Assert.Equal(500, ServerCharacter("6").gold);
            Assert.Equal(items, ServerCharacter("6").inventory.Count);
        }

        // 장비 가방이 칸 수만큼 꼭 찼으면 등급 칸은 빈 칸을 먼저 만들라고 하고 제작 창을 열지 않는다.
        [Fact]
        public void AFullBagAsksForAFreeSlotBeforeMaking()
        {
            // Fills the bag with copies of an unequipped equipment-tab item until its count equals
            // inventorySlotSize; for example, 2 held and a size of 30 adds 28. The new ids start
            // at 3000 + i.
            List<InventoryModel> bag = ServerCharacter("7").inventory;   // 장비 가방에는 물약 둘이 있다
            string equipment = ServerInventory().Find(m => m.equipPart == -1 && StaticDataManager.Instance.itemInfo[m.itemId].InventoryTab == Tab.EQUIPMENT_TAB).itemId;
            for (int i = bag.Count; i < ServerCharacter("7").inventorySlotSize; i++)
                bag.Add(new InventoryModel { id = 3000 + i, itemId = equipment, count = 1, equipPart = -1 });
            OpenManufacture("7");

            Press("Grade_armor_Low");
            Popup full = Shown();
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.SelectOpenSlot"), full.message);
            Assert.False(screen.PopupManufactureBox.gameObject.activeSelf);
            // Closing the popup keeps it from staying open after the test.
            Click(full.buttonHide.transform);   // 상자를 닫기 단추로 닫는다
        }
    }
}
