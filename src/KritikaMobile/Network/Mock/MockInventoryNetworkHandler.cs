using KritikaMobile.Network.Model;
using LitJson;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Works on the live character inventory and on the mock account inventory; a request that is
	/// rejected returns true but sends no response.
	/// </summary>
	public class MockInventoryNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/inventory/equip"))
			{
				// ItemId and EquipPart must be boxed ints; any other type makes the unboxing cast
				// throw.
				int id = (int)hashTbl["ItemId"];
				int equipPart = (int)hashTbl["EquipPart"];

				InventoryModel selectedInvModel = PlayerManager.Instance.currentCharacterInfo.inventory.Find(obj => obj.id == id);
				// Looks up whatever is already in the target part so it can be swapped out.
				InventoryModel equippedInvModel = PlayerManager.Instance.currentCharacterInfo.inventory.Find(obj => obj.equipPart == equipPart);
				// An unknown item id still counts as handled, but no response is sent.
				if (selectedInvModel == null) return true;

				if (equippedInvModel != null)
				{
					selectedInvModel.equipPart = equipPart;
					// -1 marks an item as not equipped.
					equippedInvModel.equipPart = -1;
					List<InventoryModel> updatedInven = new List<InventoryModel>();
					updatedInven.Add(selectedInvModel);
					updatedInven.Add(equippedInvModel);
					onResponse(JsonMapper.ToJson(updatedInven));
				}
				else
				{
					selectedInvModel.equipPart = equipPart;
					List<InventoryModel> updatedInven = new List<InventoryModel>();
					updatedInven.Add(selectedInvModel);
					onResponse(JsonMapper.ToJson(updatedInven));
				}
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/inventory/unequip"))
			{
				int id = (int)hashTbl["ItemId"];
				int equipPart = (int)hashTbl["EquipPart"];

				InventoryModel matchedInvModel = PlayerManager.Instance.currentCharacterInfo.inventory.Find(obj => obj.equipPart == equipPart);
				if (matchedInvModel == null) return true;
				// Only unequips when the item in that part has the requested id.
				if (matchedInvModel.id != id) return true;
				matchedInvModel.equipPart = -1;
				onResponse(JsonMapper.ToJson(matchedInvModel));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/inventory/moveToAccount"))
			{
				int id = (int)hashTbl["ItemId"];
				int itemCount = (int)hashTbl["ItemCount"];
				InventoryModel matchedInvModel = PlayerManager.Instance.currentCharacterInfo.inventory.Find(obj => obj.id == id);
				if (matchedInvModel == null) return true;
				// Moves that ask for more than the stack holds are dropped without a response.
				if (matchedInvModel.count < itemCount) return true;
				matchedInvModel.count -= itemCount;

				InventoryModel acountInvModel = new InventoryModel();
				acountInvModel.id = matchedInvModel.id;
				acountInvModel.itemId = matchedInvModel.itemId;
				acountInvModel.equipPart = -1;
				acountInvModel.count = itemCount;

				InventoryMoveModel models = new InventoryMoveModel();
				models.inventoryMoveFlag = "CHARACTER_TO_ACCOUNT";
				// The character-side entry keeps its reduced count and may be 0 when serialized.
				models.inventoryList.Add(matchedInvModel);
				models.accountInventoryList.Add(acountInvModel);

				onResponse(JsonMapper.ToJson(models));

				// Empty stacks are removed only after the response is sent.
				if (matchedInvModel.count == 0)
				{
					PlayerManager.Instance.currentCharacterInfo.inventory.Remove(matchedInvModel);
				}

				// Each move adds a new account entry with the same id and does not merge into an
				// existing one.
				MockDatabase.Instance.accountInvenModel.Add(acountInvModel);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/inventory/moveToCharacter"))
			{
				int id = (int)hashTbl["ItemId"];
				int itemCount = (int)hashTbl["ItemCount"];
				InventoryModel accountInvModel = MockDatabase.Instance.accountInvenModel.Find(obj => obj.id == id);
				if (accountInvModel == null) return true;
				if (accountInvModel.count < itemCount) return true;
				accountInvModel.count -= itemCount;

				InventoryModel charInvModel = new InventoryModel();
				charInvModel.id = accountInvModel.id;
				charInvModel.itemId = accountInvModel.itemId;
				charInvModel.equipPart = -1;
				charInvModel.count = itemCount;

				InventoryMoveModel models = new InventoryMoveModel();
				models.inventoryMoveFlag = "ACCOUNT_TO_CHARACTER";
				models.inventoryList.Add(charInvModel);
				models.accountInventoryList.Add(accountInvModel);

				onResponse(JsonMapper.ToJson(models));

				if (accountInvModel.count == 0)
				{
					MockDatabase.Instance.accountInvenModel.Remove(accountInvModel);
				}

				// As with moves to the account, a new character entry is added and not merged, so
				// the same id can appear more than once.
				PlayerManager.Instance.currentCharacterInfo.inventory.Add(charInvModel);
				return true;
			}

			// Sell is acknowledged with no response and no change to the inventory.
			if (matchUrl(url, "account/{0}/character/{1}/inventory/sell"))
			{
				return true;
			}
			return false;
		}

	}
}
