/*
 * Fills the detail panel shown for a socket item in the enhance screens. OnSetEnhanceSocketData
 * first empties the common labels with OnClear, then writes the level requirement and picks one of
 * four layouts. Opal sockets show a grade line and a description, equipment-tab items show
 * absorbed stats, and gemcrafting shows the crafted effect. Any other socket shows grade and part,
 * the classes that can equip it, and its first positive enhanced stat. Text is assembled in the
 * shared UIStringBuilder buffer, so each use first resets its Length to zero.
 */
using StaticData;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using Lobby.Inventory;
using Locale;

/// <summary>
/// Enhance equipment info.
/// 각각의 강화 타입마다 상세정보를 다르게 보여 준다
/// </summary>
public class EnhanceSocketInfo : MonoBehaviour
{
    public UILabel labelPart;
    public UILabel labelClass;
    public UILabel labelEquipableLevel;
    public UILabel labelMainEnhancedStatus;
    /// <summary>
    /// statusList and statusTitleList need at least one entry each, since only index 0 is written
    /// when a stat is shown. OnClear empties every entry.
    /// </summary>
    public List<UILabel> statusList = new List<UILabel>();
    public List<UILabel> statusTitleList = new List<UILabel>();
    /// <summary>
    /// The opal and absorb layouts skip these two labels when either is null, and OnClear never
    /// touches them.
    /// </summary>
    public UILabel labelOpalDescription;
    public UILabel labelOpalClass;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Raises the setting enhance equip data event.
    /// </summary>
    /// <param name="itemSlotInfo">Item slot info.</param>
    public void OnSetEnhanceSocketData(SlotData itemSlotInfo)
    {
        OnClear();
        // The buffer is one shared instance, so its text is read out with ToString before each
        // reset.
        StringBuilder LabelTextBuffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        LabelTextBuffer.Length = 0;
        LabelTextBuffer.Append(Locale.Locale.Localize("UI.Inven.EquipableLevel"));
        LabelTextBuffer.Append(" : ");
        LabelTextBuffer.Append(itemSlotInfo.LimitLevel);
        // White when the player's level reaches LimitLevel, red otherwise; for example, limit 30
        // at level 30 shows white.
        labelEquipableLevel.text = (itemSlotInfo.LimitLevel <= SingletonMonoBehaviour<PlayerManager>.Instance.level ? "[FFFFFF]" : "[e84242]") + LabelTextBuffer.ToString();
        if (itemSlotInfo.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL)
        {
            if (labelOpalDescription != null && labelOpalClass != null)
            {
                //장비 아이템 품질
                ItemData.ItemGrade itemGrade = ItemData.ItemGrade.Legendary;
                // Opal sockets are shown with the Legendary color and grade name, followed by the
                // localized part name.
                LabelTextBuffer.Length = 0;
                LabelTextBuffer.Append(StaticFunctions.GetColorItemGrade(itemGrade));
                LabelTextBuffer.Append(Locale.Locale.Localize("UI.ItemGrade." + itemGrade.ToString()));
                LabelTextBuffer.Append(" ");
                LabelTextBuffer.Append(Locale.Locale.Localize("UI.Part." + itemSlotInfo.itemData.EquipInfo.Part.ToString()));
                labelOpalClass.text =  LabelTextBuffer.ToString();
                labelOpalDescription.text = "[44BA00]" + StaticFunctions.GetOpalDescription(itemSlotInfo);
            }
        }
        else
        {
            // Equipment-tab items show what they absorbed from the first absorb entry; absorbInfo must
            // hold at least one entry here.
            if (itemSlotInfo.itemData.InventoryTab == StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB)
            {
                if (labelOpalDescription != null && labelOpalClass != null)
                {
                    LabelTextBuffer.Length = 0;
                    LabelTextBuffer.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Middle));
                    LabelTextBuffer.Append(Locale.Locale.Localize("UI.Combine.Result.AbsorbSocket"));
                    LabelTextBuffer.Append("[-]");
                    labelOpalClass.text =  LabelTextBuffer.ToString();

                    List<KritikaMobile.Network.Model.ItemAbsorbModel> absorbItem = itemSlotInfo.absorbInfo;
                    // The absorbed value is shown as the id and also serves as the lookup key for
                    // the stat amount.
                    string itemId = absorbItem[0].value.ToString();
                    ItemData.Equip.CategoryType toStatesEquipCategoryType = ItemData.Equip.GetSocketEquipCategoryType(absorbItem[0].equipmentCategory);

                    string statusType = ItemExAbsorbData.GetStatusType(toStatesEquipCategoryType);
                    string statusTypeText = Locale.Locale.Localize("UI.Status." + statusType);

                    float toStatesValue;
                    int materialIncreaseRate;
                    int materialReduceRate;
                    // GetAbsorbInfo returns its results through out parameters, and only
                    // toStatesValue is used here.
                    SingletonMonoBehaviour<StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo(itemSlotInfo.absorbInfo[0].value, toStatesEquipCategoryType, out toStatesValue, out materialIncreaseRate, out materialReduceRate);
                    
                    StringBuilder sb = new StringBuilder();
                    // These two stats are fractions shown as percentages, so 0.15 becomes 15 in
                    // the "N" format with a % sign. All other stats are floored to whole numbers.
                    if (ItemExAbsorbData.GetStatusType(toStatesEquipCategoryType) == "AttackDamage" ||
                        ItemExAbsorbData.GetStatusType(toStatesEquipCategoryType) == "ReceivingDamageReduction")
                    {
                        sb.Append(Locale.Locale.GetFormattedNumber(toStatesValue * 100, "N"));
                        sb.Append("%");
                    }
                    else
                    {
                        sb.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(toStatesValue)));
                    }
                    string value =  sb.ToString();
                    // The localized template receives the id, the stat name and the formatted
                    // amount as its three arguments.
                    labelOpalDescription.text = string.Format(Locale.Locale.Localize("UI.Combine.Result.Value"), itemId, statusTypeText, value);
                }
            }
            else if (SingletonMonoBehaviour<UISocketManager>.Instance.isGemcrafting == true)
            {
                // Gemcrafting reuses the opal labels: a yellow effect heading and the status text
                // from GemcraftingStatus.
                LabelTextBuffer.Length = 0;
                LabelTextBuffer.Append("[E7E93C]");
                LabelTextBuffer.Append(Locale.Locale.Localize("UI.Socket.Gemcrafting.Result.Effect"));
                labelOpalClass.text =  LabelTextBuffer.ToString();
                labelOpalDescription.text = GemcraftingStatus.GetStatusValue(itemSlotInfo, false);
            }
            else
            {
                // Plain sockets clear the opal labels here because OnClear does not.
                labelOpalClass.text = string.Empty;
                labelOpalDescription.text = string.Empty;
                //장비 아이템 품질
                ItemData.ItemGrade itemGrade = ItemData.ItemGrade.Low;
                if (itemSlotInfo.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL)
                    itemGrade = ItemData.ItemGrade.Legendary;
                LabelTextBuffer.Length = 0;
                LabelTextBuffer.Append(StaticFunctions.GetColorItemGrade(itemGrade));
                LabelTextBuffer.Append(Locale.Locale.Localize("UI.ItemGrade." + itemGrade.ToString()));
                LabelTextBuffer.Append(" ");
                LabelTextBuffer.Append(Locale.Locale.Localize("UI.Part." + itemSlotInfo.itemData.EquipInfo.Part.ToString()));
                labelPart.text =  LabelTextBuffer.ToString();
                LabelTextBuffer.Length = 0;
                bool isEquipable = false;
                CharInfo currentCharInfo = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
                List<string> equipableClassNameList = itemSlotInfo.getEquipableClassNameList();
                // When every ClassType can equip the item, the label reads the localized "All" and
                // counts as equipable. Otherwise the names are joined with "/", so classes A and B
                // give "A/B", and the item is equipable only if the current character's class is
                // among them.
                if (equipableClassNameList.Count == System.Enum.GetValues(typeof(ClassData.ClassType)).Length)
                {
                    isEquipable = true;
                    LabelTextBuffer.Append(Locale.Locale.Localize("UI.Class.All"));
                }
                else
                {
                    foreach (string currentClass in equipableClassNameList)
                    {
                        if (currentCharInfo.classType.ToString() == currentClass)
                        {
                            //현재 선택되어있는 캐릭터클래스는 장비 착용 가능한 상태
                            isEquipable = true;
                        }
                        //UI Label에 착용 가능한 캐릭터명을 추가해준다
                        if (LabelTextBuffer.Length == 0)
                        {
                            LabelTextBuffer.Append(Locale.Locale.Localize("UI.Class." + currentClass));
                        }
                        else
                        {
                            LabelTextBuffer.Append("/");
                            LabelTextBuffer.Append(Locale.Locale.Localize("UI.Class." + currentClass));
                        }
                    }
                }
                if (labelClass != null)
                {
                    // White if the current character's class may equip it, red otherwise.
                    labelClass.text = (isEquipable ? "[FFFFFF]" : "[e84242]") + LabelTextBuffer.ToString();
                }
                //아이템 강화 레벨에 대한 능력치 표시하는 부분
                labelMainEnhancedStatus.text = string.Empty;
                // Walks the public fields of ClassData.Status by reflection and shows only the
                // first field whose enhanced value is positive.
                foreach (FieldInfo statusFieldInfo in typeof(ClassData.Status).GetFields())
                {
                    // FieldInfo.ToString gives the field type and then its name, so index 1 is the
                    // field name used for matching and localization.
                    string[] statusValue = statusFieldInfo.ToString().Split(' ');
                    // The enhanced status is computed for the item's current enhance level.
                    ClassData.Status statusInfo = ItemEnhancer.GetEnhancedStatus(ItemData.Equip.PartType.SOCKET, itemSlotInfo.Status, (int)itemSlotInfo.enhanceLevel);
                    // The unboxing cast requires every public Status field to be a float.
                    float currentStatus = (float)statusFieldInfo.GetValue(statusInfo);
                    if (currentStatus > 0)
                    {
                        if (statusValue[1] == "AttackDamage" ||
                            statusValue[1] == "ReceivingDamageReduction")
                        {
                            // Percent stats are fractions, so 0.125 shows as "12.50%".
                            statusList[0].text = (currentStatus * 100).ToString("f2");
                            statusList[0].text += "%";
                        }
                        else
                        {
                            // Other stats are floored, so 37.9 shows as "37".
                            statusList[0].text = Mathf.FloorToInt(currentStatus).ToString();
                        }
                        LabelTextBuffer.Length = 0;
                        LabelTextBuffer.Append(" [cccc66]");
                        LabelTextBuffer.Append(Locale.Locale.Localize("UI.Status." + statusValue[1]));
                        LabelTextBuffer.Append("[-]");
                        labelMainEnhancedStatus.text =  LabelTextBuffer.ToString();
                        statusTitleList[0].text = string.Empty;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises the clear event.
    /// </summary>
    public void OnClear()
    {
        // Resets the shared labels. labelClass is optional and is checked for null.
        labelPart.text = string.Empty;
        if (labelClass != null)
        {
            labelClass.text = string.Empty;
        }
        labelEquipableLevel.text = string.Empty;
        labelMainEnhancedStatus.text = string.Empty;
        foreach (UILabel status in statusList)
        {
            status.text = string.Empty;
        }
        foreach (UILabel status in statusTitleList)
        {
            status.text = string.Empty;
        }
    }
}
