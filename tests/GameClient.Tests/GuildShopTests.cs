using System.Linq;
using KritikaMobile.Network.Mock;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 길드 화면의 상점 (GuildShopManager: Guild/ProductList, Guild/ProductBuy) 과 보급 (PopupGuildSupplies: Guild/Supply)
    public class GuildShopTests : GuildTestBase
    {
        static UIGuildManager Screen => UIGuildManager.Instance;

        static GuildShopManager Shop => Screen.shop.GetComponent<GuildShopManager>();

        // 길드 상점 포인트 (GSP) 를 가진 Gradi 가 Ripper 의 길드에 들어 있고, 길드 화면의 상점 버튼을 누른다.
        void OpenShop(int gsp)
        {
            MockModeRecords.AddItem(ServerCharacter("1"), Constants.ITEM_GSP, gsp);
            MakeGuild("2", "Rippers", "1");
            OpenGuild("1");
            Assert.Equal("Button_GuildShop", Screen.button_0.name);
            Click(Screen.button_0);
            Assert.True(Screen.shop.activeSelf);
        }

        static GuildShopContent Product(string productId)
        {
            return Shop.guildShopListController.GetComponentsInChildren<GuildShopContent>().Single(row => row.productInfo.ProductId == productId);
        }

        int ServerCount(string itemId) => MockModeRecords.ItemCount(ServerCharacter("1"), itemId);

        [Fact]
        public void TheGuildShopSellsForGuildPointsAndThenWaitsItsCoolTime()
        {
            OpenShop(500);
            // 길드 레벨로 살 수 있는 것이 먼저, 요구 레벨이 높은 것부터: 잠긴 것은 뒤에
            string[] shown = Shop.guildShopListController.GetComponentsInChildren<GuildShopContent>().Select(row => row.productInfo.ProductId).ToArray();
            Assert.Equal(new[] { "GuildShop_HPPotion", "GuildShop_BronzeKey", "GuildShop_Work_WEAPON_Middle" }, shown);
            int potions = ServerCount("HPPotion");

            Click(Product("GuildShop_HPPotion").gameObject);
            Assert.True(Shop.guildShopItemInfo.gameObject.activeSelf);
            Assert.False(Shop.guildShopItemInfo.lockObject.activeSelf);
            Click("Button_Buy0");   // 한 개 (5 병)
            AnswerPopup("Button_Yes");
            Frames();

            Assert.Equal(400, ServerCount(Constants.ITEM_GSP));
            Assert.Equal(potions + 5, ServerCount("HPPotion"));
            Assert.Equal(400, PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint);
            Assert.Equal(potions + 5, (int)InventoryManager.Instance.GetItemData(ItemData.InventoryTabType.EQUIPMENT_TAB, 1).StackCount);
            // 다시 살 수 있을 때까지 (24 시간) 잠긴다
            Assert.True(Shop.guildShopItemInfo.lockObject.activeSelf);
            Assert.True(Product("GuildShop_HPPotion").nextAvailableTime > System.DateTime.UtcNow.AddHours(23));

            ReopenGuild();   // 서버가 산 시각을 돌려준다 (Guild/ProductList)
            Click(Screen.button_0);
            Click(Product("GuildShop_HPPotion").gameObject);
            Assert.True(Shop.guildShopItemInfo.lockObject.activeSelf);
        }

        [Fact]
        public void TheGuildShopRefusesTooFewPointsATripleBuyBelowItsVipLevelAndLockedProducts()
        {
            OpenShop(50);

            Click(Product("GuildShop_HPPotion").gameObject);
            Click("Button_Buy0");
            Assert.Equal("UI.Guild.Error.NotEnoughGSP", PopupMessage());
            AnswerPopup("Button_Confirm");
            Click("Button_Buy2");   // 세 개 사기는 VIP 7 부터
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Guild.Error.VipRequired"), Constants.GUILDSHOP_TRIPLE_VIP_LIMIT), PopupMessage());
            AnswerPopup("Button_Confirm");
            Assert.Equal(50, ServerCount(Constants.ITEM_GSP));

            Click(Product("GuildShop_BronzeKey").gameObject);   // 한 번만 살 수 있는 것: 두 개, 세 개 사기는 없다
            Assert.False(Shop.guildShopItemInfo.buyButtons[1].GetComponent<UIButton>().isEnabled);
            Assert.Equal("UI.Guild.Shop.Purchase.Disable", Shop.guildShopItemInfo.buyButtons[1].labelTitle.text);

            GuildShopContent locked = Product("GuildShop_Work_WEAPON_Middle");   // 길드 2 레벨부터
            Assert.True(locked.locked);
            Click(locked.gameObject);
            Assert.True(Shop.guildShopItemInfo.lockObject.activeSelf);
        }

        // 보급: 길드원이 교환 창의 보급 탭에서 K 코인 (초월 귀걸이를 팔아 받는다) 으로 보급품과 길드 상점 포인트를 사고, 보급 창이 가진 보급품과
        // 길드의 보급품을 보이며, 1 개 내기와 전부 내기가 그만큼 길드에 준다. 가진 것보다 많이 내는 버튼은 잠긴다.
        [Fact]
        public void SuppliesBoughtWithKCoinsGoFromTheMemberToTheGuild()
        {
            MakeGuild("2", "Rippers", "1");
            LogInAndSelect("1");
            UIInventoryManager inventory = OpenInventory();
            Click(Button<PopupItemInfoButton_Sell>(Tap(inventory, 1103).rightItem));   // Work_EAR_Superior: K 코인 60 개
            Click(inventory.popupRequestSell.transform.Find("Button_Sell"));
            Yes();
            ReopenGuild();

            Click("Button_Supply");
            PopupGuildSupplies supplies = Object.FindObjectOfType<PopupGuildSupplies>();
            Seconds(1);   // 두 글은 플레이어 정보가 1 초마다 고친다
            Assert.Equal(("0", "0"), (supplies.labelMySupplies.text, supplies.labelGuildTotalSupplies.text));
            Assert.True(supplies.supplyButtonLockList.All(l => l.activeSelf));

            // 보급품 사기 버튼: 보급 창을 닫고 교환 창을 그 보급 탭 (둘째 탭) 으로 연다. 길드 아이템 (보급품, 길드원에게는 길드 상점 포인트) 이
            // 다른 교환처럼 등급으로 값을 매긴 K 코인 (Low: 10 개) 에 있다.
            Click("Button_BuySupply");
            Assert.False(supplies.gameObject.activeSelf);
            PopupTradeWindow trade = PopupTradeWindow.GetTradePopup();
            Assert.True(trade.gameObject.activeSelf);
            Assert.Equal(new[] { false, true, false, false }, trade.tabs.Select(tab => tab.value));
            TradeContent Offer(string itemId) => trade.tradeItemListController.GetComponentsInChildren<TradeContent>().Single(row => row.productInfo.itemId == itemId);
            Assert.Equal(new[] { Constants.ITEM_GUILD_SUPPLIES, Constants.ITEM_GSP }, trade.tradeItemListController.GetComponentsInChildren<TradeContent>().Select(row => row.productInfo.itemId));
            Assert.Equal(("KCOIN", 10), (Offer(Constants.ITEM_GUILD_SUPPLIES).productInfo.materialList.Single().itemId, Offer(Constants.ITEM_GUILD_SUPPLIES).productInfo.materialList.Single().amount));
            foreach (string bought in new[] { Constants.ITEM_GUILD_SUPPLIES, Constants.ITEM_GUILD_SUPPLIES, Constants.ITEM_GSP })
            {
                Click(Offer(bought).transform.Find("Button_Trade"));
                Click(trade.popupConfirm.transform.Find("Button_Confirm"));
            }
            Assert.Equal((30, 2, 1), (Held("KCOIN"), Held(Constants.ITEM_GUILD_SUPPLIES), Held(Constants.ITEM_GSP)));
            Assert.Equal(1, ServerMember("1").guildStorePoint);
            Assert.Equal("30", trade.kCoinCount.text);

            Click("Button_Supply");
            Seconds(1);
            Assert.Equal(("2", "0"), (supplies.labelMySupplies.text, supplies.labelGuildTotalSupplies.text));
            Assert.Equal(new[] { false, true, true, false }, supplies.supplyButtonLockList.Select(l => l.activeSelf));
            Assert.Equal(0, Server.modeRecords.guilds.Single().guildSupplies);
            Click(GameObject.Find("1Up"));
            Assert.Equal((1, 1, 1), (Server.modeRecords.guilds.Single().guildSupplies, ServerMember("1").supplies, Held(Constants.ITEM_GUILD_SUPPLIES)));
            Seconds(1);
            Assert.Equal(("1", "1"), (supplies.labelMySupplies.text, supplies.labelGuildTotalSupplies.text));

            Click(GameObject.Find("MaxUp"));   // 가진 것 모두
            Assert.Equal(2, Server.modeRecords.guilds.Single().guildSupplies);
            Assert.Equal(0, InventoryManager.Instance.GetKeyCount(Constants.ITEM_GUILD_SUPPLIES));
            Seconds(1);
            Assert.Equal(("0", "2"), (supplies.labelMySupplies.text, supplies.labelGuildTotalSupplies.text));
            GuildSuppliesRankListContents row = supplies.GetComponentsInChildren<GuildSuppliesRankListContents>().Single();
            Assert.Equal(("1", "Gradi", "2"), (row.labelRank.text, row.labelName.text, row.labelSupplies.text));
            Assert.True(supplies.supplyButtonLockList.All(l => l.activeSelf));
            Click(supplies.transform.Find("Button_Close").gameObject);
            Assert.False(supplies.gameObject.activeSelf);
        }
    }
}
