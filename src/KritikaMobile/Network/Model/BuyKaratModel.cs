/*
 * Reply to a store purchase: BuyKarat copies the account's cash, VIP, daily karat and package
 * values into it after every change. Fields that BuyKarat itself does not set keep their defaults,
 * such as errorCode 0 and -1 for characterInventorySlotSize and dailyCashType.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    public class BuyKaratModel
    {
        public int errorCode = 0;
        public int cash;
        public int vipLevel;
        public int vipExp;
        public int dailyKaratCount;
        public int dailyPremiunKaratCount;
        public int firstPackage;
        public string lastPurchaseTime = "19700101000000";
        public string dailyKaratPurchaseTime = "19700101000000";
        public string dailyPremiumKaratPurchaseTime = "19700101000000";
        public int packageCnt = 10;
        public List<ProductPackageModel> productPackageList;
        public int characterInventorySlotSize = -1;

        public LevelUpPackageInfoModel levelUpPackageInfoModel;
        public PowerUpPackageInfoModel powerUpPackageInfoModel1;
        public PowerUpPackageInfoModel powerUpPackageInfoModel2;
        public int dailyCashType = -1;
    }
}
