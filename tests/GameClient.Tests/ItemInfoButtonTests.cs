/*
 * Exercises the item info popup and its buttons in the running offline game. Each test logs a
 * character in against the fake server's account model, opens a screen from the lobby or loads a
 * scene, and taps an item so the popup fills its left and right sides. It then clicks one button
 * and checks the client's InventoryManager, the screen and Server.accountModel together.
 * ItemScreenTest does the navigating: Tap pages the inventory list to the item, Button finds a
 * button even when hidden, and Click runs frames so the server's reply lands before the asserts.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using Lobby.Item.Component;
using StaticData;
using UnityEngine;
using Xunit;
using PartType = StaticData.ItemData.Equip.PartType;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 화면의 아이템 정보 팝업: 목록의 아이템을 누르면 뜨고 (왼쪽은 장착한 것, 오른쪽은 누른 것), 그 버튼 (PopupItemInfoButton_*) 이
    // 아이템을 보고 보일지를 정하고, 누르면 InventoryManager 와 서버로 간다.
    public class ItemInfoButtonTests : ItemScreenTest
    {
        /// <summary>
        /// Looks the item up in the client inventory by tab and unique id; tests call it again
        /// after an action to see the new state, and a null result means the client no longer holds
        /// the item.
        /// </summary>
        static SlotData Slot(Tab tab, long uniqueId)
        {
            return InventoryManager.Instance.GetItemData(tab, uniqueId);
        }

        /// <summary>
        /// Reads the message of the message box that FindObjectOfType finds, or null when none is
        /// shown; refusal tests compare it with the key or text the button raised.
        /// </summary>
        static string PopupMessage()
        {
            Popup shown = UnityEngine.Object.FindObjectOfType<Popup>();
            return shown == null ? null : shown.message;
        }

        // 팝업 한쪽이 툴팁으로 보이는 아이템의 이름 (그쪽이 꺼졌으면 null)
        static string ShownName(PopupItemInfo side)
        {
            // A hidden side gives null, so a name check against it fails instead of reading a
            // tooltip nobody sees.
            if (!side.gameObject.activeSelf) return null;
            TooltipEquipment equipment = side.GetComponentInChildren<TooltipEquipment>();
            // Equipment shows a TooltipEquipment; any other item falls back to the TooltipCommon
            // under the same side.
            return equipment != null ? equipment.labelName.text : side.GetComponentInChildren<TooltipCommon>().labelName.text;
        }

        /// <summary>
        /// Adds an unequipped stack (equipPart -1) to the named character's server inventory before
        /// that character is logged in; an unknown character id leaves Find with null and the call
        /// throws.
        /// </summary>
        static void GiveServerItem(string characterId, long id, string itemId, int count = 1)
        {
            Server.accountModel.characters.Find(c => c.id == characterId).inventory.Add(new InventoryModel { id = id, itemId = itemId, count = count, equipPart = -1 });
        }

        // 로비의 인벤토리 버튼이 여는 화면: 칸을 누르고 있으면 1 초 뒤에 그 아이템의 툴팁이 뜨고 떼도 남는다 (툴팁을 누르면 닫힌다, 그 전에 떼면 뜨지 않는다).
        // 장착 안 한 무기를 누르면, 팝업이 그것과 장착한 무기를 나란히 보이고, 장착 버튼이 그것을 장착한다.
        [Fact]
        public void TheInventoryShowsAHeldSlotsTooltipAndATappedWeaponBesideTheWornOneWhoseEquipButtonEquipsIt()
        {
            LogInAndSelect("1");
            UIInventoryManager screen = OpenInventory();
            // Kept to prove later that equipping changed the shown power.
            string power = screen.labelPower.text;

            ItemSlot worn = screen.equips[0];   // Equip-weapon: 1011 Work_WEAPON_High
            // A press held only 0.5 s and then released must not raise a tooltip, even after
            // another second passes with nothing held.
            worn.SendMessage("OnPress", true);
            EngineHost.Frame(0.5f);
            worn.SendMessage("OnPress", false);
            EngineHost.Frame(1f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Tooltip>());
            // Held across two 0.6 s frames, 1.2 s in all, which passes the one-second hold; the
            // tooltip then stays after release.
            worn.SendMessage("OnPress", true);
            EngineHost.Frame(0.6f);
            EngineHost.Frame(0.6f);
            worn.SendMessage("OnPress", false);
            Tooltip tooltip = UnityEngine.Object.FindObjectOfType<Tooltip>();
            // Contains rather than Equal, so any text the label adds around the item name does not
            // matter.
            Assert.Contains((string)Slot(Tab.EQUIPMENT_TAB, 1011).itemData.Name, tooltip.GetComponentInChildren<TooltipEquipment>().labelName.text);
            // Clicking the tooltip itself closes it.
            Click(tooltip);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Tooltip>());

            PopupItemInfoManager popup = Tap(screen, 1012);   // Work_WEAPON_Rare, 장착한 것은 1011 Work_WEAPON_High

            // The left side shows the worn weapon for comparison and the right side the tapped
            // one.
            Assert.Contains((string)Slot(Tab.EQUIPMENT_TAB, 1011).itemData.Name, ShownName(popup.leftItem));
            Assert.Contains((string)Slot(Tab.EQUIPMENT_TAB, 1012).itemData.Name, ShownName(popup.rightItem));
            // Button sets differ by side: the worn item offers Unequip but not Equip, the tapped
            // unworn one offers Sell but not Unequip, and its sell label shows SlotData.SellPrice.
            Assert.False(Button<PopupItemInfoButton_Equip>(popup.leftItem).gameObject.activeSelf);
            Assert.True(Button<PopupItemInfoButton_Unequip>(popup.leftItem).gameObject.activeSelf);
            Assert.False(Button<PopupItemInfoButton_Unequip>(popup.rightItem).gameObject.activeSelf);
            Assert.True(Button<PopupItemInfoButton_Sell>(popup.rightItem).gameObject.activeSelf);
            Assert.Equal(Slot(Tab.EQUIPMENT_TAB, 1012).SellPrice.ToString(), Button<PopupItemInfoButton_Sell>(popup.rightItem).labelPrice.text);

            Click(Button<PopupItemInfoButton_Equip>(popup.rightItem));

            // Read again after the click to see the swap: the tapped weapon is worn, the old one
            // is not, and the equipment tab's WEAPON slot holds this same SlotData instance.
            SlotData weapon = Slot(Tab.EQUIPMENT_TAB, 1012);
            Assert.True(weapon.IsEquipped);
            Assert.False(Slot(Tab.EQUIPMENT_TAB, 1011).IsEquipped);
            Assert.Same(weapon, InventoryManager.Instance.GetInventory(Tab.EQUIPMENT_TAB).GetEquipment(PartType.WEAPON));
            // On the server equipPart holds the part as an int for the worn item and -1 for the
            // one taken off.
            Assert.Equal((int)PartType.WEAPON, ServerCharacter("1").inventory.Find(m => m.id == 1012).equipPart);
            Assert.Equal(-1, ServerCharacter("1").inventory.Find(m => m.id == 1011).equipPart);
            // A successful equip hides the popup.
            Assert.False(popup.gameObject.activeSelf);
            PlayerManager player = PlayerManager.Instance;
            // The label must match the recalculated power, floored and formatted, and must differ
            // from the value read before equipping.
            Assert.Equal(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(player.CalculateCurrentCharacterPower(player.PlayerStatus))), screen.labelPower.text);
            Assert.NotEqual(power, screen.labelPower.text);
            // Tapping the now worn weapon again shows neither Equip nor Sell on the right side.
            popup = Tap(screen, 1012);
            Assert.False(Button<PopupItemInfoButton_Equip>(popup.rightItem).gameObject.activeSelf);
            Assert.False(Button<PopupItemInfoButton_Sell>(popup.rightItem).gameObject.activeSelf);
        }

        // 화면 위의 플레이어 정보는 캐릭터의 전투력을 보이고, 장착으로 전투력이 바뀌면 그 차이와 오르내림을 전투력 변화 표시 (UI/UIPowerChangeDisplay) 로 보인다.
        [Fact]
        public void AnEquipThatChangesThePowerShowsItOnTheInfoBarWithThePowerChangeDisplay()
        {
            LogInAndSelect("1");
            UIInventoryManager screen = OpenInventory();
            PlayerManager player = PlayerManager.Instance;
            // Read before equipping so the drop and the shown difference can be checked
            // afterwards.
            int before = player.GetPower();
            Assert.Equal("Power " + Locale.Locale.GetFormattedNumber(before), PlayerInfoController.Instance.labelPower.text);

            Click(Button<PopupItemInfoButton_Equip>(Tap(screen, 1012).rightItem));   // Work_WEAPON_Rare 는 장착한 1011 Work_WEAPON_High 보다 약하다
            // Thirty 0.1 s frames, three seconds of game time, let the info bar and the change
            // display update before they are read.
            for (int i = 0; i < 30; i++) EngineHost.Frame(0.1f);

            int after = player.GetPower();
            // The weaker weapon lowers power; the display shows the positive difference with a
            // down arrow, so 1200 before and 1000 after show "200" with icon_down_arrow.
            Assert.True(after < before);
            Assert.Equal("Power " + Locale.Locale.GetFormattedNumber(after), PlayerInfoController.Instance.labelPower.text);
            UIPowerChangeDisplay change = GameObject.Find("UIPowerChangeDisplay").GetComponent<UIPowerChangeDisplay>();
            Assert.Equal(((before - after).ToString(), "icon_down_arrow"), (change.labelValue.text, change.iconAllow.spriteName));
        }

        // 물약은 인벤토리의 장착 버튼으로 물약 칸에, 펫은 펫 화면의 장착 버튼으로 펫 칸에 간다.
        [Fact]
        public void EquipButtonSendsPotionsToThePotionSlotsAndPetsToThePetSlot()
        {
            // Emptying the server's potion slots before login makes the equipped potion land at
            // index 0.
            ServerCharacter("1").itemSlots = new List<string>();
            LogInAndSelect("1");
            UIInventoryManager inventory = OpenInventory();
            Click(Button<PopupItemInfoButton_Equip>(Tap(inventory, 1).rightItem));   // HPPotion

            // Unique id 1 is now a slotted potion and id 2 is not; the server stores the item id
            // string, and the inventory's equips[10] slot shows unique id 1.
            Assert.True(InventoryManager.Instance.IsPotion(1));
            Assert.False(InventoryManager.Instance.IsPotion(2));
            Assert.Equal("HPPotion", ServerCharacter("1").itemSlots[0]);
            Assert.Equal(1, inventory.equips[10].itemSlotInfo.UniqueId);

            // Pets go through their own screen: it is opened from the lobby, 1029 is tapped in its
            // list, and the Equip button on the right side of that screen's popup is clicked.
            OpenFromLobby("Button_Pet", () => UIPetManager.IsInit);
            UIPetManager pets = UIPetManager.Instance;
            Shown(pets.petList, 1029).SendMessage("OnClick");   // Work_Pet_Middle_1
            Click(Button<PopupItemInfoButton_Equip>(pets.popupItemInfoManager.rightItem));

            // The client's equipped pet and the pet screen's equipmentPet are one SlotData, the
            // server ties 1029 to character 1, and 1040, the pet equipped before, no longer has a
            // character on the server.
            Assert.Equal(1029, InventoryManager.Instance.EquippedPet.UniqueId);
            Assert.Same(Slot(Tab.PET_TAB, 1029), pets.equipmentPet);
            Assert.Equal("1", Server.accountModel.petList.Find(m => m.id == 1029).equipCharacterId);
            Assert.Null(Server.accountModel.petList.Find(m => m.id == 1040).equipCharacterId);
        }

        /// <summary>
        /// A refused equip raises a message box with the reason and changes nothing: the item stays
        /// unworn on the client and keeps equipPart -1 on the server.
        /// </summary>
        [Fact]
        public void EquipButtonIsRefusedForATooHighLevelOrAnotherClasssItem()
        {
            LogInAndSelect("1");
            Click(Button<PopupItemInfoButton_Equip>(Tap(OpenInventory(), 1046).rightItem));   // TestHeavyArmorUpper40: 40 레벨부터, 캐릭터는 30 레벨

            Assert.Equal("UI.Inven.NotEnoughLevel", PopupMessage());
            Assert.False(Slot(Tab.EQUIPMENT_TAB, 1046).IsEquipped);
            Assert.Equal(-1, ServerCharacter("1").inventory.Find(m => m.id == 1046).equipPart);

            SelectCharacter("2");   // Ripper 는 단검류만: 검류 상의 Work_UPPER_Low
            Click(Button<PopupItemInfoButton_Equip>(Tap(OpenInventory(), 1045).rightItem));

            Assert.Equal("UI.Inven.ClassWasNotMatch", PopupMessage());
            Assert.False(Slot(Tab.EQUIPMENT_TAB, 1045).IsEquipped);
            Assert.Equal(-1, ServerCharacter("2").inventory.Find(m => m.id == 1045).equipPart);
        }

        // 펫 화면의 길드전 장착 버튼: 펫을 길드전 펫으로 하고, 그 뒤엔 장착 대신 해제 버튼을 보인다.
        [Fact]
        public void PetEquipButtonMakesThePetTheGuildWarPetOnTheServer()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Pet", () => UIPetManager.IsInit);
            UIPetManager screen = UIPetManager.Instance;
            PopupItemInfo popup = screen.popupItemInfoManager.rightItem;
            Shown(screen.petList, 1029).SendMessage("OnClick");
            // Before the click the popup offers the guild war Equip and hides Unequip; afterwards
            // the two swap.
            Assert.True(Button<PopupItemInfoButton_PetEquip>(popup).gameObject.activeSelf);
            Assert.False(Button<PopupItemInfoButton_PetUnequip>(popup).gameObject.activeSelf);

            Click(Button<PopupItemInfoButton_PetEquip>(popup));

            // The guild war pet is kept apart from the normal one: 1029 becomes GUILDWAR while
            // EquippedPet stays 1040, and the server records the equip type as an int and the
            // owning character.
            Assert.Equal(1029, InventoryManager.Instance.GetSpecialTypePet(PetEquipType.GUILDWAR).UniqueId);
            Assert.Equal(1040, InventoryManager.Instance.EquippedPet.UniqueId);
            InventoryModel served = Server.accountModel.petList.Find(m => m.id == 1029);
            Assert.Equal((int)PetEquipType.GUILDWAR, served.petEquipType);
            Assert.Equal("1", served.equipCharacterId);
            Assert.False(Button<PopupItemInfoButton_PetEquip>(popup).gameObject.activeSelf);
            Assert.True(Button<PopupItemInfoButton_PetUnequip>(popup).gameObject.activeSelf);
        }

        /// <summary>
        /// Enhance hands the item to the enhance scene, or, below the opening level, shows a lock
        /// and a message that ends with that level.
        /// </summary>
        [Fact]
        public void EnhanceButtonOpensTheEnhanceSceneWithTheItemOrShowsTheLevelLock()
        {
            GiveServerItem("9", 2001, "Work_WEAPON_Low");   // 9: 2 레벨 캐릭터
            LogInAndSelect("1");
            UIInventoryManager screen = OpenInventory();
            Assert.False(Button<PopupItemInfoButton_Enhance>(Tap(screen, 1).rightItem).gameObject.activeSelf);   // 물약은 강화하지 않는다
            // Captured before the click so the enhance scene can be checked to hold this very
            // instance.
            SlotData weapon = Slot(Tab.EQUIPMENT_TAB, 1012);

            Click(Button<PopupItemInfoButton_Enhance>(Tap(screen, 1012).rightItem));

            // Clicking loads the enhance scene and stores the item as InventoryManager's selected
            // item.
            Assert.Equal(StaticdataConstants.SCENE_ENHANCE, Application.loadedLevelName);
            Assert.Same(weapon, InventoryManager.Instance.invenSelectedItem);
            Assert.Same(weapon, UIEnhanceManager.Instance.PopupEnhanceSelectedItem.SelectedItemData);   // 강화 탭이 그 장비를 골라 연다

            // Character 9, given weapon 2001 on the server, is below the enhance level, so its
            // Enhance button shows objectLock.
            SelectCharacter("9");
            PopupItemInfoButton_Enhance locked = Button<PopupItemInfoButton_Enhance>(Tap(OpenInventory(), 2001).rightItem);
            Assert.True(locked.objectLock.activeSelf);
            Click(locked);

            // The locked click stays in the inventory scene and leaves the earlier selected item
            // unchanged; the message ends with the level followed by NGUI's [-] colour close.
            Assert.Equal(StaticdataConstants.SCENE_INVENTORY, Application.loadedLevelName);
            Assert.Same(weapon, InventoryManager.Instance.invenSelectedItem);
            Assert.EndsWith(" " + StaticData.Constants.OPEN_ENHANCE_LEVEL + "[-].", PopupMessage());   // 열리는 레벨을 알린다
        }

        /// <summary>
        /// Combine takes only unworn items up to a grade limit; a higher grade before the top level
        /// is refused with a message, and an accepted item opens the combine scene.
        /// </summary>
        [Fact]
        public void CombineButtonTakesOnlyUnequippedLowerGradesToTheCombineScene()
        {
            GiveServerItem("1", 2002, "Work_EAR_ExSuperior");
            LogInAndSelect("1");
            UIInventoryManager screen = OpenInventory();
            foreach (long hidden in new long[] { 3, 2002, 1101 })   // 장착한 투구, 익스 슈페리어 귀걸이, 무기
                Assert.False(Button<PopupItemInfoButton_Combine>(Tap(screen, hidden).rightItem).gameObject.activeSelf, hidden.ToString());

            Click(Button<PopupItemInfoButton_Combine>(Tap(screen, 1103).rightItem));   // Work_EAR_Superior: 최고 레벨 전에는 신 등급 이상을 조합하지 않는다
            Assert.Equal("UI.Skill.Awakening.Error.LowLevel", PopupMessage());
            // A refused combine selects nothing.
            Assert.Null(InventoryManager.Instance.invenSelectedItem);

            // Captured first so the combine screen's first material box can be checked to hold
            // this same instance.
            SlotData head = Slot(Tab.EQUIPMENT_TAB, 1002);   // Work_HEAD_Low
            Click(Button<PopupItemInfoButton_Combine>(Tap(screen, 1002).rightItem));

            Assert.Equal(StaticdataConstants.SCENE_COMBINE, Application.loadedLevelName);
            Assert.Same(head, UICombineManager.Instance.PopupCombineSelectGrade.slotBoxItemList[0].itemSlotInfo);   // 조합 화면이 그 장비를 재료 칸에 넣어 연다
        }

        // 로비의 메테오 버튼이 여는 화면 (관리 탭): 목록의 메테오를 누르면 메테오 정보 창이 그 메테오와 판매가를 보이고, 그 판매 버튼과 판매 확인 창이 판다.
        [Fact]
        public void TappingAMeteorOnTheMeteorScreenShowsItsInfoWindowWhoseSellButtonSellsIt()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Meteor", () => UIMeteorManager.IsInit);
            UIMeteorManager screen = UIMeteorManager.Instance;
            SlotData meteor = Slot(Tab.METEOR_TAB, 1036);   // Work_Meteor_Special_Low, 장착 안 한 것

            // Tapping the meteor in the management list opens the meteor info window on the
            // screen's meteor slot.
            Shown(screen.meteorListManager.listController, 1036).SendMessage("OnClick");

            PopupMeteorInfo info = screen.meteorSlot.popupMeteorInfo;
            Assert.True(info.gameObject.activeSelf);
            Assert.Same(meteor, info.slotData);
            Assert.Contains((string)meteor.itemData.Name, info.detailInfo.LabelName.text);
            // The sell price comes from the constants' MeteorSellPriceList indexed by the meteor's
            // grade.
            Assert.Equal(StaticDataManager.Instance.constants.MeteorSellPriceList[(int)meteor.itemData.Grade].ToString(), info.sellLabel.text);
            Assert.True(info.buttonArr[0].activeSelf);    // 장착
            Assert.False(info.buttonArr[1].activeSelf);   // 해제

            // The price is parsed from the label, so the check covers both what is shown and what
            // is paid.
            int gold = PlayerManager.Instance.gold, price = int.Parse(info.sellLabel.text);
            Click(info.buttonArr[5].transform);   // 골드 판매
            // Selling needs the confirmation window's Button_Sell after the info window's sell
            // button.
            Click(screen.popupRequestSell.transform.Find("Button_Sell"));

            // After the sale the meteor is gone from the list, the client inventory and the
            // server's meteorList.
            Assert.Null(Shown(screen.meteorListManager.listController, 1036));
            Assert.Null(Slot(Tab.METEOR_TAB, 1036));
            Assert.Null(Server.accountModel.meteorList.Find(m => m.id == 1036));
            // Gold rises by the price on both client and server, so 1000 gold and a 300 price give
            // 1300 on each.
            Assert.Equal((gold + price, gold + price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
        }

        // 팀 아레나 화면 (씬 ArenaTeamOpponent): 팀원 카드의 펫 가방이 여는 고르기 창에서 펫을 누르면 툴팁이 뜨고, 그 장착 버튼이 팀원의 펫을 바꾼다.
        [Fact]
        public void PetEquipTeamArenaButtonGivesTheMateAnotherPetButNotOneOfAKindAnotherMateHas()
        {
            GiveServerItem("1", 2003, Constants.ITEM_TEAM_ARENA_TICKET_STRING);
            LogInAndSelect("1");
            // 지난 팀 아레나: 상대를 뽑고 Scythe, Ripper (Work_Pet_Middle_1), Gradi (Work_Pet_Low_1) 로 시작했다. 서버가 팀과 펫을 기억한다.
            NetworkManager.Instance.RequestAuto("TeamArena/getopponents", MessageData.Data("Charged", false, "Refresh", false, "CharacterId1", "3", "CharacterId2", "2", "CharacterId3", "1"), response => { });
            // Each request is followed by Frames so its reply is applied before the next request.
            Frames();
            NetworkManager.Instance.RequestAuto("TeamArena/Start", MessageData.Data("CharacterId1", "3", "CharacterId2", "2", "CharacterId3", "1", "PetId1", 0L, "PetId2", 1029L, "PetId3", 1026L), response => { });
            Frames();
            // The scene list is rebuilt, the lobby is loaded first and then the team arena scene,
            // each waited for through RunUntil.
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);   // 로비가 모드별 시즌 보상 상태를 받는다
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            SceneLoader.Load(StaticdataConstants.ARENA_TEAMOPPONENT);
            RunUntil(() => UITeamArenaStart.IsInit, 10, "the team arena screen");
            Frames();
            UITeamArenaStart screen = UITeamArenaStart.Instance;
            TeamArenaSelectItem ripper = screen.teamSelectController.GetTeamArenaPlayer("2");
            // The team comes back in the order given to TeamArena/Start, and Ripper's card shows
            // the pet it started with.
            Assert.Equal(new[] { "3", "2", "1" }, screen.selectedList.ConvertAll(c => c.id));
            Assert.Equal(1029, ripper.petSlot.itemSlotInfo.UniqueId);

            // Opens Ripper's pet bag, taps the pet in the picker grid and returns the team arena
            // Equip button from the pet tooltip's right side, hidden or not.
            PopupItemInfoButton_PetEquipTeamArena PickPet(long uniqueId)
            {
                Click(ripper.petCover);   // 카드의 펫 가방 (펫이 있으면 그림만 꺼진다)
                Shown(screen.petEquipPop.grid, uniqueId).SendMessage("OnClick");
                return Button<PopupItemInfoButton_PetEquipTeamArena>(screen.petTooltipPopup.rightItem);
            }
            Assert.False(PickPet(1029).gameObject.activeSelf);   // 팀원의 펫

            Click(PickPet(1028));   // Gradi 의 것과 같은 Work_Pet_Low_1
            // A pet of the same kind as another mate's is refused: the SamePet message shows,
            // Ripper keeps 1029, 1028 stays free, and both the tooltip and the picker close.
            Assert.Equal("UI.ArenaMode.TeamArena.Popup.SamePet", PopupMessage());
            Assert.Equal("2", Slot(Tab.PET_TAB, 1029).teamArenaCharacterId);
            Assert.Null(Slot(Tab.PET_TAB, 1028).teamArenaCharacterId);
            Assert.False(screen.petTooltipPopup.gameObject.activeSelf);
            Assert.False(screen.petEquipPop.gameObject.activeSelf);

            Click(PickPet(1027));   // Work_Pet_Low_2
            // A distinct kind is accepted: 1027 moves to Ripper, 1029 is freed, Gradi keeps 1026,
            // and the card shows 1027.
            Assert.Equal("2", Slot(Tab.PET_TAB, 1027).teamArenaCharacterId);
            Assert.Null(Slot(Tab.PET_TAB, 1029).teamArenaCharacterId);
            Assert.Equal("1", Slot(Tab.PET_TAB, 1026).teamArenaCharacterId);
            Assert.Equal(1027, ripper.petSlot.itemSlotInfo.UniqueId);
            Assert.False(screen.petTooltipPopup.gameObject.activeSelf);
            Assert.False(screen.petEquipPop.gameObject.activeSelf);
        }

        // 로비의 펫 버튼이 여는 화면 (씬 Pet, UIPetManager): 펫이 있으면 관리 탭으로 연다. 목록에서 펫을 누르면 아이템 정보 팝업이 뜨고,
        // 부활 버튼은 그 펫을 골라 캐시 부활을 묻고, 교육 버튼은 그 펫을 골라 목록을 교육에 쓸 장비로 바꾼다. 둘 다 팝업을 닫는다.
        [Fact]
        public void PetReviveAndTrainingButtonsTakeTheSelectedPetIntoTheManagementPagesModes()
        {
            LogInAndSelect("1");
            OpenFromLobby("Button_Pet", () => UIPetManager.IsInit);
            UIPetManager screen = UIPetManager.Instance;
            // pageList is indexed by the TabMenuType value cast to int; the screen opens on
            // Management when pets exist.
            PetManagementController page = (PetManagementController)screen.pageList[(int)UIPetManager.TabMenuType.Management];
            Assert.Equal(UIPetManager.TabMenuType.Management, screen.selectedType);
            Assert.True(page.gameObject.activeSelf);
            // The same right side is reused for both taps below.
            PopupItemInfo popup = screen.popupItemInfoManager.rightItem;

            Shown(screen.petList, 1026).SendMessage("OnClick");   // Work_Pet_Low_1
            Assert.True(screen.popupItemInfoManager.gameObject.activeSelf);
            // Revive selects the pet for both the screen and its enhance-result popup, sets the
            // popup type to Revive and asks about the cost.
            Click(Button<PopupItemInfoButton_PetRevive>(popup));

            SlotData pet = Slot(Tab.PET_TAB, 1026);
            Assert.Same(pet, screen.selectedPet);
            Assert.Same(pet, screen.popupPetEnhanceResult.SelectedItemData);
            Assert.Equal(UIPetManager.PopupType.Revive, screen.popupType);
            // The cost is read from petRebornCashList at the Low grade index, matching
            // Work_Pet_Low_1, and is formatted with the pet name into the localized message.
            int cash = StaticDataManager.Instance.constants.petRebornCashList.cashList[(int)ItemData.ItemGrade.Low];
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.Revive"), (string)pet.itemData.Name, cash), PopupMessage());
            Assert.False(screen.popupItemInfoManager.gameObject.activeSelf);

            Shown(screen.petList, 1029).SendMessage("OnClick");   // Work_Pet_Middle_1
            // Training selects 1029 and switches the management page to equipment-item training.
            Click(Button<PopupItemInfoButton_PetTraining>(popup));

            Assert.Same(Slot(Tab.PET_TAB, 1029), screen.selectedPet);
            Assert.Equal(PetManagementController.TrainingType.EquipmentItem, page.GetCurrentTrainingType());
            // 목록은 InventoryManager 가 준 교육 재료 (장착 안 한 장비, 물약은 아니다) 를 경험치가 큰 것부터 보인다
            List<long> materials = screen.trainingEquipmentList.ConvertAll(slot => slot.UniqueId);
            Assert.Contains(1008, materials);   // Work_UPPER_Middle
            Assert.Contains(1002, materials);   // Work_HEAD_Low
            Assert.DoesNotContain(1011, materials);   // 장착한 것
            Assert.DoesNotContain(1, materials);   // HPPotion
            // The pet list's first slot now shows the first material, so the list was replaced by
            // the training materials.
            Assert.Equal(materials[0], screen.petList.GetComponentsInChildren<ItemSlot>()[0].itemSlotInfo.UniqueId);
            Assert.False(screen.popupItemInfoManager.gameObject.activeSelf);

            // Returns to the lobby and waits until it is ready.
            GameObject.Find("Button_GoLobby").SendMessage("OnClick");   // 로비로 돌아간다
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
        }

        /// <summary>
        /// A pet at its grade's enhance limit is refused: the MaxLevel message shows and the popup
        /// stays open.
        /// </summary>
        [Fact]
        public void PetEnhanceButtonRefusesAPetAtItsGradesEnhanceLimit()
        {
            int limit = StaticDataManager.Instance.petEnhancementData["Low"].enhancementLimit;
            // Set on the server before login so the client loads the pet already at the limit,
            // which is read from the Low grade's enhancement data.
            Server.accountModel.petList.Find(m => m.id == 1026).enhanceLevel = limit;   // Work_Pet_Low_1
            LogInAndSelect("1");
            OpenFromLobby("Button_Pet", () => UIPetManager.IsInit);
            UIPetManager screen = UIPetManager.Instance;
            Shown(screen.petList, 1026).SendMessage("OnClick");

            Click(Button<PopupItemInfoButton_PetEnhance>(screen.popupItemInfoManager.rightItem));

            Assert.Equal("UI.Pet.Management.Enhance.MaxLevel", PopupMessage());
            Assert.True(screen.popupItemInfoManager.gameObject.activeSelf);   // 강화로 가면 팝업을 닫는다
        }
    }
}
