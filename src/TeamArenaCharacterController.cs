/*
 * Base for team arena fighters: a member slot index, an optional pet object that DestroyPet
 * removes at once, an avatar accessory effect removed by message, and an empty roundFinished hook.
 */
using System;
using StaticData;
using UnityEngine;

public abstract class TeamArenaCharacterController : PlayerController
{
	public void DestroyPet()
	{
		if (this.petGameObject != null)
		{
			UnityEngine.Object.DestroyImmediate(this.petGameObject);
			this.petGameObject = null;
		}
	}

	public void DestroyAvatarEffect()
	{
		base.gameObject.QuietSendMessage(MessageConstants.REMOVE_EQUIPMENT_EFFECT, MessageData.Data(new object[]
		{
			"equipPart",
			ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString()
		}));
	}

	public virtual void roundFinished(bool isWin)
	{
	}

	public int memberIndex;

	public GameObject petGameObject;
}
