/*
 * Tests the pet screen through its own controls: each test logs in offline through the base class,
 * loads the pet scene, sends "OnClick" to buttons, toggles and popups found by name, and runs
 * frames so the offline server's replies arrive. After each action it checks that the mock
 * server's account model and the client managers (InventoryManager, PlayerManager, AccountManager)
 * hold the same result. The helpers share the screen field, which OpenPetScreen or a lobby entry
 * sets, and most lookups with GameObject.Find only work while the pet scene is active. Tests that
 * need other starting state edit the mock database before LogInAndSelect, so the login loads the
 * edited values. Dispose leaves through the lobby button before the base class fails the test on
 * any exception the game logged.
 */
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
    // 로비의 펫 버튼이 여는 펫 화면 (씬 Pet, UIPetManager) 의 탭: 소환, 관리 (골드·장비 교육, 강화와 초월 강화, 강화 단계 표와 라피스 안내, 부활과 부활 창, 스킬 창, 칸 열기, 잠금), 조합, 익스 슈페리어 펫 목록, 도감과 세트 목록.
    public class PetTests : OfflineGameTest
    {
        /// <summary>
        /// Set by OpenPetScreen or by the tests that enter through the lobby. It stays null in a
        /// test that never opens the screen, and Dispose checks for that before it presses the
        /// lobby button.
        /// </summary>
        UIPetManager screen;

        /// <summary>
        /// Every caller logs in and selects a character first. The scene is loaded straight away,
        /// without the lobby in front, and the screen singleton is cached only after IsInit and
        /// three more frames.
        /// </summary>
        void OpenPetScreen()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_PET, null, true, false, null);   // UILobbyManager 의 Button_Pet
            // If the screen never reports IsInit within 10 frames, the test fails and the message
            // carries the whole game log.
            RunUntil(() => UIPetManager.IsInit, 10, "the pet screen");
            Frames();
            // Read only after the extra frames, so any list slots and pages the screen builds
            // after init already exist for the first ShownPet or OpenTab.
            screen = UIPetManager.Instance;
        }

        // 화면을 나갈 때처럼 로비로 돌아간다: 펫 칸들은 펫 화면이 있는 동안 꺼지면서 인벤토리의 잠금 알림을 놓는다.
        public override void Dispose()
        {
            // The finally block makes base.Dispose run even when the lobby button is missing and
            // SendMessage throws on the null that Find returns. base.Dispose restores the engine
            // log and raises any logged exceptions.
            try
            {
                // screen being null means the pet screen was never opened, and IsInit being false
                // means it is gone, so only a pet screen that is still open is left through its
                // button.
                if (screen != null && UIPetManager.IsInit)
                {
                    GameObject.Find("Button_GoLobby").SendMessage("OnClick");
                    // These frames let the scene change and the slots' release of the inventory
                    // lock notification run before the base class resets the engine.
                    Frames();
                }
            }
            finally
            {
                base.Dispose();
            }
        }

        // 탭을 누른다 (UIToggle 이 켜지면 화면이 그 페이지를 연다)
        T OpenTab<T>(UIPetManager.TabMenuType tab) where T : Component
        {
            // The tab enum's integer value indexes both tabs and pageList, so both arrays must
            // follow the enum order. The cast through object lets one generic method return any
            // page type, and a wrong T throws InvalidCastException.
            screen.tabs[(int)tab].SendMessage("OnClick");
            Frames();
            // The page comes from pageList and not from the clicked toggle, so it is returned
            // whether or not the toggle really opened it.
            return (T)(object)screen.pageList[(int)tab];
        }

        /// <summary>
        /// GameObject.Find only sees active objects, so pressing a button that is hidden makes
        /// SendMessage run on null and throw. The three frames let any request the button sends be
        /// answered.
        /// </summary>
        static void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
            Frames();
        }

        /// <summary>
        /// Returns an active Popup or null. Tests use the null to prove that no question or notice
        /// was shown. When more than one popup is open, this code does not decide which one comes
        /// back.
        /// </summary>
        static Popup ShownPopup()
        {
            return UnityEngine.Object.FindObjectOfType<Popup>();
        }

        // 확인 팝업의 예 버튼
        static void PressYes()
        {
            // Throws when no popup is shown, so a missing confirmation fails the test right here.
            ShownPopup().buttonYes.SendMessage("OnClick");
            Frames();
        }

        // 안내 팝업의 확인 버튼
        static void CloseNotice()
        {
            // The confirm button is reached as the parent of its label, so the click goes to the
            // object that holds the label.
            ShownPopup().labelConfirmButton.transform.parent.SendMessage("OnClick");
            Frames();
        }

        /// <summary>
        /// This is the client's copy of the pet, looked up by unique id. Tests expect null after a
        /// combine or an enhance has used it as material.
        /// </summary>
        static SlotData Pet(long id)
        {
            return InventoryManager.Instance.GetPet(id);
        }

        /// <summary>
        /// This is the server's record of the pet from the mock account's pet list. It is null once
        /// the server has removed the pet.
        /// </summary>
        static InventoryModel ServerPet(long id)
        {
            return Server.accountModel.petList.Find(m => m.id == id);
        }

        // 펫 목록에 보인 그 펫의 칸
        ItemSlot ShownPet(long id)
        {
            // Only searches the slots now under the pet list, so it returns null for a pet on
            // another page, one the current view filters out (such as the worn pet on the combine
            // tab), or one that is gone. Empty slots with no info are skipped.
            return Array.Find(screen.petList.GetComponentsInChildren<ItemSlot>(), slot => slot.itemSlotInfo != null && slot.itemSlotInfo.UniqueId == id);
        }

        [Fact]
        public void SummonWithGoldPaysTheBoxAndTheDrawnPetJoinsTheList()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            PetSummonsController page = OpenTab<PetSummonsController>(UIPetManager.TabMenuType.Summons);
            // Gold and pet count are read from the server before the summon, so the checks below
            // compare deltas and not fixed numbers.
            int gold = ServerCharacter("1").gold;
            int pets = Server.accountModel.petList.Count;
            // The price comes from the static gamble box row and not from the UI, so the test
            // fails if the screen charges anything else.
            int price = StaticDataManager.Instance.gambleBoxData.GambleBoxList.Find(b => b.Id == "PetSummonBox_Low").RequiredGold;

            Press("Button_Low");
            // Checking popupType before pressing yes proves the gold summon asks first and does
            // not pay on the first click.
            Assert.Equal(UIPetManager.PopupType.Summon_Gold, screen.popupType);
            PressYes();

            // Server and client gold must both fall by exactly the box price, so the client has
            // taken the server's new value.
            Assert.Equal(gold - price, ServerCharacter("1").gold);
            Assert.Equal(gold - price, PlayerManager.Instance.gold);
            Assert.Equal(pets + 1, Server.accountModel.petList.Count);
            // The summoned pet is expected at the end of the server list, at the index equal to
            // the old count.
            InventoryModel summoned = Server.accountModel.petList[pets];
            Assert.Contains(summoned.itemId, new[] { "Work_Pet_Low_1", "Work_Pet_Low_2", "Work_Pet_Middle_1", "Work_Pet_Middle_2" });   // PetSummonBox_Low_Drop
            // The client inventory must hold the same item under the same unique id that the
            // server gave it.
            Assert.Equal(summoned.itemId, Pet(summoned.id).itemData.Id);
            Assert.True(page.popupPetSummonsResult.gameObject.activeSelf);
        }

        /// <summary>
        /// The order of these names matches the expected labels in the superior summon test:
        /// attack, ability, defense.
        /// </summary>
        static readonly string[] SuperiorSummons = { "Button_Superior_Attack", "Button_Superior_Ability", "Button_Superior_Defense" };

        /// <summary>
        /// The price label reads "held/needed". For example, one attack stone with one needed gives
        /// "1/1".
        /// </summary>
        static string Price(string button) => GameObject.Find(button).GetComponent<SummonsButton>().labelPrice.text;

        // 계정의 펫 티켓 (소환석) 수: 서버와 인벤토리
        static (int, int) Stones(string itemId) => (Server.accountModel.petTicketList.Where(m => m.itemId == itemId).Sum(m => m.count), InventoryManager.Instance.GetAccountTicketCount(itemId));

        // 슈페리어 공격·능력·방어 소환 버튼은 가진 소환석 수와 값을 보인다 (계정은 공격 소환석 하나를 가졌다). 공격 소환은 묻고, 예를 누르면
        // 소환석을 내고 슈페리어 펫 (PetSummonBox_Superior_Drop) 이 서버의 펫 목록에 든다.
        [Fact]
        public void TheSuperiorAttackStoneSummonsASuperiorPetTheServerKeeps()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            PetSummonsController page = OpenTab<PetSummonsController>(UIPetManager.TabMenuType.Summons);
            // Select(Price) reads each button's label in array order. The account holds only the
            // attack stone, so only the first label shows 1 held.
            Assert.Equal(new[] { "1/1", "0/1", "0/1" }, SuperiorSummons.Select(Price));
            int pets = Server.accountModel.petList.Count;

            Press("Button_Superior_Attack");
            Assert.Equal(UIPetManager.PopupType.Summon_Superior_Attack, screen.popupType);
            // The confirmation text is filled in this order: summon name, needed count "1",
            // material name.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.SummonsByMaterial"), Locale.Locale.Localize("UI.Pet.Summons.Superior.Attack"), "1",
                Locale.Locale.Localize("UI.Pet.Summons.Material.Superior.Attack")), ShownPopup().message);
            PressYes();

            Assert.Equal(pets + 1, Server.accountModel.petList.Count);
            InventoryModel summoned = Server.accountModel.petList[pets];
            Assert.Contains(summoned.itemId, new[] { "Pet_001_Superior", "Pet_002_Superior" });
            Assert.Equal(summoned.itemId, Pet(summoned.id).itemData.Id);
            // The single stone is spent, so both the server list and the inventory count drop to
            // 0, and the label below follows with "0/1".
            Assert.Equal((0, 0), Stones("Pet_Summon_Superior_Attack_Ticket"));
            Assert.Equal("0/1", Price("Button_Superior_Attack"));
            Assert.True(page.popupPetSummonsResult.gameObject.activeSelf);
        }

        // 소환석이 없는 슈페리어 능력·방어 소환 버튼은 꺼져 있어, 누르면 묻지 않고 가진 수와 값을 알리는 툴팁을 띄운다 (누르면 닫힌다).
        // 슈페리어 펫 선택 창은 펫을 고르기 전의 사기를 알림으로 거절하고 스토어에 가지 않는다.
        [Fact]
        public void SuperiorSummonsWithoutTheirStoneAndAnOfferBuyBeforeAPetIsPickedAreRefused()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            PetSummonsController page = OpenTab<PetSummonsController>(UIPetManager.TabMenuType.Summons);
            int pets = Server.accountModel.petList.Count;
            foreach (string button in new[] { "Button_Superior_Ability", "Button_Superior_Defense" })
            {
                Press(button);
                // A button with no stone opens the tooltip and not a confirmation popup.
                Assert.True(page.deactivatedTooltip.activeSelf);
                // The tooltip text carries the held count 0 and the needed count 1.
                Assert.Equal("Summon stones held: 0, needed: 1", page.deactivatedTooltipLabel.text);
                page.popupSummonTooltipPanel.SendMessage("OnClick");   // 툴팁의 바탕을 누르면 닫힌다
                // Clicking the tooltip background must close both the tooltip and its panel before
                // the next button is tried.
                Assert.False(page.deactivatedTooltip.activeSelf || page.popupSummonTooltipPanel.activeSelf);
            }
            // No popup after both presses proves the disabled buttons never asked to summon.
            Assert.Null(ShownPopup());

            Offer().transform.Find("parent/Button_BuyPet").SendMessage("OnClick");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Shop.ExSuperiorPet.Not.Selected"), ShownPopup().message);
            // With no purchase line in the log, the platform store was never reached.
            Assert.DoesNotContain(log, line => line.StartsWith("Ralratia: purchase of"));
            Assert.Equal(pets, Server.accountModel.petList.Count);
        }

        /// <summary>
        /// Single throws when no offer window is open or when more than one is open, so each caller
        /// also proves there is exactly one.
        /// </summary>
        static PopupExSuperiorPetSelection Offer() => UnityEngine.Object.FindObjectsOfType<PopupExSuperiorPetSelection>().Single();

        // 로비의 펫 버튼으로 펫 화면에 들어오면 슈페리어 펫 선택 창 (Panel_Superior_Selection) 이 뜬다: 값 셋 (로비가 받은 스토어의 값) 과 소환권 칸. +20 고르기는
        // 슈페리어 펫마다 +20 칸을 보이고, 고른 펫을 사면 그 펫의 스토어 상품을 산다. 결제되지 않으면 창이 닫히고 아무것도 오지 않는다.
        [Fact]
        public void TheSuperiorPetOfferListsTheSuperiorPetsAndAnUnpaidBuyGivesNothing()
        {
            // Logging in through the platform fills the store, and entering through the lobby's
            // pet button is the path that brings the offer window up.
            EnterLobby("1", true);
            GameObject.Find("Button_Pet").SendMessage("OnClick");
            RunUntil(() => UIPetManager.IsInit, 10, "the pet screen");
            Frames();
            screen = UIPetManager.Instance;
            PopupExSuperiorPetSelection offer = Offer();
            Assert.Equal("Panel_Superior_Selection", offer.name);
            // The three price labels are read in the order +20 pet, superior pet, ticket.
            Assert.Equal(new[] { "49.99", "29.99", "9.99" }, new[] { offer.priceLabelSuperior20.text, offer.priceLabelSuperior.text, offer.priceLabelSuperiorTicket.text });
            Assert.Equal("PetSummonBox_Superior_Ticket", offer.superiorTicket.itemInfo.Id);

            offer.transform.Find("parent/Button_SelectPet20").SendMessage("OnClick");
            Frames();
            Assert.True(offer.child.activeSelf);
            List<ItemSlot> shown = offer.petList.Where(slot => slot.gameObject.activeSelf).ToList();
            // Both superior pets must appear at +20. Sorting by item id makes the check
            // independent of slot order.
            Assert.Equal(new[] { ("Pet_001_Superior", 20), ("Pet_002_Superior", 20) }, shown.Select(slot => (slot.itemInfo.Id, slot.itemSlotInfo.enhanceLevel)).OrderBy(pet => pet.Item1));
            ItemSlot maureen = shown.Single(slot => slot.itemInfo.Id == "Pet_002_Superior");
            maureen.SendMessage("OnClick");
            // Confirming with a pet picked returns from the picker (child) to the main part
            // (parent) of the window.
            offer.transform.Find("child/Button_Confirm").SendMessage("OnClick");
            Frames();
            Assert.True(offer.parent.activeSelf);
            Assert.Equal("Pet_002_Superior", offer.superiorPet20.itemInfo.Id);
            // The +20 slot's name label is the picked pet's name followed by "+20".
            Assert.Equal((string)maureen.itemInfo.Name + "+20", offer.superiorPet20Name.text);

            int pets = Server.accountModel.petList.Count, cash = Server.accountModel.cash;
            offer.transform.Find("parent/Button_BuyPet20").SendMessage("OnClick");
            Frames();
            // The platform stub logs this line when the purchase is not paid. The product named is
            // the store product of the picked pet.
            Assert.Contains("Ralratia: purchase of store.etherealpet_maureen20 not done: purchase not paid", log);
            // After the unpaid buy, the window is closed and the pet count, cash and package list
            // on the server are all unchanged.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<PopupExSuperiorPetSelection>());
            Assert.Equal((pets, cash), (Server.accountModel.petList.Count, Server.accountModel.cash));
            Assert.True(Server.accountModel.productPackageList.IsNullOrEmpty());
        }

        // 슈페리어 펫 선택 창을 닫으면 펫 캐럿 패키지 (UI/Panel_Package_Pet, KARAT_PET) 가 뜬다: 값과 구성품. 사기는 값을 묻고, 예를 누르면 캐럿으로 산다.
        // 소환권은 계정의 것이라 다른 캐릭터가 희귀 소환에 쓴다.
        [Fact]
        public void ClosingTheOfferShowsThePetKaratPackageBoughtWithKaratWhoseTicketsAnotherCharacterSummonsWith()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            Offer().transform.Find("parent/Button_Close").SendMessage("OnClick");
            Frames();
            PopupKaratPackage package = UnityEngine.Object.FindObjectsOfType<PopupKaratPackage>().Single();
            Assert.Equal("Panel_Package_Pet", package.name);
            Assert.Equal("300", package.labelPrice.text);
            // Only slots that are active in the hierarchy are compared, so unused slots in the
            // list do not count.
            Assert.Equal(new[] { "Pet_Summon_Rare_Ticket", "LAPIS" }, package.itemListController.itemSlotList.Where(slot => slot.gameObject.activeInHierarchy).Select(slot => slot.itemInfo.Id));
            int lapis = LapisOnServer();

            package.transform.Find("Button_Buy").SendMessage("OnClick");
            Frames();
            PressYes();
            Assert.Equal((700, 700), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            // The package's 50 lapis go into character 1's inventory.
            Assert.Equal(lapis + 50, LapisOnServer());
            // The three rare tickets are counted on the account's ticket list, and the server and
            // client counts must agree.
            Assert.Equal((3, 3), Stones("Pet_Summon_Rare_Ticket"));
            // The tickets must not go into the character's own inventory, which is why another
            // character can use them.
            Assert.DoesNotContain(ServerCharacter("1").inventory, m => m.itemId == "Pet_Summon_Rare_Ticket");

            Press("Button_GoLobby");
            // Character 2 is selected after going back to the lobby, and the pet screen is opened
            // again for that character.
            SelectCharacter("2");
            OpenPetScreen();
            OpenTab<PetSummonsController>(UIPetManager.TabMenuType.Summons);
            // "3/1" shows that character 2 sees the three tickets that character 1 bought.
            Assert.Equal("3/1", Price("Button_Rare"));
            int pets = Server.accountModel.petList.Count;
            Press("Button_Rare");
            PressYes();
            Assert.Equal(pets + 1, Server.accountModel.petList.Count);
            // One rare summon spends one ticket: 3 becomes 2 on both sides.
            Assert.Equal((2, 2), Stones("Pet_Summon_Rare_Ticket"));
            Assert.Equal("2/1", Price("Button_Rare"));
        }

        /// <summary>
        /// Read from pageList by the management tab's index, so it is only valid while screen is
        /// set.
        /// </summary>
        PetManagementController Management => (PetManagementController)screen.pageList[(int)UIPetManager.TabMenuType.Management];

        [Fact]
        public void GoldTrainingPaysTheLevelsGoldAndTheSecondRoundLevelsThePetUp()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            // Row 0 of the Low pet level data holds the gold cost and the exp given by one
            // training at level 1.
            PetLevelData levelOne = StaticDataManager.Instance.petStatusData["Low"].petLevelDataList[0];
            int gold = ServerCharacter("1").gold;
            ShownPet(1026).SendMessage("OnClick");   // Work_Pet_Low_1, 1 레벨
            Press("Button_TrainingByGold");
            PopupPetmanagement popup = Management.popupPetmanagement;
            Assert.True(popup.gameObject.activeSelf);

            popup.buttonTraining.SendMessage("OnClick");
            Frames();
            // After one round the exp equals goldExp and the pet is still level 1 on the client.
            Assert.Equal(levelOne.petExpData.goldExp, ServerPet(1026).exp);
            Assert.Equal(1, Pet(1026).level);
            popup.buttonTraining.SendMessage("OnClick");
            Frames();

            Assert.Equal(2, ServerPet(1026).level);   // 50 + 50 = 100 = NextLevelExp
            Assert.Equal(2, Pet(1026).level);
            // Both rounds are charged at level one's requiredGold, because the pet was still level
            // 1 when the second round started.
            Assert.Equal(gold - 2 * levelOne.petExpData.requiredGold, ServerCharacter("1").gold);
            Assert.Equal(gold - 2 * levelOne.petExpData.requiredGold, PlayerManager.Instance.gold);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Common.Level"), 2), popup.labelLevel.text);
        }

        [Fact]
        public void GoldEnhanceTakesTheMaterialPetAndItsStepsGoldAndRaisesTheLevelOnSuccess()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            // Step 0 is the step from +0 to +1, and its gold is the cost checked below.
            EnhancementData.EnhancementStep step = StaticDataManager.Instance.petEnhancementData["Low"].enhancementStepList[0];   // 확률 1.00
            int gold = ServerCharacter("1").gold;
            Press("Button_PetEnhance");
            ShownPet(1026).SendMessage("OnClick");   // 대상
            Frames();
            ShownPet(1028).SendMessage("OnClick");   // 재료: 같은 Work_Pet_Low_1
            Frames();
            // The gold enhance button sends the request. Press runs the frames the server needs to
            // answer.
            Press("Button_EnhanceByGold");

            Assert.Equal(1, ServerPet(1026).enhanceLevel);
            Assert.Equal(1, Pet(1026).enhanceLevel);
            // The material pet 1028 must be gone from both server and client.
            Assert.Null(ServerPet(1028));
            Assert.Null(Pet(1028));
            Assert.Equal(gold - (int)step.gold, ServerCharacter("1").gold);
            Assert.Equal(gold - (int)step.gold, PlayerManager.Instance.gold);
            PopupEnhanceResult result = screen.popupPetEnhanceResult;
            // Both the result window and its success part must be shown.
            Assert.True(result.gameObject.activeSelf && result.success.activeSelf);

            // 결과 창: 보인 지 1 초 안의 누름은 닫지 않고, 그 뒤에 누르면 1 초 뒤에 닫힌다
            result.SendMessage("OnClick");
            Frames();
            // Eleven frames of 0.1 seconds add up to 1.1 seconds, just past the one-second window,
            // so the first press has been ignored and the next press counts.
            for (int i = 0; i < 11; i++) EngineHost.Frame(0.1f);
            Assert.True(result.gameObject.activeSelf);
            result.SendMessage("OnClick");
            // The second press starts the one-second close delay, and another 1.1 seconds of
            // frames outlasts it.
            for (int i = 0; i < 11; i++) EngineHost.Frame(0.1f);
            Assert.False(result.gameObject.activeSelf);
        }

        /// <summary>
        /// Finds the label by object name. It throws if that object is not active or has no
        /// UILabel.
        /// </summary>
        static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

        // 강화 창의 단계 표 버튼: 고른 대상 (Work_Pet_Middle_1: 감정 공격력 20, 체력 60) 의 다음 다섯 단계의 능력치를 보이고, 표의 닫기가 닫는다.
        // 라피스 안내 버튼은 안내를 열고 그 닫기가 닫는다.
        [Fact]
        public void TheEnhanceLevelTableShowsTheTargetsNextFiveStepsAndTheLapisInfoOpens()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            UIPetCombineSelectMaterialController select = Management.selectMaterialController;
            Press("Button_PetEnhance");
            ShownPet(1029).SendMessage("OnClick");
            Frames();

            Press("Button_EnhanceLevelInfo");
            Assert.True(select.ChangingAbillityEnhanceLevel.activeSelf);
            // The third status label is empty because the target has only two status lines.
            Assert.Equal((Locale.Locale.Localize("UI.Status.AttackPower"), Locale.Locale.Localize("UI.Status.HealthPoint"), ""),
                (Label("Label_EnhanceLevelStatus_0"), Label("Label_EnhanceLevelStatus_1"), Label("Label_EnhanceLevelStatus_2")));
            // For example, step 1 shows "+1", 21 and 63, and step 5 shows "+5", 25 and 75. Five
            // percent of attack 20 is 1 per step, and five percent of health 60 is 3 per step.
            for (int step = 1; step <= 5; step++)   // 감정 줄은 강화 단계마다 5 % 씩
                Assert.Equal(("+" + step, (20 + step).ToString(), (60 + 3 * step).ToString()),
                    (Label("Label_EnhanceLevelStep_" + (step - 1)), Label("Label_EnhanceLevel_" + (step - 1) + "_0"), Label("Label_EnhanceLevel_" + (step - 1) + "_1")));
            // A sixth step row stays empty because the table shows only five steps.
            Assert.Equal("", Label("Label_EnhanceLevelStep_5"));
            select.ChangingAbillityEnhanceLevel.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();
            Assert.False(select.ChangingAbillityEnhanceLevel.activeSelf);

            Press("Button_LapisInfo");
            // The lapis info panel opens from the same material controller as the level table.
            Assert.True(select.lapisInfo.activeSelf);
            select.lapisInfo.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();
            Assert.False(select.lapisInfo.activeSelf);

            select.transform.Find("Button_Cancel").SendMessage("OnClick");   // 취소: 대상 고르기로 돌아간다
            Frames();
            Assert.False(select.gameObject.activeSelf);
        }

        [Fact]
        public void CashRebornDrawsTheStatusLinesAgainForTheGradesPrice()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            int cash = Server.accountModel.cash;
            // The reborn price list is indexed by the grade enum's integer value, here the Middle
            // grade.
            int price = StaticDataManager.Instance.constants.petRebornCashList.cashList[(int)ItemData.ItemGrade.Middle];
            ShownPet(1029).SendMessage("OnClick");   // Work_Pet_Middle_1: 공격력 20, 체력 60
            Press("Button_Revive");
            PressYes();

            List<ItemIdentifyModel> lines = ServerPet(1029).identifyInfo;
            PetStatusData status = StaticDataManager.Instance.petStatusData["Middle"];
            // A reborn draws exactly as many status lines as the Middle grade's statusCount.
            Assert.Equal(status.statusCount, lines.Count);
            foreach (ItemIdentifyModel line in lines)
            {
                // Each line's statusName must parse as a StatusType, or Enum.Parse throws. Its
                // value must fall inside that type's inclusive Min to Max range.
                ItemIdentify.IndentifyValue range = StaticDataManager.Instance.itemIdentifyInfo.valueDict[(ItemIdentify.StatusType)Enum.Parse(typeof(ItemIdentify.StatusType), line.statusName)];
                Assert.InRange(line.value, range.Min, range.Max);
            }
            // The client's lines must carry the same status names in the same order as the
            // server's.
            Assert.Equal(lines.ConvertAll(l => l.statusName), Pet(1029).identifyInfo.ConvertAll(l => l.statusName));
            Assert.Equal(cash - price, Server.accountModel.cash);
            Assert.Equal(cash - price, AccountManager.Instance.Cash);
            // Assert.Same checks that the selection is still the inventory's own object for this
            // pet after the refresh.
            Assert.Same(Pet(1029), screen.selectedPet);
        }

        // 관리 페이지의 스킬 버튼: 고른 펫 (들어오면 장착한 펫) 의 스킬 창을 열고, 창의 닫기 버튼이 닫는다.
        [Fact]
        public void TheSkillButtonShowsTheSelectedPetsSkillsUntilClosed()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            Assert.Equal(1040, screen.selectedPet.UniqueId);   // 장착한 Work_Pet_Rare_1: 스킬이 없다

            Press("Button_PetSkill");

            Assert.True(Management.petSkillPanel.activeSelf);
            // A pet with no skills shows the localized "none" text and not an empty label.
            Assert.Equal(Locale.Locale.Localize("UI.Pet.Option.None"), Management.labelPetSkill.text);
            Management.petSkillPanel.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();
            Assert.False(Management.petSkillPanel.activeSelf);
        }

        // 장비 교육: 교육 버튼이 목록을 장비로 바꾸고, 장비를 누르면 고르는 창, 그 교육 버튼이 교육 창을 연다. 교육하면 장비가 없어지고 펫이 그 경험치를 얻는다.
        [Fact]
        public void EquipmentTrainingFeedsThePickedEquipmentToThePet()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            ShownPet(1026).SendMessage("OnClick");   // Work_Pet_Low_1, 1 레벨
            Press("Button_TrainingByEquipment");
            ItemSlot helm = ShownPet(1007);          // Work_HEAD_Middle
            // The expected exp is computed by the screen's own helper before the helm is used up.
            int exp = (int)screen.GetExpEquipment(helm.itemSlotInfo);
            helm.SendMessage("OnClick");
            Frames();
            PopupPetSelectTrainingByEquipment choice = Management.popupPetSelectTrainingByEquipment;
            Assert.True(choice.gameObject.activeSelf);

            choice.transform.Find("Button_Training").SendMessage("OnClick");
            Frames();
            Assert.False(choice.gameObject.activeSelf);
            // Choosing training from the picker closes the picker and opens the management popup.
            Assert.True(Management.popupPetmanagement.gameObject.activeSelf);
            Management.popupPetmanagement.buttonTraining.SendMessage("OnClick");
            Frames(10);

            // The helm must be gone from the server's character inventory and from the client's
            // equipment tab.
            Assert.Null(ServerCharacter("1").inventory.Find(m => m.id == 1007));
            Assert.Null(InventoryManager.Instance.GetItemData(Tab.EQUIPMENT_TAB, 1007));
            PetStatusData status = StaticDataManager.Instance.petStatusData["Low"];
            // This replays the level-up: while the remaining exp reaches the current level's
            // nextLevelExp, subtract it and go up a level. For example, 130 exp at a level that
            // needs 100 ends at level 2 with 30 left.
            int level = 1;
            for (; exp >= status.petLevelDataList[level - 1].petExpData.nextLevelExp; level++)
                exp -= status.petLevelDataList[level - 1].petExpData.nextLevelExp;
            Assert.Equal((level, exp), (ServerPet(1026).level, ServerPet(1026).exp));
            Assert.Equal((level, exp), ((int)Pet(1026).level, (int)Pet(1026).exp));
            // The management popup closes after training, and the used helm is no longer listed.
            Assert.False(Management.popupPetmanagement.gameObject.activeSelf);
            Assert.Null(ShownPet(1007));
        }

        // 골라 둔 펫이 없으면 (장착한 펫이 없는 Ripper) 스킬 창과 장비 교육은 펫을 고르라고 한다.
        [Fact]
        public void TheSkillPanelAndEquipmentTrainingAskForAPetFirst()
        {
            LogInAndSelect("2");
            OpenPetScreen();
            // With no worn pet, nothing is selected when the screen opens.
            Assert.Null(screen.selectedPet);

            Press("Button_PetSkill");
            // The message is compared with the key exactly as written, not passed through
            // Localize.
            Assert.Equal("UI.Pet.PopupNotice.Message.NotSelectPet", ShownPopup().message);
            Assert.False(Management.petSkillPanel.activeSelf);
            CloseNotice();
            Press("Button_TrainingByEquipment");
            Assert.Equal("UI.Pet.PopupNotice.Message.NotSelectPet", ShownPopup().message);
            // The refused equipment training leaves the list showing pets and not equipment.
            Assert.NotNull(ShownPet(1026));   // 목록은 펫 그대로
        }

        // 초월 강화 (15 강화부터, 라피스): 15 강화한 펫은 공용 계정에 없어서 서버의 펫 하나를 15 강화로 둔다.
        void PickUltraTarget()
        {
            Press("Button_PetEnhance");
            ShownPet(1049).SendMessage("OnClick");   // 대상: Work_Pet_Low_1 +15 (출하된 계정의 것)
            Frames();
            ShownPet(1028).SendMessage("OnClick");   // 재료: Work_Pet_Low_1
            Frames();
            // The ultra enhance button only brings the confirmation. Callers press yes or check
            // the popup themselves.
            Press("Button_EnhanceUltra");
        }

        [Fact]
        public void UltraEnhanceAtPlusFifteenPaysTheStepsLapisAndTakesTheMaterial()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            int lapis = LapisOnServer();
            // Step index 15 is the step from +15 to +16, and its lapis is what the ultra enhance
            // costs.
            int price = (int)StaticDataManager.Instance.petEnhancementData["Low"].enhancementStepList[15].lapis;
            UIPetCombineSelectMaterialController select = Management.selectMaterialController;

            PickUltraTarget();
            // At +15 the ultra enhance button shows instead of the normal one, and its lock cover
            // is hidden.
            Assert.True(select.buttonUltraEnhance.activeSelf);
            Assert.False(select.buttonNormalEnhance.activeSelf);
            Assert.False(select.enhanceUltraButtonLock.activeSelf);
            Assert.Equal(UIPetManager.PopupType.EnhanceUltra, screen.popupType);
            PressYes();

            // The lapis cost is taken from character 1's inventory on both server and client.
            Assert.Equal(lapis - price, LapisOnServer());
            Assert.Equal(lapis - price, InventoryManager.Instance.GetKeyCount(StaticdataConstants.LAPIS));
            Assert.Null(ServerPet(1028));
            Assert.Null(Pet(1028));
            Assert.InRange(ServerPet(1049).enhanceLevel, 15, 16);   // 확률 0.55 × 1.1
            Assert.Equal(ServerPet(1049).enhanceLevel, (int)Pet(1049).enhanceLevel);
            Assert.True(screen.popupPetEnhanceResult.gameObject.activeSelf);
        }

        [Fact]
        public void UltraEnhanceIsRefusedWithoutTheStepsLapis()
        {
            // The server count is changed before login, so the client loads 3 lapis.
            ServerCharacter("1").inventory.Find(m => m.itemId == StaticdataConstants.LAPIS).count = 3;   // 15 단계는 4
            LogInAndSelect("1");
            OpenPetScreen();

            PickUltraTarget();
            PressYes();

            Assert.Equal(Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnoughLapis"), ShownPopup().message);
            // After the refusal, the lapis, the target's +15 and the material pet are all
            // unchanged.
            Assert.Equal(3, LapisOnServer());
            Assert.Equal(15, ServerPet(1049).enhanceLevel);
            Assert.NotNull(ServerPet(1028));
        }

        /// <summary>
        /// The reborn window belongs to the management page, so it is only reachable after
        /// OpenPetScreen.
        /// </summary>
        PetMaoRebornController Reborn => Management.popupMaoReborn;

        // 부활 창의 능력치 토글 가운데 그 능력치의 것
        void PressStatus(string statusName)
        {
            // Finds the toggle whose label shows the localized status name. This assumes the
            // toggle and name lists are parallel. If no label matches, FindIndex returns -1 and
            // the indexing below throws.
            int i = Reborn.statusNameList.FindIndex(label => label.text == Locale.Locale.Localize("UI.Status." + statusName));
            Reborn.statusToggleList[i].SendMessage("OnClick");
            Frames();
        }

        // 슈페리어 펫의 부활은 창에서: 캐시로 능력치를 새로 뽑고, 마오 코인으로는 고른 능력치를 남기고 뽑는다.
        [Fact]
        public void TheRebornWindowDrawsTheStatusesForCashOrKeepsThePickedOneForMaoCoins()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            int cash = Server.accountModel.cash;
            int coins = InventoryManager.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN);
            ConstantsData constants = StaticDataManager.Instance.constants;
            int price = constants.petRebornCashList.cashList[(int)ItemData.ItemGrade.Superior];
            // The coin price is the Count of the maoCoin section for pet reborn at Superior grade.
            // If no such section exists, Find returns null and this line throws.
            int coinPrice = constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.PetReborn && o.Grade == ItemData.ItemGrade.Superior).Count;
            ShownPet(1031).SendMessage("OnClick");   // 슈페리어 펫
            Press("Button_Revive");
            Assert.True(Reborn.gameObject.activeSelf);
            // The window shows the cash price, the coins held and the coins required, in that
            // order.
            Assert.Equal((price.ToString(), coins.ToString(), coinPrice.ToString()), (Reborn.rebornCashCountLabel.text, Reborn.maoCoinCountLabel.text, Reborn.maoCoinRequireLabel.text));

            Reborn.transform.Find("Button_Reborn").SendMessage("OnClick");
            Frames();
            PressYes();
            Assert.Equal(cash - price, Server.accountModel.cash);
            Assert.Equal(cash - price, AccountManager.Instance.Cash);
            // These lines come from the cash reborn. The first one is picked to be kept in the
            // coin reborn below.
            List<ItemIdentifyModel> drawn = ServerPet(1031).identifyInfo;
            Assert.Equal(StaticDataManager.Instance.petStatusData["Superior"].statusCount, drawn.Count);

            // The window is opened again, so the status labels show the newly drawn lines before
            // one is picked.
            Press("Button_Revive");
            PressStatus(drawn[0].statusName);
            Reborn.transform.Find("Button_MaoReborn").SendMessage("OnClick");
            Frames();
            PressYes();

            // Coins are counted over all matching entries on the account's ticket list, and the
            // client count must agree.
            Assert.Equal(coins - coinPrice, MockItemCount(Server.accountModel.petTicketList, StaticdataConstants.MAO_COIN));
            Assert.Equal(coins - coinPrice, InventoryManager.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN));
            // The picked line must survive with the same name and the same value.
            Assert.Contains(ServerPet(1031).identifyInfo, line => line.statusName == drawn[0].statusName && line.value == drawn[0].value);
            Assert.Equal(ServerPet(1031).identifyInfo.ConvertAll(l => l.statusName), Pet(1031).identifyInfo.ConvertAll(l => l.statusName));
            // The coin reborn leaves cash as it was after the cash reborn.
            Assert.Equal(cash - price, Server.accountModel.cash);
            Assert.False(Reborn.gameObject.activeSelf);
            Assert.True(screen.popupPetEnhanceResult.gameObject.activeSelf);
        }

        /// <summary>
        /// Sums every entry with the id, since one item can be split across entries. It returns 0
        /// when there is none.
        /// </summary>
        static int MockItemCount(List<InventoryModel> items, string itemId)
        {
            return items.FindAll(m => m.itemId == itemId).Sum(m => m.count);
        }

        // 부활 창의 마오 코인 부활은 고른 능력치와 그 등급의 마오 코인이 있어야 한다 (공용 계정의 슈페리어 펫은 능력치 줄이 없어 캐시로 한 번 부활한 뒤).
        [Fact]
        public void MaoCoinRebornIsRefusedWithoutAPickedStatusOrTheCoins()
        {
            Server.accountModel.petTicketList.Find(m => m.itemId == StaticdataConstants.MAO_COIN).count = 5;   // 슈페리어 7
            LogInAndSelect("1");
            OpenPetScreen();
            ShownPet(1031).SendMessage("OnClick");
            Press("Button_Revive");

            Reborn.transform.Find("Button_MaoReborn").SendMessage("OnClick");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Pet.MaoCoin.Reborn.Status.NotSelected"), ShownPopup().message);
            CloseNotice();
            // A cash reborn comes first, so the pet has status lines to pick from.
            Reborn.transform.Find("Button_Reborn").SendMessage("OnClick");
            Frames();
            PressYes();
            List<ItemIdentifyModel> drawn = ServerPet(1031).identifyInfo;
            Press("Button_Revive");
            PressStatus(drawn[0].statusName);
            Reborn.transform.Find("Button_MaoReborn").SendMessage("OnClick");
            Frames();

            Assert.Equal(Locale.Locale.Localize("UI.Common.NotEnough.MaoCoin"), ShownPopup().message);
            // Assert.Same proves the server never replaced the pet's line list, so the refused
            // coin reborn changed nothing.
            Assert.Same(drawn, ServerPet(1031).identifyInfo);
            // The five coins are still there after the refusal.
            Assert.Equal(5, MockItemCount(Server.accountModel.petTicketList, StaticdataConstants.MAO_COIN));
        }

        // 부활 창을 능력치가 적은 펫에 다시 열면 남는 줄은 비고, 그 토글을 눌러도 고른 능력치가 없다
        [Fact]
        public void TheRebornWindowBlanksTheLinesTheNextPetLacksAndTheirTogglesPickNothing()
        {
            // Adds a second superior pet with no status lines. This happens before login, so the
            // client loads it too.
            Server.accountModel.petList.Add(new InventoryModel { id = 3001, itemId = "Pet_001_Superior", count = 1, level = 1, equipPart = -1, tabIndex = 6 });
            LogInAndSelect("1");
            OpenPetScreen();
            ShownPet(1031).SendMessage("OnClick");
            Press("Button_Revive");
            Reborn.transform.Find("Button_Reborn").SendMessage("OnClick");
            Frames();
            PressYes();
            Press("Button_Revive");
            // Counts the name labels the first pet fills after its reborn. The last of them is the
            // line the new pet lacks.
            int lines = Reborn.statusNameList.Count(label => label.text != string.Empty);
            Reborn.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();

            ShownPet(3001).SendMessage("OnClick");
            Press("Button_Revive");
            // Opened for the new pet, that line is blank.
            Assert.Equal(string.Empty, Reborn.statusNameList[lines - 1].text);
            // Clicking the toggle on the blank line must not pick a status, so the coin reborn
            // below is refused as unpicked.
            Reborn.statusToggleList[lines - 1].SendMessage("OnClick");
            Frames();
            Reborn.transform.Find("Button_MaoReborn").SendMessage("OnClick");
            Frames();
            Assert.Equal(Locale.Locale.Localize("UI.Pet.MaoCoin.Reborn.Status.NotSelected"), ShownPopup().message);
        }

        /// <summary>
        /// Sums character 1's lapis entries on the server. Only character 1 is counted.
        /// </summary>
        int LapisOnServer()
        {
            return ServerCharacter("1").inventory.FindAll(m => m.itemId == StaticdataConstants.LAPIS).ConvertAll(m => m.count).Sum();
        }

        // 조합 상자 (PetCombine_Low_Drop): 중급 펫이면 성공해 둘 다 새 펫이 되고, 라피스면 실패해 재료만 없어진다.
        [Fact]
        public void CombiningTwoLowPetsUsesTheMaterialAndGivesAMiddlePetOrTheBoxsLapis()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            int lapis = LapisOnServer();
            // On the combine tab, clicking a pet picks the target and opens the material picker,
            // which the next assert checks.
            PetCombineController page = OpenTab<PetCombineController>(UIPetManager.TabMenuType.Combine);
            ShownPet(1026).SendMessage("OnClick");   // 대상 Work_Pet_Low_1
            Frames();
            Assert.True(page.selectMaterialController.gameObject.activeSelf);
            ShownPet(1028).SendMessage("OnClick");   // 재료 Work_Pet_Low_1
            Frames();
            Press("Button_Combine");
            // Five more frames follow the three from Press, so the combine request and its result
            // have finished.
            Frames(5);

            // The material is always used up, whatever the box gives.
            Assert.Null(ServerPet(1028));
            Assert.Null(Pet(1028));
            // The outcome is random, so each branch is checked on its own: the target gone means
            // it became a new Middle pet, and the target kept means the box paid lapis.
            if (ServerPet(1026) == null)
            {
                // The new pet is expected last on the server list, and the client must hold it
                // under the same id.
                InventoryModel made = Server.accountModel.petList[Server.accountModel.petList.Count - 1];
                Assert.Equal(ItemData.ItemGrade.Middle, StaticDataManager.Instance.itemInfo[made.itemId].Grade);
                Assert.Equal(made.itemId, Pet(made.id).itemData.Id);
                Assert.Null(Pet(1026));
                Assert.Equal(lapis, LapisOnServer());
            }
            else
            {
                // On failure the box adds exactly 2 lapis, seen the same on server and client.
                Assert.Equal(lapis + 2, LapisOnServer());
                Assert.Equal(lapis + 2, InventoryManager.Instance.GetKeyCount(StaticdataConstants.LAPIS));
                Assert.NotNull(Pet(1026));
            }
            Assert.True(screen.popupPetEnhanceResult.gameObject.activeSelf);
        }

        [Fact]
        public void CombineAllCombinesTheGradesFreePetsInPairs()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            OpenTab<PetCombineController>(UIPetManager.TabMenuType.Combine);
            ShownPet(1026).SendMessage("OnClick");
            Frames();
            Press("Button_CombineAll");
            PressYes();
            Frames(5);

            // 하급 셋 (1026, 1027, 1028) 중 앞의 둘이 한 쌍: 재료 1027 은 없어지고 1028 은 남는다 (잠근 1049 는 들지 않는다)
            Assert.Null(ServerPet(1027));
            Assert.Null(Pet(1027));
            Assert.NotNull(ServerPet(1028));
            Assert.NotNull(ServerPet(1049));
            // After combine-all, the server's and client's pet id sets must match once both are
            // sorted.
            Assert.Equal(Server.accountModel.petList.ConvertAll(m => m.id).OrderBy(id => id), InventoryManager.Instance.GetAllPetList().ConvertAll(p => p.UniqueId).OrderBy(id => id));
            Assert.True(screen.popupPetEnhanceResult.gameObject.activeSelf);
        }

        [Fact]
        public void CombineRefusesSuperiorAndWornPetsAndCombineAllBelowTheVipLevel()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            PetCombineController page = OpenTab<PetCombineController>(UIPetManager.TabMenuType.Combine);
            ShownPet(1031).SendMessage("OnClick");   // Pet_001_Superior
            // A superior target is refused with this key before the material picker opens.
            Assert.Equal("UI.Pet.Combine.Error.Superior", ShownPopup().message);
            CloseNotice();
            Assert.False(page.selectMaterialController.gameObject.activeSelf);
            Assert.Null(ShownPet(1040));   // 장착한 Work_Pet_Rare_1 은 조합 목록에 없다

            ShownPet(1029).SendMessage("OnClick");   // Work_Pet_Middle_1: 재료 없이 조합하면 서버가 재료 수 오류로 거절한다
            Press("Button_Combine");
            Assert.Equal("UI.Pet.Combine.Error.InvalidItemCount", ShownPopup().message);
            CloseNotice();
            Press("Button_CombineAll");   // 모두 조합은 VIP 2 부터
            // The notice is filled with the grade name and the VIP level 2.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Error.VIPRequired"), Locale.Locale.Localize("UI.Pet.Middle"), 2), ShownPopup().message);
            // Neither refusal touched the two Middle pets on the server.
            Assert.NotNull(ServerPet(1029));
            Assert.NotNull(ServerPet(1030));
            CloseNotice();
            page.selectMaterialController.transform.Find("Button_Cancel").SendMessage("OnClick");   // 취소가 고르기 창을 닫는다
            Frames();
            Assert.False(page.selectMaterialController.gameObject.activeSelf);
        }

        // 목록의 그 줄 잠금 버튼
        void PressLock(int row)
        {
            // Each row's lock object holds a button named with the row number, so row and name
            // must match.
            screen.petList.locks[row].transform.Find("ButtonLock_" + row).SendMessage("OnClick");
            Frames();
        }

        [Fact]
        public void OpeningTheNextLockedRowPaysItsCashAndWidensThePetBag()
        {
            Server.accountModel.petSlotSize = 12;   // 한 쪽 16 칸 중 마지막 줄이 잠겼다
            LogInAndSelect("1");
            OpenPetScreen();
            // The slot step for the current size 12 gives the cash price and the new size checked
            // below.
            InvenSlotData step = InventoryManager.GetInvenSlotStep(12, 0);
            int cash = Server.accountModel.cash;
            // With four slots to a row, 12 open slots fill rows 0 to 2, so row 3 is locked and
            // shows the step's cash.
            Assert.True(screen.petList.locks[3].activeSelf);
            Assert.Equal(step.Cash.ToString(), screen.petList.locks[3].GetComponentInChildren<UILabel>().text);

            PressLock(3);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Inven.ReauestOpenSlot"), step.Cash), ShownPopup().message);
            PressYes();

            // The new size from the step must appear both on the server and in the client's pet
            // tab.
            Assert.Equal(step.SlotSize, Server.accountModel.petSlotSize);
            Assert.Equal(step.SlotSize, InventoryManager.Instance.GetInventory(Tab.PET_TAB).Size);
            Assert.Equal(cash - step.Cash, Server.accountModel.cash);
            Assert.Equal(cash - step.Cash, AccountManager.Instance.Cash);
            // Once paid, row 3's lock is hidden.
            Assert.False(screen.petList.locks[3].activeSelf);
        }

        [Fact]
        public void OnlyTheFirstLockedRowOpensAndNotWithoutTheCash()
        {
            // Size 8 leaves rows 2 and 3 locked, and 5 cash is set before login.
            Server.accountModel.petSlotSize = 8;   // 두 줄이 잠겼다
            Server.accountModel.cash = 5;
            LogInAndSelect("1");
            OpenPetScreen();

            // Row 3 is not the first locked row, so it is refused by key without asking.
            PressLock(3);
            Assert.Equal("UI.Inven.CantOpenSlot", ShownPopup().message);
            CloseNotice();
            // Row 2 is the first locked row, but 5 cash is not enough for it.
            PressLock(2);
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), ShownPopup().message);
            Assert.Equal(UIPetManager.PopupType.NotEnoughRequestCash, screen.popupType);
            // Neither refusal changed the slot size or the cash.
            Assert.Equal(8, Server.accountModel.petSlotSize);
            Assert.Equal(5, Server.accountModel.cash);
        }

        // 관리 탭의 펫 목록은 한 쪽에 16 마리: 18 마리면 앞 화살표가 둘째 쪽의 두 마리를, 뒤 화살표가 첫 쪽을 보인다.
        [Fact]
        public void TheListsArrowsTurnToThePetsPastTheFirstPageAndBack()
        {
            // These ten pets are added before login, which brings the account to 18 pets.
            for (long id = 3001; id <= 3010; id++) Server.accountModel.petList.Add(new InventoryModel { id = id, itemId = "Work_Pet_Low_2", count = 1, equipPart = -1, tabIndex = 6 });
            LogInAndSelect("1");
            OpenPetScreen();
            // Lists the unique ids of the filled slots on the current page, in slot order.
            List<long> Listed() => screen.petList.GetComponentsInChildren<ItemSlot>().Where(slot => slot.itemSlotInfo != null).Select(slot => slot.itemSlotInfo.UniqueId).ToList();
            List<long> first = Listed();
            Assert.Equal(16, first.Count);

            screen.petList.buttonForward.SendMessage("OnClick");
            Frames();

            // The page label reads "2 / 2" after turning forward.
            Assert.Equal("2 / 2", screen.petList.labelPage.text);
            // The second page must show exactly the ids that were not on the first.
            Assert.Equal(Server.accountModel.petList.ConvertAll(m => m.id).Except(first).OrderBy(id => id), Listed().OrderBy(id => id));
            screen.petList.buttonBack.SendMessage("OnClick");
            Frames();
            // Going back restores the first page in the same slot order.
            Assert.Equal(first, Listed());
        }

        [Fact]
        public void TheBookCountsTheOwnedCopiesOfEveryPetAndItsSetListHasARowPerSet()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            PetBookController book = OpenTab<PetBookController>(UIPetManager.TabMenuType.PetBook);

            // Every pet item in the static data. The book shows one entry per pet item, up to one
            // page of 16.
            List<ItemData> allPets = StaticDataManager.Instance.itemInfo.Values.Where(item => item != null && item.EquipInfo.Part == ItemData.Equip.PartType.PET).ToList();
            List<SlotData> shown = screen.petList.GetComponentsInChildren<ItemSlot>().Where(slot => slot.itemSlotInfo != null).Select(slot => slot.itemSlotInfo).ToList();
            Assert.Equal(Math.Min(16, allPets.Count), shown.Count);
            foreach (SlotData entry in shown)
                Assert.Equal(Server.accountModel.petList.Count(m => m.itemId == entry.itemData.Id), (int)entry.StackCount);
            Assert.Equal(3, (int)shown.Find(entry => entry.itemData.Id == "Work_Pet_Low_1").StackCount);

            Press("Button_PetSet");
            PetSetContents[] rows = book.popupPetSet.GetComponentsInChildren<PetSetContents>();
            // The set list shows one row per set in the static data.
            Assert.Equal(StaticDataManager.Instance.petSetData.PetSetDataList.Count, rows.Length);

            // 목록의 도움말 버튼이 도움말을 열고 도움말은 누르면 닫힌다, 목록의 닫기가 목록을 닫는다
            void PressOnTheList(string button) { book.popupPetSet.transform.Find(button).SendMessage("OnClick"); Frames(); }
            PressOnTheList("Button_Help");
            GameObject help = book.popupPetSet.transform.Find("help").gameObject;
            Assert.True(help.activeSelf);
            PressOnTheList("help");
            Assert.False(help.activeSelf);
            PressOnTheList("Button_Close");
            Assert.False(book.popupPetSet.activeSelf);
        }

        // 익스 슈페리어 탭: 위 칸들은 표의 익스 슈페리어 펫 (1 레벨, 이름은 등급 색), 목록은 가진 펫과 그 수.
        // 그 펫을 누르면 제작 창이 조합법을 보이고 (페이지는 꺼진다), 창의 닫기가 창을 닫고 페이지로 돌아간다
        [Fact]
        public void TheExSuperiorTabListsTheExSuperiorPetsAboveThePlayersPets()
        {
            // Enters the lobby without the platform, then uses the lobby's pet button to reach the
            // screen.
            EnterLobby("1");
            Press("Button_Pet");
            RunUntil(() => UIPetManager.IsInit, 10, "the pet screen");
            Frames();
            screen = UIPetManager.Instance;
            ExSuperiorPetController page = OpenTab<ExSuperiorPetController>(UIPetManager.TabMenuType.ExSuperior);

            Assert.True(page.gameObject.activeSelf);
            SlotData shown = page.petList[0].itemSlotInfo;
            // The top slot is built from the table with level 1 and unique id 1, not from an owned
            // pet.
            Assert.Equal(("Work_Pet_ExSuperior_1", 1, 1L), (shown.itemData.Id, shown.level, shown.UniqueId));
            Assert.Equal(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.ExSuperior) + Locale.Locale.Localize("Item.Work_Pet_ExSuperior_1.Name"), page.petNameList[0].text);
            // Only one ExSuperior pet is listed, so every slot after the first is empty.
            Assert.All(page.petList.Skip(1), slot => Assert.Null(slot.itemSlotInfo));
            int owned = Server.accountModel.petList.Count;
            Assert.Equal(Locale.Locale.Localize("UI.Inven.ItemCount") + " : " + owned, page.petCountLabel.text);
            // The count label and the filled list slots both equal the number of owned pets.
            Assert.Equal(owned, screen.petList.GetComponentsInChildren<ItemSlot>().Count(slot => slot.itemSlotInfo != null));

            page.petList[0].SendMessage("OnClick");
            Frames();
            ExSuperiorPetManufacture window = screen.pupupExSuperiorPetManufacture;
            // Single requires exactly one making recipe of this type in the gamble box data.
            GambleBox recipe = StaticDataManager.Instance.gambleBoxData.GambleBoxList.Single(box => box.GambleType == GambleBox.GambleBoxType.MAKING_EXSUPERIOR_PET);
            Assert.True(window.gameObject.activeInHierarchy);
            Assert.False(page.gameObject.activeSelf);
            Assert.Equal(("Work_Pet_ExSuperior_1", "Pet_001_Superior"), (window.expectedPet.itemSlotInfo.itemData.Id, window.mainPet.itemSlotInfo.itemData.Id));
            // The essence text is filled with the recipe's required item count, and the gold text
            // is the recipe's gold formatted as a number.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Pet.Essence.Dark"), recipe.RequiredItemCount), window.essenceLabel.text);
            Assert.Equal(Locale.Locale.GetFormattedNumber(recipe.RequiredGold), window.manufactureGoldLabel.text);
            window.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();
            Assert.False(window.gameObject.activeSelf);
            Assert.True(page.gameObject.activeSelf);
        }

        [Fact]
        public void SummonTrainingAndRebornAreRefusedWithoutTheGoldOrCashTheyCost()
        {
            ServerCharacter("1").gold = 100;   // 소환 5000, 1 레벨 교육 200
            Server.accountModel.cash = 10;     // 중급 펫 부활 40, 슈페리어 120
            LogInAndSelect("1");
            OpenPetScreen();
            int pets = Server.accountModel.petList.Count;

            ShownPet(1026).SendMessage("OnClick");
            Press("Button_TrainingByGold");
            // With too little gold, the refusal comes before the management popup opens.
            Assert.Equal(UIPetManager.PopupType.NotEnoughRequestGold, screen.popupType);
            Assert.False(Management.popupPetmanagement.gameObject.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), ShownPopup().message);
            // The No button dismisses the refusal so the next pet can be selected.
            ShownPopup().buttonNo.SendMessage("OnClick");
            Frames();

            ShownPet(1029).SendMessage("OnClick");   // Work_Pet_Middle_1
            Press("Button_Revive");
            // The Middle pet's reborn is refused only after the confirmation, when the cash is
            // checked.
            PressYes();
            Assert.Equal(UIPetManager.PopupType.NotEnoughRequestCash, screen.popupType);
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), ShownPopup().message);
            ShownPopup().buttonNo.SendMessage("OnClick");
            Frames();
            ShownPet(1031).SendMessage("OnClick");   // 슈페리어 펫 (120) 은 부활 창의 캐시 부활
            Press("Button_Revive");
            Reborn.transform.Find("Button_Reborn").SendMessage("OnClick");
            Frames();
            // The superior reborn from the window is refused at the button, with no confirmation
            // before it.
            Assert.Equal(UIPetManager.PopupType.NotEnoughRequestCash, screen.popupType);
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), ShownPopup().message);
            ShownPopup().buttonNo.SendMessage("OnClick");
            Frames();
            Reborn.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();

            OpenTab<PetSummonsController>(UIPetManager.TabMenuType.Summons);
            Press("Button_Low");
            Assert.Equal(UIPetManager.PopupType.NotEnoughRequestGold, screen.popupType);
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), ShownPopup().message);

            // Nothing changed: no exp, the Middle pet still has its two lines with 20 first, the
            // superior pet has no lines, no new pet, and gold and cash are as set.
            Assert.Equal(0, ServerPet(1026).exp);
            Assert.Equal(2, ServerPet(1029).identifyInfo.Count);
            Assert.Equal(20f, ServerPet(1029).identifyInfo[0].value);
            Assert.Null(ServerPet(1031).identifyInfo);
            Assert.Equal(pets, Server.accountModel.petList.Count);
            Assert.Equal(100, ServerCharacter("1").gold);
            Assert.Equal(10, Server.accountModel.cash);
        }

        // 펫 화면의 아이템 정보 팝업이 보이는 펫 툴팁 (TooltipPetLock) 의 잠금 버튼: 잠근 펫은 서버와 인벤토리에서 잠기고 툴팁이 잠금 표시로 바뀐다.
        [Fact]
        public void TheTooltipsLockButtonLocksThePetOnTheServerAndInTheInventory()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            ShownPet(1027).SendMessage("OnClick");   // Work_Pet_Low_2
            // The tooltip is taken from the info popup's right item, which clicking the pet
            // filled.
            TooltipPetLock tooltip = screen.popupItemInfoManager.rightItem.GetComponentInChildren<TooltipPetLock>();

            tooltip.transform.Find("lockButton").SendMessage("OnClick");
            Frames();

            Assert.True(ServerPet(1027).isLock);
            Assert.True(Pet(1027).isLock);
            // After locking, the tooltip shows the lock icon in place of the lock button.
            Assert.True(tooltip.transform.Find("lockIcon").gameObject.activeSelf);
            Assert.False(tooltip.transform.Find("lockButton").gameObject.activeSelf);
        }
    }
}
