/*
 * Bridges game events to an Android Java plugin for Google Play service calls, and turns those
 * events into achievement and leaderboard submissions. Each bridge method gets the plugin's
 * singleton through its static getInstance and makes one call on it. It then disposes the Java
 * references when the using blocks end. Init hands the plugin the current Unity activity. The
 * On... event methods scan the static achievement table and check each row's args against static
 * game data. They submit the row's id with value 0 whenever the condition holds, so repeated
 * events resubmit. UpdatePower sends a score to one fixed leaderboard.
 */
using UnityEngine;
using StaticData;
using System.Collections.Generic;

public class GooglePlayManager : SingletonMonoBehaviour<GooglePlayManager>
{
    /// <summary>
    /// Sent to the plugin as nType: UpdatePower submits with this value, while every achievement
    /// check submits with BOARD_TYPE_ACHIEVEMENT and a value of 0.
    /// </summary>
    public static readonly int BOARD_TYPE_LEADERBOARD = 1;
    public static readonly int BOARD_TYPE_ACHIEVEMENT = 2;
    /// <summary>
    /// Leaderboard id that UpdatePower submits scores to.
    /// </summary>
    private static readonly string RANKING_ID = "YOUR_LEADERBOARD_ID";

	public override void Init()
	{
        // Keeps this object, and with it the OnApplicationPause handling, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
        // Passes the Unity activity to the plugin as soon as the manager is set up.
        Instance.InitGooglePlayServiceActivity();
	}

    public void InitGooglePlayServiceActivity()
    {
        // The plugin object is fetched again from the Java side on every call rather than cached;
        // each using block releases its Java reference when it closes, innermost first.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    // currentActivity is the static field Unity's player class exposes for the
                    // running Android activity.
                    using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("InitGooglePlayServiceActivity", activity, null);
                    }
                }
            }
        }
    }

    public void setGooglePlayServiceConnect()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("setGooglePlayServiceConnect");
            }
        }
    }

    public void setGooglePlayServiceDisconnect()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("setGooglePlayServiceDisconnect");
            }
        }
    }

    public void setGooglePlayServiceLogged(bool log)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("setGoolPlayServiceLogged", log);
            }
        }
    }

    public bool getGooglePlayServiceSigned()
    {
        bool signed = false;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                signed = jo.Call<bool>("getGooglePlayServiceSigned");
            }
        }

        return signed;
    }

    public bool getVideoOverlayStatus()
    {
        bool status = false;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                status = jo.Call<bool>("getVideoOverlayStatus");
            }
        }

        return status;
    }

    public void setGooglePlayServiceSignOut()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("setGooglePlayServiceSignOut");
            }
        }
    }

    /// <summary>
    /// strID defaults to an empty string when the caller names no board.
    /// </summary>
    public void showGooglePlayServiceBoard(int nType, string strID = "")
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("showGooglePlayServiceBoard", nType, strID);
            }
        }
    }

    /// <summary>
    /// Single path for all submissions: achievement checks call it with an achievement id and value
    /// 0, UpdatePower with the leaderboard id and the power as a long.
    /// </summary>
    public void setGooglePlayServiceSubmit(int nType, string strID, long value)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("setGooglePlayServiceSubmit", nType, strID, value);
            }
        }
    }

    /// <summary>
    /// Submits every CLASS_LEVELUP achievement whose args[0] names classType and whose args[1]
    /// level has been reached. Example: a row with args[1] "30" submits at playerLevel 30 or 31 but
    /// not at 29.
    /// </summary>
    public void OnLevelUp(StaticData.ClassData.ClassType classType, int playerLevel)
    {
        foreach (var ach in StaticDataManager.Instance.googleAchivementInfo.table)
        {
            if (ach.type == GoogleAchievementTable.GoogleAchievementItem.AchievementType.CLASS_LEVELUP)
            {
                // Enum.Parse and int.Parse run on each CLASS_LEVELUP row before the class
                // comparison, so a malformed row throws even when it belongs to another class.
                StaticData.ClassData.ClassType type = (StaticData.ClassData.ClassType)System.Enum.Parse(typeof(StaticData.ClassData.ClassType)
                                                                       , ach.args[0]);
                int maxLevel = int.Parse(ach.args[1]);
                if (classType == type)
                {
                    if (playerLevel >= maxLevel)
                    {
                        setGooglePlayServiceSubmit(BOARD_TYPE_ACHIEVEMENT, ach.id, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each EPISODE_CLEAR achievement, args[0] is an episode id. The achievement is submitted
    /// only when every stage in that episode has a license entry and passes IsStageAllClear. An
    /// episode with no stages counts as cleared.
    /// </summary>
    public void OnStageClear(Dictionary<string, StageLicense> stageLicenseList)
    {
        foreach (var ach in StaticDataManager.Instance.googleAchivementInfo.table)
        {
            if (ach.type == GoogleAchievementTable.GoogleAchievementItem.AchievementType.EPISODE_CLEAR)
            {
                string episodeId = ach.args[0];
                bool allClear = true;
                foreach (string stageId in StaticDataManager.Instance.episodeInfo[episodeId].stageList)
                {
                    //클리어한 스테이지가 없을때
                    if (!stageLicenseList.ContainsKey(stageId) || !IsStageAllClear(stageLicenseList[stageId]))
                    {
                        // A missing license or any uncleared difficulty ends the scan of this
                        // episode at the first such stage.
                        allClear = false;
                        break;
                    }
                }

                if(allClear)
                {
                    setGooglePlayServiceSubmit(BOARD_TYPE_ACHIEVEMENT, ach.id, 0);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only if every difficulty listed for the stage in static data has its matching
    /// clear flag set; a difficulty type outside the four handled ones returns false. Example: a
    /// list of EASY and NORMAL with clearEasy true and clearNormal false gives false. An empty list
    /// gives true.
    /// </summary>
    private bool IsStageAllClear(StageLicense license)
    {
        foreach (var type in StaticDataManager.Instance.stageInfo[license.stageId].stageDifficultyList)
        {
            switch (type)
            {
                case StageData.StageDifficultyType.EASY:
                    if (!license.clearEasy) return false;
                    break;
                case StageData.StageDifficultyType.NORMAL:
                    if (!license.clearNormal) return false;
                    break;
                case StageData.StageDifficultyType.HARD:
                    if (!license.clearHard) return false;
                    break;
                case StageData.StageDifficultyType.HELL:
                    if (!license.clearHell) return false;
                    break;
                default:
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The item is looked up once. Each EQUIP_ENHANCE_MAX row names a grade in args[0]; when it
    /// matches the item's grade, the cap comes from itemEnhancementLimit keyed by the grade's enum
    /// name. Example: a cap of 15 submits at enhanceLevel 15 or higher.
    /// </summary>
    public void OnEquipmentEnhance(string itemId, int enhanceLevel)
    {
        ItemData itemData = StaticDataManager.Instance.itemInfo[itemId];
        foreach (var ach in StaticDataManager.Instance.googleAchivementInfo.table)
        {
            if (ach.type == GoogleAchievementTable.GoogleAchievementItem.AchievementType.EQUIP_ENHANCE_MAX)
            {
                StaticData.ItemData.ItemGrade grade = (StaticData.ItemData.ItemGrade)System.Enum.Parse(typeof(StaticData.ItemData.ItemGrade)
                                                                                                , ach.args[0]);

                if (itemData.Grade == grade)
                {
                    int gradeMaxLevel = StaticDataManager.Instance.itemEnhancementLimit[grade.ToString()].EnhancementLimit;
                    if (enhanceLevel >= gradeMaxLevel)
                    {
                        setGooglePlayServiceSubmit(BOARD_TYPE_ACHIEVEMENT, ach.id, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other checks, SOCKET_ENHANCE_MAX rows use no args. Every such row is submitted
    /// once a SOCKET-part item reaches the last index of EnhanceValuePerLevel. Example: 11 entries
    /// make the threshold 10.
    /// </summary>
    public void OnSocketEnhance(string itemId, int enhanceLevel)
    {
        ItemData itemData = StaticDataManager.Instance.itemInfo[itemId];
        foreach (var ach in StaticDataManager.Instance.googleAchivementInfo.table)
        {
            if (ach.type == GoogleAchievementTable.GoogleAchievementItem.AchievementType.SOCKET_ENHANCE_MAX)
            {
                if (itemData.EquipInfo.Part == ItemData.Equip.PartType.SOCKET)
                {
                    if (enhanceLevel >= StaticDataManager.Instance.socketEnhanceTable.EnhanceValuePerLevel.Count - 1)
                    {
                        setGooglePlayServiceSubmit(BOARD_TYPE_ACHIEVEMENT, ach.id, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The class's skill table is keyed by classType's enum name. For a SKILL_MASTER row whose
    /// args[0] names that class, every skill in the table must appear in learnedSkillList at a
    /// level of at least skillInfoPerLevelList.Length, and one missing or lower skill stops the
    /// check. Example: a skill with 5 per-level entries needs skillLevel 5.
    /// </summary>
    public void OnLearnSkill(StaticData.ClassData.ClassType classType, List<CharInfo.Skill> learnedSkillList)
    {
        var skillTable = StaticDataManager.Instance.skill[classType.ToString()];

        foreach (var ach in StaticDataManager.Instance.googleAchivementInfo.table)
        {
            if (ach.type == GoogleAchievementTable.GoogleAchievementItem.AchievementType.SKILL_MASTER)
            {
                StaticData.ClassData.ClassType type = (StaticData.ClassData.ClassType)System.Enum.Parse(typeof(StaticData.ClassData.ClassType)
                                                                       , ach.args[0]);
                if (classType == type)
                {
                    //각 성좌의 모든 스킬 레벨이 최대이면 업적달성!
                    bool allMaxLevel = true;
                    foreach (var skill in skillTable.values)
                    {
                        //오너 클래스가 스킬 리스트에서 없거나 레벨이 스킬 맥스 레벨보다 낮을 때
                        var learn = learnedSkillList.Find(obj => obj.skillId == skill.id);
                        if (learn == null || learn.skillLevel < skill.skillInfoPerLevelList.Length)
                        {
                            allMaxLevel = false;
                            break;
                        }
                    }

                    if(allMaxLevel)
                    {
                        setGooglePlayServiceSubmit(BOARD_TYPE_ACHIEVEMENT, ach.id, 0);
                    }

                }
            }
        }
    }

    /// <summary>
    /// The top VIP level is taken as the Level of the last entry in VipDataList, and only an exact
    /// match submits; a vipLevel above it does not.
    /// </summary>
    public void OnVipLevelUp(int vipLevel)
    {
        foreach (var ach in StaticDataManager.Instance.googleAchivementInfo.table)
        {
            if (ach.type == GoogleAchievementTable.GoogleAchievementItem.AchievementType.VIP_MAX)
            {
                List<VipData> vipList = StaticDataManager.Instance.vipStaticData.VipDataList;
                if (vipList[vipList.Count - 1].Level == vipLevel)
                {
                    setGooglePlayServiceSubmit(BOARD_TYPE_ACHIEVEMENT, ach.id, 0);
                }
            }
        }
    }

    /// <summary>
    /// The int power is widened to long for the submit call.
    /// </summary>
    public void UpdatePower(int power)
    {
        setGooglePlayServiceSubmit(BOARD_TYPE_LEADERBOARD
                                   , RANKING_ID
                                   , power);
    }

    /// <summary>
    /// Recording goes through the plugin's video overlay; getVideoOverlayStatus reports its state
    /// for OnApplicationPause.
    /// </summary>
    public void StartGameVideoRecording()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("showVideoOverlay");
            }
        }
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background, and if the overlay is active
    /// the plugin is disconnected. Nothing here reconnects on resume.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && getVideoOverlayStatus())
        {
            setGooglePlayServiceDisconnect();
        }
    }

    /// <summary>
    /// The value is returned from inside the using blocks, and both Java references are still
    /// released on exit.
    /// </summary>
    public bool isConnecting()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                return jo.Call<bool>("isConnecting");
            }
        }
    }

    public bool isNotifyed()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                return jo.Call<bool>("isNotifyed");
            }
        }
    }
}
