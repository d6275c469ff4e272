/*
 * Shows one guild tower entry in a list: its icon, localized name, best cleared floor, a lock when
 * the guild's level is below the tower's opening level, and a guardian countdown while a guardian
 * is up. OnSetData fills the entry from a GuildTowerModel. Given null, it uses the TowerType named
 * by Index instead. It hands the remaining time to a GuildTowerTimerController on the same object,
 * which calls OnEndBossTime back when the time runs out. OnEnemyTowerSetData is a lighter fill
 * that sets only the icon, name and floor. A click forwards info to UIGuildTowerManager unless the
 * entry is inactive or locked.
 */
using System;
using System.Text;
using UnityEngine;
using KritikaMobile.Network.Model;

public class GuildTowerListIcon : MonoBehaviour
{
    /// <summary>
    /// Position in UIGuildTowerManager.TowerType; its enum name is the key into guildTowerData and,
    /// for null data, also the tower id, sprite name and locale key.
    /// </summary>
    public int Index;
    public bool IsActive = true;
    public UISprite type;
    public GameObject iconBoss;
    public UISprite iconBossBg;
    public GameObject iconLock;
    public UILabel labelTowerFloor;
    public UILabel labelTowerName;
    public UILabel labelTimer;

    /// <summary>
    /// Model last given to OnSetData; after a null call it holds a placeholder, so OnClick passes a
    /// model rather than null. A floor of -1 means no guardian is up.
    /// </summary>
    public GuildTowerModel info;

    private string towerId;
    /// <summary>
    /// Reused for sprite and locale keys; each use resets Length to 0 first.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    public string TowerId
    {
        get { return towerId; }
        set { towerId = value; }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnSetData(GuildTowerModel _info)
    {
        info = _info;

        // Opening level looked up from the Index-derived name; the non-null branch replaces it
        // with the value for the model's own tower id.
        int towerOpenLevel = global::StaticData.StaticDataManager.Instance.guildTowerData[Enum.GetName(typeof(UIGuildTowerManager.TowerType), Index).ToString()].OpenGuildLevel;

        int towerFloor;
        string lblText;

        if (info == null)
        {
            towerId = Enum.GetName(typeof(UIGuildTowerManager.TowerType), Index).ToString();
            towerFloor = -1;
            lblText = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"),
                                (towerFloor == -1 ? "--" : towerFloor.ToString()));

            type.spriteName = "icon_"+Enum.GetName(typeof(UIGuildTowerManager.TowerType), Index).ToString();

            builder.Length = 0;
            builder.Append("UI.");
            builder.Append(Enum.GetName(typeof(UIGuildTowerManager.TowerType), Index));
            builder.Append(".Name");
            labelTowerName.text = Locale.Locale.Localize(builder.ToString());

            // Placeholder with no guardian (floor -1) and nothing cleared, kept so later calls and
            // clicks have a model to work with.
            var guildTower = new GuildTowerModel();
            guildTower.strTowerId = towerId;
            guildTower.finishFloor = 0;
            guildTower.floor = -1;

            info = guildTower;
        }
        else
        {
            towerId = info.strTowerId;
            // A negative finishFloor counts as 0, and 0 shows "--"; finishFloor 5 shows 5.
            towerFloor = ((info.finishFloor < 0) ? 0 : info.finishFloor);

            lblText = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"),
                                (towerFloor == 0 ? "--" : towerFloor.ToString()));

            builder.Length = 0;
            builder.Append("icon_");
            builder.Append(towerId);
            type.spriteName = builder.ToString();

            builder.Length = 0;
            builder.Append("UI.");
            builder.Append(towerId);
            builder.Append(".Name");
            labelTowerName.text = Locale.Locale.Localize(builder.ToString());

            towerOpenLevel = global::StaticData.StaticDataManager.Instance.guildTowerData[towerId].OpenGuildLevel;
        }

        if (iconLock != null)
        {
            // Locked while the tower's opening level is above the guild level, e.g. opening level
            // 5 with guild level 3.
            iconLock.SetActive(towerOpenLevel > global::UIGuildTowerManager.Instance.myGuildLevel);
        }

        if (labelTowerFloor != null)
        {
            // Locked entries show the required level in red ([ff2b2b]); open ones show the floor
            // text in yellow ([f1e341]), using NGUI color tags.
            labelTowerFloor.text = (iconLock.activeSelf ? "[ff2b2b]" : "[f1e341]") + (iconLock.activeSelf ?
                string.Format(Locale.Locale.Localize("UI.Common.Level"), towerOpenLevel.ToString()) : lblText);
        }

        // A locked tower shows no guardian icon or timer.
        if (iconLock.activeSelf == true)
            return;

        if (iconBoss != null)
            iconBoss.SetActive(info.floor != -1);

        if (iconBoss != null && iconBoss.activeSelf == true)
        {
            // FloorList is indexed from 0 while floor counts from 1, so floor 3 reads
            // FloorList[2].
            TimeSpan tsRemainTime = GuildTowerInfo.RemainTime(info.battleTime, global::StaticData.StaticDataManager.Instance.guildTowerData[towerId].FloorList[info.floor - 1].BuildTowerTime);
            // Time already past: the guardian state is cleared here instead of starting the timer.
            if (tsRemainTime.TotalSeconds < 0.0f)
            {
                info.floor = -1;

                if (iconBoss != null && iconBoss.activeSelf == true)
                {
                    iconBoss.SetActive(false);
                }
            }
            else
            {
                // The timer component on this object counts down and calls OnEndBossTime when it
                // reaches zero.
                this.gameObject.GetComponent<GuildTowerTimerController>().SetTimer(tsRemainTime);

                // When the guardian sits on the highest cleared floor, the "01" sprites and a
                // yellow-to-orange gradient are used; otherwise orange-to-red.
                iconBoss.GetComponent<UISprite>().spriteName = ((info.finishFloor == _info.floor) ? "icon_guard01" : "icon_guard");
                iconBossBg.spriteName = ((info.finishFloor == _info.floor) ? "bg_guardiantime01" : "bg_guardiantime");

                labelTimer.gradientTop = (info.finishFloor == _info.floor) ? new Color32(241, 234, 6, 255) : new Color32(255, 111, 0, 255);
                labelTimer.gradientBottom = (info.finishFloor == _info.floor) ? new Color32(242, 132, 6, 255) : new Color32(220, 0, 0, 255);
            }
        }
    }

    /// <summary>
    /// Called by GuildTowerTimerController when its countdown ends; clears the guardian so a later
    /// refresh does not show it again.
    /// </summary>
    public void OnEndBossTime()
    {
        if (info == null)
            return;

        info.floor = -1;

        if (iconBoss != null && iconBoss.activeSelf == true)
            iconBoss.SetActive(false);
    }

    /// <summary>
    /// Pads to two digits: 7 becomes "07", 12 stays "12".
    /// </summary>
    string GetAddZero(int _num)
    {
        if (_num < 10)
            return "0" + _num.ToString();
        else
            return _num.ToString();
    }

    public void OnEnemyTowerSetData(string _towerId, int _towerFloor)
    {
        TowerId = _towerId.ToString();

        builder.Length = 0;
        builder.Append("icon_");
        builder.Append(TowerId);
        type.spriteName = builder.ToString();

        builder.Length = 0;
        builder.Append("UI.");
        builder.Append(TowerId);
        builder.Append(".Name");
        labelTowerName.text = Locale.Locale.Localize(builder.ToString());

        // A negative floor leaves labelTowerFloor as it was; floor 0 shows "--".
        if (_towerFloor < 0)
            return;

        int towerFloor = (_towerFloor < 0) ? 0 : _towerFloor;

        var lblText = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), (towerFloor == 0 ? "--" : towerFloor.ToString()));
        labelTowerFloor.text = lblText;
    }

    void OnClick()
    {
        if (IsActive == false)
            return;

        // Adds the sound component on first click; the click sound plays for locked entries too,
        // before the lock check returns.
        if (!this.gameObject.GetComponent<UISoundController>())
            this.gameObject.AddComponent<UISoundController>();

        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        if (iconLock.activeSelf == true)
            return;

        UIGuildTowerManager.Instance.OnClickGuildTowerList(info);
    }
}
