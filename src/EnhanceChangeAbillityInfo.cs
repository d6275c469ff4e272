/*
 * Shows stat comparisons for an equipment or pet slot on the enhance and pet screens, writing
 * localized stat names and formatted values into paired titles and nexts labels.
 * OnSetChangeAbillityData fills three dictionaries keyed by Status field names, picks a show
 * method by mode and item part, and loads a per-level table that OnSetEnhanceLevelInfo lays out
 * into labels found by name. Reidentify and revaluation calls read the identified status by
 * reflection and list each stat's possible range. Entry points that fill the title rows clear them
 * with OnReset first. AttackDamage and ReceivingDamageReduction are fractions shown as two-decimal
 * percentages, while other stats are floored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Lobby;
using StaticData;
using Status = StaticData.ClassData.Status;
using static StaticData.ItemData;
using System.Reflection;

public class EnhanceChangeAbillityInfo : MonoBehaviour
{
    /// <summary>
    /// Optional label for the socket carving description; every use checks it for null first.
    /// </summary>
    public UILabel labelSocketCarvingResult;
    /// <summary>
    /// Stat name labels; titles and nexts are indexed together by row, so nexts needs at least as
    /// many entries as titles (OnReset walks titles' count over both), and both need as many
    /// entries as the rows a call writes.
    /// </summary>
    public List<UILabel> titles = new List<UILabel>();
    public List<UILabel> nexts = new List<UILabel>();

    /// <summary>
    /// NEXT previews the values after an enhancement and CURRENT shows the values now; the mode
    /// also picks the bracket color tag in OnShowChangeAbillity.
    /// </summary>
    public enum DisplayType
    {
        NEXT,
        CURRENT,
    }

    /// <summary>
    /// Per-stat difference, next minus current; only non-zero differences get a key, so its count
    /// is the number of rows shown. Keys are Status field names, reused as "UI.Status." locale
    /// suffixes and for reflection lookups in OnSetEnhanceLevelInfo.
    /// </summary>
    Dictionary<string, float> dictChange = new Dictionary<string, float>();
    /// <summary>
    /// Next value of every stat, whether it changed or not.
    /// </summary>
    Dictionary<string, float> dictNext = new Dictionary<string, float>();
    /// <summary>
    /// Current value of every stat, whether it changed or not.
    /// </summary>
    Dictionary<string, float> dictCurrent = new Dictionary<string, float>();

    /// <summary>
    /// Enhance level mapped to the Status at that level, loaded at the end of
    /// OnSetChangeAbillityData and read by OnSetEnhanceLevelInfo.
    /// </summary>
    Dictionary<int, Status> dicEnhanceLevelInfo = new Dictionary<int, Status>();

    /// <summary>
    /// False only when OnSetChangeAbillityData found no difference in CURRENT mode and filled
    /// dictChange with plain current values; the show methods then leave out the bracketed bonus.
    /// </summary>
    private bool isEnhanced = true;

    /// <summary>
    /// Shows only the socket carving description for the slot's gem socket.
    /// </summary>
    public void OnSetSocketCarvingData(Inventory.SlotData slotData)
    {
        this.OnReset();

        if (this.labelSocketCarvingResult != null)
        {
            // The socket type goes through int into SocketCarvingPart, and that member's name
            // completes the locale key; an int with no named member would give its digits instead.
            string strPart = ((ItemData.SocketCarvingPart)(((int)slotData.gemSocketType))).ToString();
            this.labelSocketCarvingResult.text = Locale.Locale.Localize("UI.SocketCarving.SlotDesc." + strPart);
        }
    }

    /// <summary>
    /// Fills the three dictionaries from two Status values, picks a display method by mode and item
    /// part, then loads the level table for the loaded scene. Example: AttackPower 100 now and 120
    /// next gives dictChange 20, dictNext 120 and dictCurrent 100, while Armor 50 on both gives no
    /// dictChange entry.
    /// </summary>
    public void OnSetChangeAbillityData(Inventory.SlotData slotData, StaticData.ClassData.Status originalStatus, StaticData.ClassData.Status nextStatus, DisplayType _type )
    {
        this.OnReset();

        // Fresh dictionaries on each call, so entries from a previous item do not survive.
        this.dictChange = new Dictionary<string, float>();
        this.dictNext = new Dictionary<string, float>();
        this.dictCurrent = new Dictionary<string, float>();

        // Next 비교 정보
        float changeAttackPower = nextStatus.AttackPower - originalStatus.AttackPower;
        if (changeAttackPower != 0)
            this.dictChange["AttackPower"] = changeAttackPower;
        this.dictNext["AttackPower"] = nextStatus.AttackPower;
        this.dictCurrent["AttackPower"] = originalStatus.AttackPower; 

        float changeArmor = nextStatus.Armor - originalStatus.Armor;
        if (changeArmor != 0)
            this.dictChange["Armor"] = changeArmor;
        this.dictNext["Armor"] = nextStatus.Armor;
        this.dictCurrent["Armor"] = originalStatus.Armor;

        float changeHealthPoint = nextStatus.HealthPoint - originalStatus.HealthPoint;
        if (changeHealthPoint != 0)
            this.dictChange["HealthPoint"] = changeHealthPoint;
        this.dictNext["HealthPoint"] = nextStatus.HealthPoint;
        this.dictCurrent["HealthPoint"] = originalStatus.HealthPoint;

        float changeMana = nextStatus.Mana - originalStatus.Mana;
        if (changeMana != 0)
            this.dictChange["Mana"] = changeMana;
        this.dictNext["Mana"] = nextStatus.Mana;
        this.dictCurrent["Mana"] = originalStatus.Mana;

        float changeCriticalChance = nextStatus.CriticalChance - originalStatus.CriticalChance;
        if (changeCriticalChance != 0)
            this.dictChange["CriticalChance"] = changeCriticalChance;
        this.dictNext["CriticalChance"] = nextStatus.CriticalChance;
        this.dictCurrent["CriticalChance"] = originalStatus.CriticalChance;

        float changeAttackDamage = nextStatus.AttackDamage - originalStatus.AttackDamage;
        if (changeAttackDamage != 0)
            this.dictChange["AttackDamage"] = changeAttackDamage;
        this.dictNext["AttackDamage"] = nextStatus.AttackDamage;
        this.dictCurrent["AttackDamage"] = originalStatus.AttackDamage;

        float changeReceivingDamageReduction = nextStatus.ReceivingDamageReduction - originalStatus.ReceivingDamageReduction;
        if (changeReceivingDamageReduction != 0)
            this.dictChange["ReceivingDamageReduction"] = changeReceivingDamageReduction;
        this.dictNext["ReceivingDamageReduction"] = nextStatus.ReceivingDamageReduction;
        this.dictCurrent["ReceivingDamageReduction"] = originalStatus.ReceivingDamageReduction;

        this.isEnhanced = true;

        // With nothing changing in CURRENT mode, every non-zero field of originalStatus becomes a
        // row instead. The cast to float requires every public field of Status to be a float.
        if (this.dictChange.Count == 0 && _type == DisplayType.CURRENT)
        {
            FieldInfo[] objs = typeof(StaticData.ClassData.Status).GetFields();
            
            foreach (FieldInfo f in objs)
            {
                float changeValue = (float)f.GetValue(originalStatus);
                if (changeValue != 0)
                    this.dictChange[f.Name] = changeValue;
            }

            this.isEnhanced = false;
            this.OnShowChangeAbillity(slotData, _type );
        }
        else if (_type == DisplayType.NEXT)
        {
            this.OnShowChangeAbillity(slotData, _type );
        }
        else if (_type == DisplayType.CURRENT)
        {
            // In CURRENT mode with changes, pets go to OnShowCurrenrAbility and all other parts to
            // OnShowChangeAbillity; a null slot takes the second path.
            if (slotData != null && slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
            {
                this.OnShowCurrenrAbility(slotData, _type);
            }
            else
            {
                this.OnShowChangeAbillity(slotData, _type);
            }
        }

        // Cleared before the scene checks, so any other scene, or another tab in the enhance
        // scene, leaves the level table empty.
        this.dicEnhanceLevelInfo = new Dictionary<int, Status>();

        // 강화시 강화 수치 리스트 설정
        if (StaticData.StaticdataConstants.SCENE_ENHANCE == Application.loadedLevelName)
        {
            // 무기, 방어구 탭
            if (UIEnhanceManager.Instance.selectedType != UIEnhanceManager.TabMenuType.Enhance)
                return;

            // In the enhance scene the table is keyed by the item selected in UIEnhanceManager,
            // not by slotData.
            this.dicEnhanceLevelInfo = InventoryManager.Instance.GetEnhanceInfoList(ItemData.InventoryTabType.EQUIPMENT_TAB, UIEnhanceManager.Instance.selectedItemData.UniqueId);
        }

        else if (StaticData.StaticdataConstants.SCENE_PET == Application.loadedLevelName)
        {
            // In the pet scene it is keyed by the pet selected in UIPetManager.
            this.dicEnhanceLevelInfo = InventoryManager.Instance.GetEnhanceInfoList(ItemData.InventoryTabType.PET_TAB, UIPetManager.Instance.selectedPet.UniqueId);
        }
    }

    // 강화(수치화) 인벤 아이템 마다, 성장동물 등급에서 성장동물 효과설명에 + 표시를 할때 사용 하는 함수 

    /// <summary>
    ///  승급된 상태값을 표시 하는 로직
    /// </summary>
    public void OnSetEnhanceLevelInfo()
    {
        // Lays dictChange entries (rows, i) against dicEnhanceLevelInfo entries (columns, j), so
        // OnSetChangeAbillityData must run first. Objects named Label_EnhanceLevelStatus_i,
        // Label_EnhanceLevelStep_j and Label_EnhanceLevel_j_i must exist in the scene, since
        // GetComponent is called on whatever Find returns.
        this.OnResetChangingEnhanceLevelInfo();

        int i = 0;
        StringBuilder stb = new StringBuilder();

        foreach (var k1 in this.dictChange)
        {
            stb.Length = 0;
            stb.Append("Label_EnhanceLevelStatus_");
            stb.Append(i);

            // Row i is the i-th stat in dictChange's enumeration order.
            UILabel label_status = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
            
            stb.Length = 0;
            stb.Append("UI.Status." );
            stb.Append( k1.Key);
            label_status.text = Locale.Locale.Localize( stb.ToString() );

            int j = 0;
            float pervStatusValue = 0f;
            // The level dictionary's enumeration order sets the column order.
            foreach (var k2 in this.dicEnhanceLevelInfo)
            {
                stb.Length = 0;
                
                stb.Append("Label_EnhanceLevelStep_");
                stb.Append(j);
                UILabel label_step = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
                
                stb.Length = 0;
                stb.Append("+");
                stb.Append(k2.Key);
                // Step label, e.g. level 3 becomes "+3".
                label_step.text = stb.ToString();

                // Reads the stat named by the row key from that level's Status through reflection.
                float statusValue = (float)typeof(StaticData.ClassData.Status).GetField(k1.Key).GetValue(k2.Value);
                
                stb.Length = 0;
                stb.Append("Label_EnhanceLevel_");
                stb.Append(j);
                stb.Append("_");
                stb.Append(i);
                UILabel label_info = GameObject.Find( stb.ToString()).GetComponent<UILabel>();

                // In the first column pervStatusValue is 0 and stays 0; afterwards it becomes this
                // level's value minus the previous one.
                if (pervStatusValue != 0f)
                  pervStatusValue = statusValue - pervStatusValue;
                
                if (k1.Key == "ReceivingDamageReduction" || k1.Key == "AttackDamage")
                {
                    // When that step is non-zero but below 0.0001, negative included, 0.0001 is
                    // added to the value before display.
                    if (pervStatusValue != 0 && pervStatusValue < 0.0001f)
                        statusValue += 0.0001f;
                    
                    string _str = (statusValue * 100f).ToString();
                    
                    // Cuts to two decimals without rounding: 0.12345 becomes "12.345" and then
                    // "12.34".
                    if (_str.IndexOf(".") != -1 && _str.Length > _str.IndexOf(".") + 3)
                        _str = _str.Substring(0, _str.IndexOf(".") + 3);
                    
                    label_info.text = _str;
                }
                else
                {
                    // Other stats are floored and written with the locale number format.
                    label_info.text = Locale.Locale.GetFormattedNumber((long)Mathf.FloorToInt(statusValue));
                }

                j++;
                // Keeps this column's value, including any 0.0001 bump, for the next column's
                // difference.
                pervStatusValue = statusValue;
            }
            i++;
        }

        // 성장동물 일때
        if (SingletonMonoBehaviour<UIPetManager>.IsInit)
        {
            // For pets the background height scales with the level count: 5 levels gives 5 / 10 +
            // 0.07 = 0.57, and 10 levels gives 1.07, clamped to 1.
            float bgYPos = (float)this.dicEnhanceLevelInfo.Count / 10f * 1f + 0.07f;
            GameObject bg = GameObject.Find("Bg_EnhanceLevel");

            bg.transform.localScale = new Vector3(1f, bgYPos > 1f ? 1f : bgYPos, 1f);

            // The block moves up 26 units for each level short of ten: 5 levels gives (10 - 5) *
            // -26 = -130; more than ten would be positive and is clamped to 0.
            float infoYPos = (float)( 10f - this.dicEnhanceLevelInfo.Count ) * -26f;
            GameObject changingAbillityEnhacneLevel = GameObject.Find("ChangingAbillityEnhanceLevel");

            changingAbillityEnhacneLevel.transform.localPosition = new Vector3(1f, infoYPos > 0 ? 0 : infoYPos, 1f);
        }
    }


    /// <summary>
    /// Shows the slot's identified bonuses: dictChange gets each non-zero identified stat and
    /// dictNext the slot's total stat. Also makes this slot the enhance manager's selected item
    /// when that manager is initialised.
    /// </summary>
    public void OnSetChangeReidentifyData( Inventory.SlotData _data  )
    {
        this.OnReset();
        
        if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
        { 
            UIEnhanceManager.Instance.selectedItemData = _data;
        }


        // dictCurrent is not rebuilt here and keeps whatever the last call left in it.
        this.dictChange = new Dictionary<string, float>();
        this.dictNext = new Dictionary<string, float>();

        // 변경식신은 현재 수치를 변경식신 할 수치로표시, 
        if (_data.identifiedStatus.AttackPower != 0)
            this.dictChange["AttackPower"] = _data.identifiedStatus.AttackPower;
        this.dictNext["AttackPower"] = _data.Status.AttackPower;

        if (_data.identifiedStatus.Armor != 0)
            this.dictChange["Armor"] = _data.identifiedStatus.Armor;
        this.dictNext["Armor"] = _data.Status.Armor;

        if (_data.identifiedStatus.HealthPoint != 0)
            this.dictChange["HealthPoint"] = _data.identifiedStatus.HealthPoint;
        this.dictNext["HealthPoint"] = _data.Status.HealthPoint;

        if (_data.identifiedStatus.Mana != 0)
            this.dictChange["Mana"] = _data.identifiedStatus.Mana;
        this.dictNext["Mana"] = _data.Status.Mana;

        if (_data.identifiedStatus.CriticalChance != 0)
            this.dictChange["CriticalChance"] = _data.identifiedStatus.CriticalChance;
        this.dictNext["CriticalChance"] = _data.Status.CriticalChance;

        if (_data.identifiedStatus.AttackDamage != 0)
            this.dictChange["AttackDamage"] = _data.identifiedStatus.AttackDamage;
        this.dictNext["AttackDamage"] = _data.Status.AttackDamage;

        if (_data.identifiedStatus.ReceivingDamageReduction != 0)
            this.dictChange["ReceivingDamageReduction"] = _data.identifiedStatus.ReceivingDamageReduction;
        this.dictNext["ReceivingDamageReduction"] = _data.Status.ReceivingDamageReduction;

        this.OnShowChangeReidentifyData(_data);
        
    }

    /// <summary>
    /// Writes one row per dictChange entry, or for pets the lines from the status module. Each
    /// value is wrapped by GetItemIdentifiedString with the grade stored for that stat, so
    /// identifiedGradeDictionary needs a key for every stat in dictChange.
    /// </summary>
    void OnShowChangeReidentifyData(Inventory.SlotData slotData)
    {
        this.OnReset();
        int cnt = 0;
        if (slotData != null && slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
        {
            List<string> _changeDesc, _status;
            SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetStatusDesc(slotData, string.Empty, "[f17919]",
            out _status,
            out _changeDesc);

            // Rows come from _changeDesc; a row past the end of _status keeps an empty value.
            for (int i = 0; i < _changeDesc.Count; i++)
            {
                titles[i].text = _changeDesc[i];
                if (i < _status.Count)
                    nexts[i].text = _status[i];
            }
        }
        else
        {
            StringBuilder multiBuilder = new StringBuilder();
            foreach (var k1 in this.dictChange)
            {
                multiBuilder.Length = 0;
                multiBuilder.Append("UI.Status.");
                multiBuilder.Append(k1.Key);
                titles[cnt].text = Locale.Locale.Localize(multiBuilder.ToString());

                if (k1.Key == "ReceivingDamageReduction" || k1.Key == "AttackDamage")
                {
                    // A fraction of 0.035 shows as "3.50%".
                    nexts[cnt].text = (k1.Value * 100).ToString("f2") + "%";
                }
                else
                {
                    // Floored, so 12.9 shows as "12".
                    nexts[cnt].text = Mathf.FloorToInt(k1.Value).ToString();
                }

                nexts[cnt].text = StaticFunctions.GetItemIdentifiedString(nexts[cnt].text, slotData.identifiedGradeDictionary[k1.Key]);

                cnt++;
            }
        }
        


    }

    /// <summary>
    /// Formats each dictChange entry as a base value followed by a colored bracket with the signed
    /// change, closed by "[-]". Pets are handed to the status module, and when no stat differs for
    /// a non-pet slot a socket carving note is shown instead.
    /// </summary>
    void OnShowChangeAbillity(Inventory.SlotData slotData, DisplayType displayType)
    {
        this.OnReset();

        int cnt = 0;
        StringBuilder multiBuilder = new StringBuilder();
        StringBuilder enhanceValueBuilder = new StringBuilder();

        // The bracket's color tag depends on the mode.
        string nextValueColor = displayType== DisplayType.NEXT ? "[19f924]" : "[f17919]";

        if (slotData != null && slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
        {
            List<string> _changeDesc, _status;
            if (displayType == DisplayType.NEXT)
            {
                // In NEXT mode pets also pass dictChange so the module can include the changes.
                SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetStatusDesc(slotData, dictChange, string.Empty, "[f17919]",
                   out _status,
                   out _changeDesc);
            }
            else
            {
                SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetStatusDesc(slotData, string.Empty, "[f17919]",
                out _status,
                out _changeDesc);
            }
            for (int i = 0; i < _changeDesc.Count; i++)
            {
                titles[i].text = _changeDesc[i];
                if (i < _status.Count)
                    nexts[i].text = _status[i];
            }
        }

        else if (!dictChange.IsNullOrEmpty())
        {

            // cnt indexes titles and nexts in dictChange's enumeration order.
            foreach (var k1 in this.dictChange)
            {
                multiBuilder.Length = 0;
                multiBuilder.Append("UI.Status.");
                multiBuilder.Append(k1.Key);
                titles[cnt].text = Locale.Locale.Localize(multiBuilder.ToString());

                if (k1.Key == "ReceivingDamageReduction" || k1.Key == "AttackDamage")
                {
                    if (displayType == DisplayType.NEXT)
                    {
                        enhanceValueBuilder.Length = 0;
                        enhanceValueBuilder.Append((k1.Value * 100f).ToString("f2"));
                        enhanceValueBuilder.Append("%");
                        enhanceValueBuilder.Append(")");
                        enhanceValueBuilder.Append("[-]");

                        multiBuilder.Length = 0;
                        // dictNext minus the change gives back the current value, appended without
                        // fixed formatting. Example: current 0.10 and next 0.15 give about
                        // "10%[19f924] (+5.00%)[-]".
                        multiBuilder.Append((dictNext[k1.Key] - k1.Value) * 100f);                        
                        multiBuilder.Append("%");
                        multiBuilder.Append(nextValueColor);

                        multiBuilder.Append(" (");
                        // The sign test floors first: 0.05 floors to 0 and gets "+", while -0.005
                        // floors to -1 and gets none, leaving the value's own minus sign.
                        multiBuilder.Append(Mathf.FloorToInt(k1.Value) >= 0 ? "+" : "");
                        multiBuilder.Append(enhanceValueBuilder.ToString());


                        nexts[cnt].text = multiBuilder.ToString();
                    }
                    else
                    {
                        enhanceValueBuilder.Length = 0;
                        enhanceValueBuilder.Append((k1.Value * 100f).ToString("f2"));
                        enhanceValueBuilder.Append("%");
                        enhanceValueBuilder.Append(")");
                        enhanceValueBuilder.Append("[-]");
                        

                        // In CURRENT mode the base is current minus the value; without an
                        // enhancement only the current value is shown, with no bracket.
                        string _builder = ((isEnhanced ? dictCurrent[k1.Key] - k1.Value : dictCurrent[k1.Key]) * 100f).ToString("f2") + "%" +
                                           (isEnhanced ?

                                           nextValueColor + " (" + (Mathf.FloorToInt(k1.Value) >= 0 ? "+" : "") +

                                           enhanceValueBuilder.ToString() : string.Empty);

                        nexts[cnt].text = _builder;
                    }
                }

                else
                {
                    if (displayType == DisplayType.NEXT)
                    {
                        enhanceValueBuilder.Length = 0;
                        enhanceValueBuilder.Append(Mathf.FloorToInt(k1.Value));
                        enhanceValueBuilder.Append(")");
                        enhanceValueBuilder.Append("[-]");

                        multiBuilder.Length = 0;
                        // Example: next 120 with change 20 gives "100[19f924] (+20)[-]".
                        multiBuilder.Append(Mathf.FloorToInt(dictNext[k1.Key]) - k1.Value);                        
                        multiBuilder.Append(nextValueColor);
                      
                        multiBuilder.Append(" (");
                        multiBuilder.Append(Mathf.FloorToInt(k1.Value) >= 0 ? "+" : "");
                        multiBuilder.Append(enhanceValueBuilder.ToString());

                        nexts[cnt].text = multiBuilder.ToString();
                    }
                    else
                    {
                        enhanceValueBuilder.Length = 0;
                        enhanceValueBuilder.Append(Mathf.FloorToInt(k1.Value));
                        enhanceValueBuilder.Append(")");
                        enhanceValueBuilder.Append("[-]");

                        // Shows the floored current value: current 100 with change 20 gives
                        // "100[f17919] (+20)[-]", or just "100" when isEnhanced is false.
                        nexts[cnt].text = Mathf.FloorToInt(dictCurrent[k1.Key]).ToString() +
                                            (isEnhanced ?
                                               nextValueColor + " (" + (Mathf.FloorToInt(k1.Value) >= 0 ? "+" : "") +
                                            enhanceValueBuilder.ToString() : string.Empty);
                    }
                }

                cnt++;
            }
        }
        else if( slotData != null )
        {
            // The key is built from the socket type name, with ".Status" appended for the value
            // text.
            string localizationKey = "UI.Enhance.SocketCarve." + slotData.gemSocketType.ToString();

            multiBuilder.Length = 0;
            multiBuilder.Append(Locale.Locale.Localize(localizationKey));
            multiBuilder.Append(" : ");
            titles[cnt].text = multiBuilder.ToString();
            nexts[cnt].text = Locale.Locale.Localize( localizationKey + ".Status" );
        }
    }

    /// <summary>
    /// Walks Status fields in declaration order, setting baseValue from the level table for the
    /// pet's grade and level and enhance from the mode, until the field named changeStatusType is
    /// reached. Returns true there with the refs set for that field, or false after the last field
    /// with the refs set from it.
    /// </summary>
    bool GetPetChangeAbility( Inventory.SlotData petSlotData, ref float baseValue, ref float enhance, string changeStatusType, float changeStatusValue, DisplayType displayType )
    {
        float sub = 0;

        // Level 1 maps to index 0 in the grade's level list.
        PetLevelData petLevelData = StaticDataManager.Instance.petStatusData[petSlotData.itemData.Grade.ToString()].petLevelDataList[(int)petSlotData.level - 1];

        foreach (var fi in typeof(Status).GetFields())
        {
            // FieldInfo.ToString gives the type and the name separated by a space, so index 1 is
            // the field name.
            string[] fieldName = fi.ToString().Split(' ');

            sub = (float)fi.GetValue(petSlotData.TotalItemStatus);
            baseValue = (float)fi.GetValue(petLevelData.status);

            if (displayType == DisplayType.NEXT)
            {
                enhance = changeStatusValue;
            }
            else
            {
                // In CURRENT mode enhance is the pet's total minus the level base; NEXT uses
                // changeStatusValue as given.
                enhance = sub - baseValue;
            }

            // Zero or negative results come back as 0.0001.
            enhance = enhance < 0.0001f ? 0.0001f : enhance;

            if (changeStatusType == fieldName[1])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// CURRENT display: pets use the status module as in OnShowChangeAbillity, while other parts
    /// print current values and add a colored bracket only for non-percent stats.
    /// </summary>
    void OnShowCurrenrAbility(Inventory.SlotData slotData, DisplayType displayType)
    {
        if (slotData != null && slotData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
        {
            List<string> _changeDesc, _status;
            if (displayType == DisplayType.NEXT)
            {
                SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetStatusDesc(slotData, dictChange, string.Empty, "[f17919]", out _status, out _changeDesc);
            }
            else
            {
                SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetStatusDesc(slotData, string.Empty, "[f17919]", out _status, out _changeDesc);
            }
            
            for (int i = 0; i < _changeDesc.Count; i++)
            {
                this.titles[i].text = _changeDesc[i];

                if (i < _status.Count)
                {
                    nexts[i].text = _status[i];
                }
            }
        }
        else
        {
            int cnt = 0;

            // This is a shared instance rather than a local one, so it is cleared before each use.
            StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

            foreach (var k1 in this.dictChange)
            {
                sb.Length = 0;
                sb.Append("UI.Status.");
                sb.Append(k1.Key);

                titles[cnt].text = Locale.Locale.Localize(sb.ToString());

                if (k1.Key == "ReceivingDamageReduction" || k1.Key == "AttackDamage")
                {
                    sb.Length = 0;
                    // Percent stats show only the current value, e.g. 0.2 as "20.00%".
                    sb.Append((dictCurrent[k1.Key] * 100).ToString("f2"));
                    sb.Append("%");
                    nexts[cnt].text = sb.ToString();
                }
                else
                {
                    sb.Length = 0;
                    sb.Append(Mathf.FloorToInt( dictCurrent[k1.Key]).ToString());
                    sb.Append("[f17919] (");
                    sb.Append( Mathf.FloorToInt( k1.Value ) >= 0 ? "+" : "");
                    sb.Append(Mathf.FloorToInt(dictCurrent[k1.Key]).ToString());
                    sb.Append(")[-]");                 

                    nexts[cnt].text = sb.ToString();
                }
                cnt++;
            }
        }
    }

    /// <summary>
    /// Works only on the Reidentify tab. It lists each positive identified stat with its
    /// grade-wrapped bonus, then fills the Title_ and Label_ReidentifyInfo_ labels with each range
    /// entry's minimum to maximum. Both resets run before the tab check, so other tabs end with
    /// everything cleared.
    /// </summary>
    public void OnSetReidentifyChangeAbillityData(Inventory.SlotData _slotData)
    {
        this.OnReset();
        this.OnResetReidentifyInfo();
        if (UIEnhanceManager.Instance.selectedType != UIEnhanceManager.TabMenuType.Reidentify)
            return;
        int cnt = 0;
             
        foreach (var fi in typeof(Status).GetFields())
        {
            string[] fieldName = fi.ToString().Split(' ');
            // Zero and negative identified values get no row.
            float statusValue = (float)fi.GetValue(_slotData.identifiedStatus);
            if (statusValue > 0)
            {
                titles[cnt].text = Locale.Locale.Localize("UI.Status." + fieldName[1]);
                // Example: AttackDamage 0.025 gives " +2.50%" and Armor 14.7 gives " +14".
                nexts[cnt].text = " +" +
                   (fieldName[1] == "AttackDamage" || fieldName[1] == "ReceivingDamageReduction" ? (statusValue * 100f).ToString("f2") : Mathf.FloorToInt(statusValue).ToString())
                  + (fieldName[1] == "AttackDamage" || fieldName[1] == "ReceivingDamageReduction" ? "%" : string.Empty);

                nexts[cnt].text = StaticFunctions.GetItemIdentifiedString(nexts[cnt].text, _slotData.identifiedGradeDictionary[fieldName[1]]);

                cnt++;
            }
        }

        // Ability 변경 정보 출력
        List<StaticData.ItemIdentify.IndentifyValue> identifyInfo = InventoryManager.Instance.GetIdentifyInfoList(_slotData.UniqueId);
        
        int index = 0;
        StringBuilder stb = new StringBuilder();
        // index counts range entries in list order and matches the label name suffixes.
        foreach( var value in identifyInfo )
        {
            stb.Length = 0;
            stb.Append("Title_ReidentifyInfo_" );
            stb.Append( index );

            UILabel title = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
            if (title != null)
            {
                stb.Length = 0;
                stb.Append("UI.Status." );
                stb.Append(value.StatusTypes);
                title.text = Locale.Locale.Localize(stb.ToString());
            }

            stb.Length = 0;
            stb.Append("Label_ReidentifyInfo_");
            stb.Append(index);

            UILabel label = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
            if (label != null)
            {
                if (value.StatusTypes == ItemIdentify.StatusType.AttackDamage || value.StatusTypes == ItemIdentify.StatusType.ReceivingDamageReduction)
                {
                    stb.Length = 0;
                    stb.Append((value.Min * 100f).ToString("f2"));
                    stb.Append("%");
                    stb.Append(" ~ ");
                    // The upper bound is wrapped in the Superior grade color, and ExSuperior items
                    // use MaxExSuperior instead of Max. Example: Min 0.01 and Max 0.05 give "1.00%
                    // ~ ", the color tag, then "5.00%[-]".
                    stb.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
                    stb.Append(_slotData.itemData.Grade == ItemGrade.ExSuperior ? 
                        ( value.MaxExSuperior * 100f ).ToString( "f2" ) : ( value.Max * 100f ).ToString("f2"));
                    stb.Append("%" );
                    stb.Append("[-]");
                    label.text = stb.ToString();
                }
                else
                {
                    stb.Length = 0;
                    stb.Append(Mathf.FloorToInt(value.Min));
                    stb.Append(" ~ ");
                    stb.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
                    stb.Append(_slotData.itemData.Grade == ItemGrade.ExSuperior ? 
                        Mathf.FloorToInt(value.MaxExSuperior).ToString() : Mathf.FloorToInt(value.Max).ToString());
                    stb.Append("[-]");
                    label.text = stb.ToString();
                }
            }
            index++;
        }
    }

    /// <summary>
    /// Same as the reidentify view but on the Revaluation tab, and its range rows cover only stats
    /// the slot already has.
    /// </summary>
    public void OnSetRevaluationChangeAbillityData(Inventory.SlotData _slotData)
    {
        this.OnReset();
        this.OnResetReidentifyInfo();
        if (UIEnhanceManager.Instance.selectedType != UIEnhanceManager.TabMenuType.Revaluation)
            return;
        int cnt = 0;

        foreach (var fi in typeof(Status).GetFields())
        {
            string[] fieldName = fi.ToString().Split(' ');
            float statusValue = (float)fi.GetValue(_slotData.identifiedStatus);
            if (statusValue > 0)
            {
                titles[cnt].text = Locale.Locale.Localize("UI.Status." + fieldName[1]);
                nexts[cnt].text = " +" +
                   (fieldName[1] == "AttackDamage" || fieldName[1] == "ReceivingDamageReduction" ? (statusValue * 100f).ToString("f2") : Mathf.FloorToInt(statusValue).ToString())
                  + (fieldName[1] == "AttackDamage" || fieldName[1] == "ReceivingDamageReduction" ? "%" : string.Empty);
                nexts[cnt].text = StaticFunctions.GetItemIdentifiedString(nexts[cnt].text, _slotData.identifiedGradeDictionary[fieldName[1]]);
                cnt++;
            }
        }
        

        // Ability 변경 정보 출력
        List<StaticData.ItemIdentify.IndentifyValue> identifyInfo = InventoryManager.Instance.GetIdentifyInfoList(_slotData.UniqueId);

        int index = 0;
        StringBuilder stb = new StringBuilder();
        // Walks the fields again so each range row lines up with the stat rows above; index
        // advances for every positive stat even when no range entry matches its name.
        foreach (var fis in typeof(Status).GetFields())
        {
            string[] name = fis.ToString().Split(' ');
            float statusValue = (float)fis.GetValue(_slotData.identifiedStatus);
            if (statusValue > 0)
            {
                foreach (var value in identifyInfo)
                {
                    // Matches the enum name against the field name, uses the first match, then
                    // stops.
                    if (name[1] == value.StatusTypes.ToString())
                    {
                        stb.Length = 0;
                        stb.Append("Title_ReidentifyInfo_");
                        stb.Append(index);

                        UILabel title = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
                        if (title != null)
                        {
                            stb.Length = 0;
                            stb.Append("UI.Status.");
                            stb.Append(value.StatusTypes);
                            title.text = Locale.Locale.Localize(stb.ToString());
                        }

                        stb.Length = 0;
                        stb.Append("Label_ReidentifyInfo_");
                        stb.Append(index);

                        UILabel label = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
                        if (label != null)
                        {
                            if (value.StatusTypes == ItemIdentify.StatusType.AttackDamage || value.StatusTypes == ItemIdentify.StatusType.ReceivingDamageReduction)
                            {
                                stb.Length = 0;
                                stb.Append((value.Min * 100f).ToString("f2"));
                                stb.Append("%");
                                stb.Append(" ~ ");
                                stb.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
                                stb.Append(_slotData.itemData.Grade == ItemGrade.ExSuperior ?
                                    ( value.MaxExSuperior * 100f).ToString("f2") : (value.Max * 100f).ToString("f2"));
                                stb.Append("%");
                                stb.Append("[-]");
                                label.text = stb.ToString();
                            }
                            else
                            {
                                stb.Length = 0;
                                stb.Append(Mathf.FloorToInt(value.Min));
                                stb.Append(" ~ ");
                                stb.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
                                stb.Append(_slotData.itemData.Grade == ItemGrade.ExSuperior ?
                                    Mathf.FloorToInt( value.MaxExSuperior ).ToString() : Mathf.FloorToInt(value.Max).ToString());
                                stb.Append("[-]");
                                label.text = stb.ToString();
                            }
                        }
                        break;
                    }
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Empties every title and next pair and the socket carving label; the display methods start
    /// from this.
    /// </summary>
    public void OnReset()
    {
        for (int i = 0, icnt = titles.Count; i < icnt; i++)
        {
            titles[i].text = string.Empty;
            nexts[i].text = string.Empty;
        }

        if (this.labelSocketCarvingResult != null)
        {
            this.labelSocketCarvingResult.text = string.Empty;
        }
    }

    /// <summary>
    /// Clears the grid built by OnSetEnhanceLevelInfo: three status rows, with ten columns when
    /// UIPetManager is initialised and six otherwise.
    /// </summary>
    public void OnResetChangingEnhanceLevelInfo()
    {
        StringBuilder stb = new StringBuilder();

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0, jcnt = SingletonMonoBehaviour<UIPetManager>.IsInit ? 10 : 6; j < jcnt; j++)
            {
                stb.Length = 0;
                stb.Append("Label_EnhanceLevelStep_");
                stb.Append(j);
                
                UILabel label_step = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
                if (label_step != null)
                {
                    label_step.text = string.Empty;
                }

                stb.Length = 0;
                stb.Append("Label_EnhanceLevel_");
                stb.Append(j);
                stb.Append("_");
                stb.Append(i);

                UILabel label_info = GameObject.Find( stb.ToString()).GetComponent<UILabel>();
                if (label_info != null)
                {
                    label_info.text = string.Empty;
                }
            }

            stb.Length = 0;
            stb.Append("Label_EnhanceLevelStatus_");
            stb.Append(i);
            UILabel label_status = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
            if (label_status != null)
            {
                label_status.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Clears the first five reidentify range rows; each named object must exist in the scene.
    /// </summary>
    public void OnResetReidentifyInfo()
    {
        StringBuilder stb = new StringBuilder();
        for (int i = 0; i < 5; i++)
        {
            stb.Length = 0;
            stb.Append("Label_ReidentifyInfo_");
            stb.Append(i);

            UILabel label = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
            if (label != null)
            {
                label.text = string.Empty;

            }
            stb.Length = 0;
            stb.Append("Title_ReidentifyInfo_");
            stb.Append(i);

            UILabel title = GameObject.Find(stb.ToString()).GetComponent<UILabel>();
            if (title != null)
            {
                title.text = string.Empty;

            }
        }
    }

    
}
