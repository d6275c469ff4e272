using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Mock;
using KritikaMobile.Network.Model;
using LitJson;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 메테오 화면의 일 (강화, 조합, 진화, 재감정, 판매, 장착) 이 InventoryManager 를 거쳐 서버에서 규칙대로 계산되고 돌아오는지.
    public class MeteorTests : ItemScreenTest
    {
        static InventoryManager Inven => InventoryManager.Instance;

        static SlotData Meteor(long id) => Inven.GetItemData(Tab.METEOR_TAB, id);

        static new InventoryModel Served(long id) => Server.accountModel.meteorList.Find(m => m.id == id);

        // 관리 탭: 메테오를 누르면 정보 창이 뜬다. 잠금 버튼은 서버에서 잠그고 다시 누르면 풀며, 창을 누르면 닫힌다. 정보 창의 강화 버튼을 누른 뒤
        // 창 (강화 대상 자리) 을 누르면 강화를 그만둔다. 강화 버튼, 재료를 누르면 확인 창이 뜬다. 모두 강화를 누르면 미리 보기 창이 오를 레벨을 보이고,
        // 그 강화 버튼을 누르면 재료를 쓰고 미리 보인 레벨이 된다.
        [Fact]
        public void EnhancingThroughTheConfirmAndPreviewSpendsEveryMatchingMaterialAndReachesThePreviewedLevel()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Meteor", () => UIMeteorManager.IsInit);
            MeteorSlotController slots = UIMeteorManager.Instance.meteorSlot;
            MeteorListManagerController manager = UIMeteorManager.Instance.meteorListManager;
            MeteorItemListController list = manager.listController;
            PopupMeteorInfo info = slots.popupMeteorInfo;
            PopupConfirmMeteorEnhance confirm = slots.popupConfirmEnhanceMeteor;
            PopupMeteorEnhancePreview preview = confirm.popupMeteorEnhancePreview;

            Press(list, 1033);   // Work_Meteor_Normal_Low 0 레벨
            Assert.True(info.gameObject.activeSelf);
            GameObject locked = info.buttonLock.transform.Find("sprOn").gameObject;   // 잠긴 메테오의 버튼 모양
            Assert.False(locked.activeSelf);
            Click(info.buttonLock.transform);
            Assert.Equal((true, true, true), (Served(1033).isLock, Meteor(1033).isLock, locked.activeSelf));
            Click(info.buttonLock.transform);
            Assert.Equal((false, false, false), (Served(1033).isLock, Meteor(1033).isLock, locked.activeSelf));
            Click(info.transform);
            Assert.False(info.gameObject.activeSelf);

            Press(list, 1033);
            Click(info.buttonArr[2].transform);   // 강화
            Assert.Equal(MeteorListManagerController.InvenMode.EnhanceSelectMaterial, manager.mode);
            Click(info.transform);
            Assert.False(info.gameObject.activeSelf);
            Assert.Equal(MeteorListManagerController.InvenMode.Manage, manager.mode);

            Press(list, 1033);
            Click(info.buttonArr[2].transform);
            Press(list, 1032);   // 같은 것
            Assert.True(confirm.gameObject.activeSelf);
            Assert.NotEmpty(confirm.message.text);
            Assert.True(confirm.enhanceAllButton.isEnabled);   // 일반 메테오 재료는 모두 강화할 수 있다
            Click(confirm.transform.Find("Button_EnhanceAll"));
            Assert.False(confirm.gameObject.activeSelf);
            Assert.True(preview.gameObject.activeSelf);
            string shown = preview.labelLevel.text;
            Click(preview.transform.Find("Button_Enhance"));

            // 재료는 같은 종류, 같은 레벨의 장착 안 한 1032 와 1034: 두 재료의 경험치로 1 레벨이 되고 나머지가 남는다
            List<MeteorLevelData> rows = StaticDataManager.Instance.meteorStatusData["Normal_Low"].MeteorLevelDataList;
            int left = 2 * rows[0].MaterialExp - rows[0].NextLevelExp;
            Assert.Equal("+ 1", shown);
            Assert.False(preview.gameObject.activeSelf);
            Assert.Equal((1, left), (Meteor(1033).level, Meteor(1033).exp));
            Assert.Equal((1, left), (Served(1033).level, Served(1033).exp));
            Assert.Null(Meteor(1032));
            Assert.Null(Meteor(1034));
            Assert.Null(Served(1032));
            Assert.Null(Served(1034));
            Assert.NotNull(Served(1043));   // 같은 종류라도 장착한 것은 재료가 아니다
        }

        // 메테오 화면에 보인 칸 (UI/ItemSlot)
        static new List<ItemSlot> Shown(Component list) => new List<ItemSlot>(list.GetComponentsInChildren<ItemSlot>()).FindAll(slot => slot.itemSlotInfo != null);

        // 로비의 메테오 버튼이 여는 화면 (씬 Meteor, UIMeteorManager): 조합 탭에서 마지막 레벨의 같은 등급 둘을 누르고 조합 버튼을 누르면, 결과 창이 새 메테오를 보이고 골드를 낸다.
        [Fact]
        public void CombiningOnTheMeteorScreenShowsTheNewMeteorAndPaysTheGold()
        {
            foreach (long id in new long[] { 1033, 1034 }) Served(id).level = 10;   // 마지막 레벨
            LogInAndSelect("1");
            int gold = PlayerManager.Instance.gold;
            List<long> before = Server.accountModel.meteorList.ConvertAll(m => m.id);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_METEOR);
            RunUntil(() => UIMeteorManager.IsInit, 10, "the meteor screen");
            Frames();
            UIMeteorManager screen = UIMeteorManager.Instance;
            MeteorItemListController list = screen.meteorListManager.listController;
            PopupMeteorCombineSelectmaterial select = screen.meteorCombine.popupSelectMaterial;

            screen.tabs[1].SendMessage("OnClick");   // 조합 탭: 장착 안 한 마지막 레벨의 메테오만
            Assert.Equal(new long[] { 1033, 1034 }, Shown(list).Select(slot => slot.itemSlotInfo.UniqueId).OrderBy(id => id));
            Shown(list).Find(slot => slot.itemSlotInfo.UniqueId == 1033).SendMessage("OnClick");   // 대상을 고른 창은 취소하면 닫힌다
            select.transform.Find("Button_Cancel").SendMessage("OnClick");
            Assert.False(select.gameObject.activeSelf);
            foreach (long id in new long[] { 1033, 1034 })   // 대상, 재료
                Shown(list).Find(slot => slot.itemSlotInfo.UniqueId == id).SendMessage("OnClick");
            List<string> expected = Shown(select.resultListController).ConvertAll(slot => slot.itemSlotInfo.itemData.Id);
            Assert.Equal(StaticDataManager.Instance.gambleBoxData.GambleBoxList.Find(box => box.Id == "MeteorCombine_Low").RequiredGold, select.fee);
            select.transform.Find("Button_Combine").SendMessage("OnClick");
            Frames();
            for (int second = 0; second < 4; second++) EngineHost.Frame(1f);   // 3 초의 연출 뒤에 결과

            InventoryModel made = Server.accountModel.meteorList.Find(m => !before.Contains(m.id));
            Assert.Equal(before.Count - 1, Server.accountModel.meteorList.Count);
            Assert.Contains(made.itemId, expected);
            Assert.Equal(made.itemId, Meteor(made.id).itemData.Id);
            Assert.Null(Meteor(1033));
            Assert.Null(Meteor(1034));
            Assert.Null(Served(1033));
            Assert.Null(Served(1034));
            Assert.True(screen.popupCombineResult.gameObject.activeSelf);
            Assert.Equal(made.id, screen.popupCombineResult.itemSlot.itemSlotInfo.UniqueId);
            Assert.Contains(Meteor(made.id).itemData.Name, screen.popupCombineResult.detailInfo.LabelName.text);
            Assert.True(screen.IsNewMeteor(made.id));
            Assert.Empty(Shown(list));   // 새 메테오는 0 레벨이라 조합 목록에 없다
            Assert.Equal((gold - select.fee, gold - select.fee), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
        }

        static int HeldByAccount(string itemId) => Server.accountModel.petTicketList.Find(m => m.itemId == itemId).count;

        // 재감정 탭 (슈페리어 메테오만 보인다) 에서 메테오를 누르면 뜨는 값 버튼
        MeteorReidentifyController OpenReidentify(long meteor)
        {
            OpenFromLobby("Button_Meteor", () => UIMeteorManager.IsInit);
            UIMeteorManager screen = UIMeteorManager.Instance;
            screen.tabs[3].SendMessage("OnClick");
            Assert.Equal(new long[] { 1302 }, Shown(screen.meteorListManager.listController).Select(slot => slot.itemSlotInfo.UniqueId));   // Work_Meteor_Normal_Superior
            Press(screen.meteorListManager.listController, meteor);
            Assert.True(screen.meteorReidentify.popupReidentifyControl.activeSelf);
            return screen.meteorReidentify;
        }

        // 값 버튼을 누르고 묻는 상자에 예
        static void Pay(MeteorReidentifyController reidentify, string button)
        {
            Click(reidentify.popupReidentifyControl.transform.Find(button));
            Yes();
        }

        // 가진 것이 값에 모자랄 때까지 그 버튼으로 재감정한다 (번마다 값만큼 낸다). 재감정한 번 수를 돌려준다.
        static int SpendAll(MeteorReidentifyController reidentify, string button, Func<int> held, int price)
        {
            int times = 0;
            for (int left = held(); left >= price; left -= price, times++)
            {
                Pay(reidentify, button);
                Assert.Equal(left - price, held());
            }
            return times;
        }

        // 재감정권, 캐시, 마오 코인 버튼을 누르고 확인하면 버튼이 보인 값 (MeteorPriceData 의 첫 값, 상수의 MeteorIdentify 마오 코인) 을 내고
        // 감정 능력치를 새로 뽑는다. 결과 창이 그 메테오를 보이고, 재감정권 수는 화면 위에 보인다.
        [Fact]
        public void ReidentifyingASuperiorMeteorWithATicketKaratOrMaoCoinsPaysTheShownPrice()
        {
            LogInAndSelect("1");
            int tickets = HeldByAccount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET), coins = HeldByAccount(StaticdataConstants.MAO_COIN), cash = Server.accountModel.cash;
            MeteorReidentifyController reidentify = OpenReidentify(1302);
            UIMeteorManager screen = UIMeteorManager.Instance;
            List<MeteorPriceData.MeteorIdentify.MeteorPriceTable.CategoryPriceList> prices = StaticDataManager.Instance.MeteorPriceTable.MeteorIdentifyList[0].MeteorPriceTableList[0].MeteorCategoryPriceList;
            int ticket = prices.Find(p => p.PriceCategory == ItemData.PriceCategoryType.ReidentifyValuation_Ticket).Price, karat = prices.Find(p => p.PriceCategory == ItemData.PriceCategoryType.CASH).Price;
            int coin = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(row => row.Type == ConstantsData.MaoCoinType.MeteorIdentify).Count;
            Assert.Equal((ticket.ToString(), karat.ToString(), coin.ToString()), (reidentify.labelUseTicket.text, reidentify.labelUseCash.text, reidentify.labelUseMaoCoin.text));
            Assert.Equal(Locale.Locale.Localize("UI.Meteor.IdentifySkill." + Meteor(1302).itemSkillId[0]), reidentify.labelCurrentIdentify.text);

            foreach (string button in new[] { "Button_Ticket", "Button_Cash", "Button_MaoCoin" })
                Pay(reidentify, button);
            Seconds(5);

            Assert.Equal(3, Served(1302).reidentifyCount);
            Assert.Equal(3, Meteor(1302).reidentifyCount);
            Assert.Equal(JsonMapper.ToJson(Served(1302).identifyInfo), JsonMapper.ToJson(Meteor(1302).identifyInfo));
            Assert.Equal((tickets - ticket, coins - coin, cash - karat), (HeldByAccount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET), HeldByAccount(StaticdataConstants.MAO_COIN), Server.accountModel.cash));
            Assert.Equal((tickets - ticket).ToString(), screen.enhanceSuccessionLabel.text);
            Assert.Equal((coins - coin).ToString(), reidentify.labelMaoCoinInfo.text);
            Assert.Equal(cash - karat, AccountManager.Instance.Cash);
            Assert.True(screen.popupCombineResult.gameObject.activeSelf);
            Assert.Equal(1302, screen.popupCombineResult.itemSlot.itemSlotInfo.UniqueId);
            Assert.Equal(1302, reidentify.target.UniqueId);   // 결과 뒤에도 그 메테오가 골라져 있다
        }

        // 가진 것이 값에 모자라면 버튼은 묻지 않고 알린다: 재감정권과 마오 코인은 써서 다 떨어진 뒤에, 캐시는 알림의 예가 캐시 목록을 연다.
        [Fact]
        public void TheReidentifyButtonsRefuseWhenTheTicketsCoinsOrKaratsHeldFallShort()
        {
            LogInAndSelect("1");
            MeteorReidentifyController reidentify = OpenReidentify(1302);
            int ticket = int.Parse(reidentify.labelUseTicket.text), coin = int.Parse(reidentify.labelUseMaoCoin.text), karat = int.Parse(reidentify.labelUseCash.text);
            int count = SpendAll(reidentify, "Button_Ticket", () => HeldByAccount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET), ticket)
                + SpendAll(reidentify, "Button_MaoCoin", () => HeldByAccount(StaticdataConstants.MAO_COIN), coin)
                + SpendAll(reidentify, "Button_Cash", () => Server.accountModel.cash, karat);
            Seconds(5);
            string before = JsonMapper.ToJson(Server.accountModel);
            List<string> refused = new List<string>();

            foreach (string button in new[] { "Button_Ticket", "Button_MaoCoin" })
            {
                Click(reidentify.popupReidentifyControl.transform.Find(button));
                refused.Add(Answered());
            }
            Click(reidentify.popupReidentifyControl.transform.Find("Button_Cash"));
            refused.Add(Shown().message);
            Yes();

            Assert.Equal(new[] { "UI.Enhance.NotEnoughReidentifyValuationTicket", "UI.SelectStage.NotEnoughMaoCoin", "UI.SelectStage.NotEnoughRequestCash" }, refused);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupFunctionallyList>());   // 캐시 목록
            Assert.Equal(before, JsonMapper.ToJson(Server.accountModel));
            Assert.Equal(count, Served(1302).reidentifyCount);
        }

        // 메테오 화면에 들어오면 메테오 캐럿 패키지 (UI/Panel_Package_Meteor, KARAT_METEOR) 가 뜬다: 값과 구성품. 닫은 창은 화면의 패키지 버튼이 다시 열고,
        // 사기는 값을 묻고, 예를 누르면 캐럿으로 산다.
        [Fact]
        public void TheMeteorScreensKaratPackageOpensOnEntryAndAgainByItsButtonAndIsBoughtWithKarat()
        {
            LogInAndSelect("1");
            int gold = ServerCharacter("1").gold;
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_METEOR);
            RunUntil(() => UIMeteorManager.IsInit, 10, "the meteor screen");
            Frames();
            PopupKaratPackage package = UnityEngine.Object.FindObjectsOfType<PopupKaratPackage>().Single();
            Assert.Equal("300", package.labelPrice.text);
            Assert.Equal(new[] { Constants.ITEM_GOLD_PACK_1K_STRING, StaticdataConstants.LAPIS }, package.itemListController.itemSlotList.Where(slot => slot.gameObject.activeInHierarchy).Select(slot => slot.itemInfo.Id));
            package.transform.Find("Button_Close").SendMessage("OnClick");
            Assert.False(package.gameObject.activeSelf);
            GameObject.Find("Button_package").SendMessage("OnClick");
            Assert.True(package.gameObject.activeSelf);

            package.transform.Find("Button_Buy").SendMessage("OnClick");
            Frames();
            UnityEngine.Object.FindObjectOfType<Popup>().buttonYes.SendMessage("OnClick");
            Frames();
            Assert.Equal((700, 700), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal((gold + 50000, gold + 50000), (ServerCharacter("1").gold, PlayerManager.Instance.gold));
        }

        // 관리 탭의 목록은 다른 캐릭터가 장착한 메테오를 빼고 보인다: 모두 보기 버튼을 누르면 그것도 보이고, 거르기 버튼과 스페셜을 누르면
        // 스페셜 메테오만 남는다. 로비 버튼은 로비로 돌아간다.
        [Fact]
        public void TheMeteorListShowsOtherCharactersMeteorsByItsButtonAndKeepsThePressedType()
        {
            LogInAndSelect("2");
            OpenFromLobby("Button_Meteor", () => UIMeteorManager.IsInit);
            MeteorListManagerController manager = UIMeteorManager.Instance.meteorListManager;
            long[] Listed() => Shown(manager.listController).Select(slot => slot.itemSlotInfo.UniqueId).OrderBy(id => id).ToArray();
            Assert.Equal(new long[] { 1032, 1033, 1034, 1035, 1036, 1037, 1301, 1302 }, Listed());   // 1042, 1043 은 1 번 캐릭터가 장착했다

            Click(manager.labelShowAllButton.transform.parent);
            Assert.Equal(Server.accountModel.meteorList.Select(m => m.id).OrderBy(id => id), Listed());
            Assert.Equal(Locale.Locale.Localize("UI.Meteor.Button.ShowAll"), manager.labelShowAllButton.text);
            Click(manager.labelChangeFilter.transform.parent);
            Assert.True(manager.filterOption.activeSelf);
            Click(manager.filterOption.transform.Find("Special"));

            Assert.False(manager.filterOption.activeSelf);
            Assert.Equal(new long[] { 1035, 1036, 1042 }, Listed());
            Assert.Equal(Locale.Locale.Localize("UI.Meteor.Filter.Special"), manager.labelChangeFilter.text);
            Press("Button_GoLobby");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
        }

        // 세트 버튼: VIP 0 인 계정에게 세트 2 (VIP 2), 3 (VIP 6) 은 청하지 않고 VIP 안내를 띄우며 지금 세트 (1) 의 버튼을 다시 켠다. 안내는 누르면 닫힌다.
        // 지금 세트의 버튼은 서버에 청해 그대로 둔다. 도움말 버튼은 도움말 창을 연다.
        [Fact]
        public void TheSetButtonsRefuseTheSetsAboveTheAccountsVipLevelWithTheirNotice()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Meteor", () => UIMeteorManager.IsInit);
            UIMeteorManager screen = UIMeteorManager.Instance;
            Press("Button_Help");
            Assert.True(screen.helpPopup.activeSelf);
            Click(screen.helpPopup.transform.Find("Button_Close"));
            Assert.False(screen.helpPopup.activeSelf);
            Assert.Equal(0, (int)AccountManager.Instance.vipLevel);

            foreach (int set in new[] { 2, 3 })
            {
                Press("Button_Set" + set);
                Assert.True(screen.meteorSetVipTooltip.activeSelf);
                Assert.Equal(Locale.Locale.Localize("UI.Meteor.Vip.Set" + set), screen.meteorSetVipLabel.text);
                Assert.Equal(new[] { true, false, false }, screen.meteorSetButtons.Select(button => button.value));
                Click(screen.meteorSetVipTooltip.transform);
                Assert.False(screen.meteorSetVipTooltip.activeSelf);
                Assert.Equal(1, ServerCharacter("1").meteorSet);   // 서버는 VIP 를 보지 않는다: 청하지 않았다
            }
            Press("Button_Set1");

            Assert.False(screen.meteorSetVipTooltip.activeSelf);
            Assert.Equal((1, 1), (ServerCharacter("1").meteorSet, PlayerManager.Instance.currentCharacterInfo.meteorSet));
            Assert.DoesNotContain(log, line => line.StartsWith("[Error]"));
            Assert.Equal(new long[] { 1042, 1043 }, Inven.GetMeteorEquipments().ConvertAll(m => m.UniqueId).OrderBy(id => id));
        }

        [Fact]
        public void TheServerRefusesWhatTheMeteorScreensRuleOutAndChangesNothing()
        {
            Served(1037).isLock = true;
            foreach (long id in new long[] { 1033, 1034, 1035 }) Served(id).level = 10;   // 마지막 레벨
            ServerCharacter("1").gold = 999;   // MeteorCombine_Low 는 1000
            Server.accountModel.cash = 5;      // 재감정은 10
            Server.accountModel.petTicketList.Find(m => m.itemId == Constants.ITEM_REIDENTIFY_REVALUATION_TICKET).count = 0;
            LogInAndSelect("1");
            string before = JsonMapper.ToJson(Server.accountModel.meteorList);

            Inven.SellMeteor(1037);                                     // 잠근 메테오
            Frames();
            Inven.EnhanceMeteor(Meteor(1032), Meteor(1037), false);     // 대상보다 높은 등급의 재료
            Frames();
            Inven.CombineMeteor(Meteor(1033), Meteor(1032));            // 재료가 마지막 레벨이 아니다
            Frames();
            Inven.CombineMeteor(Meteor(1033), Meteor(1034));            // 골드가 모자란다
            Frames();
            Inven.EvolutionMeteor(Meteor(1035), Meteor(1036));          // 재료가 진화 상자의 RequiredItemId (1301 의 것) 가 아니다
            Frames();
            Inven.IdentifyMeteorWithTicket(1042);                       // 재감정권이 없다
            Frames();
            Inven.IdentifyMeteorWithCash(1042);                         // 캐시가 모자란다
            Frames();
            Inven.EquipMeteor(1032, 6);                                 // 6 번 칸은 마스터 10 레벨에 열린다
            Frames();
            Inven.EquipMeteor(1301, 3);                                 // 진화 메테오는 장착하지 않는다
            Frames();

            List<string> refused = log.FindAll(line => line.StartsWith("[Error] Request Meteor/"));
            // "[Error] Request <이름> failed: <코드> <내용>"
            int no = MockItemNetworkHandler.ErrorDefault;
            Assert.Equal(new[] { "Meteor/Sell " + no, "Meteor/LevelUp " + no, "Meteor/Combine " + no, "Meteor/Combine " + MockItemNetworkHandler.ErrorNotEnoughGold,
                "Meteor/Evolution " + no, "Meteor/Identify " + MockItemNetworkHandler.ErrorNotEnoughItem, "Meteor/Identify " + MockItemNetworkHandler.ErrorNotEnoughCash,
                "Meteor/Equip " + no, "Meteor/Equip " + no },
                refused.ConvertAll(line => line.Split(' ')[2] + " " + line.Split(' ')[4]));
            Assert.Equal(before, JsonMapper.ToJson(Server.accountModel.meteorList));
            Assert.Equal(999, ServerCharacter("1").gold);
            Assert.Equal(999, PlayerManager.Instance.gold);
            Assert.Equal(5, Server.accountModel.cash);
            Assert.Equal(Server.accountModel.meteorList.Count, Inven.GetAll(Tab.METEOR_TAB).Count);
            Assert.True(Meteor(1037).isLock);
            Assert.Equal(0, Meteor(1032).level);
            Assert.False(Meteor(1032).IsEquipped);
            Assert.False(Meteor(1301).IsEquipped);
        }
    }
}
