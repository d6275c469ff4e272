using KritikaMobile.Network.Model;
using LitJson;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers gamble box routes offline using the current player state.
	/// </summary>
	public class MockGambleBoxNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/gamble/get"))
			{
				ResultOfGambleBoxModel resultModel = new ResultOfGambleBoxModel();
				resultModel.gold = PlayerManager.Instance.gold;
				resultModel.cash = AccountManager.Instance.Cash;
				resultModel.updatedInventory = new List<InventoryModel>();
				resultModel.getItemList = new List<ResultOfGambleBoxModel.Item>();
				ResultOfGambleBoxModel.Item itemModel = new ResultOfGambleBoxModel.Item();
				// Each gamble always yields one fixed test item, and gold and cash are left as
				// they were.
				itemModel.itemId = "TestAvatarItem_Accessory";
				itemModel.count = 1;
				resultModel.getItemList.Add(itemModel);
				onResponse(JsonMapper.ToJson(resultModel));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/expup"))
			{
				GambleBoxModel gambleBoxInfoModel = new GambleBoxModel();
				// Each exp-up adds 500 exp to the current value, for example 1200 becomes 1700.
				gambleBoxInfoModel.gambleBoxExp = PlayerManager.Instance.currentCharacterInfo.gambleBoxExp + 500;
				gambleBoxInfoModel.gambleBoxLevel = PlayerManager.Instance.currentCharacterInfo.gambleBoxLevel;
				gambleBoxInfoModel.gold = PlayerManager.Instance.gold;
				onResponse(JsonMapper.ToJson(gambleBoxInfoModel));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/levelup"))
			{
				// A level-up resets exp to 0 and raises the level by one.
				GambleBoxModel gambleBoxInfoModel = new GambleBoxModel();
				gambleBoxInfoModel.gambleBoxExp = 0;
				gambleBoxInfoModel.gambleBoxLevel = PlayerManager.Instance.currentCharacterInfo.gambleBoxLevel + 1;
				gambleBoxInfoModel.gold = PlayerManager.Instance.gold;
				onResponse(JsonMapper.ToJson(gambleBoxInfoModel));
				return true;
			}

			return false;
		}

	}
}
