/*
 * Shows a friend list as table rows and a 3D preview of a chosen friend. Each Show method picks
 * the list source and calls Init, which sorts by power, destroys old rows and the preview, and
 * instantiates one row prefab per friend; each row is wired back here so a click calls ShowModel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using StaticData;

/**
 *@class FriendListController
 */
public class FriendListController : MonoBehaviour
{

	public GameObject baseModel;

	public UITable table;
	public GameObject item;

	private Transform tableTr;

	private List<FriendModel> friendList;
	PlayerMeshController playerMeshController;

	void Awake ()
	{
		if (table) {
			tableTr = table.transform;
		}
	}

	public void ShowAcceptFriend ()
	{
		// Init sorts the character's own friend list in place, since this field holds that same
		// list object.
		friendList = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.friendList;
		Init ();
	}

	public void ShowSendFriend ()
	{
		friendList = new List<FriendModel> ();
		Init ();
	}

	public void ShowReceiveFriend ()
	{
		// Rebuilds from the list left by the previous Show call.
		Init ();
	}

	/// <summary>
	/// Replaces the preview: old children are destroyed, the previous mesh controller is cleared,
	/// and a new one loads the class's mesh with the friend's weapon under baseModel.
	/// </summary>
	public void ShowModel (FriendModel info)
	{
		if (!baseModel) {
			return;
		}	

		if (baseModel.transform.childCount > 0) {
			foreach (Transform childTm in baseModel.transform) {
				Destroy (childTm.gameObject);
			}
		}

		// Class data is keyed by the enum member name of the friend's class type.
		ClassData ClassData = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo [Enum.GetName (typeof(StaticData.ClassData.ClassType), info.classType)];
		
		if (playerMeshController != null) {
			playerMeshController.Clear ();
		}
		playerMeshController = new PlayerMeshController (ClassData, true);
		playerMeshController.LoadPlayerMesh (baseModel, info.weaponMesh);

	}

	/// <summary>
	/// Rebuilds the whole list; friendList must be set first, since Sort on null throws
	/// (ShowSendFriend sets it to an empty list).
	/// </summary>
	public void Init ()
	{
		if (!table || !item) {
			return;
		}

		//CP 순 내림 차순
		friendList.Sort (delegate(FriendModel obj1, FriendModel obj2) {
			return obj2.power.CompareTo (obj1.power);
		});


		//이전 친구 목록 class
		foreach (Transform childTm in table.transform) {
			Destroy (childTm.gameObject);
		}

		if (baseModel) {
			if (baseModel.transform.childCount > 0) {
				foreach (Transform childTm in baseModel.transform) {
					Destroy (childTm.gameObject);
				}
			}
		}



		foreach (FriendModel fInfo in friendList) {
			GameObject newObj = Instantiate (item) as GameObject;


			var tmFriendItemController = newObj.GetComponent<FriendItemController> ();
			tmFriendItemController.InitItem (fInfo, this);
			tmFriendItemController.transform.parent = tableTr;
			tmFriendItemController.transform.localScale = Vector3.one;
			// Set after parenting, so the zero is a world position; table.Reposition below then
			// lays the rows out.
			tmFriendItemController.transform.position = Vector3.zero;
			tmFriendItemController.transform.localRotation = Quaternion.identity;
		}

		table.Reposition ();
	}
}
