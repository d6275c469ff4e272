using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
	/// <summary>
	/// 구입 결과
	/// </summary>
	[Serializable]
	public class ResultOfBuyModel
    {
	    /// <summary>
	    /// Account values after a purchase; subclasses add their own results.
	    /// </summary>
	    public int gold;
	    public int cash;
        public int monsterWaveCount;       // 물결 입장권
        public int arenaCount;             // 아레나 입장권
        public int teamArenaCount;
	    public int stamina;                // 스태미나
	    /// <summary>
	    /// Bought items as inventory entries.
	    /// </summary>
	    public List<InventoryModel> buyItemList;
	    /// <summary>
	    /// -1 means the slot size did not change.
	    /// </summary>
	    public int characterInventorySlotSize = -1;

        // 아바타 상자 개수
        public int avatarWeaponCount;
        public int avatarBodyCount;
        public int avatarWingCount;
    }
}
