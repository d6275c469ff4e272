/*
 * Decides whether automatic stage starts should halt because some storage is full, and shows the
 * matching popup. Five per-category stop flags start from constant defaults. Init overrides them
 * with saved account preferences, and each setter saves again. IsStopPopup checks inventory,
 * socket, meteor, monster wave tickets, box keys and ingredients in that order. The first full
 * category whose flag is on shows its popup, turns AutoStart off and ends the check. While
 * AutoStart is off, every flag reads as on.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryOverflowManager : SingletonMonoBehaviour<InventoryOverflowManager>
{
    /// <summary>
    /// SOCKET_METEOR serves both the socket check and the meteor check.
    /// </summary>
    public enum StopType
    {
        INVENTORY,                  //인벤토리
        SOCKET_METEOR,              //소켓 , 운석
        MONSTER_WAVE,               //몬스터 웨이브 티켓
        BOX_KEY,                    // 전설 상자 키
        MANUFACTURE_INGREDIENT,     // 제작 재료
    }

    /// <summary>
    /// Defaults used until a saved value exists: inventory and socket/meteor stop by default, and
    /// the other categories do not.
    /// </summary>
    const bool  stopInventoryFull           = true;
    const bool stopSocketMeteorFull         = true;
    const bool stopMonsterWaveTicketFull    = false;
    const bool stopBoxKeyFull               = false;
    const bool stopManufactureIngredientFull   = false;
    
    bool autoStart;

    /// <summary>
    /// The keys double as account preference keys, so renaming one orphans the value already saved
    /// under it.
    /// </summary>
    Dictionary<string, bool> overflowSettings = new Dictionary<string, bool>();

    public bool AutoStart
    {
        get { return autoStart; }
       set 
        { 
            autoStart = value;
        } 
    }

    /// <summary>
    /// With AutoStart off, each getter ignores its setting and returns true. With it on, the getter
    /// reads the dictionary, which throws for any key Init has not added, so Init must run first.
    /// </summary>
    public bool StopInventoryFull           { get { return autoStart ? overflowSettings["IsInventoryFull"] : true; }           set { overflowSettings["IsInventoryFull"] = value;         PlayerPrefsManager.Instance.SetAccount<bool>("IsInventoryFull", value); } }
    public bool StopSocketMeteorFull        { get { return autoStart ? overflowSettings["IsSocketMeteorFull"] : true; }       set { overflowSettings["IsSocketMeteorFull"] = value;      PlayerPrefsManager.Instance.SetAccount<bool>("IsSocketMeteorFull", value); } }
    public bool StopMonsterWaveTicketFull   { get { return autoStart ? overflowSettings["IsMonsterWaveTicketFull"] : true; } set { overflowSettings["IsMonsterWaveTicketFull"] = value; PlayerPrefsManager.Instance.SetAccount<bool>("IsMonsterWaveTicketFull", value); } }
    public bool StopBoxKeyFull              { get { return autoStart ? overflowSettings["IsBoxKeyFull"] : true; }                   set { overflowSettings["IsBoxKeyFull"] = value;            PlayerPrefsManager.Instance.SetAccount<bool>("IsBoxKeyFull", value); } }
    public bool StopManufactureIngredientFull  { get { return autoStart ? overflowSettings["IsManufactureIngredientFull"] : true; } set { overflowSettings["IsManufactureIngredientFull"] = value; PlayerPrefsManager.Instance.SetAccount<bool>("IsManufactureIngredientFull", value); } }

    public override void Init()
    {
        // Keeps this object alive across scene loads, so its settings and AutoStart state carry
        // over between scenes.
        DontDestroyOnLoad(gameObject);

        overflowSettings.Clear();
        overflowSettings.Add("IsInventoryFull",             stopInventoryFull);
        overflowSettings.Add("IsSocketMeteorFull",          stopSocketMeteorFull);
        overflowSettings.Add("IsMonsterWaveTicketFull",     stopMonsterWaveTicketFull);
        overflowSettings.Add("IsBoxKeyFull",                stopBoxKeyFull);
        overflowSettings.Add("IsManufactureIngredientFull",      stopManufactureIngredientFull);

        // Copying the keys lets the loop overwrite values without enumerating the dictionary it is
        // changing.
        List<string> keys = new List<string>(overflowSettings.Keys);

        foreach (string key in keys)
        {
            // Only keys with a saved value replace their default.
            if (PlayerPrefsManager.Instance.HasKeyAccount(key))
                overflowSettings[key] = PlayerPrefsManager.Instance.GetAccount<bool>(key);
        }
    }

    /// <summary>
    /// Returns true after showing at most one popup; when several categories are full, the check
    /// order decides which popup appears.
    /// </summary>
    public bool IsStopPopup()
    {
        if (isShowStopPopup(StopType.INVENTORY, UISelectStageModeManager.Instance.isInvenFull))
        {
            showStopPopup("UI.SelectStage.AutoStart.InventoryFull.Popup");
            return true;
        }
        if (isShowStopPopup(StopType.SOCKET_METEOR, UISelectStageModeManager.Instance.isSocketInvenFull))
        {
            showStopPopup("UI.SelectStage.AutoStart.SocketFull.Popup");
            return true;
        }
        if (isShowStopPopup(StopType.SOCKET_METEOR, UISelectStageModeManager.Instance.isMeteorInvenFull))
        {
            showStopPopup("UI.SelectStage.AutoStart.MeteorFull.Popup");
            return true;
        }
        // Counts as full once the count reaches the max: 5 of 5 is full, 4 of 5 is not.
        bool isMonsterWave = PlayerManager.Instance.currentCharacterInfo.monsterWaveCount >= PlayerManager.Instance.currentCharacterInfo.monsterWaveMax ? true : false;
        if (isShowStopPopup(StopType.MONSTER_WAVE, isMonsterWave))
        {
            showStopPopup("UI.SelectStage.AutoStart.MonsterWaveFull.Popup");
            return true;
        }
        if (isShowStopPopup(StopType.BOX_KEY, InventoryManager.Instance.IsBoxKeyFull()))
        {
            showStopPopup("UI.SelectStage.AutoStart.BoxKeyFull.Popup");
            return true;
        }
        if (isShowStopPopup(StopType.MANUFACTURE_INGREDIENT, InventoryManager.Instance.IsIngredientFull()))
        {
            showStopPopup("UI.SelectStage.AutoStart.IngredientFull.Popup");
            return true;
        }
        return false;
    }
    /// <summary>
    /// A category that is not full always gives false. A full one stops only if its flag is on.
    /// Example: with AutoStart on, a full box key store does not stop, because StopBoxKeyFull
    /// defaults to false.
    /// </summary>
    bool isShowStopPopup(StopType type, bool isFull)
    {
        if (isFull)
        {
            switch (type)
            {
                case StopType.INVENTORY:             if (StopInventoryFull)           return true;   break;
                case StopType.SOCKET_METEOR:         if (StopSocketMeteorFull)        return true;   break;
                case StopType.MONSTER_WAVE:          if (StopMonsterWaveTicketFull)   return true;   break;
                case StopType.BOX_KEY:               if (StopBoxKeyFull)              return true;   break;
                case StopType.MANUFACTURE_INGREDIENT:if (StopManufactureIngredientFull) return true;   break;
            }
        }
        return false;
    }

	void showStopPopup(string localeKey)
    {
        UISelectStageModeManager.Instance.popupType = UISelectStageModeManager.PopupType.AutoStartStop;
        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, localeKey, 16);
        // With AutoStart off, every Stop getter returns true until auto start is turned on again.
        AutoStart = false;
    }

}
