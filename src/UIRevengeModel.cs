/*
 * Wraps a revenge record for the UI by copying its fields into a serializable subclass. The
 * subclass adds an isNew flag that starts false for each copy.
 */
using UnityEngine;
using KritikaMobile.Network.Model;

[System.Serializable]
public class UIRevengeModel : RevengeInfoModel
{
	public bool isNew;

	public UIRevengeModel(RevengeInfoModel model)
	{
		this.challengeTime 		= model.challengeTime;
		this.characterName 		= model.characterName;
		this.classType 			= model.classType;
		this.grade				= model.grade;
		this.isWin 				= model.isWin;
		this.level				= model.level;
		this.numPoint 			= model.numPoint;
		this.opponentCharacterId= model.opponentCharacterId;
		this.power 				= model.power;
		this.rank 				= model.rank;
		this.revengeId 			= model.revengeId;
		this.equipments 		= model.equipments;
		this.isNew				= false;
	}
}
