using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;
using PartType = StaticData.ItemData.Equip.PartType;

namespace Lobby.Inventory
{
	/// <summary>
	/// 인벤토리 탭 하나: 고유 id 로 찾는 칸들 (inven), 그중 장착된 것 (equipments), 새로 들어온 것 (newItemList),
	/// 칸 수 (size). 서버가 보낸 InventoryModel 로 칸을 더하고, 고치고, 지운다.
	/// </summary>
	public abstract class AbstractInventoryController
	{
		// InventoryModel.equipPart 의 "장착 안 함" 값
		public enum EquipmentPart
		{
			NONE = -1,
		}

		protected ItemData.InventoryTabType invenType;
		protected long size;
		protected SortedList<long, SlotData> inven = new SortedList<long, SlotData>();
		protected SortedList<long, SlotData> equipments = new SortedList<long, SlotData>();
		protected BetterList<long> newItemList = new BetterList<long>();
		protected Validator validator;

		// 화면에 보이는 순서 (SortInventory 가 다시 만든다)
		private List<SlotData> sortedList = new List<SlotData>();

		protected AbstractInventoryController(ItemData.InventoryTabType invenType)
		{
			this.invenType = invenType;
			this.size = Constants.INVENTORY_SLOT_DEFAULT;
			this.validator = new Validator(invenType, inven, equipments);
		}

		public ItemData.InventoryTabType InvenType
		{
			get { return invenType; }
		}

		public int Size
		{
			get { return (int)size; }
			set { size = value; }
		}

		public virtual int ItemCount
		{
			get { return inven.Count; }
		}

		public Validator Validator
		{
			get { return validator; }
		}

		public virtual bool Add(SlotData item, bool sort)
		{
			return Add(item, (int)item.Part, sort);
		}

		/// <summary>
		/// 칸을 더한다 (같은 id 면 바꾼다). part 가 NONE 이 아니면 장착된 것으로도 둔다.
		/// </summary>
		public virtual bool Add(SlotData item, int part, bool sort)
		{
			if (item == null || item.itemData == null)
			{
				return false;
			}
			if (inven.ContainsKey(item.UniqueId))
			{
				sortedList.Remove(inven[item.UniqueId]);
			}
			inven[item.UniqueId] = item;
			sortedList.Add(item);
			item.Part = (PartType)part;
			if (item.IsEquipped)
			{
				equipments[item.UniqueId] = item;
			}
			else
			{
				equipments.Remove(item.UniqueId);
			}
			if (sort)
			{
				SortInventory();
			}
			return true;
		}

		/// <summary>
		/// 서버가 보낸 한 줄을 적용한다: 없는 것은 더하고, 있는 것은 값을 바꾸고, 개수 0 은 지운다.
		/// </summary>
		public virtual void UpdateItem(InventoryModel invenModel, bool sort)
		{
			if (inven.ContainsKey(invenModel.id))
			{
				if (invenModel.count <= 0)
				{
					DeleteItem(invenModel.id, sort);
					return;
				}
				SlotData slot = inven[invenModel.id];
				slot.Set(invenModel);
				if (slot.IsEquipped)
				{
					equipments[slot.UniqueId] = slot;
				}
				else
				{
					equipments.Remove(slot.UniqueId);
				}
				if (sort)
				{
					SortInventory();
				}
			}
			else if (invenModel.count > 0)
			{
				SlotData slot = new SlotData(invenModel);
				Add(slot, (int)slot.Part, sort);
			}
		}

		public bool Contains(long uniqueId)
		{
			return inven.ContainsKey(uniqueId);
		}

		public SlotData GetSlotData(long uniqueId)
		{
			SlotData slot;
			return inven.TryGetValue(uniqueId, out slot) ? slot : null;
		}

		// 보이는 순서의 모든 칸 (목록 자체가 아닌 복사본)
		public List<SlotData> GetAll()
		{
			return new List<SlotData>(sortedList);
		}

		public List<SlotData> FindAll(Predicate<SlotData> match)
		{
			return sortedList.FindAll(match);
		}

		public void DeleteItem(long uniqueId)
		{
			DeleteItem(uniqueId, true);
		}

		public virtual void DeleteItem(long uniqueId, bool sort)
		{
			SlotData slot;
			if (inven.TryGetValue(uniqueId, out slot))
			{
				sortedList.Remove(slot);
			}
			inven.Remove(uniqueId);
			equipments.Remove(uniqueId);
			newItemList.Remove(uniqueId);
			if (sort)
			{
				SortInventory();
			}
		}

		/// <summary>
		/// 지운 뒤: 인벤토리가 바뀌었다고 알린다. 메테오 (판 것) 면 메테오 화면이 목록을 다시 받는다.
		/// </summary>
		public void DeleteItemAfter()
		{
			if (SingletonMonoBehaviour<InventoryManager>.IsInit)
			{
				SingletonMonoBehaviour<InventoryManager>.Instance.NotifyInventoriesUpdated(null);
			}
			if (InvenType == ItemData.InventoryTabType.METEOR_TAB && SingletonMonoBehaviour<UIMeteorManager>.IsInit)
			{
				SingletonMonoBehaviour<UIMeteorManager>.Instance.UI_ResultItemSell();
			}
		}

		/// <summary>
		/// 등급 높은 것, 아이템 레벨 높은 것, 강화 높은 것, 같은 아이템끼리 (id), 먼저 들어온 것 순.
		/// </summary>
		public virtual void SortInventory()
		{
			sortedList.Sort((a, b) =>
			{
				int compare = b.itemData.Grade.CompareTo(a.itemData.Grade);
				if (compare != 0) return compare;
				compare = b.itemData.ItemLevel.CompareTo(a.itemData.ItemLevel);
				if (compare != 0) return compare;
				compare = b.enhanceLevel.CompareTo(a.enhanceLevel);
				if (compare != 0) return compare;
				compare = string.CompareOrdinal(a.itemData.Id, b.itemData.Id);
				if (compare != 0) return compare;
				return a.UniqueId.CompareTo(b.UniqueId);
			});
		}

		/// <summary>
		/// 서버가 장착을 알려 왔다: 그 칸을 그 부위에 둔다. 같은 부위에 있던 것은 서버가 해제된 줄로 따로 보내 올 때 (UnequipItem) 빠진다.
		/// </summary>
		protected virtual bool EquipItem(InventoryModel invenModel)
		{
			SlotData slot = GetSlotData(invenModel.id);
			if (slot == null)
			{
				return false;
			}
			slot.Set(invenModel);
			if (slot.IsEquipped)
			{
				equipments[slot.UniqueId] = slot;
			}
			return true;
		}

		protected virtual bool UnequipItem(InventoryModel invenModel)
		{
			SlotData slot = GetSlotData(invenModel.id);
			if (slot == null)
			{
				return false;
			}
			slot.Set(invenModel);
			if (!slot.IsEquipped)
			{
				equipments.Remove(slot.UniqueId);
			}
			return true;
		}

		/// <summary>
		/// 장착/해제 결과 한 줄: 부위가 있으면 장착, 없으면 해제로 적용한다.
		/// </summary>
		public bool ApplyEquip(InventoryModel invenModel)
		{
			if (invenModel.equipPart != (int)EquipmentPart.NONE)
			{
				return EquipItem(invenModel);
			}
			return UnequipItem(invenModel);
		}

		public SlotData GetEquipment(PartType part)
		{
			foreach (SlotData slot in equipments.Values)
			{
				if (slot.Part == part)
				{
					return slot;
				}
			}
			return null;
		}

		public virtual void GetEquipments(ref List<SlotData> list)
		{
			list.AddRange(equipments.Values);
		}

		public void AddNewItem(long uniqueId)
		{
			if (!newItemList.Contains(uniqueId))
			{
				newItemList.Add(uniqueId);
			}
		}

		public void RemoveNewItem(long uniqueId)
		{
			newItemList.Remove(uniqueId);
		}

		public List<long> GetNewItemIds()
		{
			List<long> result = new List<long>();
			foreach (long id in newItemList)
			{
				result.Add(id);
			}
			return result;
		}

		public virtual bool IsExistNewItem()
		{
			return newItemList.size != 0;
		}

		/// <summary>
		/// 새로 들어온 것 중 지금 캐릭터가 낄 수 있고, 같은 부위에 낀 것보다 (또는 빈 부위에) 전투력이 높은 것이 있으면 true.
		/// </summary>
		public virtual bool IsExistNewUpgradeItem()
		{
			foreach (long id in newItemList)
			{
				SlotData item = GetSlotData(id);
				if (item == null || item.IsEquipped || item.itemData.EquipInfo == null || item.itemData.EquipInfo.Part == PartType.NONE)
				{
					continue;
				}
				if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
				{
					if (item.LimitLevel > SingletonMonoBehaviour<PlayerManager>.Instance.level)
						continue;
					ClassData classData = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData;
					List<ItemData.Equip.CategoryType> able = classData == null ? null : classData.ItemCategoryAbleToEquip;
					if (able == null || !able.Contains(item.itemData.EquipInfo.Category))
						continue;
				}
				SlotData equipped = GetEquipment(item.itemData.EquipInfo.Part);
				if (equipped == null || item.itemPower > equipped.itemPower)
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool IsFull()
		{
			return ItemCount >= Size;
		}

		public virtual void Clear()
		{
			inven.Clear();
			equipments.Clear();
			newItemList.Clear();
			sortedList.Clear();
		}

		#region 요청 실패

		// 서버가 거절한 요청: 기본 처리 (로그) 에 맡긴다
		protected bool OnError(GeneralErrorModel error)
		{
			return false;
		}

		protected bool OnErrorEnhance(GeneralErrorModel error)
		{
			if (SingletonMonoBehaviour<UIMeteorManager>.IsInit)
			{
				SingletonMonoBehaviour<UIMeteorManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Meteor.Error.Enhance"));
				return true;
			}
			return false;
		}

		protected bool OnError_Equip(GeneralErrorModel error)
		{
			if (SingletonMonoBehaviour<UIMeteorManager>.IsInit)
			{
				SingletonMonoBehaviour<UIMeteorManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Meteor.Error.Equip"));
				return true;
			}
			return false;
		}

		#endregion
	}
}
