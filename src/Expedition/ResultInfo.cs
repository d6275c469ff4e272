/*
 * Holds the expedition result, which is a cleared floor and a list of players, and saves it per
 * account through PlayerPrefsManager. The constructor loads the saved values, and StoreResult
 * replaces both in memory and in storage.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData;

namespace Expedition
{
    public class ResultInfo
    {
        List<ExpeditionPlayer> players;
        int clearedFloor;

        public ResultInfo()
        {
            RestoreResult();
        }

        public int ClearedFloor
        {
            get{ return clearedFloor; }
        }

        public List<ExpeditionPlayer> ExpeditionPlayers
        {
            get{ return players; }
        }

        public void StoreResult(int floor, List<ExpeditionPlayer> players)
        {
            this.clearedFloor = floor;
            // The list is copied, so the RemoveAll below leaves the caller's list unchanged.
            this.players = new List<ExpeditionPlayer>(players);
            // Players whose characterId is empty are dropped before the list is saved.
            this.players.RemoveAll(player=>player.characterId == string.Empty);

            // These keys must match the ones read back in RestoreResult.
            PlayerPrefsManager.Instance.SetIntAccount("ExpeditionBestClearedFloor", clearedFloor);
            PlayerPrefsManager.Instance.SetAccount<List<ExpeditionPlayer>>("ExpeditionPlayers", this.players);
        }

        void RestoreResult()
        {
            clearedFloor = PlayerPrefsManager.Instance.GetIntAccount("ExpeditionBestClearedFloor");
            players = PlayerPrefsManager.Instance.GetAccount<List<ExpeditionPlayer>>("ExpeditionPlayers");
        }
    }
}
