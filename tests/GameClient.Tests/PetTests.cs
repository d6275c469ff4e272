using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 로비의 펫 버튼이 여는 펫 화면 (씬 Pet, UIPetManager) 의 탭: 소환, 관리 (교육, 강화, 부활, 칸 열기, 잠금), 조합, 도감과 세트 목록.
    public class PetTests : OfflineGameTest
    {
        UIPetManager screen;

        void OpenPetScreen()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_PET, null, true, false, null);   // UILobbyManager 의 Button_Pet
            RunUntil(() => UIPetManager.IsInit, 10, "the pet screen");
            Frames();
            screen = UIPetManager.Instance;
        }

        // 탭을 누른다 (UIToggle 이 켜지면 화면이 그 페이지를 연다)
        T OpenTab<T>(UIPetManager.TabMenuType tab) where T : Component
        {
            screen.tabs[(int)tab].SendMessage("OnClick");
            Frames();
            return (T)(object)screen.pageList[(int)tab];
        }

        static void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
            Frames();
        }

        static Popup ShownPopup()
        {
            return UnityEngine.Object.FindObjectOfType<Popup>();
        }

        // 확인 팝업의 예 버튼
        static void PressYes()
        {
            ShownPopup().buttonYes.SendMessage("OnClick");
            Frames();
        }

        static SlotData Pet(long id)
        {
            return InventoryManager.Instance.GetPet(id);
        }

        static InventoryModel ServerPet(long id)
        {
            return Server.accountModel.petList.Find(m => m.id == id);
        }

        // 펫 목록에 보인 그 펫의 칸
        ItemSlot ShownPet(long id)
        {
            return Array.Find(screen.petList.GetComponentsInChildren<ItemSlot>(), slot => slot.itemSlotInfo != null && slot.itemSlotInfo.UniqueId == id);
        }

        [Fact]
        public void SummonWithGoldPaysTheBoxAndTheDrawnPetJoinsTheList()
        {
            LogInAndSelect("1");
            OpenPetScreen();
            PetSummonsController page = OpenTab<PetSummonsController>(UIPetManager.TabMenuType.Summons);
            int gold = ServerCharacter("1").gold;
            int pets = Server.accountModel.petList.Count;
            int price = StaticDataManager.Instance.gambleBoxData.GambleBoxList.Find(b => b.Id == "PetSummonBox_Low").RequiredGold;

            Press("Button_Low");
            Assert.Equal(UIPetManager.PopupType.Summon_Gold, screen.popupType);
            PressYes();

            Assert.Equal(gold - price, ServerCharacter("1").gold);
            Assert.Equal(gold - price, PlayerManager.Instance.gold);
            Assert.Equal(pets + 1, Server.accountModel.petList.Count);
            InventoryModel summoned = Server.accountModel.petList[pets];
            Assert.Contains(summoned.itemId, new[] { "Work_Pet_Low_1", "Work_Pet_Low_2", "Work_Pet_Middle_1", "Work_Pet_Middle_2" });   // PetSummonBox_Low_Drop
            Assert.Equal(summoned.itemId, Pet(summoned.id).itemData.Id);
            Assert.True(page.popupPetSummonsResult.gameObject.activeSelf);
        }
    }
}
