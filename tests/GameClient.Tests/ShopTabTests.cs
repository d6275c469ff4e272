/*
 * Tests the equipments and cash tabs of the shop and the transfer ticket. Rows come from the list
 * controller after ChooseTab. Buy presses a row's buy button and then the confirm window.
 * OpenTransfer instead opens the transfer window from the ticket row. Transfer picks the receiving
 * character and an item, presses transfer, and answers yes to the last popup. Each test compares
 * the fake server's account and characters with the client's managers, so both sides must agree.
 */
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 상점의 장비 탭 (정적 표의 골드 장비와 서버의 캐시 티켓), 캐시 탭 (캐시로 사는 골드 묶음, 오퍼월), 장비 탭의 이전권으로
    // 아이템을 다른 캐릭터에게 옮기는 것 (Inventory/Transfer).
    public class ShopTabTests : ShopScreenTest
    {
        [Fact]
        public void TheEquipmentsTabListsTicketsAndGearAndSellsGearForGold()
        {
            OpenShop();
            ChooseTab(UIShopManager.TabMenuType.Equipments);

            List<ShopListContents> rows = Rows(Screen.ShopListController);
            // The four tickets come before the two gold gear rows, and the assertion fixes this
            // order.
            Assert.Equal(new[] { "CHARACTER_NAME_CHANGE_TICKET", "EQUIPMENT_TRANSFER_TICKET", "EXSUPERIOR_EQUIPMENT_TRANSFER_TICKET", "SOCKET_TRANSFER_TICKET", "Work_WEAPON_Middle", "Work_NECK_Middle" },
                rows.Select(row => row.info.ItemId));
            ShopListContents weapon = rows.Single(row => row.info.ItemId == "Work_WEAPON_Middle");
            Assert.Equal(("20000", "icon_GOLD"), (weapon.labelButton.text, weapon.iconButton.spriteName));

            Buy(weapon);
            // A 20000 gold weapon takes the 110000 starting gold to 90000, on the server and in
            // the client alike.
            Assert.Equal((90000, 90000), (ServerCharacter().gold, (int)PlayerManager.Instance.currentCharacterInfo.gold));
            Assert.Equal(1, Held("Work_WEAPON_Middle"));
            Assert.Equal(1, ServerHeld("Work_WEAPON_Middle"));
        }

        [Fact]
        public void TheCashTabSellsGoldPacksForCashBeforeTheOfferWall()
        {
            OpenShop();
            ChooseTab(UIShopManager.TabMenuType.Cash);

            List<ShopListContents> rows = Rows(Screen.ShopListController);
            Assert.Equal("GOLD_PACK_1K", rows[0].info.ItemId);
            Assert.Equal("Offerwall", rows.Last().info.ProductId);
            // 30 묶음 (3만 골드) 은 할인 중: 15 캐럿 대신 13 캐럿
            ShopListContents pack = rows.Single(row => row.info.ProductId == "19");
            // GetCurrentPrice gives the discounted 13, not the list price of 15.
            Assert.Equal(13, pack.info.GetCurrentPrice());

            Buy(pack);
            // 1000 - 13 = 987 carats, and 110000 + 30000 gold = 140000.
            Assert.Equal((987, 987), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal((140000, 140000), (ServerCharacter().gold, (int)PlayerManager.Instance.currentCharacterInfo.gold));
        }

        // 이전권 줄의 사기 버튼은 이전 창을 연다: 받을 캐릭터와 옮길 아이템을 고르고, 옮기기와 사기 확인을 누른다.
        PopupTransferItemController OpenTransfer()
        {
            ChooseTab(UIShopManager.TabMenuType.Equipments);
            // The ticket row's buy button opens the transfer window instead of the buy
            // confirmation.
            Click(Rows(Screen.ShopListController).Single(row => row.info.ItemId == "EQUIPMENT_TRANSFER_TICKET").transform.Find("Button_BuyPotion"));
            PopupTransferItemController transfer = Screen.transferItemController;
            Assert.True(transfer.gameObject.activeSelf);
            return transfer;
        }

        static List<ItemSlot> Offered(PopupTransferItemController transfer) => transfer.itemGrid.GetComponentsInChildren<ItemSlot>().ToList();

        static void Transfer(PopupTransferItemController transfer, string characterId, ItemSlot item)
        {
            Click(transfer.characterGrid.GetComponentsInChildren<MyCharacterContents>().Single(row => row.CharacterId == characterId).buttonSelect);
            Click(item);
            Assert.True(transfer.transferButton.isEnabled);
            Click(transfer.transferButton);
            // The newest popup is the confirmation that the transfer raises, so Last picks it over
            // older ones.
            Click(Screen.GetComponentsInChildren<Popup>().Last().buttonYes);
            Frames();
        }

        [Fact]
        public void ATransferTicketMovesASuperiorItemToAnotherCharacter()
        {
            OpenShop();
            PopupTransferItemController transfer = OpenTransfer();
            // 다른 캐릭터 열 명, 입지 않은 Superior 장비 다섯
            Assert.Equal(10, transfer.characterGrid.GetComponentsInChildren<MyCharacterContents>().Length);
            List<ItemSlot> offered = Offered(transfer);
            Assert.Equal(5, offered.Count);
            Assert.All(offered, slot => Assert.Equal(StaticData.ItemData.ItemGrade.Superior, slot.itemInfo.Grade));
            // The unique id is kept before the transfer, so the item can be traced from character
            // 1's inventory to character 2's.
            long moved = offered[0].itemSlotInfo.UniqueId;

            Transfer(transfer, "2", offered[0]);
            Assert.False(transfer.gameObject.activeSelf);
            Assert.Equal(Shown("UI.Shop.Transfer.Popup.Final"), TakePopup());
            // 1000 - 800 puts the transfer ticket at 200 carats.
            Assert.Equal((800, 800), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.DoesNotContain(ServerCharacter().inventory, item => item.id == moved);
            Assert.Contains(ServerCharacter("2").inventory, item => item.id == moved);
            // The client's equipment tab must drop the moved item too, not only the server.
            Assert.False(InventoryManager.Instance.IsItemExist(moved, StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB));
        }

        // 잠긴 장비는 이전 창에 나오지 않고, 캐럿이 이전권 값보다 적으면 서버가 거절해 모자란다는 창을 띄운다.
        [Fact]
        public void ALockedItemIsNotOfferedAndATransferWithoutTheCashIsRefused()
        {
            // First takes one Work_NECK_Superior out of the five that are offered.
            InventoryModel locked = ServerCharacter().inventory.First(item => item.itemId == "Work_NECK_Superior");
            locked.isLock = true;
            // 100 carats is below the 200 ticket, so the server refuses the transfer.
            Server.accountModel.cash = 100;
            OpenShop();
            PopupTransferItemController transfer = OpenTransfer();
            List<ItemSlot> offered = Offered(transfer);
            // Locking one item leaves four of the five to offer.
            Assert.Equal(4, offered.Count);
            Assert.DoesNotContain(offered, slot => slot.itemSlotInfo.UniqueId == locked.id);
            long kept = offered[0].itemSlotInfo.UniqueId;

            Transfer(transfer, "2", offered[0]);
            Assert.False(transfer.gameObject.activeSelf);
            Assert.Equal(UIShopManager.PopupType.NotEnoughCash, Screen.popupType);
            Assert.Equal(Shown("UI.Error.ErrorWithCode", 20011), TakePopup());   // 이전의 거절 처리는 false 를 돌려주어 네트워크의 기본 처리도 코드를 보인다
            Assert.Equal(Shown("UI.SelectStage.NotEnoughRequestCash"), TakePopup());
            // Cash is unchanged and the item stays with its owner on both sides.
            Assert.Equal(100, Server.accountModel.cash);
            Assert.Contains(ServerCharacter().inventory, item => item.id == kept);
            Assert.True(InventoryManager.Instance.IsItemExist(kept, StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB));
        }
    }
}
