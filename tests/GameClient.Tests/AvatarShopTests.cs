using System.Linq;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 상점의 아바타 탭: 줄을 누르면 입어 보고, 모두 사기 (Shop/BuyByCash/List) 가 입어 본 것 가운데 없는 것을 산다.
    // 새 아바타는 계정의 아바타 수집 수를 올리고, 수집 단계의 능력치가 캐릭터의 능력치에 더해진다.
    // DemonBlade (캐릭터 6) 는 검 아바타를 입을 수 있고 아무 아바타도 입고 있지 않다. Gradi (캐릭터 1) 는 아바타 셋을 입고 있다.
    public class AvatarShopTests : ShopScreenTest
    {
        void OpenAvatars(string characterId = "6")
        {
            OpenShop(characterId);
            ChooseTab(UIShopManager.TabMenuType.Avatar);
        }

        static ShopListContents Row(ShopListController list, string itemId) => Rows(list).First(row => row.info.ItemId == itemId);

        // 몸 2, 무기 2, 가방 (계정에 있는 아바타: Gradi 가 가졌다) 을 입어 보고 모두 사기와 그 확인을 누른다.
        static void TryOnAndBuyAll()
        {
            Click(Row(Screen.AvatarAccListController, "Test_Warrior_Avatar_Accessory"));
            Click(Row(Screen.AvatarBodyListController, "Test_Warrior_Avatar_Body2"));
            Click(Row(Screen.AvatarWeaponListController, "Test_Warrior_Avatar_Weapon2"));
            Assert.Equal(("Test_Warrior_Avatar_Body2", "Test_Warrior_Avatar_Weapon2"), (Screen.avatarBody.itemInfo.Id, Screen.avatarWeapon.itemInfo.Id));
            Assert.False(Screen.lockBuyAll.activeSelf);
            BuyAll();
        }

        static void BuyAll()
        {
            Click(GameObject.Find("Button_BuyAll"));
            Click(Screen.GetComponentsInChildren<Popup>().Last().buttonYes);
            Frames();
        }

        [Fact]
        public void AvatarsTriedOnAreBoughtTogetherAndRaiseTheCollection()
        {
            OpenAvatars();
            StaticData.ClassData.Status before = PlayerManager.Instance.PlayerStatus;

            TryOnAndBuyAll();   // 120 + 100 + 100 캐럿, 아이템마다 하나
            Assert.Equal((680, 680), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal((1, 1, 1), (ServerHeld("Test_Warrior_Avatar_Body2", "6"), ServerHeld("Test_Warrior_Avatar_Weapon2", "6"), ServerHeld("Test_Warrior_Avatar_Accessory", "6")));
            Assert.Equal((2, 2, 1), (Server.accountModel.avatarBodyCount, Server.accountModel.avatarWeaponCount, Server.accountModel.avatarWingCount));
            Assert.Equal(("2", "2", "1"), (GameObject.Find("Label_BodyCount").GetComponent<UILabel>().text, GameObject.Find("Label_WeaponCount").GetComponent<UILabel>().text, GameObject.Find("Label_AccCount").GetComponent<UILabel>().text));
            Assert.True(Screen.lockBuyAll.activeSelf);

            // 수집 단계 2: 몸은 체력 +100 (단계 1 은 +50), 무기는 공격력 +10 (단계 1 은 +5)
            StaticData.ClassData.Status after = PlayerManager.Instance.PlayerStatus;
            Assert.Equal((50f, 5f), (after.HealthPoint - before.HealthPoint, after.AttackPower - before.AttackPower));
            // 탭을 열 때 뜬 수집 능력치 창이 (4 초 뒤) 닫힌 다음 수집 수 버튼을 누른다.
            RunUntil(() => !Screen.avatarStatus.activeSelf, 200, "the avatar status to close");
            Click(GameObject.Find("Button_BodyCount"));
            UILabel[] body = Screen.avatarStatus.transform.Find("Status_Body").GetComponentsInChildren<UILabel>();
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Shop.AvatarStatusCount"), "2"), body.Single(label => label.name == "Label_Count").text);
            Assert.Equal(Locale.Locale.Localize("UI.Status.HealthPoint") + " 100", body.Single(label => label.name == "Label_Status").text);

            // 수집 창은 단계마다 한 줄, 지금 단계에 부위 표시
            Click(GameObject.Find("Button_AvatarStatus"));
            Frames(1);
            AvatarCollectionListContents[] steps = Screen.avatarCollectionHelpPopup.GetComponentsInChildren<AvatarCollectionListContents>();
            Assert.Equal(3, steps.Length);
            Assert.Equal((true, true, false), (steps[1].selectedIcons[0].activeSelf, steps[1].selectedIcons[1].activeSelf, steps[1].selectedIcons[2].activeSelf));
            Assert.True(steps[0].selectedIcons[2].activeSelf);
            Click(Screen.avatarCollectionHelpPopup.transform.Find("Button_Close"));
            Assert.False(Screen.avatarCollectionHelpPopup.activeSelf);
        }

        // 줄을 누르면 뜨는 상품 정보 창 (PopupShopTooltip): 파는 아바타에는 사기 버튼 (사기 확인 창을 거쳐 Shop/BuyByCash), 가진 아바타에는 입기 버튼
        // (InventoryManager.Equip: 캐릭터가 입는다), 입은 아바타에는 벗기 버튼.
        [Fact]
        public void TheTooltipsBuyButtonBuysAnAvatarAndItsWearButtonPutsItOn()
        {
            OpenAvatars();
            PopupShopTooltip tooltip = Screen.PopupShopTooltip;
            Click(Row(Screen.AvatarWeaponListController, "Test_Warrior_Avatar_Weapon2"));
            Assert.True(tooltip.gameObject.activeSelf);
            Assert.Equal((true, false, false), (tooltip.buttonBuy.activeSelf, tooltip.buttonEquip.activeSelf, tooltip.buttonRemove.activeSelf));
            Assert.Equal(("100", "icon_CASH"), (tooltip.labelPrice.text, tooltip.iconPrice.spriteName));

            Click(tooltip.buttonBuy);
            Assert.True(Screen.PopupItemBuying.gameObject.activeSelf);
            Click(Screen.PopupItemBuying.transform.Find("Button_Buying"));
            Frames();
            Assert.Equal((900, 900), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            KritikaMobile.Network.Model.InventoryModel bought = ServerCharacter("6").inventory.Single(item => item.itemId == "Test_Warrior_Avatar_Weapon2");
            Assert.Equal((1, -1), (bought.count, bought.equipPart));
            Assert.False(tooltip.gameObject.activeSelf);

            Click(Row(Screen.AvatarWeaponListController, "Test_Warrior_Avatar_Weapon2"));
            Assert.Equal((false, true, false), (tooltip.buttonBuy.activeSelf, tooltip.buttonEquip.activeSelf, tooltip.buttonRemove.activeSelf));
            Click(tooltip.buttonEquip);
            Frames();
            Assert.Equal((int)StaticData.ItemData.Equip.PartType.AVATAR_WEAPON, bought.equipPart);
            Assert.Equal("Test_Warrior_Avatar_Weapon2", Screen.avatarWeapon.itemInfo.Id);
            Assert.Equal(Lobby.Shop.UIStruct.AvataStateType.Equipped, Row(Screen.AvatarWeaponListController, "Test_Warrior_Avatar_Weapon2").info.avataState);
            Assert.False(tooltip.gameObject.activeSelf);

            Click(Row(Screen.AvatarWeaponListController, "Test_Warrior_Avatar_Weapon2"));
            Assert.True(tooltip.buttonRemove.activeSelf);
            Click(tooltip.buttonRemove);
            Frames();
            Assert.Equal(-1, bought.equipPart);
        }

        // 아무것도 입어 보지 않은 모두 사기와 캐럿이 모자란 모두 사기는 보내지 않는다. 입고 있는 가방은 입어 본 것에 들지 않는다 (Gradi 의 몸 2).
        // 각성하지 않은 Gradi 는 각성 모습을 숨길 수 없다.
        [Fact]
        public void BuyingAllWithNothingTriedOnOrTooLittleCashIsRefused()
        {
            Server.accountModel.cash = 119;
            OpenAvatars("1");
            Click(GameObject.Find("Button_BuyAll"));
            Assert.Equal(Shown("UI.Shop.SelectNone"), TakePopup());

            Click(Row(Screen.AvatarBodyListController, "Test_Warrior_Avatar_Body2"));
            BuyAll();
            Assert.Equal(UIShopManager.PopupType.NotEnoughCash, Screen.popupType);
            Assert.Equal(Shown("UI.SelectStage.NotEnoughRequestCash"), TakePopup());
            Assert.Equal((119, 1), (Server.accountModel.cash, Server.accountModel.avatarBodyCount));
            Assert.Equal(0, ServerHeld("Test_Warrior_Avatar_Body2", "1"));

            // 각성하지 않은 캐릭터의 각성 모습 숨기기 버튼은 흐린 글만 보이고, 누르면 아무것도 바꾸지 않는다.
            AwakenHideButtonController hide = GameObject.Find("Button_HideAwaken").GetComponent<AwakenHideButtonController>();
            Click(hide);
            Assert.Equal((true, false, 0.5f, "icon_eye"), (hide.Label.gameObject.activeSelf, hide.Icon.gameObject.activeSelf, hide.bg.alpha, hide.Toggle.spriteName));
            Assert.False(StaticFunctions.GetAwakeningLookHideSetting(PlayerManager.Instance.currentCharacterInfo.name));
        }
    }
}
