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
    public class EnhanceTests : ItemScreenTest
    {
        /// <summary>
        /// Set only by OpenEnhance, so every test calls OpenEnhance before touching it.
        /// </summary>
        UIEnhanceManager screen;

        void OpenEnhance()
        {
            // Waits until UIEnhanceManager.IsInit holds, so the Instance read on the next line is
            // the set-up screen.
            OpenFromLobby("Button_Enhance", () => UIEnhanceManager.IsInit);
            screen = UIEnhanceManager.Instance;
        }

        /// <summary>
        /// GameObject.Find returns null for a missing name, so a wrong label name ends in a
        /// NullReferenceException rather than a failed assertion.
        /// </summary>
        static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

        [Fact]
        public void EnhancingWithGoldPaysTheMaterialsPriceSpendsItAndRaisesTheLevel()
        {
            LogInAndSelect("1");
            OpenEnhance();
            int gold = PlayerManager.Instance.gold;

            Press(screen.itemList, 1013);   // Work_WEAPON_Rare +2
            Press(screen.PopupEnhanceSelectedItem.materialList, 1002);   // Work_HEAD_Low
            PopupEnhanceSelectedItem selected = screen.PopupEnhanceSelectedItem;
            // The target item and the material's item data, the same pair the gold button priced
            // after the two presses above.
            SlotData.EnhanceCostInfo cost = SlotData.GetEnhanceCost(Item(1013), Item(1002).itemData);
            Assert.Equal(cost.EnhanceGold.ToString(), selected.GoldButton2.labelValue.text);
            // Probability is a fraction: 0.555 gives FloorToInt(55.5) = 55, so "55%" must appear
            // somewhere in the label.
            Assert.Contains(Mathf.FloorToInt(cost.Probability * 100f) + "%", selected.GoldButton2.labelProbability.text);
            StaticData.ClassData.Status now = Item(1013).TotalItemStatus, next = default;
            // The callback's third argument is captured as the status after the enhance, to
            // compare with the table and the final item.
            InventoryManager.Instance.GetEnhanceItemData(Tab.EQUIPMENT_TAB, 1013, (original, current, shown) => next = shown);   // 창이 보이는 다음 능력치
            // 단계 표 버튼: 다음 다섯 단계 (+3 … +7) 의 공격력, 첫 열은 창이 보이는 다음 능력치. 표의 닫기가 닫는다.
            selected.buttonEnhanceLevelInfo.SendMessage("OnClick");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Status.AttackPower"), Label("Label_EnhanceLevelStatus_0"));
            Assert.Equal(("+3", next.AttackPower.ToString()), (Label("Label_EnhanceLevelStep_0"), Label("Label_EnhanceLevel_0_0")));
            // Step labels 1 to 4 read +4 to +7 and label 5 is empty, so with +3 in label 0 the
            // table fills five of its six columns.
            Assert.Equal(new[] { "+4", "+5", "+6", "+7", "" }, Enumerable.Range(1, 5).Select(step => Label("Label_EnhanceLevelStep_" + step)));
            selected.ChangingAbillityEnhanceLevel.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();
            Assert.False(selected.ChangingAbillityEnhanceLevel.activeSelf);
            // Forces the next success draw below the shown probability; it must run before the
            // press that sends the request.
            SeedSoThat(draw => draw < cost.Probability);
            Press("Button_Gold2");
            // 연출 도중에 결과 창을 누르면 결과를 곧 보인다 (그 누름으로는 닫히지 않는다)
            PopupEnhanceResult result = screen.PopupEnhanceResult;
            // The effect is still running here, so this click only skips ahead to the result.
            Assert.True(result.ing.activeSelf);
            Click(result);

            // The weapon goes from +2 to +3 on both server and client.
            Assert.Equal(3, Served(1013).enhanceLevel);
            Assert.Equal(3, Item(1013).enhanceLevel);
            Assert.True(next.AttackPower > now.AttackPower);
            Assert.Equal(next.AttackPower, Item(1013).TotalItemStatus.AttackPower);
            // The material is gone from both the server inventory and the client's.
            Assert.Null(Served(1002));
            Assert.Null(Item(1002));
            // Gold on the client and on the server character must both drop by exactly
            // EnhanceGold.
            Assert.Equal((gold - cost.EnhanceGold, gold - cost.EnhanceGold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.True(result.success.activeSelf);
            Assert.EndsWith(" +3", result.labelItemNameNext.text);
            Assert.True(result.gameObject.activeSelf);
            // 보인 지 1 초 안의 누름은 닫지 않고, 그 뒤의 누름이 닫는다
            Click(result);
            Assert.True(result.gameObject.activeSelf);
            // Passing the one-second guard lets the next click close the result.
            Seconds(1);
            Click(result);
            Assert.False(result.gameObject.activeSelf);
        }
    
        // 캐시 강화는 재료 없이, 실패 횟수만큼 깎인 값을 내고, 캐시 버튼이 보이는 대로 100% 성공한다 (표의 확률이라면 실패할 수가 나와도).
        [Fact]
        public void EnhancingWithCashPaysTheDiscountedCashAndSucceedsAsShown()
        {
            // Two failures give GetDiscountedCash(2, …) below its full price; this is set before
            // login so the client sees it.
            Served(1012).enhanceCount = 2;   // Work_WEAPON_Rare +6, 두 번 실패했다
            LogInAndSelect("1");
            OpenEnhance();
            int cash = AccountManager.Instance.Cash;

            Press(screen.itemList, 1012);
            EnhanceDiscoutButtonContents cashButton = (EnhanceDiscoutButtonContents)screen.PopupEnhanceSelectedItem.CashButton2;
            // Cash enhancing uses no material, so the item's own data fills the material argument.
            SlotData.EnhanceCostInfo cost = SlotData.GetEnhanceCost(Item(1012), Item(1012).itemData);
            int price = StaticFunctions.GetDiscountedCash(2, cost.EnhanceCash);
            Assert.True(price < cost.EnhanceCash);
            Assert.Equal(price.ToString(), cashButton.discountedLabel.text);
            Assert.Equal("100%", cashButton.labelProbability.text);
            Press("Button_Cash2");
            // Seeded between the press and the confirmation: draw ≥ probability would fail a table
            // roll, so success proves the cash path does not use it.
            SeedSoThat(draw => draw >= cost.Probability);
            Yes();
            // Four seconds let the result effect finish before the checks.
            Seconds(4);

            // The level goes from 6 to 7 and the count from 2 to 3, even though this attempt
            // succeeded.
            Assert.Equal((7, 3), (Served(1012).enhanceLevel, Served(1012).enhanceCount));
            Assert.Equal(7, Item(1012).enhanceLevel);
            // The discounted price, not EnhanceCash, leaves both the client and the account model.
            Assert.Equal((cash - price, cash - price), (AccountManager.Instance.Cash, Server.accountModel.cash));
            Assert.True(screen.PopupEnhanceResult.success.activeSelf);
            Assert.EndsWith(" +7", screen.PopupEnhanceResult.labelItemNameNext.text);
        }
    
        // 강화 이월 탭: 옮길 장비를 누르면 받을 수 있는 장비 (같은 부위, 낮은 강화) 가 재료 자리에 뜨고, 그것을 누르고 골드 버튼을 누른 뒤 확인하면
        // 받는 장비가 그 강화 수치가 되고, 내준 장비는 없어진다. 값은 골드 버튼이 보인 골드와 이월 재료 수다.
        [Fact]
        public void EnhanceSuccessionMovesTheLevelToTheChosenItemForTheShownGoldAndMaterials()
        {
            // The +6 necklace is the source. 2001 is a second necklace of the same item and
            // becomes the receiver.
            Served(1014).enhanceLevel = 6;                  // Work_NECK_Legendary
            GiveServerItem(2001, "Work_NECK_Legendary");
            LogInAndSelect("1");
            OpenEnhance();
            int gold = PlayerManager.Instance.gold;
            // Material count before the succession, for the two deltas at the end.
            int materials = InventoryManager.Instance.GetKeyCount(Constants.ITEM_SUCCESSION_MATERIAL);

            // The tab opens through its OnClick, and the frame that follows lets the lists
            // rebuild.
            screen.tabs[(int)UIEnhanceManager.TabMenuType.EnhanceSuccession].SendMessage("OnClick");
            Frames();
            Press(screen.itemList, 1014);
            // Only necklaces are offered as receivers, compared as sorted ids.
            Assert.Equal(new long[] { 1105, 2001 }, Shown(screen.PopupEnhanceSelectedItem.materialList).Select(slot => slot.UniqueId).OrderBy(id => id));   // 목걸이들
            Press(screen.PopupEnhanceSelectedItem.materialList, 2001);
            PopupEnhanceSelectedItem selected = screen.PopupEnhanceSelectedItem;
            // On this tab the gold button's probability label holds the material count, so both
            // labels parse as integers.
            int price = int.Parse(selected.GoldButton2.labelValue.text), used = int.Parse(selected.GoldButton2.labelProbability.text);
            Assert.Equal(Item(1014).GetEnhanceSuccessionCost(Item(2001).itemData).Gold, price);
            // The preview already shows the receiver at +6 before anything is sent.
            Assert.EndsWith(" +6", screen.labelResultEnhanceSuccessionGold.text);   // 이월 뒤의 받는 장비
            Press("Button_Gold2");
            Yes();
            Seconds(4);

            Assert.Equal(6, Served(2001).enhanceLevel);
            Assert.Equal(6, Item(2001).enhanceLevel);
            // The source necklace no longer exists on the server or the client.
            Assert.Null(Served(1014));
            Assert.Null(Item(1014));
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.Equal(materials - used, InventoryManager.Instance.GetKeyCount(Constants.ITEM_SUCCESSION_MATERIAL));
            Assert.Equal(materials - used, ServerInventory().Find(m => m.itemId == Constants.ITEM_SUCCESSION_MATERIAL).count);
            Assert.True(screen.PopupEnhanceResult.success.activeSelf);
            Assert.EndsWith(" +6", screen.PopupEnhanceResult.labelItemNameNext.text);
        }
    
        // 재료 등급 거르기: 장비를 누르고 창의 거르기 버튼, 등급을 누르면 그 등급의 재료만 남고 (거르기는 같은 재료를 다시 청한다: 부위를 가리지 않는다)
        // 거르기 글이 그 등급이 된다. 전체는 처음의 19 개 그대로다. 고르기 창은 닫기 버튼으로도 닫힌다.
        [Fact]
        public void TheMaterialGradeFilterLeavesOnlyMaterialsOfThePressedGrade()
        {
            LogInAndSelect("1");
            OpenEnhance();
            EnhanceMaterialPageListController materials = screen.enhanceMaterialPageList;
            Press(screen.itemList, 1013);   // Work_WEAPON_Rare +2
            // Copied before any filtering, so the final comparison sees the unfiltered list.
            List<SlotData> offered = screen.PopupEnhanceSelectedItem.MaterialDataList.ToList();
            Assert.Equal(19, offered.Count);   // 장착하지 않은 다른 장비 모두
            Click(screen.PopupEnhanceSelectedItem.buttonChangeFilter.transform);
            // Closing through the close button must hide the options without choosing a grade.
            Click(materials.filterOption.transform.Find("Button_CloseFilter"));
            Assert.False(materials.filterOption.activeSelf);

            Click(screen.PopupEnhanceSelectedItem.buttonChangeFilter.transform);
            Assert.True(materials.filterOption.activeSelf);
            Click(materials.filterOption.transform.Find("Low"));

            Assert.False(materials.filterOption.activeSelf);
            // One Low item per part, ids 1001 to 1006.
            Assert.Equal(new long[] { 1001, 1002, 1003, 1004, 1005, 1006 }, Shown(materials).Select(slot => slot.UniqueId).OrderBy(id => id));   // Work_*_Low, 부위마다
            Assert.Equal(EnhanceMaterialPageListController.FilterType.Low, screen.materialFilterType);
            Assert.Equal(Locale.Locale.Localize("UI.ItemGrade.Low"), materials.labelChangeFilter.text);

            Click(screen.PopupEnhanceSelectedItem.buttonChangeFilter.transform);
            Click(materials.filterOption.transform.Find("All"));
            // Equal on sequences also checks order, so All must bring back the first list in its
            // first order.
            Assert.Equal(offered.Select(slot => slot.UniqueId), screen.PopupEnhanceSelectedItem.MaterialDataList.Select(slot => slot.UniqueId));
        }

        // 화면이 막는 것: 강화 한계에 이른 장비, 재료 없는 골드 강화, 모자란 골드와 캐시, 모자란 이월 재료. 서버로는 아무것도 가지 않는다.
        [Fact]
        public void TheEnhanceScreenRefusesMaxedItemsMissingMaterialsAndShortMoney()
        {
            // At the Low grade's limit, pressing 1002 gives the max-level refusal.
            Served(1002).enhanceLevel = StaticDataManager.Instance.itemEnhancementLimit["Low"].EnhancementLimit;   // Work_HEAD_Low
            Served(1014).enhanceLevel = 6;                  // Work_NECK_Legendary
            GiveServerItem(2001, "Work_NECK_Legendary");
            // No succession material, so the last succession press can only be refused for
            // materials.
            ServerInventory().Find(m => m.itemId == Constants.ITEM_SUCCESSION_MATERIAL).count = 0;
            // Ten gold and no cash make both price buttons fail after a material is chosen.
            ServerCharacter("1").gold = 10;
            Server.accountModel.cash = 0;
            LogInAndSelect("1");
            OpenEnhance();
            // A JSON snapshot of the server inventory, compared at the end to show nothing
            // changed.
            string before = LitJson.JsonMapper.ToJson(ServerInventory());
            List<string> refused = new List<string>();

            Press(screen.itemList, 1002);
            // Each refusal is collected in order and compared with the expected keys at the end.
            refused.Add(Answered());
            // A maxed item never opens the selected-item popup.
            Assert.False(screen.PopupEnhanceSelectedItem.gameObject.activeSelf);
            Press(screen.itemList, 1013);
            Press("Button_Gold2");   // 재료를 고르지 않았다
            refused.Add(Answered());
            Press(screen.PopupEnhanceSelectedItem.materialList, 1003);
            Press("Button_Gold2");
            refused.Add(Answered());
            Press("Button_Cash2");
            refused.Add(Answered());
            // Closes the popup before the tab switch.
            Press("Button_Cancel");
            screen.tabs[(int)UIEnhanceManager.TabMenuType.EnhanceSuccession].SendMessage("OnClick");
            Frames();
            // Enough gold on both sides that only the missing succession material can stop the
            // request.
            ServerCharacter("1").gold = PlayerManager.Instance.gold = 1000000;
            Press(screen.itemList, 1014);
            Press(screen.PopupEnhanceSelectedItem.materialList, 2001);
            Press("Button_Gold2");
            refused.Add(Answered());

            Assert.Equal(new[] { "UI.Enhance.Error.MaxLevel", "UI.Enhance.CantEnhanceNoMaterial", "UI.SelectStage.NotEnoughRequestGold", "UI.SelectStage.NotEnoughRequestCash",
                "UI.Enhance.NotEnoughRequestEnhanceSuccessionMaterial" }, refused);
            Assert.Equal(before, LitJson.JsonMapper.ToJson(ServerInventory()));
            Assert.Equal(0, Server.accountModel.cash);
            // None of the refusals reached the network layer as an inventory request.
            Assert.DoesNotContain(log, line => line.Contains("Request Inventory/"));
        }
    
        // 화면이 보내지 않는 것을 서버도 받지 않는다: 한계까지 강화한 장비의 강화, 오팔 소켓의 다시 세공, 보석 자신을 재료로 한 공예,
        // 덜 강화한 슈페리어의 익스 조합, 보석과 오팔이 바뀐 흡수, 골드 없는 보석 해제. 아무것도 바뀌지 않는다.
        [Fact]
        public void TheOfflineServerRefusesItemWorkTheScreensRuleOut()
        {
            // Each change below sets up one rule for the server to enforce when the calls further
            // down reach it.
            Served(1002).enhanceLevel = StaticDataManager.Instance.itemEnhancementLimit["Low"].EnhancementLimit;   // Work_HEAD_Low
            Served(1014).gemSocketType = SocketType.Opal;
            GiveServerItem(2001, "Work_Socket_RUBY_Low", Constants.GEMCRAFTING_AVAILABLE_ENHANCEMENT_LEVEL);
            GiveServerItem(2002, "Work_Socket_OPAL_Low", Constants.COMBINE_EXSUPERIOR_OPALLEVEL);
            Served(1106).enhanceLevel = Constants.COMBINE_EXSUPERIOR_ABSORB_LEVEL;
            Served(1013).gemSocketType = SocketType.Ruby;
            Served(1013).gemSocketItemId = 1016;
            Served(1016).equipPart = (int)ItemData.Equip.PartType.SOCKET_CARVING;
            ServerCharacter("1").gold = 0;
            LogInAndSelect("1");
            // No screen is opened: the requests below go straight through InventoryManager.
            string before = LitJson.JsonMapper.ToJson(ServerInventory());
            InventoryManager inven = InventoryManager.Instance;

            inven.EnhanceItemWithGold(1002, 1003);
            inven.RequestSocketCarveCash(Item(1014));
            inven.Gemcrafting(2001, 2001);
            inven.RequestExUpgrade(1102, new List<long> { 1103, 1104, 1105 }, ItemData.ItemGrade.ExSuperior);
            inven.RequestExAbsorb(1106, 2002, 2001);
            inven.RequestUnequipGemSocket(1013);
            // A frame lets the mock server answer and log its errors.
            Frames();

            // "[Error] Request <이름> failed: <코드> <내용>"
            List<string> refused = log.FindAll(line => line.StartsWith("[Error] Request Inventory/")).ConvertAll(line => line.Split(' ')[2] + " " + line.Split(' ')[4]);
            int limit = KritikaMobile.Network.Mock.MockItemNetworkHandler.ErrorLimit;
            // "[Error] Request Inventory/Enhance failed: 7 text" splits on spaces into the name at
            // index 2 and the code at index 4.
            Assert.Equal(new[] { "Inventory/Enhance " + limit, "Inventory/SocketCarving " + KritikaMobile.Network.Mock.MockItemNetworkHandler.ErrorDefault,
                "Inventory/GemCrafting " + (int)UISocketManager.ErrorType.NotEnoughEnhMaterial, "Inventory/Ex/Upgrade " + limit, "Inventory/Ex/Absorb " + limit,
                "Inventory/UnequipGemSocket " + (int)UISocketManager.ErrorType.NotEnoughGold }, refused);
            Assert.Equal(before, LitJson.JsonMapper.ToJson(ServerInventory()));
            // The refused cash carving leaves the account's cash at 1000.
            Assert.Equal(1000, Server.accountModel.cash);
        }
    }
}
