/*
 * Serializable account record. The mock handlers keep one in MockDatabase and change it in place:
 * shop purchases take and add cash, raise the avatar counts and VIP values, and add
 * productPackageList records. Time fields are fourteen-digit yyyyMMddHHmmss strings with a fixed
 * default rather than null. Lists without an initializer stay null; skillList starts empty.
 */
using System;
using System.Collections.Generic;
using StaticData;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class AccountModel
    {
        public string id;
        /// <summary>
        /// Account-wide cash, which cash purchases, black market cash payments and slot openings
        /// all draw on.
        /// </summary>
        public int cash;
        public List<CharacterModel> characters;
        public int inventorySlotSize;
        public int attendCnt = 1;
        public bool attend;
        public bool unlockOrder;
        public int characterSlotSize = 12;
        public bool nmBooster;
        public bool mwBooster;
        public int eventAttendCount;
        /// <summary>
        /// Index into the VIP static list; BuyKarat raises it while vipExp meets the current
        /// level's RequiredExp.
        /// </summary>
        public int vipLevel;
        public int vipExp;
        public int level;
        public int exp;
        public int gold;
        public List<GameEvent> gameEvents;
        public List<int> tutorialList;
        public long lastMainCharacterChanged;
        public List<int> openClassTypeList;
        public List<CharInfo.Skill> skillList = new List<CharInfo.Skill>();
        public string lastPurchaseTime = "19700101000000";
        public List<InventoryModel> petList;
        public int petSlotSize = 40;
        public List<InventoryModel> petTicketList;
        public string dailyKaratPurchaseTime = "19700101000000";
        public string dailyPremiumKaratPurchaseTime = "19700101000000";
        public List<InventoryModel> meteorList;
        public int dailyKaratCount;
        public int dailyPremiumKaratCount;
        /// <summary>
        /// GiveBought raises these only for the first copy of an avatar item on the account.
        /// </summary>
        public int avatarWeaponCount;
        public int avatarBodyCount;
        public int avatarWingCount;
        public int expeditionMaxArea;
        public string expeditionLastClear = "19700101000000";
        public int firstPackage;
        public string lastFreeGoldBoxTime = "19700101000000";
        public string lastFreeSilverBoxTime = "19700101000000";
        public string mwSweepStart = "19700101000000";
        public string maoSupportStart = "19700101000000";
        public int dailyKaratCount2;
        public string dailyKaratPurchaseTime2 = "19700101000000";
        public bool fbInviteReward;
        /// <summary>
        /// Null until the first store package purchase creates it.
        /// </summary>
        public List<ProductPackageModel> productPackageList;
        public int timezoneRawOffset;
        public long currentServerTimeStamp;
        public int returnAttendCnt;
        public bool returnAttend;
        public int todayStageCount;
        public bool enableTodayStage;
        public string lastTodayStage = "19700101000000";
        public int packageCnt = 10;
        public int dailyCashType;
    }
}
