/*
 * Keeps the player info bar current: name, class icon, level, experience gauge, master level and
 * power, plus any registered IPlayerInfo widgets. Start sets up the static parts and picks which
 * experience gauge is shown. Update then calls UpdateAll every frame while isUpdate is set and
 * labelPlayerId exists, and UpdateAll limits itself to one refresh per updateInterval seconds.
 * Each refresh compares the current power with prevPower to show change popups and advance mission
 * progress, then prunes destroyed widgets and calls UpdateControl on the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System;
using StaticData;

public class PlayerInfoController : SingletonMonoBehaviour<PlayerInfoController>
{
    public UILabel labelPlayerId;
    public UILabel labelLevel;
    public UILabel labelExp;
    public UILabel labelExp2;
    public UISprite iconLocal;
    public GameObject gaugeExp;
    public GameObject gaugeMaxExp;
    public CharacterMasterLevel characterMasterLevel;
    public UILabel labelPower;
    public GameObject gameObjAwakeningEffect;
    public GameObject gameObjSuperAwakeningEffect;
    /// <summary>
    /// Progress bar of whichever gauge is active; chosen in Initialize and possibly switched in
    /// UpdateAll.
    /// </summary>
    IncreaseprogressBar gaugeExpPBar = null;

    /// <summary>
    /// Seconds between refreshes; at the default 1.0 the bar refreshes about once a second at any
    /// frame rate.
    /// </summary>
    public float updateInterval = 1.0f;

    //Manual: Update Power
    [HideInInspector]
    public bool updatePowerDirectingFlag = true;
    /// <summary>
    /// When true, power is refreshed only after updatePowerDirectingFlag is set, and each refresh
    /// clears the flag, so each set gives one refresh.
    /// </summary>
    public bool updatePowerDirectingManually = false;
    //Manual: Update Power

    List<IPlayerInfo> infoComponents = new List<IPlayerInfo>();
    /// <summary>
    /// isUpdate gates Update, nextUpdate counts down to the next refresh, and prevPower holds the
    /// last power used for change detection, with 0 meaning no baseline yet.
    /// </summary>
    bool isUpdate = true;
    float nextUpdate = 0.0f;
    float prevPower = 0f;
    private GameObject shortCutObject = null;

    void Start()
    {
        Initialize();
        UpdateAll();
    }

    void Initialize()
    {
        CharInfo ownerCharacter = SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo;
        if (labelPlayerId != null)
        {
            labelPlayerId.text = ownerCharacter.name;
        }

        if (iconLocal != null)
        {
            iconLocal.spriteName = ownerCharacter.classData.lobbySpriteName;
        }

        // The table is indexed by level - 1, so level 1 reads entry 0. A negative entry with a
        // master level above 0 selects the max gauge; otherwise the normal gauge is used.
        int nextMaxExp = StaticDataManager.Instance.expTable.ExpTableList[(int)ownerCharacter.level - 1];
        if (nextMaxExp < 0 && (int)AccountManager.Instance.level > 0)  // MaxLevel over-ride
        {
            if (gaugeMaxExp)
            {
                gaugeMaxExp.SetActive(true);
                gaugeExpPBar = gaugeMaxExp.GetComponent<IncreaseprogressBar>();
                if (gaugeExp)
                {
                    gaugeExp.SetActive(false);
                }
            }
        }
        else
        {
            if (gaugeExp)
            {
                gaugeExp.SetActive(true);
                gaugeExpPBar = gaugeExp.GetComponent<IncreaseprogressBar>();
                if (gaugeMaxExp)
                {
                    gaugeMaxExp.SetActive(false);
                }
            }
        }

        // Set once at Start; UpdateAll does not revisit the awakening effects.
        gameObjAwakeningEffect.SetActive(ownerCharacter.isAwakened);
        gameObjSuperAwakeningEffect.SetActive(ownerCharacter.isSuperAwakened);
    }

    void Update()
    {
        if (!isUpdate)
            return;

        if (available)
        {
            UpdateAll();
        }
    }

    /// <summary>
    /// Unity's object-to-bool conversion makes this false when labelPlayerId is unassigned or
    /// destroyed, which stops Update from refreshing.
    /// </summary>
    public bool available
    {
        get
        {
            return(labelPlayerId);
        }
    }

    public bool IsUpdate
    {
        get
        {
            return isUpdate;
        }
        set
        {
            isUpdate = value;
        }
    }

    /// <summary>
    /// The first call runs at once because nextUpdate starts at 0. After that, each call subtracts
    /// the frame time until the interval has passed.
    /// </summary>
    public void UpdateAll()
    {
        // 주기적으로만 갱신 한다.
        if (nextUpdate > 0)
        {
            nextUpdate -= Time.deltaTime;
            return;
        }
        nextUpdate = updateInterval;

        CharInfo ownerCharacter = SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo;

        if (labelLevel != null)
        {
            labelLevel.text = ownerCharacter.level.ToString();
        }

        int nextMaxExp = StaticDataManager.Instance.expTable.ExpTableList[(int)ownerCharacter.level - 1];
        int exp = (int)ownerCharacter.exp;
        int masterLevel = (int)AccountManager.Instance.level;
        float gageValue;

        // With a negative level entry and a master level, the gauge switches to account
        // experience, e.g. 250 of 1000 gives 25; without a master level it is shown full at 100.
        // The zero checks stop the division from running with a zero divisor.
        if (nextMaxExp < 0) // MaxLevel over-ride
        {
            if (masterLevel > 0)
            {
                // The activeSelf check means the swap to the max gauge happens once and is not
                // redone on each refresh.
                if (gaugeMaxExp && !gaugeMaxExp.activeSelf)
                {
                    gaugeMaxExp.SetActive(true);
                    gaugeExpPBar = gaugeMaxExp.GetComponent<IncreaseprogressBar>();
                    if (gaugeExp)
                    {
                        gaugeExp.SetActive(false);
                    }
                }
                nextMaxExp = StaticDataManager.Instance.accountExpTable.ExpTableList[(int)AccountManager.Instance.level - 1];
                exp = (int)AccountManager.Instance.exp;
                gageValue = (exp == 0 || nextMaxExp == 0) ? 0 : ((float)exp / (float)nextMaxExp * 100);
            }
            else
            {
                gageValue = 100f;
            }
        }
        else
        {
             gageValue = (exp == 0 || nextMaxExp == 0) ? 0 : ((float)exp / (float)nextMaxExp * 100);
        }

        if (gaugeExpPBar != null)
        {
            gaugeExpPBar.OnSetGaugeValue(gageValue);
        }

        if(labelExp != null)
        {
            // Shows the experience still needed, computed as the table value minus current exp.
            labelExp.text = "EXP " + Locale.Locale.GetFormattedNumber((long)(nextMaxExp - exp));
        }

        if(labelExp2 != null)
        {
            // The percentage is floored for display, so 25.7 shows as 25%.
            labelExp2.text = System.Math.Floor(gageValue) + "%";
        }

        // The master level widget is shown only while the account level is above 0.
        if (characterMasterLevel != null)
        {
            if (masterLevel > 0)
            {
                if (!(characterMasterLevel.gameObject.activeSelf))
                {
                    characterMasterLevel.gameObject.SetActive(true);
                }

                characterMasterLevel.OnSetData("Master", masterLevel);
            }
            else
            {
                if (characterMasterLevel.gameObject.activeSelf)
                {
                    characterMasterLevel.gameObject.SetActive(false);
                }
            }
        }

        // power
        if (labelPower != null)
        {
            // In effect: always when not manual, and once per flag set when manual.
            if (!updatePowerDirectingManually || (updatePowerDirectingManually && updatePowerDirectingFlag))
            {
                updatePowerDirectingFlag = false;
                // The old text is kept to detect whether the formatted power actually changed.
                string tmp = labelPower.text;
                labelPower.text = string.Format(Locale.Locale.Localize("UI.Status.PowerValue"), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour< PlayerManager >.Instance.GetPower()));
                {
                    // A change counts only when the text differs, a baseline exists and the
                    // character's power differs from it, e.g. 1000 to 1200 shows a rise of 200.
                    if (tmp != labelPower.text && prevPower != 0 && prevPower != (int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power)
                    {
                        int diff = System.Convert.ToInt32(Mathf.Abs((int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power - prevPower));
                        UIPowerChangeDisplay.UI_OnShowPowerChange("Root Panel", (prevPower < (int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power), diff);
        
                        SingletonMonoBehaviour< PlayerManager >.Instance.UpdateGuideMission();
                        
                        //#각성
                        if (prevPower < (int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power)
                            SingletonMonoBehaviour< PlayerManager >.Instance.UpdateAwakeningMissionList(StaticData.AwakenMission.Condition.ConditionType.AchievePower, (int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power);
                        // AchieveStatus is reported with 1 on every detected change, rising or
                        // falling.
                        SingletonMonoBehaviour< PlayerManager >.Instance.UpdateAwakeningMissionList(StaticData.AwakenMission.Condition.ConditionType.AchieveStatus, 1);
        
                        SingletonMonoBehaviour< StaticDataManager >.Instance.StartCoroutine( SingletonMonoBehaviour< SystemManager >.Instance.ShowSystemMessage() );
                        
                        //# Guide Mission
                        GuideMissionModel missionModel = SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.currentGuidMission;
                        // A system message is added only for an unfinished guide mission whose
                        // first condition is CharacterPower and whose Max was above the previous
                        // power.
                        if (missionModel != null && !missionModel.isDone 
                            && missionModel.guideMission.CompleteCondition[0] is StaticData.GuideMissionCondition.CharacterPower 
                            && prevPower < missionModel.guideMission.CompleteCondition[0].Max)
                        {
                            SingletonMonoBehaviour< SystemManager >.Instance.AddSystemMessage(missionModel.guideMission.CompleteCondition[0].LocalizePrefix((int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power));
                            StartCoroutine(SingletonMonoBehaviour< SystemManager >.Instance.ShowSystemMessage());
                        }
                        
                        // The new power becomes the baseline for the next comparison.
                        prevPower = (int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power;
                    }
        
                    // Seeds the baseline from the first nonzero power, so the initial value never
                    // triggers a change popup.
                    if (prevPower == 0 && (int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power > 0)
                    {
                        prevPower = (int)SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.power;
                    }
                }
            }
        }
        // power

        infoComponents.RemoveAll(i => i is UnityEngine.Object && (UnityEngine.Object)i == null);
        // Just before this loop, destroyed widgets are pruned through Unity's overloaded == on the
        // cast to UnityEngine.Object; a plain interface null check would miss them.
        foreach (var info in infoComponents)
        {
            info.UpdateControl(ownerCharacter);
        }
    }

    /// <summary>
    /// There is no duplicate check, so a widget registered twice is updated twice per refresh.
    /// </summary>
    public void Regist(IPlayerInfo info)
    {
        infoComponents.Add(info);
    }

    public interface IPlayerInfo
    {
        void UpdateControl(CharInfo info);
    }

    public override void Init()
    {
        
    }

    /// <summary>
    /// Sets the gauge to current as a percentage of max, e.g. 30 of 120 gives 25, without touching
    /// the labels.
    /// </summary>
    public void OnSetExpGauge(float _max, float _current)
    {
        float gageValue = ((float)_current / (float)_max) * 100;
        if (gaugeExpPBar)
        {
            gaugeExpPBar.OnSetGaugeValue(gageValue);
        }
    }

    /// <summary>
    /// Does nothing until the highest character level reaches the shortcut level. It also does
    /// nothing while a team arena UI exists in a state other than NONE.
    /// </summary>
    public void ShowShortCutMenu()
    {
        // 약칭- ShortCut 메뉴.
        if (AccountManager.Instance.highestCharacterLevel < Constants.OPEN_SHORTCUT_LEVEL)
        {
            return;
        }

        if (SingletonMonoBehaviour<UITeamArenaStart>.IsInit == true)
        {
            if (SingletonMonoBehaviour<UITeamArenaStart>.Instance.currentState != UITeamArenaStart.TeamArenaState.NONE)
            {
                return;
            }
        }

        // The prefab is loaded and instantiated once, then reused on later calls.
        if (shortCutObject == null)
        {
            shortCutObject = Instantiate(Resources.Load("UI/ShortCut")) as GameObject;
            shortCutObject.transform.parent = this.transform;
            shortCutObject.transform.localPosition = new Vector3(0f, -90f, 0f);
            shortCutObject.transform.localScale = Vector3.one;
        }
        // Adds a sound controller if one is missing, so the click sound can play from this object.
        if ((this.gameObject.GetComponent<UISoundController>() == false))
        {
            this.gameObject.AddComponent<UISoundController>();
        }

        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
        shortCutObject.SetActive(true);
    }
}
