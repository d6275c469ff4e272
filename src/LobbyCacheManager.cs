/*
 * Keeps per-character black market snapshots and one world raid ranking snapshot across scene
 * loads. Server remaining-time values are turned into local expiry times when stored, then back
 * into fresh remaining times when read. Adding replaces any entry with the same character name, so
 * each name has at most one entry. GetBlackMarketInfo drops stale or empty entries, while
 * CheckBlackMarketInfo only marks expiry. Both readers overwrite cash from AccountManager and
 * return the stored model itself.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;

public class LobbyCacheManager : SingletonMonoBehaviour<LobbyCacheManager> {
	public class BlackMarketInfo
	{
		public string characterName;
		public BlackMarketListModel model;
		public System.DateTime expireTime;
	}
	
	private List<BlackMarketInfo> blackMarketList = new List<BlackMarketInfo>();
	
	public override void Init(){
		// Keeps the cache alive when scenes change.
		DontDestroyOnLoad(gameObject);
	}
	
	public void UpdateBlackMarketInfo(string characterName, BlackMarketOpenSlotModel model)
	{
		BlackMarketInfo find = blackMarketList.Find(x => x.characterName == characterName);
		
		if(find == null)
			return;
		
		find.model.slotSize = model.slotSize;
		find.model.cash = model.cash;
	}
	
	public void AddBlackMarketInfo(string characterName, BlackMarketListModel model)
	{
		BlackMarketInfo find = blackMarketList.Find(x => x.characterName == characterName);
		
		if(find != null)
			blackMarketList.Remove(find);
		
		BlackMarketInfo info = new BlackMarketInfo();
		info.characterName = characterName;
		info.model = model;
		// remainTime is read as milliseconds, so 60000 gives an expiry one minute from now.
		info.expireTime = System.DateTime.Now.AddMilliseconds(model.remainTime);
		
		blackMarketList.Add(info);
	}
	
	public void ClearBlackMarketInfo(string characterName)
	{
		BlackMarketInfo find = blackMarketList.Find(x => x.characterName == characterName);
		
		if(find != null)
			blackMarketList.Remove(find);
	}
	
	public BlackMarketListModel CheckBlackMarketInfo(string characterName)
	{
		BlackMarketInfo info = blackMarketList.Find(x => x.characterName == characterName);
		
		if(info == null)
			return null;

		// Setting remainTime to -1 also makes a later GetBlackMarketInfo call remove this entry.
		if(System.DateTime.Now >= info.expireTime)
			info.model.remainTime = -1;
		
		info.model.cash = AccountManager.Instance.Cash;
		return info.model;
	}
	
	public BlackMarketListModel GetBlackMarketInfo(string characterName)
	{
		BlackMarketInfo info = blackMarketList.Find(x => x.characterName == characterName);
		
		if(info == null)
			return null;
		
		if(System.DateTime.Now >= info.expireTime || info.model.itemList == null || info.model.itemList.Count == 0 || info.model.remainTime < 0)
		{
			blackMarketList.Remove(info);
			return null;
		}
		
		// Recomputed from the expiry time, so 20 seconds left gives 20000.
		info.model.remainTime = (long)(info.expireTime - System.DateTime.Now).TotalMilliseconds;
		info.model.cash = AccountManager.Instance.Cash;
		
		return info.model;
	}

	public class WorldRaidInfo
	{
		public WRRankingInfoModel infoModel;
		public System.DateTime expireTime;
	}
	WorldRaidInfo worldRaidInfo;
	public void SetWorldRaidInfo(WRRankingInfoModel model)
	{
		worldRaidInfo = new WorldRaidInfo();
		worldRaidInfo.infoModel = model;
		// seasonFinishTime is treated as milliseconds remaining, not as an absolute time.
		worldRaidInfo.expireTime = System.DateTime.Now.AddMilliseconds(model.seasonFinishTime);
	}
	
	public WRRankingInfoModel CheckWorldRaidInfo()
	{
		if(worldRaidInfo == null)
		{
			return null;
		}
		
		if(System.DateTime.Now >= worldRaidInfo.expireTime)
		{
			worldRaidInfo = null;
			return null;
		}
		
		// Updates the stored model in place, so each call returns a current remaining time.
		worldRaidInfo.infoModel.seasonFinishTime= (long)(worldRaidInfo.expireTime - System.DateTime.Now).TotalMilliseconds;
		
		return worldRaidInfo.infoModel;
	}
	
}
