/*
 * An inventory controller bound to the account tab, with all behavior taken from
 * AbstractInventoryController.
 */
using UnityEngine;
using KritikaMobile.Network.Model;
using StaticData;

namespace Lobby.Inventory
{
    public class AccountInventoryController :  AbstractInventoryController
    {
        public AccountInventoryController() : base(ItemData.InventoryTabType.ACCOUNT_TAB)
        {
        }
    }
}
