/*
 * Shows one guide mission row and turns its buttons into actions. SetData fills the row from a
 * GuideMissionModel: a 1-based number, the text of the first completion condition with progress
 * capped at its Max, the first reward item, and exactly one of three state buttons. OnClick reads
 * the stored model. The accepted-state button sends the player to the scene that matches the
 * condition's runtime type. The completable-state button asks the server to complete the quest
 * unless the reward would overflow. ResponseComplete applies the server reply to the player,
 * account and inventory singletons, refreshes the first open screen it finds, and then rebuilds
 * the guide mission data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using StaticData;
using GuideMissionCondition = StaticData.GuideMissionCondition;
using Lobby.Inventory;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System.Text;

public class GuideMissionButtonController : MonoBehaviour
{
    public GameObject Lock;
    public GameObject Clear;
    public List<UILabel> numberLabelList;
    public GameObject Button_ACCEPTED;
    public GameObject Button_COMPLETABLE;
    public GameObject Button_COMPLETED;
    public ItemSlot itemSlot;
    public UILabel mainLabel;

    /// <summary>
    /// The 1-based number this row displays. SetData sets it, which is why it is hidden from the
    /// inspector.
    /// </summary>
    [HideInInspector]
    public int index;

    /// <summary>
    /// Only SetData assigns this, and OnClick and the reply callback both read it, so SetData must
    /// run before any click.
    /// </summary>
    private GuideMissionModel guideModel;

    /// <summary>
    /// index is the 0-based list position. locked only toggles the Lock overlay and does not change
    /// which state button is shown.
    /// </summary>
    public void SetData(GuideMissionModel model, int index, bool locked)
    {
        guideModel = model;
        Lock.SetActive(locked);

        // The number is stored and shown 1-based, so position 0 appears as 1 on every label in
        // numberLabelList.
        this.index = index + 1;
        foreach(UILabel label in numberLabelList)
        {
            label.text = this.index.ToString();
        }
        // Only the first completion condition and the first reward item are read, so each list
        // needs at least one entry. Progress passed to Localize is capped at Max: current 7 with
        // Max 5 is shown as 5.
        int max = model.guideMission.CompleteCondition[0].Max;
        mainLabel.text = model.guideMission.CompleteCondition[0].Localize(model.current > max ? max : model.current);

        // The reward slot shows the first reward's item id, and its count comes from that reward's
        // Count.
        SlotData slotData = new SlotData(model.guideMission.CompleteReward.Items[0].ItemId);
        slotData.StackCount = model.guideMission.CompleteReward.Items[0].Count;
        itemSlot.SetItemSlotInfo(slotData);
        itemSlot.SetCount((int)slotData.StackCount);

        // The reward slot's collider is switched on for every row, whatever its state.
        itemSlot.GetComponent<BoxCollider>().enabled = true;
        // isDone is checked before progress, so a finished mission shows the completed button even
        // if current is below Max. Otherwise current >= Max shows the completable button (for
        // example 5 of 5), and anything lower shows the accepted button.
        if(model.isDone)
        {
            Button_ACCEPTED.SetActive(false);
            Button_COMPLETABLE.SetActive(false);
            Button_COMPLETED.SetActive(true);
        }
        else
        {
            if(model.current >= model.guideMission.CompleteCondition[0].Max)
            {
                Button_ACCEPTED.SetActive(false);
                Button_COMPLETABLE.SetActive(true);
                Button_COMPLETED.SetActive(false);
            }
            else
            {
                Button_ACCEPTED.SetActive(true);
                Button_COMPLETABLE.SetActive(false);
                Button_COMPLETED.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so the three button objects must keep exactly these
    /// names. The completed button matches no branch and also skips the click sound, so clicking it
    /// has no effect.
    /// </summary>
    public void OnClick(GameObject go)
    {
        if(go.name == "Button_ACCEPTED")
        {
            // The runtime type of the first condition picks the destination. A type that matches
            // no branch leaves the player where they are, with only the click sound.
            var condition = guideModel.guideMission.CompleteCondition[0];
            if(condition is GuideMissionCondition.StageClear)
            {
                GuideMissionCondition.StageClear stageClear = condition as GuideMissionCondition.StageClear;
                // The stage id, difficulty and quest flag are stored before SceneLoader.Load, so
                // they are already in place when the stage select scene starts.
                SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("SelectedStageId", stageClear.StageId);
                SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("SelectedStageDifficulty", (int)stageClear.Difficulty);
                SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestStage = true;
                SceneLoader.Load(StaticdataConstants.SELECT_STAGE, null, true);
            }
            else if(condition is GuideMissionCondition.CharacterLevelup)
            {
                SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestRepeatClear = true;
                // A stored stage id containing "Daily_St" is cleared before stage select loads.
                // Any other stored id is kept as it is.
                if(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("SelectedStageId").Contains("Daily_St"))
                {
                    SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("SelectedStageId", string.Empty);
                }
                SceneLoader.Load(StaticdataConstants.SELECT_STAGE, null, true);
            }
            else if(condition is GuideMissionCondition.CharacterAwaken)
            {
                // Awakening missions do not change scene. The click is flagged, the awakening list
                // is requested, and the popup that holds the list is hidden, which requires this
                // row's parent to carry a GuideMissionListController.
                SingletonMonoBehaviour<PlayerManager>.Instance.IsAwakenQuestButtonClicked = true;
                SingletonMonoBehaviour<AwakeningManager>.Instance.RequestAwakeningMissionList(false);
                transform.parent.GetComponent<GuideMissionListController>().parentPopup.Hide();
            }
            else if(condition is GuideMissionCondition.CharacterPower ||
                condition is GuideMissionCondition.CharacterStatus ||
                condition is GuideMissionCondition.InventoryEquip ||
                condition is GuideMissionCondition.InventoryEquipPart)
            {
                SceneLoader.Load(StaticdataConstants.SCENE_INVENTORY, null, true);
            }
            else if( condition is GuideMissionCondition.InventoryEquipStatus)
            {
                // The EnhanceTab entry is added before the load, so the enhance scene receives
                // ReIdentify as its tab value.
                SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("EnhanceTab", "ReIdentify");
                SceneLoader.Load(StaticdataConstants.SCENE_ENHANCE, null, true);
            }
            else if( condition is GuideMissionCondition.SkillLevelup ||
                condition is GuideMissionCondition.AwakenSkillLevelup)
            {
                SceneLoader.Load(StaticdataConstants.SCENE_SKILL, null, true);
            }
            else if( condition is GuideMissionCondition.SocketEquip )
            {
                SceneLoader.Load(StaticdataConstants.SCENE_SOCKET, null, true);
            }
            else if( condition is GuideMissionCondition.OpalEquip )
            {
                // Opal missions open the same socket scene as socket missions, but set the
                // equipment tab first.
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.socketTabType = UISocketManager.TabMenuType.EQUIPMENT;
                SceneLoader.Load(StaticdataConstants.SCENE_SOCKET, null, true);
            }
            else if( condition is GuideMissionCondition.PetEquip ||
                condition is GuideMissionCondition.PetEquipSpecified ||
                condition is GuideMissionCondition.PetSummon)
            {
                // Pet missions are gated by account level. Below Constants.OPEN_PET_LEVEL a
                // one-button popup explains the lock, and the return skips both the scene load and
                // the click sound.
                if(SingletonMonoBehaviour<PlayerManager>.Instance.accountMaxLevel < Constants.OPEN_PET_LEVEL)
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Length = 0;
                    // The level text is wrapped in the same [e10702] ... [-] markup as the pet
                    // name. The localized template receives the pet name as {0} and this level
                    // text as {1}.
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(Constants.OPEN_PET_LEVEL);
                    builder.Append("[-]");
                    string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", builder.ToString());
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 100);
                    return;
                }
                // Summon missions pass the Summons tab name to the pet scene as its load argument.
                // Equip missions pass null.
                if( condition is GuideMissionCondition.PetSummon)
                {
                    SceneLoader.Load(StaticdataConstants.SCENE_PET, UIPetManager.TabMenuType.Summons.ToString(), true);
                }
                else
                {
                    SceneLoader.Load(StaticdataConstants.SCENE_PET, null, true);
                }
            }
            else if( condition is GuideMissionCondition.MeteorEquip )
            {
                SceneLoader.Load(StaticdataConstants.SCENE_METEOR, null, true);
            }
            else if( condition is GuideMissionCondition.MonsterWaveClear )
            {
                SceneLoader.Load(StaticdataConstants.SCENE_MONSTERWAVE, null, true);
            }
            else if( condition is GuideMissionCondition.TowerTrialClear )
            {
                SceneLoader.Load(StaticdataConstants.SCENE_TOWERTRIAL, null, true);
            }
            else if( condition is GuideMissionCondition.GambleBox )
            {
                SceneLoader.Load(StaticdataConstants.SCENE_GAMBLE, null, true);
            }
            else if( condition is GuideMissionCondition.Manufacture )
            {
                SceneLoader.Load(StaticdataConstants.SCENE_MANUFACTURE, null, true);
            }
            else if( condition is GuideMissionCondition.WorldRaid )
            {
                // The flag is set before loading the challenge scene, so it is already set when
                // that scene starts.
                SingletonMonoBehaviour<PlayerManager>.Instance.showSelectWorldRaidBoss = true;
                SceneLoader.Load(StaticdataConstants.CHANLLENGE_MODE, null, true);
            }
            else if( condition is GuideMissionCondition.Arena )
            {
                // The arena type is chosen before the opponent scene loads.
                SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.Arena;
                SceneLoader.Load(StaticdataConstants.ARENA_OPPONENT, null, true);
            }
        }
        else if(go.name == "Button_COMPLETABLE")
        {
            // Before contacting the server, checks whether the reward's item id and stack count
            // would overflow. If so, only the overflow message for that item is shown and no
            // request is sent.
            if(StaticFunctions.Overflow(itemSlot.itemInfo.Id, (int)itemSlot.itemSlotInfo.StackCount))
            {
                List<string> list = new List<string>();
                list.Add(itemSlot.itemInfo.Id);
                UISystemMessage.UI_OnSetOverflowItemList("Root Panel", list);
            }
            else
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
                // The analytics event action is "COMPLETE-" followed by the mission id.
                string eventAction = "COMPLETE-" + guideModel.guideMission.Id;
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/MaoTraning", "MaoTraining", eventAction);
                // ResponseComplete runs only when RequestAuto calls back with the response text.
                SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto( "Quest/Complete", MessageData.Data("QuestId", guideModel.guideMission.Id)
                    , (string response) =>
                    {
                        ResponseComplete(guideModel.guideMission.Id, response);
                    });
            }
        }
        // The click sound is attached lazily and skipped for the finished-state button. An answer
        // that came at once (the offline server) has already rebuilt the list without this row.
        if(go.name != "Button_COMPLETED" && this != null)
        {
            // The sound component is added on the first click only. Its prefab name is set again
            // on every click before Play.
            if(!gameObject.GetComponent<UISoundController>())
            {
                gameObject.AddComponent<UISoundController>();
            }
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
            gameObject.GetComponent<UISoundController>().Play();
        }
    }

    /// <summary>
    /// Parses the reply into a QuestCompleteModel with LitJson. It writes updatedCharacterInfo into
    /// player, account and inventory state before any screen refresh, so the refreshes below read
    /// the new values.
    /// </summary>
    void ResponseComplete(string questId, string data)
    {
        QuestCompleteModel model = JsonMapper.ToObject<QuestCompleteModel>(data);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(model.updatedCharacterInfo);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateStageLicense(model.updatedCharacterInfo);
        SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.updatedCharacterInfo.cash;
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(model.accountModel);
        // The inventory is updated twice: first a full update with slot sizes and item slots, then
        // the stage buff tab with the same added items.
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.updatedCharacterInfo.inventorySlotSize, model.updatedCharacterInfo.socketCount, model.updatedCharacterInfo.inventorySocketSlotSize, model.addedItemList, model.updatedCharacterInfo.itemSlots);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, model.addedItemList, true);
        SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();

        // Only the first initialised manager in this chain is refreshed. If two screens are
        // initialised together, the earlier check wins; for example, gamble box is refreshed
        // instead of pet.
        if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
        {
            SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UpdateByMail(model.addedItemList);
        }
        else if (SingletonMonoBehaviour<UIMeteorManager>.IsInit)
        {
            SingletonMonoBehaviour<UIMeteorManager>.Instance.UpdateByDailyQuest(model.addedItemList);
        }
        else if (SingletonMonoBehaviour<UIPetManager>.IsInit)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UpdateByMail();
        }
        else if (SingletonMonoBehaviour<UICombineManager>.IsInit)
        {
            SingletonMonoBehaviour<UICombineManager>.Instance.UpdateByMail(model.addedItemList);
        }
        else if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
        {
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.UpdateByMail(model.addedItemList);
        }
        else if (SingletonMonoBehaviour<UIArenaOpponentManager>.IsInit)
        {
            SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_UpdateArenaTicket();
        }
        else if (SingletonMonoBehaviour<UISelectMonsterWaveManager>.IsInit)
        {
            SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UpdateByMail(model.addedItemList);
        }
        else if (SingletonMonoBehaviour<UISelectStageModeManager>.IsInit)
        {
            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateByMail();
        }
        else if (SingletonMonoBehaviour<UIArenaBuffManager>.IsInit)
        {
            SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UpdateByMail(model.addedItemList);
        }
        else if (SingletonMonoBehaviour<UIManufactureManager>.IsInit)
        {
            SingletonMonoBehaviour<UIManufactureManager>.Instance.UpdateByMail();
        }
        else if (SingletonMonoBehaviour<UISelectWorldRaidManager>.IsInit)
        {
            SingletonMonoBehaviour<UISelectWorldRaidManager>.Instance.UpdateByMail(model.addedItemList);
        }
        else if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.ModeListController.UpdateModeList();
        }

        // Items the server reports as overflowing are listed in a system message.
        if (!model.overflowItemIdList.IsNullOrEmpty())
        {
            UISystemMessage.UI_OnSetOverflowItemList( "Root Panel", model.overflowItemIdList);
        }

        // System messages are shown through a coroutine started on this row's component.
        StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());

        // The guide mission data is rebuilt last, after every state update above has been applied.
        SingletonMonoBehaviour<PlayerManager>.Instance.SetGuideMissionData();
    }
}
