/*
 * Holds Unity tag names as constants so lookups such as GameObject.FindGameObjectsWithTag share
 * one spelling; the tutorial classes use UIButton this way. Each value must match a tag defined in
 * the project, since Unity throws for an undefined tag. Several values differ from their member
 * names (Stage is "STAGE", Joystic is "joystick"), and the value, not the name, is what must
 * match.
 */
using UnityEngine;

public class TagManager 
{
	public const string Player = "Player";
	public const string MainCamera = "MainCamera";
	public const string GameController = "GameController";
	public const string UIBone = "UI_Bone";
	public const string NPC = "NPC";
	public const string Stage = "STAGE";
	public const string StageDifficultyList = "StageDifficultyList";
	public const string Gate = "GATE";
	public const string Sector = "Sector";
	public const string Item = "Item";
	public const string Joystic = "joystick";
	public const string ArenaOpponent = "ArenaOpponent";
	public const string Striker = "Striker";
	public const string ArenaMate = "ArenaMate";
	public const string EffectCamera = "EffectCamera";
	public const string UIButton = "UI_Button";
	public const string ItemList = "ItemList";
  	public const string AccountItemList = "AccountItemList";
  	public const string EquipmentList = "EquipmentList";
  	public const string CameraController = "CameraController";
	public const string StageDifficultyEasy = "StageDifficultyButton_EASY";
	public const string StageDifficultyNormal = "StageDifficultyButton_NORMAL";
	public const string StageDifficultyHard = "StageDifficultyButton_HARD";


}
