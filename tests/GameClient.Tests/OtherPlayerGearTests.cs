using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Lobby.Inventory;
using Lobby.Ranking.UIStruct;
using Xunit;
using PartType = StaticData.ItemData.Equip.PartType;

namespace GameClient.Tests
{
    // 랭킹 상세 화면 (RankingController → DetailRankingController) 이 Common/CharacterInfo 의 장비 목록으로 칸을 채운다.
    public class OtherPlayerGearTests : OfflineGameTest
    {
        // 장착한 무기의 세공 소켓에 박은 오팔이 그 무기 칸의 보석으로 보인다.
        [Fact]
        public void TheDetailViewFindsTheGemSetInAWornItem()
        {
            ServerCharacter("1").inventory.Find(m => m.id == 1011).gemSocketType = SocketType.Opal;   // 장착한 무기의 오팔 소켓
            LogInAndSelect("1");
            InventoryManager.Instance.RequestEquipGemSocket(1011, 1017);   // 무기의 소켓에 오팔
            Frames();

            CharacterInfoModel info = null;
            NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", ServerCharacter("1").name),
                response => info = JsonMapper.ToObject<CharacterInfoModel>(response));
            Frames();

            List<SlotData> equipments = DetailInfo.ConvertToSlotData(info.equipments);
            SlotData weapon = equipments.Find(slot => slot.Part == PartType.WEAPON);
            Assert.Equal("Work_WEAPON_High", weapon.itemData.Id);
            SlotData gem = equipments.Find(slot => slot.UniqueId == weapon.gemSocketItemId);
            Assert.Equal("Work_Socket_OPAL_Low", gem.itemData.Id);
            Assert.Equal(PartType.SOCKET_CARVING, gem.Part);
        }
    }
}
