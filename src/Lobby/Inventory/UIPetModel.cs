/*
 * Holds display data for one pet, copying ID and identify list from an inventory entry and grade,
 * texts, mesh and animation paths from static item data.
 */
using UnityEngine;
using System.Collections.Generic;

using KritikaMobile.Network.Model;
using StaticData;

namespace Lobby.Inventory
{
	public class UIPetModel
	{
		public string Id;
		public List<ItemIdentifyModel> StatusList;
		public ItemData.ItemGrade Grade;
		public Locale.Locale Name;
		public Locale.Locale Desc;
		public string MeshPath;
		public string AnimationPath;

		public UIPetModel() { }

		public UIPetModel(InventoryModel model)
		{
			this.Id = model.itemId;
			this.StatusList = model.identifyInfo;

			// Indexes itemInfo by the inventory item ID, so that ID must exist in static data.
			var staticData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[this.Id];
			this.Grade = staticData.Grade;
			this.Name = staticData.Name;
		    this.Desc = staticData.Desc;

			var equipInfo = staticData.EquipInfo;
			this.MeshPath = equipInfo.MeshPath;
			this.AnimationPath = staticData.AnimationPath;
		}
	}
}
