/*
 * Component with an empty Start; it keeps no state and does nothing.
 */
using UnityEngine;

using Lobby;
using Lobby.Inventory;
using StaticData;

public class AvatarShopController : MonoBehaviour {

	void Start () {
	
	}
}
