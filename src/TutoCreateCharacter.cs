/*
 * Runs the character-creation tutorial. LoadStage requests a start of stage RG01_St01 with no
 * buffs and no friend. OnStageStart applies the returned character, buff and drop data, records
 * the stage locally, loads its scene and starts loading the tutorial prefab. The numbered step
 * methods share the tutorial controller field, which step3 fills, so step3 must run before steps 4
 * to 14 use it. step0 must run before step10, because it caches the skill slot object whose
 * collider step10 turns back on. Steps that stop input or set the time scale to 0 are undone by a
 * later step.
 */
using UnityEngine;
using System.Collections;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;

public class TutoCreateCharacter : MonoBehaviour, ITutorial
{
	/// <summary>
	/// Filled in step3 from the manager's current prefab controller; later steps use it without a
	/// null check.
	/// </summary>
	private TutorialPrefabController tutorial;
	
	/// <summary>
	/// step0 overwrites this with the object of skill slot index 1, and step10 re-enables its
	/// BoxCollider.
	/// </summary>
	public GameObject skillBtn1Lock;
	
	public void Init()
	{
		LoadStage();
	}
	
	private void LoadStage()
	{
		SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = 1;
		// RequestAuto sends an empty buff list, an empty friend id and the player's main weapon
		// info; OnStageStart receives the raw response text.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Stage/Start", MessageData.Data(
				"StageId", "RG01_St01",
				"StageDifficulty", 0,
				"BuffItemList", new System.Collections.Generic.List<string>(),
				"FriendId", string.Empty,
				"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo()),
				OnStageStart);
    }
	
	private void OnStageStart(string response)
	{
		// The JSON response is mapped with LitJson into one model, which feeds the character,
		// buff-list and drop-list updates below.
		StageStartModel model = JsonMapper.ToObject<StageStartModel>(response);
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(model.updatedCharacterInfo);
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUseBuffList(model.stageBuffList);
		SingletonMonoBehaviour<PlayerManager>.Instance.updateDropList(model);
        // The local stage ID is set to the same stage sent in LoadStage, and the difficulty is set
        // to EASY.
        SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = "RG01_St01";
        // Saves an empty used-buff list locally, which matches the empty BuffItemList sent with
        // the request.
        SingletonMonoBehaviour<LocalDatabaseManager>.Instance.SaveUsedBuffItemList(new System.Collections.Generic.List<string>());
		
		// The scene load is started before the prefab coroutine, and both are started in this same
		// callback.
		SceneLoader.Load("RG01_St01", null);
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}

	public void RestartTutorial()
	{
		// Reloads only the tutorial prefab; no new stage start request is sent.
		StartCoroutine(TutorialManager.Instance.LoadPrefab());
	}
	
	void disablePlayerControl()
	{
		// The joystick is given a zero direction before the controller is switched off, so the
		// last move input is cleared first.
		UIStageManager.Instance.gameObject.QuietSendMessage("OnMove", MessageData.Data(
			"direction", Vector2.zero,
			"type", "joystick"));
		UIStageManager.Instance.SetEnablePlayerController(false);
	}
	
	void enablePlayerControl()
	{
		UIStageManager.Instance.SetEnablePlayerController(true);
	}
	
	void step0()
	{
		// Slot 1 is cleared with empty data and its collider is disabled, so that button ignores
		// touches until step10.
		UIStageManager.Instance.skillSlotList[1].OnSetData(string.Empty, new ClassData.Status() );
		skillBtn1Lock = UIStageManager.Instance.skillSlotList[1].gameObject;
		skillBtn1Lock.GetComponent<BoxCollider>().enabled = false;
		GameObject.Find("Button_Pause").SetActive(false);
		GameObject AutoTogle = GameObject.Find("Toggle_Auto");
		// The auto toggle is optional. When it is found, it is unchecked and hidden, and auto play
		// is turned off on the player.
		if(AutoTogle != null)
		{
			AutoTogle.GetComponent<UIToggle>().value = false;
			AutoTogle.SetActive(false);
			PlayerManager.Instance.ToggleAutoPlayer(false);
		}
	}
	void step3()
	{
		tutorial = TutorialManager.Instance.currentPrefabController;
		tutorial.ShowPointerWithShadow();
		GameObject joystick = GameObject.FindGameObjectWithTag("joystick");
		joystick.GetComponent<UIJoystick>().ShowJoystick();
	}
	void step4()
	{
		tutorial.ShowPointerWithShadow();
	}
	void step5()
	{
		tutorial.gameObject.SetActive(false);
	}
	
	IEnumerator step6()
	{
		// Waits half a second before showing the full overlay and blocking input.
		yield return new WaitForSeconds(0.5f);
		tutorial.gameObject.SetActive(true);
		tutorial.ShowAll();
		disablePlayerControl();
	}
	
	void step9()
	{
		tutorial.HideAll();
		tutorial.gameObject.SetActive(false);
		enablePlayerControl();
	}
	
	IEnumerator step10()
	{
		tutorial.gameObject.SetActive(true);
		yield return new WaitForSeconds(1);
		disablePlayerControl();
		TimeUtil.ChangeTimeScale(0f);
		tutorial.TouchPoint.SetActive(true);
		UIStageManager.Instance.SetSkillSlot();
		// Turns the slot-1 collider back on; step0 had disabled it.
		skillBtn1Lock.GetComponent<BoxCollider>().enabled = true;
	}
	
	void step11()
	{
		tutorial.TouchPoint.SetActive(false);
		TimeUtil.ChangeTimeScale(1f);
		enablePlayerControl();
		tutorial.gameObject.SetActive(false);
	}
	
	void step12()
	{
		// Shows the overlay, blocks input and freezes time again; step14 undoes all three.
		tutorial.gameObject.SetActive(true);
		tutorial.ShowAll();
		disablePlayerControl();
		TimeUtil.ChangeTimeScale(0f);
	}
	
	void step14()
	{
		tutorial.gameObject.SetActive(false);
		TimeUtil.ChangeTimeScale(1f);
		enablePlayerControl();
	}

	void step15()
	{
		SelectRewardController rewardController = UIStageManager.Instance.selectRewardController;
		// Among the reward buttons, only the retry and next-stage buttons are hidden and only the
		// lobby button is shown; other buttons are left unchanged. The tutorial then advances one
		// step.
		foreach(UIButton button in rewardController.buttons)
		{
			if(button.name == "Button_TryAgain" || button.name == "Button_NextStage")
			{
				button.gameObject.SetActive(false);
				continue;
			}
			if(button.name == "Button_GotoLobby")
			{
				button.gameObject.SetActive(true);
				continue;
			}
		}
		
		TutorialManager.Instance.NextStep();
	}
	
	public void Remove()
	{
		TutorialManager.Instance.SetTutorialDone(TutorialManager.CreateTutorial);
	}
}
