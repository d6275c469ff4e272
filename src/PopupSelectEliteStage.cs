/*
 * Shows one elite stage's details in a popup and starts that stage when asked. Init reads the
 * stage's static data and the player's state into labels: the boss icon, the clear gold, the clear
 * experience scaled by the player's bonus, the EASY difficulty's recommended power, a reward slot
 * list built from the drop table, and the fatigue cost. It also shows one of two start buttons,
 * chosen by whether the player holds the elite license. OnClickEvent routes button presses by the
 * clicked object's name. Before it hands the stage to the stage-mode manager, it checks stamina,
 * the license and inventory space, and it writes popup-type flags and scene init values that the
 * manager and PlayerManager share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class PopupSelectEliteStage : PopupWindow
{
  #region UI Parts
  public StageBuffListController StageBuffListController;

  public EliteStageListIconContents iconBoss;
  public GameObject addedExp;
  public UILabel labelAddedExp;
  public UILabel labelStageName;
  public UILabel labelRewardName;
  public UILabel labelRewardExp;
  public UILabel labelRewardGold;
  public UILabel labelPowerRecoomend;
  public UILabel labelPowerMine;
  public StageRewardItemListController StageRewardItemListController;
  //
  //Demand Section.
  //
  //사용 스테미너 관련.
  public GameObject StartButton;
  public GameObject StartButtonDisabled;
  public UILabel labelStaminaCnt;
  #endregion

  /// <summary>
  /// Set in Init from the stage id. Button_GameStart treats null as not enough stamina.
  /// </summary>
  private StageStaticData stageInfo;
  private string stageId;
  private string stageName;

  private StageLicense stageLicense;

  public List<SlotData> rewardItemDataList;

  StringBuilder builder = new StringBuilder();

  /// <summary>
  /// Set true in Start and cleared at the top of each Init.
  /// </summary>
  private bool isSetData = false;

  /// <summary>
  /// Member names must match the clicked GameObject names exactly, because OnClickEvent parses
  /// _go.name. Enum.Parse throws ArgumentException for any other name.
  /// </summary>
  public enum ButtonType
  {
    Button_Close = 0, 
    Button_GameStart, 
    Button_GameStart_Disabled, 
  }

  void Start()
  {
    isSetData = true;
  }

  /// <summary>
  /// Refreshes the buff list from the current character each time the popup is shown, but only once
  /// the stage-mode manager exists.
  /// </summary>
  void OnEnable()
  {
    base.OnEnable();

    if (SingletonMonoBehaviour<UISelectStageModeManager>.IsInit)
    {
      SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_SetStageBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);
    }
  }

  /// <summary>
  /// _index selects the boss icon. _data supplies the id, the display name and the fatigue cost
  /// shown on the buttons.
  /// </summary>
  public void Init(int _index, StageEliteStaticData _data)
  {
    isSetData = false;

    stageId = _data.Id;
    stageName = _data.Name;
    stageInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId];
    stageLicense = SingletonMonoBehaviour<PlayerManager>.Instance.GetStageLicense(stageId);

    iconBoss.OnSetData(_index);
    // The popup never shows the lock overlay. Transform.FindChild returns null when no child has
    // that name, so the child must exist.
    iconBoss.transform.FindChild("Icon_lock").gameObject.SetActive(false);

    labelStageName.text = stageName;
    labelRewardExp.text = stageInfo.ClearExp.ToString();
    labelRewardGold.text = stageInfo.ClearGold.ToString();

    // Overwrites the experience label written just above with the bonus-scaled value.
    UpdateAddedExp();

    int recomendedPower = stageInfo.DifficultyClearInfoList.Find(obj => obj.difficulty == StageData.StageDifficultyType.EASY).power;
    labelPowerRecoomend.text = recomendedPower.ToString();

    // A new list on every Init keeps rewards from an earlier stage off the list.
    rewardItemDataList = new List<SlotData>();
    rewardItemDataList.AddRange(GetRewardItemDataList());
    StageRewardItemListController.OnSetListData(0, rewardItemDataList);

    // The shown cost comes from the elite data's Fatigue, while the start check compares stamina
    // with stageInfo.Fatigue.
    OnSetStaminaCnt(_data.Fatigue);

    StageBuffListController.OnCheckStageBuffData(SingletonMonoBehaviour<UISelectStageModeManager>.Instance.GetSelectedBuffList());

    SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdatePlayerPower();

    // Exactly one of the two start buttons is active.
    StartButton.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.HasEliteStageLicense());
    StartButtonDisabled.SetActive(!SingletonMonoBehaviour<PlayerManager>.Instance.HasEliteStageLicense());
  }

  void OnClickEvent(GameObject _go)
  {
    // The sound component is added on the first click and reused on later clicks.
    if (!_go.GetComponent<UISoundController>())
      _go.AddComponent<UISoundController>();

    _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
    _go.GetComponent<UISoundController>().Play();

    switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
    {
      case ButtonType.Button_Close:
        {
          // Closing clears the buff-control flag, the BuffTab and NextStage scene values and the
          // buff gold and cash before hiding.
          SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isOnCotrolStageBuff = false;
          SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("BuffTab");
          SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("NextStage");
          SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnResetBuffGoldCash();
          Hide();
          break;
        }

      case ButtonType.Button_GameStart_Disabled: // 상시 사용 가능한 에픽 던전 라이센스 없음.
        {
          if(!SingletonMonoBehaviour<PlayerManager>.Instance.HasEliteStageLicense())
          {
            // Splits the license constant on underscores and drops the first two characters of the
            // first two parts. The constant needs at least two parts, each at least two characters
            // long, or Split indexing or Substring throws.
            var licneseInfo = StaticData.Constants.ELITESTAGE_LICENSE.Split('_');
            string stage = string.Format("EP.{0} - {1}", licneseInfo[0].Substring(2), licneseInfo[1].Substring(2));
            string difficult = Locale.Locale.Localize("UI.Common." + StaticData.Constants.ELITESTAGE_LICENSE_DIFFICULT);

            string message = string.Format(Locale.Locale.Localize("UI.SelectStage.EliteStageInfo"), stage, difficult);
            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = global::UISelectStageModeManager.PopupType.NotHaveStageLicense;
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 20);
          }

          break;
        }

      case ButtonType.Button_GameStart:
        {
          // Stamina is checked first. On failure, AutoStart and FastStartFSM are turned off so the
          // start flow stops here.
          if (stageInfo == null || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina < stageInfo.Fatigue)
          {
            SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = false;
            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.FastStartFSM = false;

            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = global::UISelectStageModeManager.PopupType.NotEnoughStamina;

            // Setting Length to 0 clears the shared builder. The localized stamina word is wrapped
            // in brackets inside an NGUI colour tag, which [-] closes.
            builder.Length = 0;
            builder.Append("[7c0000][");
            builder.Append(Locale.Locale.Localize("UI.Common.STAMINA"));
            builder.Append("][-]");

            string message = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), 
              Locale.Locale.Localize("UI.Common.STAMINA"), builder.ToString());

            Popup.ShowPopup(Popup.PopupSetType.TwoButton, 
              "Root Panel", 500, 300, message, 16);
          }
          else 
          {
            // After stamina, the checks run in order: license, then general inventory, then socket
            // and meteor space. Each failure shows a popup and returns without starting.
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.HasEliteStageLicense())
            {
              var licneseInfo = StaticData.Constants.ELITESTAGE_LICENSE.Split('_');
              string stage = string.Format("EP.{0} - {1}", licneseInfo[0].Substring(2), licneseInfo[1].Substring(2));
              string difficult = Locale.Locale.Localize("UI.Common." + StaticData.Constants.ELITESTAGE_LICENSE_DIFFICULT);

              string message = string.Format(Locale.Locale.Localize("UI.SelectStage.EliteStageInfo"), stage, difficult);
              SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = global::UISelectStageModeManager.PopupType.NotHaveStageLicense;
              Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 20);
              return;
            }
            else if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isInvenFull)
            {
              Popup.ShowPopupInventoryFull("Root Panel");

              SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = global::UISelectStageModeManager.PopupType.None;
              return;
            }

            // When AutoStart is set, the socket and meteor capacity checks are skipped.
            if (!SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart)
            {
              // @autocode [ add socket ] 현재 소켓 인벤토리가 꽉 찼는지 확인하도록 하며, 꽉 찼다면 소켓 인벤토리를 확장할 것인지 확인하는 팝업을 보여줌.
              if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isSocketInvenFull)
              {
                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = global::UISelectStageModeManager.PopupType.RequestOpenSocketSlot;
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
                return;
              }
              else if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isMeteorInvenFull)
              {
                // Choosing Yes loads the meteor scene and No does nothing. popupType is left
                // unchanged on this path.
                Popup.ShowPopup(Popup.PopupSetType.TwoButton,
                  "Root Panel", 500, 300, "UI.Meteor.RequestOpenSlot", 16, string.Empty,
                  Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
                  () =>
                  {
                    SceneLoader.Load(StaticdataConstants.SCENE_METEOR);
                  },
                  null);
                return;
              }
            }

            // The manager's stageId and isDayDungeon are set before OnEliteStageStart so the
            // manager starts the right stage.
            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stageId = this.stageId;
            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isDayDungeon = false;
            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnEliteStageStart(stageInfo);
          }

          
          break;
        }
    }
  }

  /// <summary>
  /// Copies the cost to the disabled button's own label so both buttons show the same number.
  /// </summary>
  public void OnSetStaminaCnt(int _index)
  {
    labelStaminaCnt.text = _index.ToString();
    StartButtonDisabled.transform.FindChild("Label_StaminaCnt").GetComponent<UILabel>().text = labelStaminaCnt.text;
  }

  /// <summary>
  /// Uses the drop table of the first difficulty entry, read at EASY. An id that names an equipment
  /// part type yields a random piece drawn at the table's item level, grade and NORMAL group,
  /// filtered to the class's equipable categories, so the preview can differ on each Init. Any
  /// other id is looked up directly as an item.
  /// </summary>
  List<SlotData> GetRewardItemDataList()
  {
    var dropRewardInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.dropRewardInfo.Get(stageInfo.DifficultyClearInfoList[0].clearRewardInfoId, StageData.StageDifficultyType.EASY);
    List<SlotData> _intList = new List<SlotData>();

    for (int j = 0, length = dropRewardInfo.DropInfos.Count; j < length; j++)
    {
      string id = dropRewardInfo.DropInfos[j].Id;
      SlotData item = new SlotData();

      ItemData data = null;
      if (Enum.IsDefined(typeof(ItemData.Equip.PartType), id))
      {
        var _type = (ItemData.Equip.PartType)Enum.Parse(typeof(ItemData.Equip.PartType), id);
        var _grade = (ItemData.ItemGrade)Enum.Parse(typeof(ItemData.ItemGrade), dropRewardInfo.DropInfos[j].Grade);
        data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropEquipList.RetrieveRandom(
          dropRewardInfo.RewardItemLevel, _type,
          _grade, ItemData.Equip.EquipmentGroup.NORMAL
            , SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData.ItemCategoryAbleToEquip);
        item.itemData = data;
      }
      else
        data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[id];

      item.itemData = data;
      // The slot shows the drop's count as its stack size.
      item.StackCount = dropRewardInfo.DropInfos[j].Count;

      _intList.Add(item);
    }

    return _intList;
  }

  /// <summary>
  /// Pads to two digits: 7 gives "07" and 12 gives "12".
  /// </summary>
  string GetAddZero(int _num)
  {
    if (_num < 10)
      return "0" + _num.ToString();
    else
      return _num.ToString();
  }

  public void OnSetStageBuffList(List<StageBuffUiModel> _buffList)
  {
    StageBuffListController.OnSetStageBuffData(_buffList);
  }

  public void ChangePowerOfMine(int power)
  {
    labelPowerMine.text = power.ToString();
  }

  /// <summary>
  /// StageExpBonus is a multiplier, and the bonus line appears only above 1. For example, 1.25
  /// shows 25.00 percent, and a clear experience of 200 becomes 250.
  /// </summary>
  public void UpdateAddedExp()
  {
    addedExp.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(stageId) > 1);
    if (addedExp.activeSelf)
    {
      var addedExpPercent = SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(stageId) * 100 - 100;
      labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), addedExpPercent.ToString("f2"));
    }

    // The scaled experience is floored: 101 times 1.15 is 116.15, shown as 116.
    labelRewardExp.text = Mathf.FloorToInt(stageInfo.ClearExp * SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(stageId)).ToString();
  }
}
