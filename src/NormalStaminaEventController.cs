/*
 * Shows progress for the normal-stage stamina consumption event, driven by the
 * "NormalStageConsumptionEventTicket" inventory entry and the "Normal" rows of the static reward
 * data. Start draws the current step, the consumed amount against that step's requirement, the
 * slider, the reward slot and the claim button. Claiming posts a request. The reply gives the new
 * ticket level and count, which select the reward for the step just claimed. That reward is
 * written to inventory and local balances, reported to analytics and announced in a message.
 */
using KritikaMobile.Network;
using Lobby.Inventory;
using StaticData;
using System.Text;
using UnityEngine;

public class NormalStaminaEventController : MonoBehaviour
{
    public GameObject staminaEventTooltip;

    public GameObject buttonReward;
    public UISlider slider;
    public UILabel level;
    public UILabel comsumption;

    public ItemSlot itemSlot;
    
    void Start()
    {
        int currentLevel = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel("NormalStageConsumptionEventTicket");        
        int currentCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount("NormalStageConsumptionEventTicket");        

        // An unset level of 0 is shown as step 1.
        if(currentLevel == 0)
        {
            currentLevel = 1;
        }

        OnSetGauegeAndButton(currentLevel, currentCount);
    }

    void Update() 
    {

    }

    public void OnButtonRewardEvent()
    {
        // The stage type "Normal" picks which event the server pays out. The error callback only
        // returns true.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Reward/Get/StaminaConsumption", MessageData.Data("stageType", "Normal"), 
            OnReceiveReward, OnReceiveRewardError);
    }

    public void OnReceiveReward(string response)
    {
        KritikaMobile.Network.Model.StaminaEventRewardModel rewardModel = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.StaminaEventRewardModel>(response);

        int currentLevel = 0;
        int currentCount = 0;

        // If the ticket is absent from the reply, level and count remain 0.
        foreach (var data in rewardModel.updateItemList)
        {
            if (data.itemId == "NormalStageConsumptionEventTicket")
            {
                currentLevel = data.level;
                currentCount = data.count;
                break;
            }
        }

        // The reply holds the step after the claim, so the claimed step is level minus one: level
        // 5 gives step 4. Level 1 means the steps wrapped around, and step 10 is used as a fixed
        // value.
        int rewardStep = currentLevel - 1;
        if (rewardStep == 0)
        {
            rewardStep = 10;
        }

        StaticData.StaminaConsumptionEventData.RewardItem reward = new StaticData.StaminaConsumptionEventData.RewardItem();

        System.Collections.Generic.List<StaminaConsumptionEventData.RewardData> rewardList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.staminaConsumptionEventData.getRewardDataList("Normal");

        foreach (StaticData.StaminaConsumptionEventData.RewardData data in rewardList)
        {
            if (data.rewardStep == rewardStep)
            {
                // Only the first reward item of the first group is taken from the matched step.
                reward.id = data.rewardItems[0].rewardItem[0].id;
                reward.count = data.rewardItems[0].rewardItem[0].count;
                reward.enhancLevel = data.rewardItems[0].rewardItem[0].enhancLevel;
                break;
            }
        }

        // Inventory is written before the redraw so later reads agree with what is shown.
        SingletonMonoBehaviour<InventoryManager>.Instance.SetCharacterKeyOrTicketLevel("NormalStageConsumptionEventTicket", currentLevel);
        SingletonMonoBehaviour<InventoryManager>.Instance.SetCharacterKeyOrTicketCount("NormalStageConsumptionEventTicket", currentCount);
        OnSetGauegeAndButton(currentLevel, currentCount);

        // Four reward ids change local balances; any other id is only shown in the message.
        if (reward.id == StaticData.Constants.ITEM_STAMINA_FORCED_STRING)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina += reward.count;
        }
        else if (reward.id == "CASH")
        {
            SingletonMonoBehaviour<AccountManager>.Instance.Cash += reward.count;
        }
        else if (reward.id == "LAPIS")
        {
            SingletonMonoBehaviour<InventoryManager>.Instance.SetKeyCount(reward.id, SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(reward.id) + reward.count);
        }
        else if (reward.id == "KCOIN")
        {
            SingletonMonoBehaviour<InventoryManager>.Instance.SetCharacterKeyOrTicketCount(reward.id, SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(reward.id) + reward.count);
        }

        // Reports the stage id and claimed step, for example "Repeat-<stageId>-4".
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/Stage/Repeat", "Stage_Repeat", "RepeatAward", "Repeat-" + SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stageId + "-" + rewardStep.ToString(), 1);

        string message = string.Format(Locale.Locale.Localize("UI.UISystemMessage.AcquiredItem"), SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[reward.id].Name.Localize(), reward.count);
        UISystemMessage.UI_OnSetMessage("Root Panel", message);
    }

    public bool OnReceiveRewardError(KritikaMobile.Network.Model.GeneralErrorModel error)
    {
        return true;
    }


    /// <summary>
    /// Uses the row whose rewardStep equals _level. With no match, the requirement is 0 and the
    /// slot gets a default reward id.
    /// </summary>
    private void OnSetGauegeAndButton(int _level, int _count)
    {
        int staminaConsumption = 0;
        int maxRewardValue = 0;
        StaticData.StaminaConsumptionEventData.RewardItem reward = new StaticData.StaminaConsumptionEventData.RewardItem();
        System.Collections.Generic.List<StaticData.StaminaConsumptionEventData.RewardData> rewardList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.staminaConsumptionEventData.getRewardDataList("Normal");
        
        foreach (StaticData.StaminaConsumptionEventData.RewardData data in rewardList)
        {
            if (data.rewardStep == _level)
            {
                staminaConsumption = data.staminaConsumption;
                reward.id = data.rewardItems[0].rewardItem[0].id;
                reward.count = data.rewardItems[0].rewardItem[0].count;
                reward.enhancLevel = data.rewardItems[0].rewardItem[0].enhancLevel;
                break;
            }
        }

        // The row count is the highest step shown in the progress label.
        maxRewardValue = rewardList.Count;


        // The shared builder is cleared before each of its two uses.
        StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        buffer.Length = 0;
        buffer.Append(string.Format(Locale.Locale.Localize("UI.SelectStage.StaminaEvent.Progress"), _level, maxRewardValue));
        level.text = buffer.ToString();
        buffer.Length = 0;
        buffer.Append(_count);
        buffer.Append("/");
        buffer.Append(staminaConsumption);
        comsumption.text = buffer.ToString();
        // The fill is count divided by requirement, so 20 of 40 gives 0.5.
        slider.value = (float)_count / staminaConsumption; 
        
        SlotData slotData = new SlotData
        (
            itemId: reward.id
        );
        itemSlot.SetItemSlotInfo(slotData);
        itemSlot.SetCount(reward.count);

        // The claim button is enabled only once the count reaches the requirement and is above
        // zero; 40/40 enables it and 39/40 does not.
        if (_count < staminaConsumption || _count == 0)
        {
            buttonReward.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            buttonReward.GetComponent<UIButton>().isEnabled = true;
        }
    }

    public void OnShowStaminaEventTooltip()
    {
        staminaEventTooltip.SetActive(true);        
    }
    public void OnCloseStaminaEventTooltip()
    {
        if (staminaEventTooltip.activeSelf)
        {
            staminaEventTooltip.SetActive(false);
        }
    }
}
