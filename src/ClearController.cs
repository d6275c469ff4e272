/*
 * Fills the stage-clear result panel from ScoreManager, StageManager and the static reward tables,
 * then advances a small step machine that reveals the rank stars and hands off to reward
 * selection. Init runs once: it fills the labels, computes the EXP and gold shown, updates guide
 * mission progress and schedules GoNextStep after 3 seconds through the WaitAndGoNextStep
 * coroutine. A screen touch cancels that timer and advances at once. GoNextStep goes from Start to
 * ShowRank, which plays the star animation and a sound and then jumps to Last. The advance after
 * that asks UIStageManager to fetch or show the rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

public class ClearController : MonoBehaviour {

    /// <summary>
    /// GoNextStep advances by incrementing this enum, so the declared order is the order of the
    /// sequence. The ShowRank case sets the step to Last, so advancing from Start never passes
    /// through ApplyItem or Total.
    /// </summary>
    enum Step
    {
        Start,
        ShowRank,
        ApplyItem,
        Total,
        Last,
    }

    public UILabel labelTimeValue;
    public UILabel labelScoreValue;
    public UILabel labelKillValue;
    public UILabel labelDeathValue;
    public UILabel labelHitValue;
    public UILabel labelExpValue;
    public UILabel labelGoldValue;
    /// <summary>
    /// ShowRank indexes this list from the rank value down to 0, so it needs at least rank + 1
    /// sprites.
    /// </summary>
    public List<UISprite> rankSprite;
    /// <summary>
    /// The row is the rank value and the column is the sprite index, and row r places sprites 0..r
    /// along x. For example, rank 1 puts sprite 0 at x = -50 and sprite 1 at x = 50. ShowRank reads
    /// no entries past r in a row.
    /// </summary>
    public static Vector3[][] starPos = new Vector3[][] {
        new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f) },
        new Vector3[] { new Vector3(-50f, 0f, 0f), new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f) },
        new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(-66f, 0f, 0f), new Vector3(66f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f) },
        new Vector3[] { new Vector3(-35f, 0f, 0f), new Vector3(35f, 0f, 0f), new Vector3(-100f, 0f, 0f), new Vector3(100f, 0f, 0f), new Vector3(0f, 0f, 0f) },
        new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(-75f, 0f, 0f), new Vector3(75f, 0f, 0f), new Vector3(-140f, 0f, 0f), new Vector3(140f, 0f, 0f) }
    };
    /// <summary>
    /// Uses the same indexing as starPos and gives the final scale each star tweens to. For
    /// example, rank 4 gives sprite 0 a scale of 1.4, sprites 1 and 2 a scale of 1.2, and the outer
    /// pair 1.0.
    /// </summary>
    public static Vector3[][] starScale = new Vector3[][] {
        new Vector3[] { new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f) },
        new Vector3[] { new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f) },
        new Vector3[] { new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f) },
        new Vector3[] { new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f) },
        new Vector3[] { new Vector3(1.4f, 1.4f, 1.4f), new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f) }
    };
    public UISprite iconExpx;
    public UISprite iconGoldx;
    public PageListController itemSlotList;
    public GameObject joystick;
    public GameObject addedExp;
    public UILabel labelAddedExp;
    public GameObject forceLabel;

    /// <summary>
    /// Guards Init, so a second call changes no labels and starts no second timer.
    /// </summary>
    private bool isInitialized = false;
    private Step currentStep;

    /// <summary>
    /// stageId must be a key of the wave-group table or the stage table, whichever the stage type
    /// picks, or the dictionary lookup throws.
    /// </summary>
    public void Init(string stageId)
    {
        if (isInitialized)
            return;
        isInitialized = true;
        gameObject.SetActive(true);

        currentStep = Step.Start;
        labelTimeValue.text = ScoreManager.Instance.time.ToString();
        labelScoreValue.text = ScoreManager.Instance.score.ToString();
        labelKillValue.text = ScoreManager.Instance.killCount.ToString();
        labelDeathValue.text = ScoreManager.Instance.deathCount.ToString();
        labelHitValue.text = ScoreManager.Instance.hitCount.ToString();

        StageData.StageDifficultyType difficulty = StageManager.Instance.CurrentDifficulty;
        // The reward table is keyed by the difficulty enum's name as a string.
        float difficultyRatio = StaticData.StaticDataManager.Instance.difficultyRewardInfo[difficulty.ToString()].RewardRatio;

        int clearExp = 0;
        int clearGold = 0;
        // Monster wave stages take their base rewards from the wave group and leave the multiplier
        // icons as they are. Other stages also show the "x" icons whenever keyFactor is above 1.
        if (StageManager.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
        {
            StaticData.MonsterWaveGroup monsterWaveGroup = StaticData.StaticDataManager.Instance.monsterWaveGroupInfo[stageId];
            clearExp = monsterWaveGroup.ClearExp;
            clearGold = monsterWaveGroup.ClearGold;
        }
        else
        {
            StaticData.StageStaticData currentStageData = StaticData.StaticDataManager.Instance.stageInfo[stageId];
            clearExp = currentStageData.ClearExp;
            clearGold = currentStageData.ClearGold;

            iconExpx.gameObject.SetActive(ScoreManager.Instance.keyFactor > 1);
            if (iconExpx.gameObject.activeSelf)
                iconExpx.spriteName = "icon_x" + ScoreManager.Instance.keyFactor.ToString();
            iconGoldx.gameObject.SetActive(ScoreManager.Instance.keyFactor > 1);
            if (iconGoldx.gameObject.activeSelf)
                iconGoldx.spriteName = "icon_x" + ScoreManager.Instance.keyFactor.ToString();
        }


        if (PlayerManager.Instance.temporarySceneInitValues.ContainsKey("addedExp"))
            PlayerManager.Instance.temporarySceneInitValues.Remove("addedExp");

        float bonusAmount = 0;
        // StageExpBonus returns a multiplier. A value of 1.25 gives bonusAmount 25, the label
        // shows "25.00", and the EXP is later scaled by 1.25. A value of 1 or less leaves
        // bonusAmount at 0, and this code does not activate the bonus label.
        if (PlayerManager.Instance.StageExpBonus(StageManager.Instance.CurrentStageID) > 1f)
        {
            bonusAmount = (PlayerManager.Instance.StageExpBonus(StageManager.Instance.CurrentStageID) - 1f) * 100f;

            labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), bonusAmount.ToString("f2"));
            addedExp.SetActive(true);
        }

        // Both base and primitive EXP are scaled by keyFactor, and only the base is scaled by
        // difficulty. For example, clearExp 100, ratio 1.5, keyFactor 2 and primitiveExp 30 give
        // 300 + 60 = 360, a 25 bonus makes that 450, and the result is then floored.
        float totalClearExp = (clearExp*difficultyRatio* ScoreManager.Instance.keyFactor) + (ScoreManager.Instance.primitiveExp * ScoreManager.Instance.keyFactor);
        totalClearExp = totalClearExp * ((bonusAmount + 100f) / 100f);
        int truncatedTotalClearExp = Mathf.FloorToInt(totalClearExp);
        // The cast truncates only the scaled base, and collected gold is added unscaled. For
        // example, 55 × 1.5 × 1 = 82.5 becomes 82, and 40 collected gold makes 122.
        int totalClearGold = (int)(clearGold * difficultyRatio * ScoreManager.Instance.keyFactor) + ScoreManager.Instance.gold;
        labelExpValue.text = truncatedTotalClearExp.ToString();
        labelGoldValue.text = totalClearGold.ToString();

        if (itemSlotList != null)
            itemSlotList.InitItemList(ItemManager.Instance.GetTotalAcquiredSlotItems());

        if (joystick != null)
            joystick.SetActive(false);

        // All stars start hidden so ShowRank can reveal them one at a time.
        foreach (UISprite sprite in rankSprite)
            sprite.gameObject.SetActive(false);

        // Mission progress is copied into a local, updated through the first complete condition by
        // ref, and written back to both the current mission and the list entry with the same Id.
        // The list must hold that entry, because the result of Find is dereferenced directly.
        if (PlayerManager.Instance.currentCharacterInfo.currentGuidMission != null)
        {
            if (PlayerManager.Instance.currentCharacterInfo.currentGuidMission.isDone == false)
            {
                int current = PlayerManager.Instance.currentCharacterInfo.currentGuidMission.current;
                PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref current, stageId, difficulty, ScoreManager.Instance.keyFactor);
                PlayerManager.Instance.currentCharacterInfo.currentGuidMission.current = current;
                PlayerManager.Instance.currentCharacterInfo.guideMissionModelList.Find(obj => obj.guideMission.Id == PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id).current = current;
            }
        }

        UIStageManager.Instance.AutoStart.SetDisappearState();
        // The coroutine is started by name so that StopCoroutine("WaitAndGoNextStep") in
        // OnTouchScreen can cancel it. Unity only stops string-started coroutines that way.
        StartCoroutine("WaitAndGoNextStep", 3f);
    }

    /// <summary>
    /// Counts the episode's stages that either need no license, or have a license entry with every
    /// listed difficulty cleared.
    /// </summary>
    int GetEpisodeAllClearCount(string episodeId)
    {
        int count = 0;
        foreach (string stageId in StaticData.StaticDataManager.Instance.episodeInfo[episodeId].stageList)
        {
            if (!StaticData.StaticDataManager.Instance.stageInfo[stageId].IsRequireLicense ||
                (PlayerManager.Instance.StageLicenseDic.ContainsKey(stageId) && GetIsStageAllClear(stageId)))
                count++;
        }
        return count;
    }

    /// <summary>
    /// Returns false at the first listed difficulty whose clear flag is unset, and difficulties
    /// other than the four checked never fail. It needs a StageLicenseDic entry for stageId, which
    /// the caller checks first through short-circuit evaluation.
    /// </summary>
    bool GetIsStageAllClear(string stageId)
    {
        StaticData.StageStaticData stageInfo = StaticData.StaticDataManager.Instance.stageInfo[stageId];
        foreach (StageData.StageDifficultyType difficulty in stageInfo.stageDifficultyList)
        {
            if (difficulty == StageData.StageDifficultyType.EASY && !PlayerManager.Instance.StageLicenseDic[stageId].clearEasy)
                return false;
            else if (difficulty == StageData.StageDifficultyType.NORMAL && !PlayerManager.Instance.StageLicenseDic[stageId].clearNormal)
                return false;
            else if (difficulty == StageData.StageDifficultyType.HARD && !PlayerManager.Instance.StageLicenseDic[stageId].clearHard)
                return false;
            else if (difficulty == StageData.StageDifficultyType.HELL && !PlayerManager.Instance.StageLicenseDic[stageId].clearHell)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Cancels the pending timer before advancing, so a tap during the 3-second wait goes straight
    /// to the rank reveal instead of advancing twice.
    /// </summary>
    public void OnTouchScreen(GameObject _go)
    {
        StopCoroutine("WaitAndGoNextStep");
        GoNextStep();
    }

    /// <summary>
    /// Replays the rank animation 100 times at 4-second intervals, hiding the stars before each
    /// replay.
    /// </summary>
    IEnumerator ShowRankTest()
    {
        for (int rank = 0; rank < 100; rank++)
        {
            foreach (UISprite sprite in rankSprite)
                sprite.gameObject.SetActive(false);

            StartCoroutine(ShowRank());

            yield return new WaitForSeconds(4f);
        }
    }

    /// <summary>
    /// Counts down from the rank value to 0. Each star starts 10 times its size, 500 units below
    /// its target and fully transparent, then tweens alpha, scale and position over 0.25 s. For
    /// example, rank 2 reveals sprites 2, 1 and 0 over 0.75 s. The rank must lie in 0..4 to index a
    /// row of starPos and starScale.
    /// </summary>
    IEnumerator ShowRank()
    {
        int i = (int)ScoreManager.Instance.rank;
        while (i >= 0)
        {
            rankSprite[i].gameObject.SetActive(true);
            rankSprite[i].gameObject.transform.localScale = new Vector3(10f, 10f, 10f);
            rankSprite[i].gameObject.transform.localPosition = starPos[(int)ScoreManager.Instance.rank][i] + new Vector3(0f, -500f, 0f);
            rankSprite[i].alpha = 0f;

            TweenAlpha ta = TweenAlpha.Begin(rankSprite[i].gameObject, 0.25f, 1f);
            ta.method = UITweener.Method.BounceIn;

            TweenScale ts = TweenScale.Begin(rankSprite[i].gameObject, 0.25f, starScale[(int)ScoreManager.Instance.rank][i]);
            ts.method = UITweener.Method.EaseIn;

            TweenPosition tp = TweenPosition.Begin(rankSprite[i].gameObject, 0.25f, starPos[(int)ScoreManager.Instance.rank][i]);
            tp.method = UITweener.Method.EaseIn;

			yield return new WaitForSeconds (0.25f);
			i--;
		}
		// forceLabel is shown only after the last star has been placed.
		forceLabel.SetActive(true);
    }

    public void GoNextStep()
    {
        // The clamp keeps repeated calls at Last, so every later call runs the Last case again.
        currentStep++;
        if ((int)currentStep >= (int)Step.Last)
            currentStep = Step.Last;

        switch (currentStep)
        {
            case Step.ShowRank:
                StartCoroutine(ShowRank());
                // The step skips to Last and schedules no timer, so the next advance comes from a
                // touch or another caller and leads to reward selection.
                currentStep = Step.Last;
                if (!gameObject.GetComponent<UISoundController>())
                    gameObject.AddComponent<UISoundController>();
                gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/StageClearRank";
                gameObject.GetComponent<UISoundController>().Play();
                break;
            case Step.ApplyItem:
                StartCoroutine("WaitAndGoNextStep", 0.5f);
                break;
            case Step.Total:
                break;
            case Step.Last:
                // Asks UIStageManager to fetch the rewards if they have not arrived from the
                // server yet, and otherwise shows the selection screen directly.
                if(!UIStageManager.Instance.rewardReceivedFromServer)
                    UIStageManager.Instance.GoSelectReward();
                else
                    UIStageManager.Instance.ShowSelectRewardController();

                break;
        }
    }

    IEnumerator WaitAndGoNextStep(float delay)
    {
        // WaitForSeconds runs on scaled time, so multiplying by timeScale keeps the wait close to
        // delay real seconds. For example, at timeScale 0.5, a delay of 3 waits 1.5 scaled
        // seconds, which is 3 real seconds.
        yield return new WaitForSeconds(delay * Time.timeScale);
        GoNextStep();
    }

    public void RecoverState()
    {
    }
}
