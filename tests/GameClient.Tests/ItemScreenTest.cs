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
    // 장비 작업 화면 (강화, 조합, 보석) 의 테스트가 같이 쓰는 것: 로비의 버튼으로 화면을 열고, 칸과 버튼을 누르고, 메시지 상자에 답한다.
    public abstract class ItemScreenTest : OfflineGameTest
    {
        bool fromLobby;

        // 로비에서 그 버튼을 누르고 화면이 뜨기를 기다린다
        protected void OpenFromLobby(string button, Func<bool> opened)
        {
            fromLobby = true;
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find(button));
            RunUntil(opened, 10, "the screen of " + button);
            Frames();
        }

        // 로비의 인벤토리 버튼이 여는 화면
        protected UIInventoryManager OpenInventory()
        {
            OpenFromLobby("Button_Inventory", () => UIInventoryManager.IsInit);
            return UIInventoryManager.Instance;
        }

        // 화면에 보인 그 아이템의 칸 (UI/ItemSlot)
        protected static ItemSlot Shown(Component list, long id)
        {
            return Array.Find(list.GetComponentsInChildren<ItemSlot>(), slot => slot.itemSlotInfo != null && slot.itemSlotInfo.UniqueId == id);
        }

        // 인벤토리 목록에서 그 아이템을 찾아 (첫 페이지부터 화살표로 넘겨 가며) 누르고, 뜬 아이템 정보 팝업을 돌려준다.
        protected static PopupItemInfoManager Tap(UIInventoryManager screen, long id)
        {
            InvenPageListController list = screen.itemList;
            while (list.currentPage > 1) { list.buttonLeft.SendMessage("OnClick"); Frames(1); }
            ItemSlot slot = Shown(list, id);
            for (int page = list.currentPage; slot == null; page = list.currentPage)
            {
                list.buttonRight.SendMessage("OnClick");
                Frames(1);
                Assert.True(list.currentPage > page, id + " is not listed");
                slot = Shown(list, id);
            }
            slot.SendMessage("OnClick");
            Assert.True(screen.popupItems.gameObject.activeSelf);
            return screen.popupItems;
        }

        // 팝업 한쪽의 그 버튼 (꺼진 것도)
        protected static T Button<T>(PopupItemInfo side) where T : Component
        {
            return side.buttonPanel.GetComponentInChildren<T>(true);
        }

        // NGUI 는 누른 버튼의 오브젝트에 OnClick 을 보낸다. 서버의 답은 다음 프레임에 온다.
        protected static void Click(Component button)
        {
            button.gameObject.SendMessage("OnClick");
            Frames();
        }

        // 플레이어처럼 로비로 돌아가고 나서 엔진을 내린다 (화면의 것들이 살아 있는 게임 상태에서 꺼진다)
        public override void Dispose()
        {
            if (fromLobby && Application.loadedLevelName != StaticdataConstants.SCENE_LOBBY && GameObject.Find("Button_GoLobby") != null)
            {
                for (int i = 0; i < 5 && Shown() != null; i++) Answered();
                GameObject.Find("Button_GoLobby").SendMessage("OnClick");
                Frames();
            }
            base.Dispose();
        }

        // 목록에서 그 아이템이 보이는 쪽으로 넘겨 그 칸을 누른다 (NGUI 는 누른 오브젝트에 OnClick 을 보낸다)
        protected static void Press(Component list, long uniqueId)
        {
            PageListController pages = list.GetComponent<PageListController>();
            while (pages != null && pages.currentPage > 1) pages.buttonLeft.SendMessage("OnClick");
            ItemSlot slot;
            while ((slot = Array.Find(list.GetComponentsInChildren<ItemSlot>(), s => s.itemSlotInfo != null && s.itemSlotInfo.UniqueId == uniqueId)) == null
                && pages != null && pages.buttonRight.gameObject.activeSelf)
                pages.buttonRight.SendMessage("OnClick");   // 다음 쪽
            Assert.True(slot != null, "no slot shows " + uniqueId);
            slot.SendMessage("OnClick");
            Frames();
        }

        protected static void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
            Frames();
        }

        // 목록에 보인 아이템들
        protected static List<SlotData> Shown(Component list) => Array.FindAll(list.GetComponentsInChildren<ItemSlot>(), slot => slot.itemSlotInfo != null && slot.itemSlotInfo.UniqueId > 0).Select(slot => slot.itemSlotInfo).ToList();

        // 떠 있는 메시지 상자
        protected static Popup Shown() => UnityEngine.Object.FindObjectOfType<Popup>();

        protected static void Yes()
        {
            Shown().buttonYes.SendMessage("OnClick");
            Frames();
        }

        // 뜬 메시지 상자의 글을 읽고 닫는다 (확인, 또는 둘 중 아니오)
        protected static string Answered()
        {
            Popup popup = Shown();
            if (popup == null) return null;
            string message = popup.message;
            (popup.twoButton.activeSelf ? popup.buttonNo.gameObject : popup.oneButton.GetComponentInChildren<UIButton>().gameObject).SendMessage("OnClick");
            Frames();
            return message;
        }

        // 연출 뒤에 결과 창이 채워진다: 그동안 0.1 초씩 프레임을 돌린다
        protected static void Seconds(float seconds)
        {
            for (int i = 0; i < seconds * 10; i++) EngineHost.Frame(0.1f);
        }

        // 엔진의 난수가 다음에 draw 를 만족하는 값을 내도록 씨앗을 정한다
        protected static void SeedSoThat(Func<float, bool> draw)
        {
            int seed = Enumerable.Range(0, 1000).First(s => { UnityEngine.Random.InitState(s); return draw(UnityEngine.Random.value); });
            UnityEngine.Random.InitState(seed);
        }

        protected static SlotData Item(long id) => InventoryManager.Instance.GetItemData(Tab.EQUIPMENT_TAB, id);

        protected static SlotData Gem(long id) => InventoryManager.Instance.GetItemData(Tab.SOCKET_TAB, id);

        protected static List<InventoryModel> ServerInventory() => Server.accountModel.characters.Find(c => c.id == "1").inventory;

        protected static InventoryModel Served(long id) => ServerInventory().Find(m => m.id == id);

        protected static int Held(string itemId) => ServerInventory().Where(m => m.itemId == itemId).Sum(m => m.count);

        protected static InventoryModel GiveServerItem(long id, string itemId, int enhanceLevel = 0)
        {
            InventoryModel model = new InventoryModel { id = id, itemId = itemId, count = 1, equipPart = -1, enhanceLevel = enhanceLevel };
            ItemData data = StaticDataManager.Instance.itemInfo[itemId];
            model.tabIndex = data.InventoryTab == Tab.NONE ? 0 : (int)data.InventoryTab;
            ServerInventory().Add(model);
            return model;
        }
    }
}
