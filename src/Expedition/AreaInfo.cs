/*
 * Holds one expedition area's state: its area index, the NPCs built for it, player HPs, turn list
 * and rewards. SetNpcs combines four NPC rank and level entries from the static stage table with
 * the attack and defense values in an ExpeditionGroupModel. The other data is assigned directly or
 * through SetRewards, and read back through properties or GetPlayerHps.
 */
using System.Collections.Generic;
using UnityEngine;
using KritikaMobile.Network.Model;
using System.Linq;

namespace Expedition
{
	public class AreaInfo
	{
		public int areaIndex;
		public List<ExpeditionNpc> npcs = new List<ExpeditionNpc>();
		/// <summary>
		/// This field is not assigned in this class, so GetPlayerHps returns null until a caller
		/// sets it.
		/// </summary>
		public List<int> playerHps;

		public List<ExpeditionTurnModel> turnList;

		private List<ItemModel> rewardItems;
		private List<int> rewardExpList;

		public bool showReward;

		public int clearedArea;	//報酬受け取りをしてないクリアエリア

		public AreaInfo(int areaIndex)
		{
			this.areaIndex = areaIndex;
		}

		/// <summary>
		/// Both reward properties return null until SetRewards has been called.
		/// </summary>
		public List<ItemModel> RewardItems { get { return rewardItems; } }
		public List<int> RewardExps { get { return rewardExpList; } }

		public void SetRewards(List<ItemModel> items, List<int> exps)
		{
			// The caller's lists are stored by reference, so later changes to them show through
			// RewardItems and RewardExps.
			rewardItems = items;
			rewardExpList = exps;
		}

		// 島クラスの作成
		public void SetNpcs(ExpeditionGroupModel model)
		{
			// The area index is 1-based and valid from 1 to StageList.Count. For example, with 5
			// stages an index of 6 returns here and leaves npcs unchanged.
			if(this.areaIndex < 1 || SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.expeditionStageTable.StageList.Count < this.areaIndex)
			{
				return;
			}

			// Subtracts 1 to turn the 1-based area index into a list position.
			var stageData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.expeditionStageTable.StageList [this.areaIndex - 1];

			ExpeditionNpc expeditionNpc;

			// 島クラスを生成 -------------------------
			// 1体目

			expeditionNpc = new ExpeditionNpc (stageData.NpcList [0].Rank, stageData.NpcList [0].Level);
			// The stage's NpcList needs at least four entries, or the indexing throws. Entry 0
			// pairs with attack1 and defense1.
			expeditionNpc.SetAttribute (model.attack1, model.defense1);
			// NPCs are appended without clearing the list, so a second SetNpcs call leaves eight
			// entries.
			this.npcs.Add (expeditionNpc);
			// 2体目
			expeditionNpc = new ExpeditionNpc (stageData.NpcList [1].Rank, stageData.NpcList [1].Level);
			expeditionNpc.SetAttribute (model.attack2, model.defense2);
			this.npcs.Add (expeditionNpc);
			// 3体目
			expeditionNpc = new ExpeditionNpc (stageData.NpcList [2].Rank, stageData.NpcList [2].Level);
			expeditionNpc.SetAttribute (model.attack3, model.defense3);
			this.npcs.Add (expeditionNpc);
			// 4体目
			expeditionNpc = new ExpeditionNpc (stageData.NpcList [3].Rank, stageData.NpcList [3].Level);
			expeditionNpc.SetAttribute (model.attack4, model.defense4);
			this.npcs.Add (expeditionNpc);
			// ----------------------------------------
		}

		// HPのリストを取得
		public List<int> GetPlayerHps()
		{
			return playerHps;
		}
	}
}
