/*
 * Fills one row of the daily quest list from a quest record and handles its button click.
 * OnSetData must run first. It stores the quest and builds the reward list (cash, then gold, then
 * item rewards), of which only the first entry is shown. It then takes the title and condition
 * type from the quest, computes the experience shown, and picks which of the three state buttons
 * is visible. A click either completes the quest through QuestManager or, for a quest still in
 * progress, sends the player to the scene or window where its condition can be met. ChangeState
 * and UpdateExpInfo let the owning list flip the row to completed or refresh the experience number
 * without rebuilding the row.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.Inventory;

public class DailyQuestListContents : MonoBehaviour
{
    public UILabel Label_Cash;
    public UILabel Label_Gold;
    public ItemSlot itemSlot1;
    public UILabel Title;
    public GameObject Button_ACCEPTED;
    public GameObject Button_COMPLETABLE;
    public GameObject Button_COMPLETED;
    public GameObject check1;
    public UILabel Label_exp;

    /// <summary>
    /// Copied from the quest record in OnSetData, and ChangeState can overwrite it with COMPLETED.
    /// Both the visible button and what a click does are chosen from it.
    /// </summary>
    private StaticData.QuestState state;
    /// <summary>
    /// Set at the end of OnSetData. The list controller finds rows by this value when a quest
    /// changes state.
    /// </summary>
    public string questId;
    /// <summary>
    /// Base experience reward before bonuses, kept so UpdateExpInfo can recompute the label when
    /// bonuses change.
    /// </summary>
    private int expBase;
    private Stage.Quest.UIStruct.QuestInfo info;
    /// <summary>
    /// Rebuilt on each OnSetData; index 0 is the only reward shown.
    /// </summary>
    private List<SlotData> RewardItemInfo = new List<SlotData>();
    /// <summary>
    /// Filled through the ref argument of GetQuestObjectString in OnSetData. It decides the
    /// navigation target in RequestDailyQuestGo, and it hides every button for an accepted final
    /// daily quest.
    /// </summary>
    public Stage.Quest.UIStruct.ConditionType conditionType = Stage.Quest.UIStruct.ConditionType.None;

    public void UpdateExpInfo()
    {
        // The rate is (sub-character bonus + premium bonus) * (1 + event bonus). For example,
        // bonuses of 1.0 and 0.2 with an event bonus of 0.5 give 1.8, so a base of 100 shows 180,
        // rounded down.
        float expRate = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();
        expRate += SingletonMonoBehaviour<PlayerManager>.Instance.PremiumBonusExp();
        expRate *= 1.0f + SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent;

        Label_exp.text = Mathf.FloorToInt(expBase * expRate).ToString();
    }

    public void OnSetData(Stage.Quest.UIStruct.QuestInfo questInfo)
    {
        info = questInfo;
        state = questInfo.State;

        // A fresh list on each call, so rewards from a previously shown quest do not carry over
        // when the row is reused.
        RewardItemInfo = new List<SlotData>();

        // The check mark starts hidden. OnSetButton shows it again only for a completed quest that
        // has at least one reward.
        if (check1 != null)
            check1.SetActive(false);

        // Cash and gold become slot entries ahead of the item rewards, so when the quest pays cash
        // the single visible slot shows cash. A zero amount adds no entry.
        if (questInfo.QuestData.CompleteReward.Cash != 0) {
            SlotData cashSlot = new SlotData(StaticData.StaticdataConstants.CASH);
            cashSlot.StackCount = questInfo.QuestData.CompleteReward.Cash;
            RewardItemInfo.Add(cashSlot);
        }

        if (questInfo.QuestData.CompleteReward.Gold != 0) {
            SlotData goldSlot = new SlotData(StaticData.StaticdataConstants.GOLD);
            goldSlot.StackCount = questInfo.QuestData.CompleteReward.Gold;
            RewardItemInfo.Add(goldSlot);
        }

        for (int i = 0; i < questInfo.RewardItemInfo.Count; i++)
            RewardItemInfo.Add(questInfo.RewardItemInfo[i]);

        // The slot is shown only when there is a reward. OnSetRewardItem tests this active flag
        // before reading index 0, which keeps it from reading an empty list.
        itemSlot1.gameObject.SetActive(RewardItemInfo.Count >= 1);
        OnSetRewardItem(RewardItemInfo);

        // Besides returning the title, this call writes the quest's condition type into
        // conditionType, which the button choice below reads.
        Title.text = questInfo.GetQuestObjectString(ref conditionType);

        // expBase must be stored before UpdateExpInfo runs, because that method reads it.
        expBase = questInfo.QuestData.CompleteReward.Exp;
        UpdateExpInfo();

        // An accepted final daily quest gets no button in its row at all. Every other combination
        // goes through the normal state-to-button mapping.
        if (conditionType == Stage.Quest.UIStruct.ConditionType.FinalDailyQuest && state == StaticData.QuestState.ACCEPTED) {
            Button_COMPLETED.SetActive(false);
            Button_COMPLETABLE.SetActive(false);
            Button_ACCEPTED.SetActive(false);
        }
        else {
            OnSetButton();
        }

        questId = questInfo.QuestData.Id;
    }

    private void OnSetButton()
    {
        // All three buttons are hidden first, so at most one shows afterwards. A state other than
        // these three leaves the row with no button.
        Button_COMPLETED.SetActive(false);
        Button_COMPLETABLE.SetActive(false);
        Button_ACCEPTED.SetActive(false);

        if (state == StaticData.QuestState.COMPLETABLE) {
            Button_COMPLETABLE.SetActive(true);
        }
        else if (state == StaticData.QuestState.COMPLETED) {
            Button_COMPLETED.SetActive(true);

            // The completed check mark is tied to the row having a reward to show.
            if (check1 != null)
                check1.gameObject.SetActive(RewardItemInfo.Count >= 1);
        }
        else if (state == StaticData.QuestState.ACCEPTED) {
            Button_ACCEPTED.SetActive(true);
        }
    }

    public void ChangeState()
    {
        // Marks the row completed locally and refreshes its buttons without rebuilding the rewards
        // or title. It sends no request itself.
        state = StaticData.QuestState.COMPLETED;
        OnSetButton();
    }

    private void OnSetRewardItem(List<SlotData> RewardItemInfo)
    {
        // Relies on OnSetData having activated the slot only for a non-empty list. The stack count
        // is cast to int for the count label.
        if (itemSlot1.gameObject.activeSelf) {
            itemSlot1.SetItemSlotInfo(RewardItemInfo[0]);
            itemSlot1.SetCount((int)RewardItemInfo[0].StackCount);
        }
    }

    private void OnButtonClickEvent()
    {
        // The sound component is added on the first click and reused on later ones.
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // Accepted quests navigate toward their goal, and completable ones request completion as a
        // SUB category quest. Completed ones do nothing beyond the click sound.
        switch (state) {
            case StaticData.QuestState.ACCEPTED:
                RequestDailyQuestGo(info, conditionType);
                break;
            case StaticData.QuestState.COMPLETABLE:
                SingletonMonoBehaviour<QuestManager>.Instance.Complete(questId, StaticData.QuestCategory.SUB);
                break;
            case StaticData.QuestState.COMPLETED:
                break;
        }
    }

    public void RequestDailyQuestGo(Stage.Quest.UIStruct.QuestInfo questInfo, Stage.Quest.UIStruct.ConditionType conditionType)
    {
        // Combat-type conditions join content directly through QuestManager, and the rest load the
        // scene where the condition can be progressed. Condition types not listed here, including
        // None, do nothing.
        switch (conditionType) {
            case Stage.Quest.UIStruct.ConditionType.KillNpc:
            case Stage.Quest.UIStruct.ConditionType.Combo:
            case Stage.Quest.UIStruct.ConditionType.StageClear:
            case Stage.Quest.UIStruct.ConditionType.TimeAttack:
            case Stage.Quest.UIStruct.ConditionType.DailyStage:
                SingletonMonoBehaviour<QuestManager>.Instance.RequestDailyQuestDirectJoin(questInfo, conditionType);
                break;

            case Stage.Quest.UIStruct.ConditionType.MonsterWave:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_MONSTERWAVE, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.WinOfArena:
                SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.Arena;
                SceneLoader.Load(StaticData.StaticdataConstants.ARENA_OPPONENT, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.Gamble:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GAMBLE, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.Making:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_MANUFACTURE, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.Enchant:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_ENHANCE, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.AttendTeamArena:
                // The PlayerManager flag is set before the load call, so it is already in place
                // when the arena mode scene starts.
                SingletonMonoBehaviour<PlayerManager>.Instance.showSelectTeamArenaMemeber = true;
                SceneLoader.Load(StaticData.StaticdataConstants.ARENA_MODE, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.AttendTowerTrial:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_TOWERTRIAL, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.AttendGuild:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILD, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.SendStaminaToFriends:
                // When the lobby UI is already up, the friend window opens in place. Otherwise a
                // flag is left on PlayerManager and the lobby scene is loaded instead.
                if (SingletonMonoBehaviour<UILobbyManager>.IsInit) {
                    SingletonMonoBehaviour<UILobbyManager>.Instance.ShowFriendWindowFromDailyQuest();
                }
                else {
                    SingletonMonoBehaviour<PlayerManager>.Instance.showFriendWindow = true;
                    SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY, null, true, false, null);
                }
                break;

            case Stage.Quest.UIStruct.ConditionType.LevelupMeteor:
                // If the lobby manager exists and OnClickTutCloseButton returns true for this
                // content, the method returns without loading the scene. The same check guards the
                // pet case below.
                if (SingletonMonoBehaviour<UILobbyManager>.IsInit && SingletonMonoBehaviour<UILobbyManager>.Instance.OnClickTutCloseButton("Meteor"))
                    return;

                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_METEOR, null, true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.SummonPet:
                if (SingletonMonoBehaviour<UILobbyManager>.IsInit && SingletonMonoBehaviour<UILobbyManager>.Instance.OnClickTutCloseButton("Pet"))
                    return;

                // The summons tab name is passed as the scene argument.
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_PET, UIPetManager.TabMenuType.Summons.ToString(), true, false, null);
                break;

            case Stage.Quest.UIStruct.ConditionType.PlayWorldRaid:
                // As with team arena, a PlayerManager flag is set before the challenge mode scene
                // loads.
                SingletonMonoBehaviour<PlayerManager>.Instance.showSelectWorldRaidBoss = true;
                SceneLoader.Load(StaticData.StaticdataConstants.CHANLLENGE_MODE, null, true, false, null);
                break;
        }
    }
}
