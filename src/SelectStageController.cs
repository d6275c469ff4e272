using System.Collections.Generic;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Hall.Friend.UIStruct;

/// <summary>
/// Starts a normal (or elite) stage from the stage-select screen: it sends Stage/Start with the
/// chosen stage, difficulty, buffs and helper, applies the server's reply and loads the stage
/// scene.
/// </summary>
public class SelectStageController : MonoBehaviour
{
	string stageId;
	StageData.StageDifficultyType difficulty;
	List<string> selectedBuffList;

	public void OnStage(StageData.StageDifficultyType difficulty, string stageId, List<string> buffList, StageData.StageType stageType, Striker striker)
	{
		OnStage(difficulty, stageId, buffList, stageType, striker, 1, false);
	}

	/// <summary>
	/// keyFactor is the stamina multiplier: the stage costs Fatigue × keyFactor stamina and its
	/// rewards are multiplied as much.
	/// </summary>
	public void OnStage(StageData.StageDifficultyType difficulty, string stageId, List<string> buffList, StageData.StageType stageType, Striker striker, int keyFactor, bool isElite)
	{
		this.stageId = stageId;
		this.difficulty = difficulty;
		this.selectedBuffList = buffList != null ? buffList : new List<string>();

		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = stageType;
		SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage = isElite;
		SingletonMonoBehaviour<StageManager>.Instance.currentStriker = striker;

		// A factor of zero or less counts as 1.
		int factor = keyFactor <= 0 ? 1 : keyFactor;
		SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = factor;
		SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Stage/Start", MessageData.Data(
			"StageId", stageId,
			"StageDifficulty", (int)difficulty,
			"BuffItemList", this.selectedBuffList,
			"FriendId", striker != null ? striker.Id : string.Empty,
			"KeyFactor", factor,
			"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo()),
			OnStageStart, OnStageStartError);
	}

	private void OnStageStart(string response)
	{
		StageStartModel model = LitJson.JsonMapper.ToObject<StageStartModel>(response);

		// The character (stamina), the buffs bought for this run and the stage's drops are applied
		// before the scene loads, so the stage sees them.
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(model.updatedCharacterInfo);
		// Cash buffs and a day dungeon's extra entry are paid from the account cash.
		SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.updatedCharacterInfo.cash;
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUseBuffList(model.stageBuffList);
		SingletonMonoBehaviour<PlayerManager>.Instance.updateDropList(model);

		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = stageId;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = difficulty;
		SingletonMonoBehaviour<StageManager>.Instance.isUsingMaoSupport = model.usingMaoSupport;

		SingletonMonoBehaviour<LocalDatabaseManager>.Instance.SaveUsedBuffItemList(selectedBuffList);
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString(PlayerPrefsManager.SelectedStageId, stageId);
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("SelectedStageDifficulty", (int)difficulty);

		// Items picked up in an earlier stage must not carry over.
		SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

		SceneLoader.Load(stageId);
	}

	private bool OnStageStartError(GeneralErrorModel errorModel)
	{
		// The default error handling (popup) runs; an automatic start stops here.
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = false;
		return false;
	}

	public void OnGoLobby()
	{
		SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY);
	}
}
