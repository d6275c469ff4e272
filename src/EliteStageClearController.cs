/*
 * Shows the elite-stage result panel for either a clear or a fail: time, hit count, EXP and gold,
 * always with the EASY reward ratio. It also fills the drop slots from ItemManager's acquired
 * items. Init runs once, and on a fail it calls the stage's StageFail, shows zero rewards and
 * empties every slot. OnSetClearReward fills the separate clear-reward slot later, and a touch
 * loads the stage-select scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

public class EliteStageClearController : MonoBehaviour
{
    public GameObject Clear;
    public GameObject Fail;

    public UILabel labelTimeValue;
    public UILabel labelHitValue;
    public UILabel labelExpValue;
    public UILabel labelGoldValue;
    public UISprite iconExpx;
    public UISprite iconGoldx;

    /// <summary>
    /// The number of slots fixes how many drops are shown, and acquired items beyond that count get
    /// no slot.
    /// </summary>
    public List<ItemSlot> dropItemList = new List<ItemSlot>();
    public ItemSlot clearItem;
    public UILabel labelClearItem;

    public GameObject joystick;
    public GameObject addedExp;
    public UILabel labelAddedExp;

    private bool isInitialized = false;
    private StageManager.StageState state;

    public void Init(bool _isClear, string stageId)
    {
        if (isInitialized)
            return;
        isInitialized = true;

        gameObject.SetActive(true);

        state = _isClear ? StageManager.StageState.CLEAR : StageManager.StageState.FAIL;

        Clear.SetActive(false);
        Fail.SetActive(false);
        switch (state)
        {
            case StageManager.StageState.CLEAR:
                Clear.SetActive(true);
                if (Clear.activeSelf)
                    Clear.GetComponentInChildren<UILabel>().text = string.Empty;
                break;
            case StageManager.StageState.FAIL:
                Fail.SetActive(true);
                StageManager.Instance.CurrentStage.StageFail();
                break;
        }

        labelTimeValue.text = StaticFunctions.GetHourMinSec(ScoreManager.Instance.time);
        labelHitValue.text = ScoreManager.Instance.hitCount.ToString();;

        StaticData.StageStaticData stage = StaticData.StaticDataManager.Instance.stageInfo[stageId];

        if (PlayerManager.Instance.temporarySceneInitValues.ContainsKey("addedExp"))
            PlayerManager.Instance.temporarySceneInitValues.Remove("addedExp");

        float bonusAmount = 0;
        if (PlayerManager.Instance.StageExpBonus(StageManager.Instance.CurrentStageID) > 1f)
        {
            bonusAmount = (PlayerManager.Instance.StageExpBonus(StageManager.Instance.CurrentStageID) - 1f) * 100f;

            labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), bonusAmount.ToString("f2"));
            addedExp.SetActive(true);
        }

        // The ratio is always read for EASY whatever the difficulty, and keyFactor is not applied.
        // For example, ClearExp 100, ratio 1, primitiveExp 20 and a 10 bonus give 120 × 1.1 = 132.
        float difficultyRatio = StaticData.StaticDataManager.Instance.difficultyRewardInfo[StageData.StageDifficultyType.EASY.ToString()].RewardRatio;
        float totalClearExp = (stage.ClearExp * difficultyRatio) + ScoreManager.Instance.primitiveExp;
        totalClearExp = totalClearExp * ((bonusAmount + 100f) / 100f);
        int truncatedTotalClearExp = Mathf.FloorToInt(totalClearExp);
        // Collected gold comes from SumStageDropGold, not from ScoreManager.
        int totalClearGold = (int)(stage.ClearGold * difficultyRatio) + StaticFunctions.SumStageDropGold();
        // The values are computed even on a fail, but only a clear displays them.
        labelExpValue.text = state == StageManager.StageState.FAIL ? "0" : truncatedTotalClearExp.ToString();
        labelGoldValue.text = state == StageManager.StageState.FAIL ? "0" : totalClearGold.ToString();

        // The clear-reward slot stays empty until OnSetClearReward supplies an item.
        clearItem.SetItemNull();

        List<string> overflowItemList = new List<string>();
        List<SlotData> clearDropList = ItemManager.Instance.GetTotalAcquiredSlotItems();
        for (int i = 0, length = dropItemList.Count; i < length; i++)
        {
            if (state == StageManager.StageState.CLEAR)
            {
                if (i >= clearDropList.Count)
                {
                    dropItemList[i].SetItemNull();
                    continue;
                }
                SlotData slotData = clearDropList[i];
                dropItemList[i].SetItemSlotInfo(slotData);
                dropItemList[i].SetCount((int)slotData.StackCount);
                // An item is flagged when the dropped count plus the count already held exceeds
                // its max stack. For example, 5 dropped and 97 held with a max of 99 is flagged.
                // The list is handed to the system message even when it is empty.
                if ((int)slotData.StackCount + InventoryManager.Instance.GetKeyCount(slotData.itemData.Id) > slotData.itemData.MaxStackCount)
                    overflowItemList.Add(slotData.itemData.Id);
            }
            else
                dropItemList[i].SetItemNull();
        }

        UISystemMessage.UI_OnSetOverflowItemList("Root Panel", overflowItemList);

        if (joystick != null)
            joystick.SetActive(false);
    }

    /// <summary>
    /// Only the first reward in the list is shown, and a null or empty list leaves the slot empty.
    /// </summary>
    public void OnSetClearReward(List<ItemModel> _clearRewardList)
    {
        if (_clearRewardList != null && _clearRewardList.Count > 0)
        {
            SlotData itemInfo = new SlotData(_clearRewardList[0].itemId);
            itemInfo.StackCount = _clearRewardList[0].count;
            clearItem.SetItemSlotInfo(itemInfo);
            clearItem.SetCount((int)itemInfo.StackCount);
            labelClearItem.text = itemInfo.itemData.Name;
        }
    }
    /// <summary>
    /// Loads stage select with the current stage id, then hides this panel.
    /// </summary>
    void OnTuchScreen()
    {
        LoadStage(StaticData.StaticdataConstants.SELECT_STAGE);
        gameObject.SetActive(false);
    }

    private void LoadStage(string sceneName)
    {
        SceneLoader.Load(sceneName, StageManager.Instance.CurrentStageID);
    }
}
