/*
 * Fills one friend row's name and level labels and, on click or request, asks the owning list
 * controller to show that friend's model.
 */
using UnityEngine;

/**
 *@class FriendItemController
 */
public class FriendItemController : MonoBehaviour
{

	public UILabel characterName;
	public UILabel characterLevel;

	public FriendModel info;

	private FriendListController controller;

	public void InitItem (FriendModel info, FriendListController controller)
	{
		this.info = info;
		
		characterName.text = info.characterName;
		characterLevel.text = info.characterLevel.ToString ();

		this.controller = controller;
	}

	public void ShowModel ()
	{
		// The Unity bool check also catches a controller whose object was destroyed.
		if (info == null || !controller) {
			return;
		}

		controller.ShowModel (info);
		
	}

	void OnClick ()
	{
		if (controller && info != null) {
			controller.ShowModel (info);
		}
	}
}
