/*
 * Tests socket carving on the enhance screen and the gem screens reached from the lobby. Each test
 * first edits the fake server's inventory or character (Served, ServerCharacter, GiveServerItem),
 * then logs in so the client loads that state. It then drives buttons through Press, Click and Yes
 * and compares the server record with the client's copy (Item, Gem, Held). Costs are never written
 * as numbers. They are read from the static tables, so a changed table changes what the tests
 * expect.
 */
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
        /// <summary>
        /// Find returns the first ingredient row of that grade.
        /// </summary>
        static SocketCarvingIngredientData.IngredientData Carving(ItemData.ItemGrade grade) => StaticDataManager.Instance.socketCarvingIngredientData.SocketCarvingIngredientList.Find(row => row.Grade == grade);

        // 소켓 세공 탭: 장비를 누르고 같은 등급의 재료를 누르고 골드 버튼을 누르면, 재료와 골드와 라피스를 내고 루비~오닉스 소켓이 새겨진다.
        // 장신구를 캐시로 새기면 오팔 소켓이 된다.
        [Fact]
        public void SocketCarvingCarvesAGemSocketForGoldAndMaterialOrAnOpalSocketIntoAnAccessoryForCash()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Enhance", () => UIEnhanceManager.IsInit);
            UIEnhanceManager screen = UIEnhanceManager.Instance;
            // Gold, cash and lapis are read after login, so the final asserts check exact
            // differences from these values.
            int gold = PlayerManager.Instance.gold, cash = AccountManager.Instance.Cash, lapis = Held(StaticdataConstants.LAPIS);
            SocketCarvingIngredientData.IngredientData rare = Carving(ItemData.ItemGrade.Rare), legendary = Carving(ItemData.ItemGrade.Legendary);

            screen.tabs[(int)UIEnhanceManager.TabMenuType.SocketCarve].SendMessage("OnClick");
            Frames();
            // Choosing the rare weapon narrows the material list to items of the same grade, and
            // here only 1012 qualifies.
            Press(screen.itemList, 1013);   // Work_WEAPON_Rare
            Assert.Equal(new long[] { 1012 }, Shown(screen.PopupEnhanceSelectedItem.materialList).Select(slot => slot.UniqueId));   // 같은 등급
            Press(screen.PopupEnhanceSelectedItem.materialList, 1012);
            // The gold button's label has to show the rare row's gold before it is pressed.
            Assert.Equal(rare.Gold.ToString(), screen.PopupEnhanceSelectedItem.GoldButton2.labelValue.text);
            Press("Button_Gold2");
            Seconds(4);

            SocketType carved = Served(1013).gemSocketType;
            // Gold carving may yield any socket from Ruby to Onyx, so only the range is checked.
            // The client's item must then agree with whatever the server carved.
            Assert.InRange(carved, SocketType.Ruby, SocketType.Onyx);
            Assert.Equal(carved, Item(1013).gemSocketType);
            // The material is consumed on both sides.
            Assert.Null(Served(1012));
            Assert.Null(Item(1012));
            // The expected key reads the carved SocketType's value as a SocketCarvingPart.
            Assert.Equal("UI.SocketCarving.SlotDesc." + ((ItemData.SocketCarvingPart)carved), screen.PopupEnhanceResult.EnhanceChangeAbillityInfo.labelSocketCarvingResult.text);
            screen.HideEnhanceResult();   // 결과 창을 닫는다

            Press(screen.itemList, 1014);   // Work_NECK_Legendary
            // The cash button asks for confirmation, which Yes answers.
            Press("Button_Cash2");
            Yes();
            Seconds(4);

            Assert.Equal(SocketType.Opal, Served(1014).gemSocketType);
            Assert.Equal(SocketType.Opal, Item(1014).gemSocketType);
            // Only the rare carving cost gold. The legendary one was paid in cash, so only
            // legendary.Cash comes off the carats.
            Assert.Equal((gold - rare.Gold, gold - rare.Gold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.Equal((cash - legendary.Cash, cash - legendary.Cash), (AccountManager.Instance.Cash, Server.accountModel.cash));
            // Lapis is charged by both carvings, whichever currency paid.
            Assert.Equal(lapis - rare.Lapis - legendary.Lapis, Held(StaticdataConstants.LAPIS));
            Assert.Equal(lapis - rare.Lapis - legendary.Lapis, InventoryManager.Instance.GetKeyCount(StaticdataConstants.LAPIS));
        }
    
        // 소켓 세공 탭에서만 보이는 보석 버튼이 보석 화면을 장비 탭으로 열고, 그 화면의 로비 버튼은 강화 화면의 소켓 세공 탭으로 돌아온다.
        [Fact]
        public void TheCarveTabsSocketButtonOpensTheSocketScreensEquipmentTabAndComesBackToTheTab()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Enhance", () => UIEnhanceManager.IsInit);
            UIEnhanceManager screen = UIEnhanceManager.Instance;
            // The gem button is hidden until the carve tab is chosen.
            Assert.False(screen.SocketButton.gameObject.activeSelf);

            screen.tabs[(int)UIEnhanceManager.TabMenuType.SocketCarve].SendMessage("OnClick");
            Frames();
            Assert.False(screen.tabs[(int)UIEnhanceManager.TabMenuType.SocketCarve].transform.Find("socketCarvingTabLock").gameObject.activeSelf);   // 30 레벨
            Click(screen.SocketButton);
            // The wait needs both the loaded scene name and the manager's init flag.
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_SOCKET && UISocketManager.IsInit, 10, "the socket screen");
            Frames();
            Assert.Equal(UISocketManager.TabMenuType.EQUIPMENT, UISocketManager.Instance.currentTab);
            Press("Button_GoLobby");
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_ENHANCE && UIEnhanceManager.IsInit, 10, "the enhance screen");
            Frames();

            // Returning must restore the carve tab and its gem button, not the enhance screen's
            // default tab.
            Assert.Equal(UIEnhanceManager.TabMenuType.SocketCarve, UIEnhanceManager.Instance.selectedType);
            Assert.True(UIEnhanceManager.Instance.SocketButton.gameObject.activeSelf);
        }

        UISocketManager OpenSocketScreen()
        {
            OpenFromLobby("Button_Socket", () => UISocketManager.IsInit);
            return UISocketManager.Instance;
        }

        /// <summary>
        /// true includes inactive slots, so locked slots are found as well. Array.Find returns null
        /// when no slot has that index.
        /// </summary>
        static SocketSlot GemSlot(UISocketManager screen, int index) => Array.Find(screen.SocketSlotList.GetComponentsInChildren<SocketSlot>(true), slot => slot.index == index);

        // 잠긴 다음 보석 칸을 누르고 확인하면 SocketInvenData 의 그 칸 캐시를 내고 칸이 열린다
        [Fact]
        public void PressingTheNextLockedGemSlotOpensItForItsCash()
        {
            ServerCharacter("1").socketCount = 1;
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            int cash = AccountManager.Instance.Cash;
            int price = StaticDataManager.Instance.socketInvenData.SocketSlotDataList[1].SocketOpenCondition.Cash;
            SocketSlot slot = GemSlot(screen, 1);
            Assert.True(slot.Lock.activeSelf);
            Assert.Equal(price.ToString(), slot.requiredCash.text);

            slot.SendMessage("OnClick");
            Yes();

            Assert.False(slot.Lock.activeSelf);
            // Only one slot opens per press, so slot 2 stays locked.
            Assert.True(GemSlot(screen, 2).Lock.activeSelf);
            Assert.Equal(2, ServerCharacter("1").socketCount);
            Assert.Equal(2, InventoryManager.Instance.GetSocketCount());
            // The price is taken from both the client's cash and the server's.
            Assert.Equal((cash - price, cash - price), (AccountManager.Instance.Cash, Server.accountModel.cash));
        }
    
        // 보석 탭: 보석을 누르고 강화 버튼을 누르면 같은 보석 같은 단계의 재료가 뜨고, 골드 버튼을 누르면 SocketEnhancement 의 그 단계
        // 골드와 라피스를 내고 재료를 쓴다. 0 단계의 확률은 1 이다.
        [Fact]
        public void EnhancingAGemSpendsTheSameGemAndTheStepsGoldAndLapis()
        {
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            int gold = PlayerManager.Instance.gold, lapis = Held(StaticdataConstants.LAPIS);
            // Row 0 is the step for a gem at step 0, which is where 1015 starts.
            SocketEnhancement.SocketEnhancementData step = StaticDataManager.Instance.socketEnhancement.stepDataList[0];

            Press(screen.itemSlotList, 1015);   // Work_Socket_RUBY_Low
            Press("Button_Enhance");
            PopupSocketEnhance popup = screen.popupSocketEnhance;
            // 1016 is the other low ruby, the only gem of the same kind and step.
            Assert.Equal(1016, popup.MaterialSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo.UniqueId);
            Assert.Equal(step.gold.ToString(), popup.Label_Gold.text);
            popup.buttonGold.SendMessage("OnClick");
            Frames();
            Seconds(4);

            // Step 0 succeeds every time, so no seeding is needed and the level rises from 0 to 1.
            Assert.Equal(1, Served(1015).enhanceLevel);
            Assert.Equal(1, Gem(1015).enhanceLevel);
            Assert.Null(Served(1016));
            Assert.Null(Gem(1016));
            Assert.Equal((gold - step.gold, gold - step.gold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.Equal(lapis - step.lapis, Held(StaticdataConstants.LAPIS));
            Assert.True(screen.PopupEnhanceResult.success.activeSelf);
            Assert.Equal(1015, screen.PopupEnhanceResult.SelectedItemData.UniqueId);
            Click(popup.transform.Find("Button_Close"));   // 강화 창을 닫는다
            Assert.False(popup.gameObject.activeSelf);

            // 판매 버튼은 판매 확인 창을 연다: 취소는 창을 닫고, 판매는 보석을 팔아 보석 판매가 표의 +1 값을 받는다
            PopupRequestSell sell = screen.PopupRequestSell;
            // The price is taken at index 1 because 1015 has just reached step 1.
            int price = StaticDataManager.Instance.socketSellingPriceInfo.priceInfos[0].price[1];
            Press(screen.itemSlotList, 1015);
            Click(screen.selectItemInfo.Button_Sell.transform);
            Assert.True(sell.gameObject.activeSelf);
            // Cancel must close the window without selling, so the sell button is pressed a second
            // time.
            Click(sell.transform.Find("Button_Cancel"));
            Assert.False(sell.gameObject.activeSelf);
            Click(screen.selectItemInfo.Button_Sell.transform);
            Click(sell.transform.Find("Button_Sell"));
            Assert.False(sell.gameObject.activeSelf);
            Assert.Null(Served(1015));
            Assert.Null(Gem(1015));
            // The sale price adds on top of the gold already spent on the step.
            Assert.Equal((gold - step.gold + price, gold - step.gold + price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
        }

        // 10 단계 이상의 보석은 공예 버튼이 공예 창을 연다 (도움말과 정수 정보를 열고 닫는다): 같은 종류의 다른 보석이 재료, Gemcrafting 의 첫 단계가 골드와 정수를 정한다.
        // 확률을 넘지 않는 수가 나오면 공예 단계 (reidentifyCount) 가 오른다.
        [Fact]
        public void GemcraftingRaisesTheGemsCraftLevelForTheStepsGoldEssenceAndAGemOfItsKind()
        {
            GiveServerItem(2001, "Work_Socket_RUBY_Low", 10);
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            int gold = PlayerManager.Instance.gold;
            // Row 0 of the crafting steps, filtered to rubies, gives the gold, essence and
            // probability of the first craft.
            Gemcrafting.GemcraftingData step = StaticDataManager.Instance.gemcrafting.stepDataList[0].dataList.Find(row => row.type == "SOCKET_RUBY");
            int essence = Held(step.essence.type);

            Press(screen.itemSlotList, 2001);
            screen.selectItemInfo.Button_Gemcrafting.SendMessage("OnClick");
            Frames();
            PopupSocketGemcrafting popup = screen.popupSocketGemcrafting;
            Assert.True(popup.gameObject.activeSelf);
            Click(popup.transform.Find("Button_Gemcrafting_Help"));   // 도움말은 열고, 누르면 닫힌다
            Assert.True(screen.GemcraftingHelpPopup.activeSelf);
            Click(screen.GemcraftingHelpPopup.transform);
            Assert.False(screen.GemcraftingHelpPopup.activeSelf);
            Click(popup.transform.Find("Button_EssenceInfo"));   // 정수 정보도 그 정수의 설명으로 열고, 누르면 닫힌다
            Assert.True(popup.essenceInfo.activeSelf);
            // The help key is built from the essence type with "Essence" stripped.
            Assert.Equal(Locale.Locale.Localize("UI.Pet.Essence." + step.essence.type.Replace("Essence", "") + ".Help"), popup.essenceDesc.text);
            Click(popup.essenceInfo.transform);
            Assert.False(popup.essenceInfo.activeSelf);
            long material = popup.MaterialSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo.UniqueId;
            Assert.Contains(material, new long[] { 1015, 1016 });
            // The seed is set so the draw falls below step.probability and the success branch
            // runs.
            SeedSoThat(draw => draw < step.probability);
            popup.buttonGold.SendMessage("OnClick");
            Frames();
            Seconds(4);

            Assert.Equal(1, Served(2001).reidentifyCount);
            Assert.Equal(1, Gem(2001).reidentifyCount);
            // The chosen material gem is consumed, whichever of the two the window picked.
            Assert.Null(Served(material));
            Assert.Null(Gem(material));
            Assert.Equal(essence - step.essence.value, Held(step.essence.type));
            Assert.Equal((gold - step.gold, gold - step.gold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.True(screen.PopupEnhanceResult.success.activeSelf);
            Click(popup.transform.Find("Button_Close"));   // 공예 창을 닫는다
            Assert.False(popup.gameObject.activeSelf);
        }

        // 장비 탭: 보석을 누르고 장착 버튼을 누르면 보석을 받을 수 있는 새긴 장비들이 뜨고, 하나를 누르고 확인하면 보석이 그 소켓에 박힌다.
        // 장비 고르기는 그 가림막을 누르면 닫히고, 보석의 버튼들이 돌아오고, 보석은 박히지 않는다.
        [Fact]
        public void EquippingAGemSetsItIntoTheChosenCarvedSocketAndTheChoicesCoverCancelsIt()
        {
            // Only this rare weapon gets a ruby socket, so it is the one valid target for a ruby.
            Served(1013).gemSocketType = SocketType.Ruby;   // Work_WEAPON_Rare
            Served(1012).gemSocketType = SocketType.Opal;   // 오팔 소켓은 오팔만 받는다
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            screen.tabs[(int)UISocketManager.TabMenuType.EQUIPMENT].SendMessage("OnClick");
            Frames();

            Press(screen.itemSlotList, 1015);   // Work_Socket_RUBY_Low
            Press("Button_Equip");
            Assert.True(screen.SelectionScreen.activeSelf);
            // The gem's equip button hides while the selection screen is open, and it comes back
            // when the screen's cover is pressed.
            Assert.False(screen.selectItemInfo.Button_Equip.activeSelf);
            Click(screen.SelectionScreen.transform.Find("SocketCarveCancel"));
            Assert.False(screen.SelectionScreen.activeSelf);
            Assert.True(screen.selectItemInfo.Button_Equip.activeSelf);
            Assert.False(Gem(1015).IsEquipped);
            Assert.Equal(-1, Served(1015).equipPart);

            Press(screen.itemSlotList, 1015);
            Press("Button_Equip");
            Assert.True(screen.SelectionScreen.activeSelf);
            Assert.Equal(new long[] { 1013 }, Shown(screen.CarvedEquipmentSlotList).Select(slot => slot.UniqueId));
            Press(screen.CarvedEquipmentSlotList, 1013);
            Yes();

            Assert.Equal(1015, Served(1013).gemSocketItemId);
            // The server stores the part as an int, and the client holds it as the enum.
            Assert.Equal((int)ItemData.Equip.PartType.SOCKET_CARVING, Served(1015).equipPart);
            Assert.Equal(1015, Item(1013).gemSocketItemId);
            Assert.Equal(ItemData.Equip.PartType.SOCKET_CARVING, Gem(1015).Part);
            Assert.False(screen.SelectionScreen.activeSelf);
        }

        // 보석 목록의 등급 거르기: 거르기 버튼이 고르기 창을 열고, 거르기를 누르면 창이 닫히고 화면의 거르기와 그 글이 그것이 되며
        // 목록에는 그 등급의 보석만 남는다 (게임이 보이는 보석 등급: 오팔은 전설, 다른 보석은 보통).
        [Fact]
        public void TheGemListsFilterButtonTakesThePressedFilter()
        {
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            SocketPageListController gems = screen.itemSlotList;
            // The ids are sorted, so list order does not matter to the comparisons.
            long[] Listed() => Shown(gems).Select(slot => slot.UniqueId).OrderBy(id => id).ToArray();
            Assert.Equal(new long[] { 1015, 1016, 1017, 1018 }, Listed());

            Click(gems.transform.Find("Button_ChangeFilter"));
            Assert.True(gems.filterOption.activeSelf);
            Click(gems.filterOption.transform.Find("Legendary"));

            Assert.False(gems.filterOption.activeSelf);
            Assert.Equal(SocketPageListController.FilterType.Legendary, screen.itemFilterType);
            Assert.Equal(Locale.Locale.Localize("UI.Socket.Filter.Legendary"), gems.labelChangeFilter.text);
            // Only the opal counts as legendary, so the filter leaves 1017 alone.
            Assert.Equal(new long[] { 1017 }, Listed());   // Work_Socket_OPAL_Low

            Click(gems.transform.Find("Button_ChangeFilter"));
            Click(gems.filterOption.transform.Find("Normal"));
            Assert.Equal(new long[] { 1015, 1016, 1018 }, Listed());   // 루비 둘, 에메랄드
            Click(gems.transform.Find("Button_ChangeFilter"));
            Click(gems.filterOption.transform.Find("All"));
            Assert.Equal(new long[] { 1015, 1016, 1017, 1018 }, Listed());
        }

        // 장비 탭: 보석이 박힌 장비를 누르고 해제 버튼을 누르면 GemSocketUnequipPrice 의 값을 묻고, 확인하면 그 골드를 내고 보석이 빠진다.
        [Fact]
        public void UnequippingAGemFromACarvedSocketPaysTheUnequipPrice()
        {
            // The server state is set up as a step-2 ruby already set in 1013's ruby socket.
            Served(1013).gemSocketType = SocketType.Ruby;
            Served(1013).gemSocketItemId = 1015;
            Served(1015).enhanceLevel = 2;
            Served(1015).equipPart = (int)ItemData.Equip.PartType.SOCKET_CARVING;
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            screen.tabs[(int)UISocketManager.TabMenuType.EQUIPMENT].SendMessage("OnClick");
            Frames();
            int gold = PlayerManager.Instance.gold;
            int price = StaticDataManager.Instance.gemSocketUnequipPriceInfo.priceInfos[0].price[2];

            Press(screen.CarvedEquipmentSlotList, 1013);
            // Pressing the carved weapon selects the gem set in it, not the weapon.
            Assert.Equal(1015, screen.selectItemInfo.slotData.UniqueId);
            Press("Button_UnEquip");
            Yes();

            // 0 means an empty socket, on both server and client.
            Assert.Equal(0, Served(1013).gemSocketItemId);
            Assert.Equal(-1, Served(1015).equipPart);
            Assert.Equal(0, Item(1013).gemSocketItemId);
            Assert.False(Gem(1015).IsEquipped);
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
        }

        // 강화 탭: 오팔을 흡수한 장비를 누르고 강화 버튼, 골드 버튼을 누르면 ItemExAbsorbOpalEnhancement 의 (흡수 단계 - 40) 줄의 골드와
        // 라피스, 강화석 하나를 쓰고, 강화석의 단계가 정한 확률로 흡수 단계가 오른다.
        [Fact]
        public void EnhancingAnAbsorbedOpalUsesAStoneAndRaisesTheAbsorbedLevel()
        {
            // The stone's level of 25 feeds the 25 * 2 in the probability formula below.
            ServerInventory().Find(m => m.itemId == StaticdataConstants.SOCKET_ENHANCEMENT_STONE).enhanceLevel = 25;
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            screen.tabs[(int)UISocketManager.TabMenuType.ENHANCE].SendMessage("OnClick");
            Frames();
            int gold = PlayerManager.Instance.gold, lapis = Held(StaticdataConstants.LAPIS), stones = Held(StaticdataConstants.SOCKET_ENHANCEMENT_STONE);
            // The first absorb entry holds the absorbed opal's level.
            int level = Served(1106).absorbInfo[0].value;   // Work_WEAPON_ExSuperior 가 흡수한 오팔
            // Rows start at absorbed level 40, so level 43 reads row 3.
            ItemExAbsorbOpalEnhancement.ItemExAbsorbOpalEnhancementData step = StaticDataManager.Instance.itemExAbsorbOpalEnhancement.stepDataList[level - 40];
            OpalEnhancementProb odds = StaticDataManager.Instance.opalEnhancementProbInfo;
            // The index is 25 * 2 - (level + 1) - the first row's ingredientLevel, capped at 8.
            // For example, level 41 and an ingredientLevel of 5 give 50 - 42 - 5 = 3.
            float probability = odds.stepInfos[Math.Min(8, 25 * 2 - (level + 1) - odds.stepInfos[0].ingredientLevel)].probability;

            Press(screen.CarvedEquipmentSlotList, 1106);
            Press("Button_Enhance");
            PopupSocketEnhance popup = screen.popupSocketEnhance;
            Assert.Equal(step.gold.ToString(), popup.Label_Gold.text);
            // The seed is set so the draw lands under that probability and the absorbed level
            // rises.
            SeedSoThat(draw => draw < probability);
            popup.buttonGold.SendMessage("OnClick");
            Frames();
            Seconds(4);

            Assert.Equal(level + 1, Served(1106).absorbInfo[0].value);
            Assert.Equal(level + 1, Item(1106).absorbInfo[0].value);
            // Exactly one stone is used per attempt.
            Assert.Equal(stones - 1, Held(StaticdataConstants.SOCKET_ENHANCEMENT_STONE));
            Assert.Equal(lapis - step.lapis, Held(StaticdataConstants.LAPIS));
            Assert.Equal((gold - step.gold, gold - step.gold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.True(screen.PopupEnhanceResult.success.activeSelf);
        }
    
        // 화면과 서버가 막는 것: 다음 칸이 아닌 칸 (묻지 않는다), 레벨이 모자란 칸, 라피스가 모자란 보석 강화 (골드로도 캐시로도),
        // 10 단계 전의 공예, 장비에 박을 수 없는 자수정, 골드가 모자란 보석 해제. 아무것도 바뀌지 않는다.
        [Fact]
        public void TheSocketScreenRefusesSlotsOutOfOrderOrLevelShortLapisOrGoldEarlyCraftingAndAmethysts()
        {
            ServerCharacter("1").socketCount = 3;   // 다음 칸 (3) 은 31 레벨에 열린다, 캐릭터는 30 레벨
            // 100 gold is meant to fall short of the unequip price at the end.
            ServerCharacter("1").gold = 100;
            // With no lapis, gem enhancement is refused whether it is paid in gold or cash.
            ServerInventory().Find(m => m.itemId == StaticdataConstants.LAPIS).count = 0;
            Served(1013).gemSocketType = SocketType.Ruby;
            // Ruby 1016 at step 2 is set into 1013, so the unequip at the end has a gem to remove.
            Served(1013).gemSocketItemId = 1016;
            Served(1016).enhanceLevel = 2;
            Served(1016).equipPart = (int)ItemData.Equip.PartType.SOCKET_CARVING;
            GiveServerItem(2001, "Work_Socket_AMETHYST_Low");
            LogInAndSelect("1");
            UISocketManager screen = OpenSocketScreen();
            string before = LitJson.JsonMapper.ToJson(ServerInventory());
            List<string> refused = new List<string>();

            GemSlot(screen, 4).SendMessage("OnClick");
            // Slot 4 is not the next slot, so the press asks nothing and Answered records null.
            refused.Add(Answered());
            GemSlot(screen, 3).SendMessage("OnClick");
            // Slot 3 is the next one, so the press asks first; the level check refuses only after
            // Yes.
            Yes();
            refused.Add(Answered());
            Press(screen.itemSlotList, 1015);
            Press("Button_Enhance");
            screen.popupSocketEnhance.buttonGold.SendMessage("OnClick");
            Frames();
            refused.Add(Answered());
            // The cash button is refused with the same lapis message as the gold button.
            screen.popupSocketEnhance.buttonCash.SendMessage("OnClick");
            Frames();
            refused.Add(Answered());
            Press(screen.itemSlotList, 1015);
            // The button is the disabled craft button shown for a gem below step 10, and 1015 is
            // at step 1 at most.
            Press("Button_Gemcrafting_Disable");
            refused.Add(Answered());
            screen.tabs[(int)UISocketManager.TabMenuType.EQUIPMENT].SendMessage("OnClick");
            Frames();
            // The amethyst added at 2001 cannot go into any socket.
            Press(screen.itemSlotList, 2001);
            Press("Button_Equip");
            refused.Add(Answered());
            Press(screen.CarvedEquipmentSlotList, 1013);
            Press("Button_UnEquip");
            Yes();
            refused.Add(Answered());

            // The entries follow the order of the refusals above, starting with the unasked slot's
            // null.
            Assert.Equal(new[] { null, "UI.Socket.Enhance.Error.NotEnoughLevel", "UI.Pet.Management.Enhance.NotEnoughLapis", "UI.Pet.Management.Enhance.NotEnoughLapis", "UI.Gemcrafting.Error.BelowLevel",
                "UI.Socket.Equipment.NotAvailable.Carving", "UI.SelectStage.NotEnoughRequestGold" }, refused);
            Assert.Equal(before, LitJson.JsonMapper.ToJson(ServerInventory()));
            Assert.Equal((3, 100), (ServerCharacter("1").socketCount, ServerCharacter("1").gold));
            // Slot 3 stays locked, and no selection screen was left open.
            Assert.True(GemSlot(screen, 3).Lock.activeSelf);
            Assert.False(screen.SelectionScreen.activeSelf);
        }
    
        // 소켓 세공 탭이 막는 것: 이미 오팔 소켓인 장비 (알림만), 라피스가 모자란 세공
        [Fact]
        public void SocketCarvingRefusesAnOpalSocketAndShortLapis()
        {
            // The legendary necklace already has an opal socket, so pressing it only shows a
            // notice.
            Served(1014).gemSocketType = SocketType.Opal;   // Work_NECK_Legendary
            ServerInventory().Find(m => m.itemId == StaticdataConstants.LAPIS).count = 0;
            LogInAndSelect("1");
            OpenFromLobby("Button_Enhance", () => UIEnhanceManager.IsInit);
            UIEnhanceManager screen = UIEnhanceManager.Instance;
            string before = LitJson.JsonMapper.ToJson(ServerInventory());
            screen.tabs[(int)UIEnhanceManager.TabMenuType.SocketCarve].SendMessage("OnClick");
            Frames();
            List<string> refused = new List<string>();

            Press(screen.itemList, 1014);
            refused.Add(Answered());
            // The selection window stays closed after that notice.
            Assert.False(screen.PopupEnhanceSelectedItem.gameObject.activeSelf);
            Press(screen.itemList, 1013);
            Press(screen.PopupEnhanceSelectedItem.materialList, 1012);
            // The rare pair is valid, but zero lapis stops the carving.
            Press("Button_Gold2");
            refused.Add(Answered());

            Assert.Equal(new[] { "UI.Enhance.SocketCarve.Opal.Carved", "UI.Pet.Management.Enhance.NotEnoughLapis" }, refused);
            Assert.Equal(before, LitJson.JsonMapper.ToJson(ServerInventory()));
        }

        // 재감정·재세공 탭은 12 레벨, 강화 이월과 소켓 세공 탭은 20 레벨에 연다: 10 레벨 캐릭터에게는 탭들의 잠금이 보이고, 누르면 여는 레벨을 알린다.
        [Fact]
        public void TheEnhanceTabLocksTellALowerLevelCharacterWhenTheyOpen()
        {
            // Character 5 is below every unlock level, so all three locks show.
            LogInAndSelect("5");
            OpenFromLobby("Button_Enhance", () => UIEnhanceManager.IsInit);
            UIEnhanceManager screen = UIEnhanceManager.Instance;
            Transform carvingLock = screen.tabs[(int)UIEnhanceManager.TabMenuType.SocketCarve].transform.Find("socketCarvingTabLock");
            Assert.True(carvingLock.gameObject.activeSelf);
            Assert.True(screen.buttonClose.activeSelf);
            Assert.True(screen.buttonEnhanceSuccessionClose.activeSelf);
            List<string> shown = new List<string>();

            foreach (Transform locked in new[] { screen.buttonClose.transform.Find("Button_Close"), screen.buttonEnhanceSuccessionClose.transform.Find("Button_UnlockEnhanceSuccession"), carvingLock })
            {
                Click(locked);
                // Each lock shows the same ClosetButton popup type.
                Assert.Equal(UIEnhanceManager.PopupType.ClosetButton, screen.popupType);
                shown.Add(Shown().name);
                // The notice is closed before the next lock is pressed.
                Answered();
            }

            // The names follow the order of the locks in the loop.
            Assert.Equal(new[] { "PopupReidentify", "PopupEnhanceSuccession", "PopupSocketCarving" }, shown);
        }
    }
}
