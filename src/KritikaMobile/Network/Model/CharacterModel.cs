using StaticData;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// Level-up package product and its reward info ids.
    /// </summary>
    public class LevelUpPackageInfoModel
    {
        public int product;
        public int normalRewardInfo;
        public int specialRewardInfo;
    }

    /// <summary>
    /// Power-up package product, type and info id.
    /// </summary>
    public class PowerUpPackageInfoModel
    {
        public int product ;
        public string type ;
        public int powerUpPackageInfo;
    }

    /// <summary>
    /// Power-up package product and reward info.
    /// </summary>
    public class PowerUpPackageItemModel
    {
        public int product;
        public int rewardInfo;
    }

}
