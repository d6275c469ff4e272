/*
 * Serializable VIP level-up reply wrapping the new caps on stamina, waves and arena tickets.
 */
namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class VipLevelUpModel
    {
        public VipLevelUpUpdateModel vipInfo;
    }

    /// <summary>
    /// Holds only maximum values, not current counts.
    /// </summary>
    [System.Serializable]
    public class VipLevelUpUpdateModel
    {
        public int maxStamina;
        public int maxMonsterWaveCount;
        public int maxArenaTicketCount;
        public int maxTeamArenaTicketCount;
    }
}
