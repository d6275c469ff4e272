/*
 * Fills a row of opponent cards, pairs each opponent with a pet by its position in
 * characterPetIdList, and shows the team's average power read back from the cards.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using Locale;
using StaticData;
using UnityEngine;

public class TeamArenaOpponentTeam : MonoBehaviour
{
    public UISprite shadow;
    public TeamArenaOpponentTeamItem[] items;
    public UILabel averagePowerLabel;

    private void Start()
    {
        for (int i = 0; i < this.items.Length; ++i)
            this.items[i].clear();
    }

    public void SetData(List<TeamArenaOpponentsModel.TeamArenaOpponent> opponentList, List<InventoryModel> petList, List<long> characterPetIdList)
    {
        // items and characterPetIdList need at least as many entries as opponentList.
        for (int i = 0; i < opponentList.Count; ++i)
        {
            if (petList.IsNullOrEmpty())
                this.items[i].SetData(opponentList[i], (InventoryModel)null);
            else
                this.items[i].SetData(opponentList[i], petList.Find((System.Predicate<InventoryModel>)(o => o.id == characterPetIdList[i])));
        }
        int totalPower = 0;
        for (int index = 0; index < opponentList.Count; ++index)
            totalPower += this.items[index].power;
        // Integer division truncates, so 1000, 1001 and 1003 average to 1001; an empty opponent
        // list would divide by zero.
        this.averagePowerLabel.text = Locale.Locale.GetFormattedNumber((long)(totalPower / opponentList.Count));
        this.shadow.depth = 0;
    }
}
