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
    // 아이템 정보 팝업의 버튼 (PopupItemInfoButton_*): 팝업이 아이템을 받으면 보일 버튼을 정하고, 누르면 InventoryManager 와 서버로 간다.
    public class ItemInfoButtonTests : OfflineGameTest
    {
        PopupItemInfo popup;

        // 씬의 아이템 정보 팝업: 화면 뿌리 (Root Panel) 아래의 PopupItemInfo, 버튼 프리팹마다 그 모듈 (잠금 표시가 있는 것은 그 자식).
        void OpenPopup(params Type[] buttons)
        {
            GameObject rootPanel = new GameObject("Root Panel");
            GameObject go = new GameObject("PopupItemInfo");
            go.SetActive(false);
            go.transform.parent = rootPanel.transform;
            popup = go.AddComponent<PopupItemInfo>();
            popup.buttonPanel = new GameObject("ButtonPanel");
            popup.buttonPanel.transform.parent = go.transform;
            popup.buttonList = new List<GameObject>();
            popup.modules = new List<GameObject>();
            foreach (Type button in buttons)
            {
                GameObject prefab = EngineHost.CreatePrefab(button.Name);
                PopupItemInfo.IPopupItemInfoModule module = (PopupItemInfo.IPopupItemInfoModule)prefab.AddComponent(button);
                module.size = new Vector2(200, 60);
                GameObject objectLock = new GameObject("Lock");
                objectLock.transform.parent = prefab.transform;
                objectLock.SetActive(false);
                if (module is PopupItemInfoButton_Enhance enhance) enhance.objectLock = objectLock;
                if (module is PopupItemInfoButton_Combine combine) combine.objectLock = objectLock;
                popup.buttonList.Add(prefab);
            }
            go.SetActive(true);
        }

        T Button<T>() where T : Component
        {
            return popup.buttonPanel.GetComponentInChildren<T>(true);
        }

        static SlotData Slot(Tab tab, long uniqueId)
        {
            return InventoryManager.Instance.GetItemData(tab, uniqueId);
        }

        // NGUI 는 누른 버튼의 오브젝트에 OnClick 을 보낸다. 서버의 답은 다음 프레임에 온다.
        void Click(Component button)
        {
            button.gameObject.SendMessage("OnClick");
            Frames();
        }

        static string PopupMessage()
        {
            Popup shown = UnityEngine.Object.FindObjectOfType<Popup>();
            return shown == null ? null : shown.message;
        }

        [Fact]
        public void EquipButtonEquipsTheItemThroughTheServerAndThenHides()
        {
            LogInAndSelect("1");
            OpenPopup(typeof(PopupItemInfoButton_Equip), typeof(PopupItemInfoButton_Enhance), typeof(PopupItemInfoButton_Combine));
            popup.SetItem(Slot(Tab.EQUIPMENT_TAB, 1008));   // Work_UPPER_Middle
            Assert.True(Button<PopupItemInfoButton_Equip>().gameObject.activeSelf);

            Click(Button<PopupItemInfoButton_Equip>());

            SlotData slot = Slot(Tab.EQUIPMENT_TAB, 1008);
            Assert.True(slot.IsEquipped);
            Assert.Same(slot, InventoryManager.Instance.GetInventory(Tab.EQUIPMENT_TAB).GetEquipment(PartType.UPPER));
            Assert.Equal((int)PartType.UPPER, ServerCharacter("1").inventory.Find(m => m.id == 1008).equipPart);
            popup.SetItem(slot);
            Assert.False(Button<PopupItemInfoButton_Equip>().gameObject.activeSelf);
            Assert.False(Button<PopupItemInfoButton_Combine>().gameObject.activeSelf);
        }

        static void GiveServerItem(string characterId, long id, string itemId, int count = 1)
        {
            Server.accountModel.characters.Find(c => c.id == characterId).inventory.Add(new InventoryModel { id = id, itemId = itemId, count = count, equipPart = -1 });
        }

        [Fact]
        public void EquipButtonSendsPetsToThePetSlotAndPotionsToThePotionSlots()
        {
            ServerCharacter("1").itemSlots = new List<string>();
            LogInAndSelect("1");
            OpenPopup(typeof(PopupItemInfoButton_Equip));

            popup.SetItem(Slot(Tab.PET_TAB, 1029));   // Work_Pet_Middle_1
            Click(Button<PopupItemInfoButton_Equip>());
            popup.SetItem(Slot(Tab.EQUIPMENT_TAB, 1));   // HPPotion
            Click(Button<PopupItemInfoButton_Equip>());

            Assert.Equal(1029, InventoryManager.Instance.EquippedPet.UniqueId);
            Assert.Equal("1", Server.accountModel.petList.Find(m => m.id == 1029).equipCharacterId);
            Assert.Null(Server.accountModel.petList.Find(m => m.id == 1040).equipCharacterId);
            Assert.True(InventoryManager.Instance.IsPotion(1));
            Assert.False(InventoryManager.Instance.IsPotion(2));
            Assert.Equal("HPPotion", ServerCharacter("1").itemSlots[0]);
        }

        [Fact]
        public void EquipButtonIsRefusedForATooHighLevelOrAnotherClasssItem()
        {
            LogInAndSelect("1");
            OpenPopup(typeof(PopupItemInfoButton_Equip));
            popup.SetItem(Slot(Tab.EQUIPMENT_TAB, 1046));   // TestHeavyArmorUpper40: 40 레벨부터, 캐릭터는 30 레벨
            Click(Button<PopupItemInfoButton_Equip>());

            Assert.False(Slot(Tab.EQUIPMENT_TAB, 1046).IsEquipped);
            Assert.Equal(-1, ServerCharacter("1").inventory.Find(m => m.id == 1046).equipPart);

            SelectCharacter("2");   // Ripper 는 단검류만: 검류 상의 Work_UPPER_Low
            popup.SetItem(Slot(Tab.EQUIPMENT_TAB, 1045));
            Click(Button<PopupItemInfoButton_Equip>());

            Assert.False(Slot(Tab.EQUIPMENT_TAB, 1045).IsEquipped);
            Assert.Equal(-1, ServerCharacter("2").inventory.Find(m => m.id == 1045).equipPart);
        }

        [Fact]
        public void PetEquipButtonMakesThePetTheGuildWarPetOnTheServer()
        {
            LogInAndSelect("1");
            OpenPopup(typeof(PopupItemInfoButton_PetEquip));
            popup.SetItem(Slot(Tab.PET_TAB, 1029));
            Assert.True(Button<PopupItemInfoButton_PetEquip>().gameObject.activeSelf);

            Click(Button<PopupItemInfoButton_PetEquip>());

            Assert.Equal(1029, InventoryManager.Instance.GetSpecialTypePet(PetEquipType.GUILDWAR).UniqueId);
            Assert.Equal(1040, InventoryManager.Instance.EquippedPet.UniqueId);
            InventoryModel served = Server.accountModel.petList.Find(m => m.id == 1029);
            Assert.Equal((int)PetEquipType.GUILDWAR, served.petEquipType);
            Assert.Equal("1", served.equipCharacterId);
            popup.SetItem(Slot(Tab.PET_TAB, 1029));
            Assert.False(Button<PopupItemInfoButton_PetEquip>().gameObject.activeSelf);
        }

        [Fact]
        public void EnhanceButtonOpensTheEnhanceSceneWithTheItemOrShowsTheLevelLock()
        {
            GiveServerItem("9", 2001, "Work_WEAPON_Low");   // 9: 2 레벨 캐릭터
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            OpenPopup(typeof(PopupItemInfoButton_Enhance));
            popup.SetItem(Slot(Tab.EQUIPMENT_TAB, 1));   // 물약은 강화하지 않는다
            Assert.False(Button<PopupItemInfoButton_Enhance>().gameObject.activeSelf);
            SlotData weapon = Slot(Tab.EQUIPMENT_TAB, 1012);
            popup.SetItem(weapon);

            Click(Button<PopupItemInfoButton_Enhance>());

            Assert.Equal(StaticdataConstants.SCENE_ENHANCE, Application.loadedLevelName);
            Assert.Same(weapon, InventoryManager.Instance.invenSelectedItem);
            Assert.Same(weapon, UIEnhanceManager.Instance.PopupEnhanceSelectedItem.SelectedItemData);   // 강화 탭이 그 장비를 골라 연다

            SelectCharacter("9");
            OpenPopup(typeof(PopupItemInfoButton_Enhance));
            popup.SetItem(Slot(Tab.EQUIPMENT_TAB, 2001));
            PopupItemInfoButton_Enhance locked = Button<PopupItemInfoButton_Enhance>();
            Assert.True(locked.objectLock.activeSelf);
            Click(locked);

            Assert.Equal(StaticdataConstants.SCENE_ENHANCE, Application.loadedLevelName);
            Assert.Same(weapon, InventoryManager.Instance.invenSelectedItem);
            Assert.Equal("UI.Tutorial.CloseButton.Enhance", PopupMessage());
        }

        [Fact]
        public void CombineButtonTakesOnlyUnequippedLowerGradesToTheCombineScene()
        {
            GiveServerItem("1", 2002, "Work_EAR_ExSuperior");
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            OpenPopup(typeof(PopupItemInfoButton_Combine));
            foreach (long hidden in new long[] { 1011, 2002, 1101 })   // 장착한 것, 익스 슈페리어 귀걸이, 무기
            {
                popup.SetItem(Slot(Tab.EQUIPMENT_TAB, hidden));
                Assert.False(Button<PopupItemInfoButton_Combine>().gameObject.activeSelf, hidden.ToString());
            }

            popup.SetItem(Slot(Tab.EQUIPMENT_TAB, 1103));   // Work_EAR_Superior: 최고 레벨 전에는 신 등급 이상을 조합하지 않는다
            Click(Button<PopupItemInfoButton_Combine>());
            Assert.Equal("UI.Skill.Awakening.Error.LowLevel", PopupMessage());
            Assert.Null(InventoryManager.Instance.invenSelectedItem);

            SlotData head = Slot(Tab.EQUIPMENT_TAB, 1002);   // Work_HEAD_Low
            popup.SetItem(head);
            Click(Button<PopupItemInfoButton_Combine>());

            Assert.Equal(StaticdataConstants.SCENE_COMBINE, Application.loadedLevelName);
            Assert.Same(head, UICombineManager.Instance.PopupCombineSelectGrade.slotBoxItemList[0].itemSlotInfo);   // 조합 화면이 그 장비를 재료 칸에 넣어 연다
        }

        // 팀 아레나 화면 (씬 ArenaTeamOpponent): 팀원 카드의 펫 가방이 여는 고르기 창에서 펫을 누르면 툴팁이 뜨고, 그 장착 버튼이 팀원의 펫을 바꾼다.
        [Fact]
        public void PetEquipTeamArenaButtonGivesTheMateAnotherPetButNotOneOfAKindAnotherMateHas()
        {
            GiveServerItem("1", 2003, Constants.ITEM_TEAM_ARENA_TICKET_STRING);
            LogInAndSelect("1");
            // 지난 팀 아레나: 상대를 뽑고 Scythe, Ripper (Work_Pet_Middle_1), Gradi (Work_Pet_Low_1) 로 시작했다. 서버가 팀과 펫을 기억한다.
            NetworkManager.Instance.RequestAuto("TeamArena/getopponents", MessageData.Data("Charged", false, "Refresh", false, "CharacterId1", "3", "CharacterId2", "2", "CharacterId3", "1"), response => { });
            Frames();
            NetworkManager.Instance.RequestAuto("TeamArena/Start", MessageData.Data("CharacterId1", "3", "CharacterId2", "2", "CharacterId3", "1", "PetId1", 0L, "PetId2", 1029L, "PetId3", 1026L), response => { });
            Frames();
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);   // 로비가 모드별 시즌 보상 상태를 받는다
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            SceneLoader.Load(StaticdataConstants.ARENA_TEAMOPPONENT);
            RunUntil(() => UITeamArenaStart.IsInit, 10, "the team arena screen");
            Frames();
            UITeamArenaStart screen = UITeamArenaStart.Instance;
            TeamArenaSelectItem ripper = screen.teamSelectController.GetTeamArenaPlayer("2");
            Assert.Equal(new[] { "3", "2", "1" }, screen.selectedList.ConvertAll(c => c.id));
            Assert.Equal(1029, ripper.petSlot.itemSlotInfo.UniqueId);

            PopupItemInfoButton_PetEquipTeamArena PickPet(long uniqueId)
            {
                ripper.OnClickPetEquip();
                new List<ItemSlot>(screen.petEquipPop.grid.GetComponentsInChildren<ItemSlot>()).Find(slot => slot.itemSlotInfo.UniqueId == uniqueId).SendMessage("OnClick");
                return screen.petTooltipPopup.rightItem.buttonPanel.GetComponentInChildren<PopupItemInfoButton_PetEquipTeamArena>(true);
            }
            Assert.False(PickPet(1029).gameObject.activeSelf);   // 팀원의 펫

            Click(PickPet(1028));   // Gradi 의 것과 같은 Work_Pet_Low_1
            Assert.Equal("UI.ArenaMode.TeamArena.Popup.SamePet", PopupMessage());
            Assert.Equal("2", Slot(Tab.PET_TAB, 1029).teamArenaCharacterId);
            Assert.Null(Slot(Tab.PET_TAB, 1028).teamArenaCharacterId);
            Assert.False(screen.petTooltipPopup.gameObject.activeSelf);
            Assert.False(screen.petEquipPop.gameObject.activeSelf);

            Click(PickPet(1027));   // Work_Pet_Low_2
            Assert.Equal("2", Slot(Tab.PET_TAB, 1027).teamArenaCharacterId);
            Assert.Null(Slot(Tab.PET_TAB, 1029).teamArenaCharacterId);
            Assert.Equal("1", Slot(Tab.PET_TAB, 1026).teamArenaCharacterId);
            Assert.Equal(1027, ripper.petSlot.itemSlotInfo.UniqueId);
            Assert.False(screen.petTooltipPopup.gameObject.activeSelf);
            Assert.False(screen.petEquipPop.gameObject.activeSelf);
        }

        // 펫 화면 목록에 보인 그 펫의 칸 (UI/ItemSlot)
        static ItemSlot ShownPet(UIPetManager screen, long id)
        {
            return Array.Find(screen.petList.GetComponentsInChildren<ItemSlot>(), slot => slot.itemSlotInfo != null && slot.itemSlotInfo.UniqueId == id);
        }

        // 로비의 펫 버튼이 여는 화면 (씬 Pet, UIPetManager): 펫이 있으면 관리 탭으로 연다. 목록에서 펫을 누르면 아이템 정보 팝업이 뜨고,
        // 부활 버튼은 그 펫을 골라 캐시 부활을 묻고, 교육 버튼은 그 펫을 골라 목록을 교육에 쓸 장비로 바꾼다. 둘 다 팝업을 닫는다.
        [Fact]
        public void PetReviveAndTrainingButtonsTakeTheSelectedPetIntoTheManagementPagesModes()
        {
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_PET, null, true, false, null);   // UILobbyManager 의 Button_Pet
            RunUntil(() => UIPetManager.IsInit, 10, "the pet screen");
            Frames();
            UIPetManager screen = UIPetManager.Instance;
            PetManagementController page = (PetManagementController)screen.pageList[(int)UIPetManager.TabMenuType.Management];
            Assert.Equal(UIPetManager.TabMenuType.Management, screen.selectedType);
            Assert.True(page.gameObject.activeSelf);
            popup = screen.popupItemInfoManager.rightItem;

            ShownPet(screen, 1026).SendMessage("OnClick");   // Work_Pet_Low_1
            Assert.True(screen.popupItemInfoManager.gameObject.activeSelf);
            Click(Button<PopupItemInfoButton_PetRevive>());

            SlotData pet = Slot(Tab.PET_TAB, 1026);
            Assert.Same(pet, screen.selectedPet);
            Assert.Same(pet, screen.popupPetEnhanceResult.SelectedItemData);
            Assert.Equal(UIPetManager.PopupType.Revive, screen.popupType);
            int cash = StaticDataManager.Instance.constants.petRebornCashList.cashList[(int)ItemData.ItemGrade.Low];
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.Revive"), (string)pet.itemData.Name, cash), PopupMessage());
            Assert.False(screen.popupItemInfoManager.gameObject.activeSelf);

            ShownPet(screen, 1029).SendMessage("OnClick");   // Work_Pet_Middle_1
            Click(Button<PopupItemInfoButton_PetTraining>());

            Assert.Same(Slot(Tab.PET_TAB, 1029), screen.selectedPet);
            Assert.Equal(PetManagementController.TrainingType.EquipmentItem, page.GetCurrentTrainingType());
            // 목록은 InventoryManager 가 준 교육 재료 (장착 안 한 장비, 물약은 아니다) 를 경험치가 큰 것부터 보인다
            List<long> materials = screen.trainingEquipmentList.ConvertAll(slot => slot.UniqueId);
            Assert.Contains(1008, materials);   // Work_UPPER_Middle
            Assert.Contains(1002, materials);   // Work_HEAD_Low
            Assert.DoesNotContain(1011, materials);   // 장착한 것
            Assert.DoesNotContain(1, materials);   // HPPotion
            Assert.Equal(materials[0], screen.petList.GetComponentsInChildren<ItemSlot>()[0].itemSlotInfo.UniqueId);
            Assert.False(screen.popupItemInfoManager.gameObject.activeSelf);

            GameObject.Find("Button_GoLobby").SendMessage("OnClick");   // 로비로 돌아간다
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
        }

        [Fact]
        public void PetEnhanceButtonRefusesAPetAtItsGradesEnhanceLimit()
        {
            int limit = StaticDataManager.Instance.petEnhancementData["Low"].enhancementLimit;
            Server.accountModel.petList.Find(m => m.id == 1026).enhanceLevel = limit;   // Work_Pet_Low_1
            LogInAndSelect("1");
            OpenPopup(typeof(PopupItemInfoButton_PetEnhance));
            popup.SetItem(Slot(Tab.PET_TAB, 1026));

            Click(Button<PopupItemInfoButton_PetEnhance>());

            Assert.Equal("UI.Pet.Management.Enhance.MaxLevel", PopupMessage());
            Assert.False(UIPetManager.IsInit);
        }
    }
}
