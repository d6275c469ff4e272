/*
 * Ranks guild members by the supplies they have donated and locks the donation buttons according
 * to the player's supply item count. Set rebuilds both: Start runs it once, and each later
 * OnEnable runs it again. A donation sends the chosen amount; on success, the player's own totals,
 * the matching member entry, the inventory and the guild total are updated from the reply. Set
 * runs after every reply, whether or not it succeeded.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using KritikaMobile.Network.Model;

public class PopupGuildSupplies : PopupWindow {
	public UILabel labelGuildTotalSupplies;
	public UILabel labelMySupplies;
	public GameObject objectSuppliesRankListContent;
	public UIScrollViewExternal rankListControl;
	
	public List<GameObject> supplyButtonLockList;
	
	private PopupTradeWindow popupTradeWindow;
	
	public class SuppliesGuildMember
	{
		public GuildMember member = null;
		public int rank = 0;
	}		

	private List<SuppliesGuildMember> memberList;
	private int requestedAmount;
	/// <summary>
	/// On first activation Unity calls OnEnable before Start, so this flag keeps the first Set in
	/// Start only.
	/// </summary>
	private bool initialized = false;

	#region Unity Methods
	private void Start()
	{
		Set();
		initialized = true;
	}
	
	private void OnEnable()
	{
		PushStack();
		
		if (initialized)
		{
			Set();
		}
	}
	#endregion Unity Methods
	
	#region Logics
	
	public void Set() {
		SetSuppliesRankList();
		SetMySupplyState();
	}
	
	private void SetSuppliesRankList()
	{
		if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController == null || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild == null || null == rankListControl)
		{
			return;
		}
		
		memberList = new List<SuppliesGuildMember>();
		
		foreach(GuildMember gm in SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMemberList) {
			SuppliesGuildMember sgm = new SuppliesGuildMember();
			sgm.member = gm;
			
			// Members with zero supplies are left out of the ranking.
			if(sgm.member.supplies > 0) {
				memberList.Add(sgm);				
			}
		}
		
		memberList.Sort((SuppliesGuildMember x, SuppliesGuildMember y)=>
		{
			if(x.member.supplies > y.member.supplies) return -1;
			else if(x.member.supplies == y.member.supplies) return 0;
			else return 1;
		});
	
		// 순위 정보 업데이트
		int ascendingOrderCount = 1;
		for (int i = 0; i < memberList.Count; i++) 
		{
			if(i > 0 && memberList[i].member.supplies < memberList[i - 1].member.supplies) 
			{
				ascendingOrderCount++;
			}
			
			memberList[i].rank = ascendingOrderCount;
		}
		
		rankListControl.RemoveAll();
		// The scroll view builds items through this callback; the bounds check skips any index
		// past the current list.
		rankListControl.Init(memberList.Count, (item, index) => {
			if (memberList.Count > index) 
			{
				item.Target.GetComponent<GuildSuppliesRankListContents>().Index = index;				
				item.Target.GetComponent<GuildSuppliesRankListContents>().OnSetData(memberList[index]);
			}
		}, objectSuppliesRankListContent);
		
		rankListControl.ResetPosition();
	}	
	
	/// <summary>
	/// All locks are cleared, then set by thresholds: with 15 items only lock 2 (the 100 step) is
	/// on, and with 0 items all four are on. Index 3 shares the below-1 threshold with index 0, so
	/// the list needs at least four entries.
	/// </summary>
	private void SetMySupplyState() {
		foreach(GameObject go in supplyButtonLockList) {
			go.SetActive(false);
		}
		
		int mySuppliesCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(StaticData.Constants.ITEM_GUILD_SUPPLIES);
		
		if(mySuppliesCount < 100) {
			supplyButtonLockList[2].SetActive(true);
		}
		
		if(mySuppliesCount < 10) {
			supplyButtonLockList[1].SetActive(true);			
		}
		
		if(mySuppliesCount < 1) {
			supplyButtonLockList[0].SetActive(true);
			supplyButtonLockList[3].SetActive(true);
		}
	}
	
	public void OnClickSupply(GameObject objectButton) {		
		// The amount is kept in a field so the reply handler knows what was sent; MaxUp and any
		// unknown button name both send -1.
		requestedAmount = -1;
		
		if(objectButton.name == "1Up") {
			requestedAmount = 1;
		}
		else if(objectButton.name == "10Up") {
			requestedAmount = 10;			
		}
		else if(objectButton.name == "100Up") {
			requestedAmount = 100;			
		}
		else if(objectButton.name == "MaxUp") {
			requestedAmount = -1;			
		}
		
		KritikaMobile.Network.NetworkManager.Instance.RequestAuto("Guild/Supply", MessageData.Data("amount", requestedAmount), OnResponseSupply, OnGetGuildSupplyError);
	}	
	
	private void OnResponseSupply(string response)
	{
		GuildSupplyResponseModel res = LitJson.JsonMapper.ToObject<GuildSupplyResponseModel>(response);
		
		if(null != res && res.success == true)
		{
			// For -1 the item count is read before UpdateInventory applies the changed items, so
			// it is the count before donating; 37 items add 37.
			if(requestedAmount == -1)
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.supplies += SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(StaticData.Constants.ITEM_GUILD_SUPPLIES);	
			}
			else
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.supplies += requestedAmount;
			}
			
			// 전체
			GuildMember guildMember = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMemberList.Find(item => item.name == res.guildMember.name );
			
			if(null != guildMember)
			{
				guildMember.supplies = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.supplies;
			}
			
			SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(res.modifiedItemList);
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildSupplies = res.guild.guildSupplies;
		}
		
		Set();	
	}		
	
	private bool OnGetGuildSupplyError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
	{
		return false;
	}	
	
	public void OnClickBuySupply() {	
		// The trade shop opens on tab index 1, which is set before the popup is shown.
		SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex = 1;
		PopupTradeWindow.GetTradePopup().Show();
		Hide();
	}
	#endregion	
}
