/*
 * Checks whether an equip or unequip request may go ahead, and reports each rejection to whichever
 * of the inventory and shop UI singletons is initialised. A Validator is built for one inventory
 * tab, together with the bag and equipped-item lists keyed by item unique id, and it only reads
 * them. Each check returns true only when every condition passes. On the first failure it notifies
 * the UIs and returns false, so callers should act only on a true result.
 */
using System.Collections.Generic;

using static StaticData.ItemData;
using static StaticData.ItemData.Equip;

namespace Lobby.Inventory
{
	public class Validator
	{
		InventoryTabType invenType;

		/// <summary>
		/// Items in the bag, keyed by unique id; Equip looks items up here.
		/// </summary>
		SortedList<long, SlotData> inven;
		/// <summary>
		/// Items currently equipped, keyed by unique id; Unequip only checks membership here.
		/// </summary>
		SortedList<long, SlotData> equipments;

		public Validator(InventoryTabType invenType, SortedList<long, SlotData> inven,
			SortedList<long, SlotData> equipments)
		{
			this.invenType = invenType;

			this.inven = inven;
			this.equipments = equipments;
		}

		/// <summary>
		/// Runs its checks in this order: tab kind, presence in the bag, equip info present, a part
		/// other than NONE, character level, then class category. The first check that fails
		/// decides which error is reported.
		/// </summary>
		public bool Equip(long uniqueId)
		{
			if (invenType == InventoryTabType.ACCOUNT_TAB) {
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemEquip(UIInventoryManager.ErrorType.NotSupport);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.NotSupport);
				}

				return false;
			}

			if (!inven.ContainsKey(uniqueId))
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemEquip(UIInventoryManager.ErrorType.NotExist);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.NotExist);
				}

				return false;
			}

			SlotData targetItem = inven[uniqueId];
			if (targetItem.itemData.EquipInfo == null)
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemEquip(UIInventoryManager.ErrorType.NotEquipment);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.NotEquipment);
				}

				return false;
			}

			PartType partType = targetItem.itemData.EquipInfo.Part;
			if (partType == PartType.NONE)
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemEquip(UIInventoryManager.ErrorType.NotEquipment);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.NotEquipment);
				}

				return false;
			}

			// The character level is cast to int before the comparison. For example, level 9
			// against a LimitLevel of 10 is rejected with NotEnoughLevel, while level 10 passes.
			int level = (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level;
			if (level < targetItem.LimitLevel)
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemEquip(UIInventoryManager.ErrorType.NotEnoughLevel);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.NotEnoughLevel);
				}

				return false;
			}

			// FindIndex returns -1 when the item's category is absent from the categories the
			// player's class can equip.
			if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData.ItemCategoryAbleToEquip.FindIndex(
				(obj) => { return obj == targetItem.itemData.EquipInfo.Category; }) == -1)
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemEquip(UIInventoryManager.ErrorType.ClassWasNotMatch);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.ClassWasNotMatch);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Rejects the account tab and any id not in the equipped list. The shop UI is notified
		/// through its equip result method, not an unequip one.
		/// </summary>
		public bool Unequip(long uniqueId)
		{
			if (invenType == InventoryTabType.ACCOUNT_TAB) {
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemUnequip(UIInventoryManager.ErrorType.NotSupport);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.NotSupport);
				}

				return false;
			}

			if (!equipments.ContainsKey(uniqueId))
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIInventoryManager>.Instance.UI_ResultItemUnequip(UIInventoryManager.ErrorType.NotExist);
				}
				if(SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<
						UIShopManager>.Instance.UI_ResultItemEquip(UIShopManager.ErrorType.NotExist);
				}

				return false;
			}

			return true;
		}
	}
}
