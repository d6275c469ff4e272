/*
 * Inspector-driven hooks that forward the configured ids and name to the current character's
 * friend container for request, accept, delete, find and accept-all actions.
 */
using System;
using UnityEngine;

/**
 *@class FriendTestController
 */
public class FriendTestController : MonoBehaviour
{

	public string requestFriendId;
	public string findCharacterName;
	public string acceptFriendId = "TestReceiveFriend04";


	public void GetFriendList ()
	{
	}

	public void RequestFriend ()
	{
		if (String.IsNullOrEmpty (requestFriendId)) {
			return;
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.RequestFriend (requestFriendId);
	}

	public void AcceptFriend ()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.AcceptFriend (acceptFriendId);
	}

	public void DeleteFriend ()
	{
		// Deletion reuses acceptFriendId, so one inspector value drives both accept and delete.
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.DeleteFriend (acceptFriendId);
	}

	public void FindFriend ()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.FindFriend (findCharacterName);
	}

	public void AcceptAllFriend(){
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.AcceptAll();
	}
}
