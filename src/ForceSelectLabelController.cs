/*
 * Counts down on a UILabel and, at zero, forces the next step of the result flow. STEP1 advances
 * ClearController, STEP2 picks a random box and selects it as the reward, and STEP3 presses the
 * reward controller's button. The countdown is 1 second when InventoryOverflowManager.AutoStart is
 * set, and 3 otherwise. Pausing the app stops the countdown, and resuming restarts it from the
 * last second shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ForceSelectLabelController : MonoBehaviour {
    
	public enum ForceStep
	{
		STEP1,
		STEP2,
		STEP3
	}
    public ForceStep stepType;

    public GameObject messageTarget;
    public GameObject senderGameObject;

    UILabel label;
	int time;
	// Use this for initialization
	void Start () 
	{
		label = GetComponent<UILabel>(); 

        if(label == null)
        {
            throw new MissingComponentException("UILabel Not Found");
        }

        // The label is turned off during the select-stage tutorial, and the STEP3 label is also
        // turned off on daily stages.
        if(TutorialManager.Instance.IsCurrentTutorial(TutorialManager.SelectStage))
        {
            gameObject.SetActive(false);
        }
        else if(StaticFunctions.IsDailyStage(StageManager.Instance.CurrentStageID))
        {
			if(stepType == ForceStep.STEP3)
			{
				gameObject.SetActive(false);
				return;
			}

			StartCoroutine(updateLabel(InventoryOverflowManager.Instance.AutoStart ? 1 : 3));
        }
		else
		{
			StartCoroutine(updateLabel(InventoryOverflowManager.Instance.AutoStart ? 1 : 3));
		}
	}

	IEnumerator updateLabel(int i)
	{
		while(i > 0)
		{
			// The number is wrapped in NGUI color tags, and time records it so a resume can
			// continue from there.
			label.text = string.Format(Locale.Locale.Localize("UI.Stage.ForceSelect"), "[ffff00]" + i + "[-]");
			time = i;
			
			yield return new WaitForSeconds(1);
			
			--i;
		}

        forceNextStep();

		gameObject.SetActive(false);
	}

    private void forceNextStep()
    {
        if(stepType == ForceStep.STEP1)
        {
            ClearController clearController = messageTarget.GetComponent<ClearController>();
            clearController.OnTouchScreen(senderGameObject);
        }
        else if(stepType == ForceStep.STEP2)
        {
            selectRandomBox();

			SelectRewardController selectrewardController = messageTarget.GetComponent<SelectRewardController>();
			selectrewardController.OnSelectReward(senderGameObject);
        }
		else if(stepType == ForceStep.STEP3)
		{
			SelectRewardController selectrewardController = messageTarget.GetComponent<SelectRewardController>();
			selectrewardController.OnClickButtonEvent(senderGameObject);
		}
    }

    private void selectRandomBox()
    {
		// Random.Range with int bounds excludes the upper bound, so this finds Box1, Box2 or Box3.
		senderGameObject = GameObject.Find("Box" + UnityEngine.Random.Range(1,4));
    }

	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
			StopAllCoroutines();
		else
		{
			// Restarts from the last shown second, so pausing at 2 gives a fresh 2-second
			// countdown.
			if(time > 0)
				StartCoroutine(updateLabel(time));
		}
	}
}
