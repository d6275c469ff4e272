/*
 * Persistent singleton that queues on-screen messages. Every Add method only enqueues a formatted
 * string. Nothing appears until a ShowSystemMessage coroutine drains the system queue at
 * 0.3-second intervals. Once that queue is empty, pending mission messages follow after three
 * seconds. Item overloads derive a display grade and drop items whose grade is Empty.
 * AddUniqueSystemMessage suppresses repeats of the same text for three seconds.
 */
using SecureTypeForUnity;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StaticData;
using Stage.Quest;
using Lobby;
using UIStruct = Stage.Quest.UIStruct;

public class SystemManager : SingletonMonoBehaviour<SystemManager> {
  private Queue<string> systemMessage = new Queue<string>();
  private List<string>  uniqueMessageList = new List<string>();
  private Queue<string> missionMessage = new Queue<string>();
  public override void Init() {
    DontDestroyOnLoad(this.gameObject);
  }
  
  /// <summary>
  /// Lets callers that cannot start coroutines have this object drain the system queue.
  /// </summary>
  public void ShowSystemMessageForNoneMonoBehaviour() {
    StartCoroutine(ShowSystemMessage());
  }
  
  public IEnumerator ShowSystemMessage() {
    // Messages added while this loop runs are shown too. Five queued messages take about 1.5
    // seconds.
    while (systemMessage.Count != 0) {
      UISystemMessage.UI_OnSetMessage("Root Panel", systemMessage.Dequeue());
      yield return new WaitForSeconds(0.3f);
    }
    
    // Mission messages wait for the system queue to empty, then start after a further 3 seconds in
    // their own coroutine.
    if (systemMessage.Count == 0 && missionMessage.Count > 0) {
      StartCoroutine(ShowMissionMessage(3));
    }
  }
  
  /// <summary>
  /// Starts the drain as a separate coroutine, so a caller yielding on this resumes after the
  /// delay, not after the messages.
  /// </summary>
  public IEnumerator ShowSystemMessage(float delay) {
    yield return new WaitForSeconds(delay);
    StartCoroutine(ShowSystemMessage());
  }

  public void AddSystemMessage(string message) {
    systemMessage.Enqueue(message);
  }
  
  public IEnumerator ShowMissionMessage() {
    while (missionMessage.Count != 0) {
      UISystemMessage.UI_OnSetMessage("Root Panel", missionMessage.Dequeue());
      yield return new WaitForSeconds(0.3f);
    }
  }
  
  public IEnumerator ShowMissionMessage(float delay) {
    yield return new WaitForSeconds(delay);
    StartCoroutine(ShowMissionMessage());
  }
  
  public void AddMissionMessage(string message) {
    missionMessage.Enqueue(message);
  }
  
  public void AddMissionMessage(UIStruct.ConditionType conditionType) {
	// The text always comes from the daily quest at index 3, which must exist in dailyQuestList.
	string conditionText = (PlayerManager.Instance.dailyQuestList[3]).GetQuestObjectString(ref conditionType);
      missionMessage.Enqueue(conditionText);
  }
  
  /// <summary>
  /// Returns false while the same text was accepted within the last 3 seconds. Example: accepted at
  /// t=0, rejected at t=1, accepted again after t=3.
  /// </summary>
  public bool AddUniqueSystemMessage(string message) {
    if(uniqueMessageList.Contains(message) == true) {
      return false;
    }
    
    systemMessage.Enqueue(message);
    uniqueMessageList.Add(message);
    StartCoroutine(UniqueMessageDelay(message));
    return true;
  }
  
  private IEnumerator UniqueMessageDelay(string message) {
    yield return new WaitForSeconds(3);
    if(uniqueMessageList.Contains(message) == true) {
      uniqueMessageList.Remove(message);
    }
  }
  
  /// <summary>
  /// Uses the item's own grade with enhance level 0 and a count of 1.
  /// </summary>
  public void AddSystemMessage(ItemData item) {    
    string message = StaticFunctions.GetAcquiredItemMessage(item, item.Grade, 0, 1, 0);
    systemMessage.Enqueue(message);
  }

  public void AddSystemMessage(Inventory.SlotData item) {
    
    string message = StaticFunctions.GetAcquiredItemMessage(item.itemData, item.itemData.Grade, (int)item.enhanceLevel, (int)item.StackCount, 0);
    systemMessage.Enqueue(message);
  }
  
  /// <summary>
  /// The grade is overridden here: SOCKET_OPAL items show as Legendary and everything else as Low.
  /// The count argument replaces the stack count.
  /// </summary>
  public void AddSystemMessage(Inventory.SlotData item, int count) {
    ItemData.ItemGrade itemGrade = item.itemData.Grade;
    if (item.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL)
    {
      itemGrade = ItemData.ItemGrade.Legendary;
    }
    else
    {
      itemGrade = ItemData.ItemGrade.Low;
    }

    string message = StaticFunctions.GetAcquiredItemMessage(item.itemData, itemGrade, (int)item.enhanceLevel, count, 0);

    systemMessage.Enqueue(message);
  }

  /// <summary>
  /// Builds an achievement message rather than an acquisition message.
  /// </summary>
  public void AddSystemMessage(ItemData itemData, int value) {

    string message = StaticFunctions.GetAchievementMessage(itemData, value);
    systemMessage.Enqueue(message);
  }
  
  public void AddSystemMessage(Inventory.SlotData item, bool isSocket) {
    ItemData.ItemGrade itemGrade = item.itemData.Grade;
    if (isSocket) {
      // After merge, grade could be decreased. so grade is reset by enhance level.

      switch ((int)item.enhanceLevel) {
        case 0: 
        case 1: 
          itemGrade = ItemData.ItemGrade.Low;
          break;
        case 2: 
        case 3: 
          itemGrade = ItemData.ItemGrade.Middle;
          break;
        case 4: 
        case 5: 
          itemGrade = ItemData.ItemGrade.High;
          break;
        case 6: 
        case 7: 
          itemGrade = ItemData.ItemGrade.Rare;
          break;
        case 8: 
        case 9: 
        case 10: 
        case 11: 
          itemGrade = ItemData.ItemGrade.Legendary;
          break;
      }
    }
    // Empty grade means no message is queued.
    if (itemGrade == ItemData.ItemGrade.Empty) {
      return;
    }
    var message = StaticFunctions.GetAcquiredItemMessage(item.itemData, itemGrade, (int)item.enhanceLevel, (int)item.StackCount, 0);
    systemMessage.Enqueue(message);
  }
  
  public void AddSystemMessage(MonsterWaveRewardModel waveModel) {
    List<MonsterWaveRewardModel.RewardModel> itemList = new List<MonsterWaveRewardModel.RewardModel>();
    // A null rewardList queues nothing. Rewards whose itemId appears in overflowItemIdList are
    // skipped, so overflowItemIdList must be non-null whenever rewards exist.
    if (waveModel.rewardList != null) {
      foreach (MonsterWaveRewardModel.RewardModel item in waveModel.rewardList) {
        bool isOverflow = false;
        foreach (string itemId in waveModel.overflowItemIdList) {
          if (item.itemId == itemId) {
            isOverflow = true;
          }
        }
        if (isOverflow == false) {
          itemList.Add(item);
        }
      }
    }

    for (int waveIndex = 0; waveIndex < itemList.Count; ++waveIndex) {
      addRewardItem(itemList[waveIndex]);
    }
  }
  
  private void addRewardItem(MonsterWaveRewardModel.RewardModel item) {
    ItemData.ItemGrade itemGrade = StaticDataManager.Instance.itemInfo[item.itemId].Grade;
    // Enhance level 0 keeps the static grade from itemInfo; positive levels use the same mapping
    // as the socket overload.
    if (item.enhanceLevel > 0) {
      switch (item.enhanceLevel) {
        case 0: 
        case 1: 
          itemGrade = ItemData.ItemGrade.Low;
          break;
        case 2: 
        case 3: 
          itemGrade = ItemData.ItemGrade.Middle;
          break;
        case 4: 
        case 5: 
          itemGrade = ItemData.ItemGrade.High;
          break;
        case 6: 
        case 7: 
          itemGrade = ItemData.ItemGrade.Rare;
          break;
        case 8: 
        case 9: 
        case 10: 
        case 11: 
          itemGrade = ItemData.ItemGrade.Legendary;
          break;
      }
    }
    
    if (itemGrade == ItemData.ItemGrade.Empty) {
      return;
    }

    string message = StaticFunctions.GetAcquiredItemMessage(StaticDataManager.Instance.itemInfo[item.itemId], itemGrade, item.enhanceLevel, item.count, 0);
    systemMessage.Enqueue(message);
  }

  public void AddSystemMessage(ItemModel item) {
    ItemData.ItemGrade itemGrade = StaticDataManager.Instance.itemInfo[item.itemId].Grade;
    if (itemGrade == ItemData.ItemGrade.Empty) {
      return;
    }
    
    string message = StaticFunctions.GetAcquiredItemMessage(StaticDataManager.Instance.itemInfo[item.itemId], itemGrade, item.enhanceLevel, item.count, 0);
    systemMessage.Enqueue(message);
  }
  
  /// <summary>
  /// Queues one message per first-clear reward with a non-Empty grade. An unknown stage yields
  /// null, which IsNullOrEmpty treats as nothing to show.
  /// </summary>
  public void AddSystemMessage(string stageId, StageData.StageDifficultyType difficulty) {
    var itemList = this.getFirstClearReward(stageId, difficulty);
    if (itemList.IsNullOrEmpty() == false) {
      foreach (var item in itemList) {
        if (item.itemData.Grade != ItemData.ItemGrade.Empty) {
          var message = StaticFunctions.GetAcquiredItemMessage(item.itemData, item.itemData.Grade, (int)item.enhanceLevel, (int)item.StackCount, (int)item.StackCount);
          systemMessage.Enqueue(message);
        }
      }
    }
  }
  
  /// <summary>
  /// Returns null for an unknown stage. Equipment rewards are kept only if the current character's
  /// class can equip their category, while non-equipment is always kept. The difficulty must exist
  /// in DifficultyClearInfoList, because Find returns null otherwise.
  /// </summary>
  private List<Inventory.SlotData> getFirstClearReward(string stageId, StageData.StageDifficultyType difficulty) {
    if (StaticDataManager.Instance.stageInfo.ContainKey(stageId) == false) {
      return null;
    }
    
    List<Inventory.SlotData> list = new List<Inventory.SlotData>();
    
    var stageClearInfo = StaticDataManager.Instance.stageInfo[stageId];
    var difficultyInfo = stageClearInfo.DifficultyClearInfoList.Find(obj => obj.difficulty == difficulty);
    var rewardInfo = StaticDataManager.Instance.clearRewardInfo[difficultyInfo.clearRewardInfoId];
    var classableCategoryList = StaticDataManager.Instance.ClassInfo[PlayerManager.Instance.currentCharacterInfo.classType.ToString()].ItemCategoryAbleToEquip;
    foreach (var item in rewardInfo.Items) {
      var itemData = StaticDataManager.Instance.itemInfo[item.ItemId];
      if (itemData.EquipInfo.Part != ItemData.Equip.PartType.NONE) {
        if (classableCategoryList.Contains(itemData.EquipInfo.Category) == false) {
          continue;
        }
      }
      
      // Only item and count are set; enhance level stays at its default.
      var slot = new Inventory.SlotData();
      slot.itemData = itemData;
      slot.StackCount = item.Count;
      list.Add(slot);
    }
    
    return list;
  }
}
