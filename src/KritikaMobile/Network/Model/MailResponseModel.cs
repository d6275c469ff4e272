using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 메일모델
    /// </summary>
    public class MailAllResponseModel
    {
        /// <summary>
        /// Friend ids affected by the bulk mail action.
        /// </summary>
        public List<string> friendIdList;  //친구 id
        /// <summary>
        /// Ids of the mail that was deleted.
        /// </summary>
        public List<string> mailIdList;    //삭제된 메일 id

        /// <summary>
        /// Stamina after the action.
        /// </summary>
        public int stamina;                     //스태미나
    }

    /// <summary>
    /// 메일모델
    /// </summary>
    public class MailResponseModel
    {
        public string mailId;
        public string friendId;
        /// <summary>
        /// Mail type uses the Mail.Type enum.
        /// </summary>
        public Mail.Type mailType;

        /// <summary>
        /// Changed inventory entries to write locally.
        /// </summary>
        public List<InventoryModel> updatedInventory;   //갱신된 아이템 목록
        public List<string> overflowItemIdList;         //초과 아이템 사유
        /// <summary>
        /// Items given as a reward, listed apart from updatedInventory.
        /// </summary>
        public List<InventoryModel> gainItemList;       //보상으로 지급된 아이템

        /// <summary>
        /// Ticket counts after claiming the mail.
        /// </summary>
        public int monsterWaveCount;               //몬스터 물결 입장권
        public int teamArenaCount;                 //팀 아레나 입장권
        public int avatarWeaponCount;              //아바타 무기 랜덤 뽑기권
        public int avatarBodyCount;                //아바타 의상 랜덤 뽑기권
        public int avatarWingCount;                //아바타 날개 랜덤 뽑기권
    }
}
