/*
 * Drives the name-change ticket through the shop and on to the hall. OpenRename reaches the ticket
 * row on the equipments tab and opens the rename window. Check types a name, presses the duplicate
 * check, and returns the text of the popup that answers it. The success test checks a name, buys,
 * then waits for the hall to load and finds the new name in its character list. The refusal test
 * runs empty, malformed, taken and unchecked names, then a checked name with too little cash.
 */
using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 상점 장비 탭의 이름 변경권: 사기 버튼이 이름 변경 창 (PopupCharacterNameChange) 을 열고, 이름을 확인한 뒤 사면
    // 서버가 변경권 값 (캐럿) 을 받고 이름을 바꾼다 (Player/Character/Rename). 확인을 누르면 홀로 간다.
    public class RenameTests : ShopScreenTest
    {
        static PopupCharacterNameChange Rename => Screen.PopupCharacterNameChange;

        void OpenRename()
        {
            OpenShop();
            ChooseTab(UIShopManager.TabMenuType.Equipments);
            // Single throws unless exactly one listed row carries the ticket id, so a missing or
            // doubled ticket row fails here rather than later.
            Click(Rows(Screen.ShopListController).Single(row => row.info.ItemId == "CHARACTER_NAME_CHANGE_TICKET").transform.Find("Button_BuyPotion"));
            Assert.True(Rename.gameObject.activeSelf);
        }

        static void Press(PopupCharacterNameChange.ButtonType button)
        {
            // The window's child buttons are named exactly like the ButtonType members, so
            // ToString gives the child to find.
            Click(Rename.transform.Find(button.ToString()));
            Frames();
        }

        static string Check(string name)
        {
            Rename.InputText.value = name;
            Press(PopupCharacterNameChange.ButtonType.Button_CheckDuplication);
            return TakePopup();
        }

        [Fact]
        public void ACheckedNameIsBoughtWithTheTicketAndTheHallShowsIt()
        {
            OpenRename();
            Assert.Equal(Shown("UI.Hall.CharacterCreate.ErroType.Success").Replace("{0}", "Brand"), Check("Brand"));

            Press(PopupCharacterNameChange.ButtonType.Button_Buying);
            Assert.False(Rename.gameObject.activeSelf);
            // Cash falls from the 1000 carats the shop tests start with to 700, which makes the
            // ticket worth 300.
            Assert.Equal(("Brand", 700), (ServerCharacter().name, Server.accountModel.cash));
            Assert.Equal(700, (int)AccountManager.Instance.Cash);
            Assert.Equal(UIShopManager.PopupType.RenameSuccess, Screen.popupType);
            TakePopup();

            RunUntil(() => UICharacterManager.IsInit, 10, "the hall");
            Frames();
            Assert.Contains(UICharacterManager.Instance.GetComponentsInChildren<CharacterSelectListContents>(), row => row.characterId == "1" && row.characterName == "Brand");
        }

        // 빈 이름, 쓸 수 없는 이름, 있는 이름, 확인하지 않은 이름은 창이 거절하고, 캐럿이 변경권 값보다 적으면 모자란다는 창을 띄운다.
        [Fact]
        public void EmptyForbiddenTakenOrUncheckedNamesAndTooLittleCashAreRefused()
        {
            // 299 is one carat under the 300 ticket, the smallest shortfall.
            Server.accountModel.cash = 299;
            OpenRename();
            Assert.Equal(Shown("UI.Hall.CharacterCreate.ErroType.EmptyName"), Check(""));
            Assert.Equal(Shown("UI.Hall.CharacterCreate.ErroType.OutOfForm"), Check("Bad Name!"));
            Assert.Equal(Shown("UI.Hall.CharacterCreate.ErroType.Preexist").Replace("{0}", "Ripper"), Check("Ripper"));

            // The text is set without a check, so the buy must be refused as an unchecked name.
            Rename.InputText.value = "Brand";
            Press(PopupCharacterNameChange.ButtonType.Button_Buying);
            Assert.Equal(Shown("UI.Hall.CharacterCreate.ErroType.IsNotCheckedName"), TakePopup());

            // Only after this check does the buy reach the cash test.
            Check("Brand");
            Press(PopupCharacterNameChange.ButtonType.Button_Buying);
            Assert.Equal(UIShopManager.PopupType.NotEnoughCash, Screen.popupType);
            Assert.Equal(Shown("UI.SelectStage.NotEnoughRequestCash"), TakePopup());
            Assert.Equal(("Gradi", 299), (ServerCharacter().name, Server.accountModel.cash));
        }
    }
}
