/*
 * Checks that InventoryManager mirrors the fake server's account and character models after
 * LogInAndSelect. It also checks that each request (sell, combine, opening slots and sockets,
 * moves through account storage, gem sockets) changes both sides together, or neither side when
 * refused. Most tests seed Server or ServerCharacter before logging in, call an InventoryManager
 * method, run Frames so the reply is applied, then compare client slots with server models. TabOf
 * maps a model to its tab through the static item table and is the shared key for lining up server
 * lists with client tabs. Dispose clears EngineHost.SceneLoading before the base teardown.
 */
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;
using PartType = StaticData.ItemData.Equip.PartType;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 로그인과 캐릭터 선택 뒤 InventoryManager 가 계정과 캐릭터의 아이템을 탭별로 들고 있는지.
    public class InventoryStateTests : ItemScreenTest
    {
        /// <summary>
        /// The dictionary indexer throws if the itemId is not in the static item table, which fails
        /// the calling test.
        /// </summary>
        static Tab TabOf(InventoryModel model)
        {
            return StaticDataManager.Instance.itemInfo[model.itemId].InventoryTab;
        }

        // 서버의 아이템 하나가 그 아이템의 탭에 같은 개수와 장착 상태로 있다.
        static void AssertHeld(InventoryModel model)
        {
            // Looks the item up by its tab and unique id; only the item id and the stack count are
            // compared.
            SlotData slot = InventoryManager.Instance.GetItemData(TabOf(model), model.id);
            Assert.True(slot != null, model.itemId + " (" + model.id + ") is not in " + TabOf(model));
            Assert.Equal(model.itemId, slot.itemData.Id);
            Assert.Equal(model.count, slot.StackCount);
        }

        [Fact]
        public void LoginAndSelectionPutTheAccountsAndTheCharactersItemsInTheirInventories()
        {
            LogInAndSelect("1");

            InventoryManager inven = InventoryManager.Instance;
            CharacterModel character = ServerCharacter("1");
            AccountModel account = Server.accountModel;
            foreach (InventoryModel model in character.inventory) AssertHeld(model);
            foreach (InventoryModel model in account.petList) AssertHeld(model);
            foreach (InventoryModel model in account.meteorList) AssertHeld(model);
            // Only ticket entries whose tab is ACCOUNT_TICKET_TAB are expected as slots; the count
            // checks further down cover the rest.
            foreach (InventoryModel model in account.petTicketList.FindAll(m => TabOf(m) == Tab.ACCOUNT_TICKET_TAB)) AssertHeld(model);
            // Counting each tab on both sides catches extra client slots that the per-item checks
            // above would miss.
            foreach (Tab tab in new[] { Tab.EQUIPMENT_TAB, Tab.SOCKET_TAB, Tab.AVATAR_TAB, Tab.STAGE_BUFF_TAB, Tab.CHARACTER_TICKET_TAB })
                Assert.Equal(character.inventory.FindAll(m => TabOf(m) == tab).Count, inven.GetAll(tab).Count);
            // Pets and meteors belong to the account, so their tab sizes follow the account lists,
            // not the character's.
            Assert.Equal(account.petList.Count, inven.GetAll(Tab.PET_TAB).Count);
            Assert.Equal(account.meteorList.Count, inven.GetAll(Tab.METEOR_TAB).Count);

            // 칸 수: 장비와 보석은 캐릭터가, 펫은 계정이 받은 만큼
            Assert.Equal(40, inven.GetInventory(Tab.EQUIPMENT_TAB).Size);
            Assert.Equal(20, inven.GetInventory(Tab.SOCKET_TAB).Size);
            Assert.Equal(40, inven.GetInventory(Tab.PET_TAB).Size);

            // 장착: 부위의 장비와 아바타, 일반 펫과 아레나 펫, 지금 세트의 메테오
            Assert.Equal(1011, inven.GetInventory(Tab.EQUIPMENT_TAB).GetEquipment(PartType.WEAPON).UniqueId);
            Assert.Equal(3, inven.GetInventory(Tab.EQUIPMENT_TAB).GetEquipment(PartType.HEAD).UniqueId);
            Assert.Equal(5, inven.GetInventory(Tab.AVATAR_TAB).GetEquipment(PartType.AVATAR_BODY).UniqueId);
            Assert.Equal(1040, inven.EquippedPet.UniqueId);
            Assert.Equal(1041, inven.GetSpecialTypePet(PetEquipType.ARENA).UniqueId);
            // Sorted, so the order in which the equipped meteors are returned does not matter.
            Assert.Equal(new long[] { 1042, 1043 }, inven.GetMeteorEquipments().ConvertAll(m => m.UniqueId).OrderBy(id => id));

            // 개수로 세는 것: 캐릭터의 열쇠/재료, 계정의 티켓, 스테이지 버프
            Assert.Equal(50, inven.GetCharacterTicketCount("LAPIS"));
            // Counted items are read by item id, not as slots.
            Assert.Equal(30, inven.GetAccountTicketCount("MaoCoin"));
            Assert.Equal(10, inven.GetAccountTicketCount("ReidentifyValuation_Ticket"));
            Assert.Equal(3, inven.GetBuffCount("StageBuff_Test"));
            // 물약 슬롯에 든 물약
            Assert.True(inven.IsPotion(1) && inven.IsPotion(2));
        }

        /// <summary>
        /// Clears the static EngineHost.SceneLoading hook before base teardown so it does not reach
        /// the next test.
        /// </summary>
        public override void Dispose()
        {
            EngineHost.SceneLoading = null;
            base.Dispose();
        }

        /// <summary>
        /// Reads the SlotData behind each list cell and skips cells with no item, leaving only
        /// occupied cells in display order.
        /// </summary>
        static List<SlotData> Listed(UIInventoryManager screen)
        {
            return screen.itemList.itemList.Select(go => go.GetComponent<ItemSlot>().itemSlotInfo).Where(slot => slot != null).ToList();
        }

        // 로비의 인벤토리 버튼으로 연 화면 (UIInventoryManager): 장비 탭의 아이템을 보이고, 새 아이템 표시를 가져가고,
        // 캐릭터 정보 버튼이 능력치 창 (세트 효과 표와 그 도움말) 을 열고, 아이템 정보 팝업의 판매 버튼, 판매 확인 창, 희귀 등급을 묻는 메시지 상자의 예로 판다.
        [Fact]
        public void TheInventoryScreenOpenedFromTheLobbyListsTakesTheNewMarksAndSells()
        {
            LogInAndSelect("1");
            InventoryManager inven = InventoryManager.Instance;
            // 조합으로 만든 아이템은 새 아이템이다
            inven.RequestCombine(InventoryManager.CombineType.CHOOSE_PART, new List<long> { 1007, 1008, 1009, 1010 }, (int)PartType.HEAD, ItemData.ItemGrade.Middle, false);
            // Lets the combine reply apply; the item it makes marks the equipment tab as holding a
            // new item.
            Frames();
            Assert.True(inven.HaveNewItem(Tab.EQUIPMENT_TAB));
            // Scenes are built before the lobby is loaded, so the lobby's buttons exist for the
            // checks that follow.
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            // The inventory button shows the new mark before the screen is opened.
            Assert.True(GameObject.Find("Button_Inventory").GetComponent<LobbyButtonStatusController>().iconNew.activeSelf);

            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Inventory"));
            RunUntil(() => UIInventoryManager.IsInit, 10, "the inventory screen");
            Frames();

            UIInventoryManager screen = UIInventoryManager.Instance;
            List<long> equipmentTab = ServerCharacter("1").inventory.FindAll(m => TabOf(m) == Tab.EQUIPMENT_TAB).ConvertAll(m => m.id);
            List<SlotData> listed = Listed(screen);
            // The first page holds 16 cells and shows the first 16 equipment slots in the
            // manager's order.
            Assert.Equal(inven.GetAll(Tab.EQUIPMENT_TAB).Take(16).Select(slot => slot.UniqueId), listed.Select(slot => slot.UniqueId));
            Assert.All(listed, slot => Assert.Contains(slot.UniqueId, equipmentTab));
            // The count label ends with the equipment count and the 40-slot capacity, for example
            // " : 31 / 40".
            Assert.EndsWith(" : " + equipmentTab.Count + " / 40", screen.labelItemCnt.text);
            // 새 표시는 화면의 칸으로 옮겨 갔다
            Assert.False(inven.HaveNewItem(Tab.EQUIPMENT_TAB));
            // Index 0 throws if the combine made no Work_HEAD_High, which fails the test.
            long made = inven.GetItems(Tab.EQUIPMENT_TAB, slot => slot.itemData.Id == "Work_HEAD_High")[0].UniqueId;
            // Only the cell of the combined item carries the new icon.
            Assert.Equal(new[] { made }, screen.itemList.itemList.Select(go => go.GetComponent<ItemSlot>()).Where(slot => slot.iconNew.activeSelf).Select(slot => slot.itemSlotInfo.UniqueId));

            // 능력치 창: 전투력과 공격력 줄은 화면의 글과 같고 (전투력 글은 창이 떠 있는 동안 숨는다), 강화 세트 표는 세트마다 두 글이다.
            // 창을 누르면 먼저 세트 효과 도움말이 닫히고, 다시 누르면 창이 닫힌다.
            CharacterStatusInfo status = screen.PopupCharStatusInfo;
            Press("Button_CharInfo");
            Assert.True(status.gameObject.activeSelf);
            // The power label hides while the status window is open and returns once it closes.
            Assert.False(screen.labelPower.gameObject.activeSelf);
            Assert.Equal((screen.labelPower.text, screen.labelAttackPower.text), (status.statusLabels[0].GetComponent<UILabel>().text, status.statusLabels[1].GetComponent<UILabel>().text));
            // Counts distinct label game objects, two per set row; with 5 set rows the window must
            // hold 10.
            Assert.Equal(2 * StaticDataManager.Instance.itemSetEffectData.enhanceLevelSetEffect.enhanceLevelSetList.Count, status.enhanceSetInfo.GetComponentsInChildren<UILabel>().Select(label => label.gameObject).Distinct().Count());
            Click(status.transform.Find("Button_SetEffect_Help"));
            Assert.True(status.setEffectHelp.activeSelf);
            // The first click on the window closes only the help and leaves the window open.
            Click(status.transform);
            Assert.False(status.setEffectHelp.activeSelf);
            Assert.True(status.gameObject.activeSelf);
            Click(status.transform);
            Assert.False(status.gameObject.activeSelf);
            Assert.True(screen.labelPower.gameObject.activeSelf);

            // Read before selling, because the slot and its SellPrice are gone afterwards.
            SlotData sold = Item(1013);   // Work_WEAPON_Rare +2
            int gold = PlayerManager.Instance.gold;
            Click(Button<PopupItemInfoButton_Sell>(Tap(screen, 1013).rightItem));
            Click(screen.popupRequestSell.transform.Find("Button_Sell"));
            // The sell window's button only opens the rare-grade message box, so no gold moves
            // until Yes.
            Assert.Equal(gold, PlayerManager.Instance.gold);
            Yes();

            Assert.DoesNotContain(Listed(screen), slot => slot.UniqueId == 1013);
            // The page still shows 16 cells after the sale, because the next item moves up into
            // the freed cell.
            Assert.Equal(16, Listed(screen).Count);
            Assert.Null(inven.GetItemData(Tab.EQUIPMENT_TAB, 1013));
            Assert.Null(ServerCharacter("1").inventory.Find(m => m.id == 1013));
            // Client and server gold both rise by the SellPrice read before the sale.
            Assert.Equal(gold + sold.SellPrice, PlayerManager.Instance.gold);
            Assert.Equal(gold + sold.SellPrice, ServerCharacter("1").gold);

            // 로비로 돌아오면 인벤토리 버튼의 새 표시가 없다
            GameObject.Find("Button_GoLobby").SendMessage("OnClick");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby again");
            Frames();
            // The new mark was taken by the screen, so the lobby button no longer shows it.
            Assert.False(GameObject.Find("Button_Inventory").GetComponent<LobbyButtonStatusController>().iconNew.activeSelf);
        }

        [Fact]
        public void SelectingAnotherCharacterReplacesTheCharactersItemsAndKeepsTheAccounts()
        {
            LogInAndSelect("1");
            // 계정의 재감정권으로 1 번 캐릭터의 무기를 재감정하고, 다시 로그인해 (계정을 다시 읽어) 2 번을 고른다: 쓴 재감정권은 돌아오지 않는다
            InventoryManager.Instance.IdentifyItemWithTicket(1011);
            Frames();
            int tickets = InventoryManager.Instance.GetAccountTicketCount("ReidentifyValuation_Ticket");
            // At most 9 of the 10 checked in the first test remain, whatever the price was.
            Assert.InRange(tickets, 0, 9);
            // Logs in again so the account is read again from the server.
            LogIn();

            SelectCharacter("2");

            InventoryManager inven = InventoryManager.Instance;
            List<InventoryModel> own = ServerCharacter("2").inventory;
            Assert.Equal(own.FindAll(m => TabOf(m) == Tab.EQUIPMENT_TAB).Count, inven.GetAll(Tab.EQUIPMENT_TAB).Count);
            // 1011 belongs to character 1, so it must not reach character 2's tab.
            Assert.Null(inven.GetItemData(Tab.EQUIPMENT_TAB, 1011));
            // Character 2 has no avatars, lapis or stage buffs, so nothing is carried over from
            // character 1.
            Assert.Empty(inven.GetAll(Tab.AVATAR_TAB));
            Assert.Equal(0, inven.GetCharacterTicketCount("LAPIS"));
            Assert.Equal(0, inven.GetBuffCount("StageBuff_Test"));
            // 계정의 것은 그대로, 장착은 캐릭터마다: 1 번 캐릭터의 펫과 메테오는 2 번에게 장착돼 있지 않다
            Assert.Equal(Server.accountModel.petList.Count, inven.GetAll(Tab.PET_TAB).Count);
            Assert.Equal(30, inven.GetAccountTicketCount("MaoCoin"));
            // The spent tickets stay spent after the account is read again.
            Assert.Equal(tickets, inven.GetAccountTicketCount("ReidentifyValuation_Ticket"));
            // Equipment is kept per character, so character 2 has no pet or meteor equipped even
            // though the account owns them.
            Assert.Null(inven.EquippedPet);
            Assert.Empty(inven.GetMeteorEquipments());
        }

        // 계정 창고: 로그인하면 계정의 창고 아이템이 계정 탭에 오고, 1 번 캐릭터가 넣은 것을 (다시 로그인한 뒤) 2 번 캐릭터가 꺼낸다. 장착한 것은 넣지 못한다.
        [Fact]
        public void TheAccountStorageComesWithTheLoginAndCarriesAnItemToAnotherCharacter()
        {
            LogInAndSelect("1");
            InventoryManager inven = InventoryManager.Instance;
            // Sorted, so the order of the account tab does not matter.
            Assert.Equal(new long[] { 27, 28 }, inven.GetAll(Tab.ACCOUNT_TAB).ConvertAll(slot => slot.UniqueId).OrderBy(id => id));

            inven.MoveToAccount(1012, 1);   // Work_WEAPON_Rare
            // The equipped weapon is refused and stays on character 1.
            inven.MoveToAccount(1011, 1);   // 장착한 무기
            Frames();

            Assert.Null(inven.GetItemData(Tab.EQUIPMENT_TAB, 1012));
            Assert.Null(ServerCharacter("1").inventory.Find(m => m.id == 1012));
            Assert.True(inven.GetItemData(Tab.EQUIPMENT_TAB, 1011).IsEquipped);
            Assert.Null(inven.GetItemData(Tab.ACCOUNT_TAB, 1011));
            // The server's account storage now holds 1012; ticket entries share that list, so they
            // are filtered out by tab.
            Assert.Equal(new long[] { 27, 28, 1012 }, Server.accountInvenModel.FindAll(m => TabOf(m) != Tab.ACCOUNT_TICKET_TAB).ConvertAll(m => m.id).OrderBy(id => id));

            // A fresh login is needed for character 2 to see the updated storage.
            LogIn();
            SelectCharacter("2");
            Assert.Equal(new long[] { 27, 28, 1012 }, inven.GetAll(Tab.ACCOUNT_TAB).ConvertAll(slot => slot.UniqueId).OrderBy(id => id));
            inven.MoveToCharacter(1012, 1);
            Frames();

            // Moving the item back to a character puts it in that character's equipment tab with
            // its item id kept.
            Assert.Equal("Work_WEAPON_Rare", inven.GetItemData(Tab.EQUIPMENT_TAB, 1012).itemData.Id);
            Assert.Null(inven.GetItemData(Tab.ACCOUNT_TAB, 1012));
            Assert.NotNull(ServerCharacter("2").inventory.Find(m => m.id == 1012));
            // The move takes 1012 out of both the client account tab and the server storage list.
            Assert.DoesNotContain(Server.accountInvenModel, m => m.id == 1012);
        }

        [Fact]
        public void SellingPaysForAnUnusedItemAndTheServerRefusesAWornOrLockedOne()
        {
            // Locks 1002 on the server before login, so the client reads it as locked.
            ServerCharacter("1").inventory.Find(m => m.id == 1002).isLock = true;
            ServerCharacter("1").inventory.Find(m => m.id == 1106).count = 3;   // Work_WEAPON_ExSuperior: 개수 3 은 초월 2 단계 한 개
            LogInAndSelect("1");
            InventoryManager inven = InventoryManager.Instance;
            int gold = PlayerManager.Instance.gold;
            SlotData ex = inven.GetItemData(Tab.EQUIPMENT_TAB, 1106);
            // The server count of 3 becomes exLevel 2 with a stack of 1 on the client.
            Assert.Equal(2, ex.exLevel);
            Assert.Equal(1, ex.StackCount);
            Assert.True(ex.SellPrice > 0);
            // The gold expected is one 1001 plus three potions; 1106 pays in K coin, so it is left
            // out of the gold sum.
            int price = inven.GetItemData(Tab.EQUIPMENT_TAB, 1001).GetSellPrice(1) + inven.GetItemData(Tab.EQUIPMENT_TAB, 1).GetSellPrice(3);   // 초월 장비는 K 코인 70 (KCoinPriceTable)

            inven.Sell(1001, 1);   // Work_WEAPON_Low
            inven.Sell(1, 3);      // HPPotion 10 개 중 3 개
            // Sells the client's stack of 1, not the server count of 3.
            inven.Sell(1106, ex.StackCount);   // 판매 창처럼 칸의 개수로
            Frames();

            Assert.Null(inven.GetItemData(Tab.EQUIPMENT_TAB, 1001));
            Assert.Null(ServerCharacter("1").inventory.Find(m => m.id == 1001));
            Assert.Null(inven.GetItemData(Tab.EQUIPMENT_TAB, 1106));
            Assert.Null(ServerCharacter("1").inventory.Find(m => m.id == 1106));
            // 10 potions minus the 3 sold leaves 7 on both sides.
            Assert.Equal(7, inven.GetItemData(Tab.EQUIPMENT_TAB, 1).StackCount);
            Assert.Equal(7, ServerCharacter("1").inventory.Find(m => m.id == 1).count);
            Assert.Equal(gold + price, PlayerManager.Instance.gold);
            Assert.Equal(gold + price, ServerCharacter("1").gold);
            // The K coin earned from 1106 shows up as a character ticket count.
            Assert.Equal(70, InventoryManager.Instance.GetCharacterTicketCount("KCOIN"));

            inven.Sell(1011, 1);   // 장착한 무기
            inven.Sell(1002, 1);   // 잠근 투구
            // 8 is more than the 7 potions left, so the whole sale is refused, not cut down to 7.
            inven.Sell(1, 8);      // 가진 것보다 많이
            Frames();

            Assert.True(inven.GetItemData(Tab.EQUIPMENT_TAB, 1011).IsEquipped);
            Assert.True(inven.GetItemData(Tab.EQUIPMENT_TAB, 1002).isLock);
            // Still 7 potions, and the server gold equals the total after the first batch.
            Assert.Equal(7, inven.GetItemData(Tab.EQUIPMENT_TAB, 1).StackCount);
            Assert.NotNull(ServerCharacter("1").inventory.Find(m => m.id == 1011));
            Assert.NotNull(ServerCharacter("1").inventory.Find(m => m.id == 1002));
            Assert.Equal(gold + price, ServerCharacter("1").gold);
        }

        [Fact]
        public void OpeningSlotsCostsCashAndIsRefusedWithoutIt()
        {
            // Nine more weapons bring the equipment count to 33, enough to open a third page.
            for (long id = 2001; id <= 2009; id++) GiveServerItem(id, "Work_WEAPON_Low");   // 장비 33 개: 셋째 쪽이 있다
            LogInAndSelect("1");
            InventoryManager inven = InventoryManager.Instance;
            // 40 칸 다음 단계: InvenData 표에서 40 칸보다 큰 첫 줄 (44 칸, 10 캐시)
            InvenSlotData next = StaticDataManager.Instance.invenData.InvenSlotDataList.Find(step => step.SlotSize > 40);
            int cost = next.Cash;
            int nextSize = next.SlotSize;
            Assert.True(cost > 0 && nextSize > 40);
            // 인벤토리 화면의 셋째 쪽: 40 칸 다음 줄 (2) 의 잠금을 누르고 메시지 상자의 예
            UIInventoryManager screen = OpenInventory();
            // Two right clicks move the list to its third page, where lock 2 is shown.
            Click(screen.itemList.buttonRight);
            Click(screen.itemList.buttonRight);
            // The lock shows the cash cost of the next step.
            Assert.Equal(cost.ToString(), screen.locks[2].GetComponentInChildren<UILabel>().text);
            Click(screen.locks[2].transform.Find("ButtonLock_2"));
            Yes();

            // Lock 2 disappears once the step is paid for.
            Assert.False(screen.locks[2].activeSelf);
            Assert.Equal(nextSize, inven.GetInventory(Tab.EQUIPMENT_TAB).Size);
            Assert.Equal(nextSize, ServerCharacter("1").inventorySlotSize);
            // The seeded account holds 1000 cash, and the client and server both drop by the step
            // cost.
            Assert.Equal(1000 - cost, AccountManager.Instance.Cash);
            Assert.Equal(1000 - cost, Server.accountModel.cash);

            // 캐시가 없으면 칸도, 값이 있는 두 번째 보석 칸도 열리지 않는다 (첫 보석 칸은 공짜)
            Server.accountModel.cash = 0;
            // With cash at 0, the slot request is refused.
            inven.AddInvenSlotCount();
            // The first socket is free and opens; the second request costs cash and is refused.
            inven.RequestOpenSocket();
            Frames();
            inven.RequestOpenSocket();
            Frames();

            Assert.Equal(nextSize, inven.GetInventory(Tab.EQUIPMENT_TAB).Size);
            Assert.Equal(nextSize, ServerCharacter("1").inventorySlotSize);
            // One socket on both sides shows that only the free socket opened.
            Assert.Equal(1, inven.GetSocketCount());
            Assert.Equal(1, ServerCharacter("1").socketCount);

            // 표의 끝: 남은 단계보다 뒤의 자물쇠 값은 0 (화면은 "0" 을 한도로 본다), 마지막 칸을 연 뒤에는 서버도 거절한다
            List<InvenSlotData> steps = StaticDataManager.Instance.invenData.InvenSlotDataList.FindAll(step => step.SlotSize > nextSize);
            // The cost index counts the steps that remain; the last remaining step still has a
            // price.
            Assert.True(inven.GetInvenSlotAddCost(Tab.EQUIPMENT_TAB, steps.Count - 1) > 0);
            // An index one past the remaining steps gives 0.
            Assert.Equal(0, inven.GetInvenSlotAddCost(Tab.EQUIPMENT_TAB, steps.Count));
            int last = steps.Max(step => step.SlotSize);
            // Sets the server to the step just below the largest, so one more paid step reaches
            // the end of the table.
            ServerCharacter("1").inventorySlotSize = steps.Where(step => step.SlotSize < last).Max(step => step.SlotSize);
            Server.accountModel.cash = 1000;
            // Selecting the character again reloads the slot size from the server.
            SelectCharacter("1");
            inven.AddInvenSlotCount();
            Frames();
            Assert.Equal(last, inven.GetInventory(Tab.EQUIPMENT_TAB).Size);
            // At the last step no step remains, so even index 0 costs 0.
            Assert.Equal(0, inven.GetInvenSlotAddCost(Tab.EQUIPMENT_TAB, 0));
            int cash = Server.accountModel.cash;
            inven.AddInvenSlotCount();
            Frames();
            // The server refuses a step beyond the table, and neither the size nor the cash
            // changes.
            Assert.Equal(last, ServerCharacter("1").inventorySlotSize);
            Assert.Equal(cash, Server.accountModel.cash);
        }

        [Fact]
        public void ChoosingThePartOfACombineCostsLapisAndIsRefusedWithoutEnough()
        {
            InventoryModel lapis = ServerCharacter("1").inventory.Find(m => m.itemId == "LAPIS");
            // Three lapis, fewer than the four this combine costs.
            lapis.count = 3;
            LogInAndSelect("1");
            InventoryManager inven = InventoryManager.Instance;
            List<long> materials = new List<long> { 1007, 1008, 1009, 1010 };   // Middle 장비 네 개
            // Four materials combined with a chosen part cost 4 lapis.
            Assert.Equal(4, inven.GetCombinationLapisCost(materials.Count, InventoryManager.CombineType.CHOOSE_PART));
            int gold = ServerCharacter("1").gold;

            inven.RequestCombine(InventoryManager.CombineType.CHOOSE_PART, materials, (int)PartType.HEAD, ItemData.ItemGrade.Middle, false);
            Frames();

            // The refused combine leaves the materials, the gold and the lapis as they were.
            Assert.NotNull(inven.GetItemData(Tab.EQUIPMENT_TAB, 1007));
            Assert.Equal(gold, ServerCharacter("1").gold);
            Assert.Equal(3, lapis.count);

            // Changing the count on the server model directly gives enough lapis for the retry.
            lapis.count = 50;
            inven.RequestCombine(InventoryManager.CombineType.CHOOSE_PART, materials, (int)PartType.HEAD, ItemData.ItemGrade.Middle, false);
            Frames();

            Assert.Null(inven.GetItemData(Tab.EQUIPMENT_TAB, 1007));
            // Exactly one Work_HEAD_High is made from the four materials.
            Assert.Single(inven.GetItems(Tab.EQUIPMENT_TAB, slot => slot.itemData.Id == "Work_HEAD_High"));
            // 50 lapis minus the cost of 4 leaves 46 on both sides.
            Assert.Equal(46, lapis.count);
            Assert.Equal(46, inven.GetCharacterTicketCount("LAPIS"));
        }

        // 장비의 세공 소켓에 박은 보석은 그 부위 (SOCKET_CARVING) 에 장착된 것이고, 보석 화면은 보석 칸의 보석과 함께 받는다.
        [Fact]
        public void AGemSetInACarvedSocketIsWornThereAndListedWithTheSocketSlotGems()
        {
            // Gives the equipped weapon an opal socket and the character one gem slot before
            // login.
            ServerCharacter("1").inventory.Find(m => m.id == 1011).gemSocketType = SocketType.Opal;   // 장착한 무기의 오팔 소켓
            ServerCharacter("1").socketCount = 1;
            LogInAndSelect("1");
            InventoryManager inven = InventoryManager.Instance;
            List<SlotData> gems = new List<SlotData>();

            // Puts ruby 1015 into the gem slot, the first of the two gems GetSocketGems should
            // list.
            inven.Equip(1015, Tab.SOCKET_TAB);   // 보석 칸에 루비
            inven.RequestEquipGemSocket(1011, 1017);   // 무기의 소켓에 오팔
            Frames();

            // A gem set in the weapon counts as equipped, and the server records the same
            // SOCKET_CARVING part.
            Assert.True(inven.GetSocket(1017).IsEquipped);
            Assert.Equal(PartType.SOCKET_CARVING, inven.GetSocket(1017).Part);
            Assert.Equal((int)PartType.SOCKET_CARVING, ServerCharacter("1").inventory.Find(m => m.id == 1017).equipPart);
            // Fills the list passed by ref with the gems in the gem slot and the gems set in
            // sockets.
            inven.GetSocketGems(ref gems);
            Assert.Equal(new long[] { 1015, 1017 }, gems.ConvertAll(gem => gem.UniqueId).OrderBy(id => id));
            // Only the opal set in the weapon counts as a socketed opal.
            Assert.Equal(new long[] { 1017 }, inven.GetSocketedOpalItems().ConvertAll(gem => gem.UniqueId));

            // Unequips by the weapon's id, not the gem's.
            inven.RequestUnequipGemSocket(1011);
            Frames();

            Assert.False(inven.GetSocket(1017).IsEquipped);
            // The server records the unequipped gem with equipPart -1.
            Assert.Equal(-1, ServerCharacter("1").inventory.Find(m => m.id == 1017).equipPart);
            // Cleared so the list holds only what the second GetSocketGems call puts in.
            gems.Clear();
            inven.GetSocketGems(ref gems);
            Assert.Equal(new long[] { 1015 }, gems.ConvertAll(gem => gem.UniqueId));
        }
    }
}
