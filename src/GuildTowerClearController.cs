/*
 * Fills the guild tower result panel from a ResultModel: the clear or fail banner, the boss HP
 * gauge, the tower name with its floor, the remaining time, the damage figures, the battles left
 * and the GSP. On a clear, touching the screen returns to the guild tower scene. On a fail it
 * shows a knowhow popup holding a back-reference to this controller, and OnClosed loads the same
 * scene.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class GuildTowerClearController : MonoBehaviour
{
    public PopupKnowhow PopupKnowhow;

    public GameObject clear;
	public GameObject fail;

    public UILabel labelTowerFloor;
    public UILabel labelBossName;
    public UILabel labelRemainTime;
    public UILabel labeBossDamage;
    public UILabel labeTotallDamage;
    public UILabel labelBattleCount;
    public UILabel labelGsp;

    public IncreaseprogressBar bossGauge;
    private bool isClear;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}


    public void Init(bool _isClear, UIGuildTowerInGameManager.ResultModel _resultModel)
    {
        // Hides any popup left from an earlier result before the panel is shown again.
        if (this.PopupKnowhow != null)
            this.PopupKnowhow.Hide();

        gameObject.SetActive(true);

        labelTowerFloor.text = string.Empty;

        isClear = _isClear;

        clear.SetActive(_isClear);
        fail.SetActive(!_isClear);

        // A negative remaining HP is clamped to 0 so the gauge never goes below empty.
        bossGauge.OnSetGauege(_resultModel.RemainHP < 0 ? 0 : _resultModel.RemainHP, _resultModel.TotalHP, true);

        StringBuilder builder = new StringBuilder();

        StaticData.GuildTowerData guildTower = StaticData.StaticDataManager.Instance.guildTowerData[StageManager.Instance.CurrentStageID];

        // guildTowerFloor is 1-based, so floor 1 reads FloorList[0].
        StaticData.GuildTowerFloorData floorInfo = guildTower.FloorList[StageManager.Instance.guildTowerFloor - 1];
        builder.Remove(0, builder.Length);
        builder.Append(guildTower.Name.Localize());
        builder.Append(" ");
        builder.Append(string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), StageManager.Instance.guildTowerFloor));
        labelTowerFloor.text = builder.ToString();

        labelBossName.text = _resultModel.BossName;

        // A zero or negative remaining time shows 00:00:00. Otherwise days are folded into hours,
        // so 1 day 2 h 5 min 9 s shows as "26:05:09".
        if (_resultModel.RemainTime.TotalSeconds <= 0)
            labelRemainTime.text = string.Format("{0}{1}", Locale.Locale.Localize("UI.MailContents.limitTime"), "00:00:00");
        else
        {
            builder.Length = 0;
            builder.Append((_resultModel.RemainTime.Days * 24 + _resultModel.RemainTime.Hours).ToString("D2"));
            builder.Append(":");
            builder.Append(_resultModel.RemainTime.Minutes.ToString("D2"));
            builder.Append(":");
            builder.Append(_resultModel.RemainTime.Seconds.ToString("D2"));
            labelRemainTime.text = string.Format("{0}{1}", Locale.Locale.Localize("UI.MailContents.limitTime"), builder.ToString());
        }

        labeBossDamage.text = Locale.Locale.GetFormattedNumber(_resultModel.BossDamage);
        labeTotallDamage.text = Locale.Locale.GetFormattedNumber(_resultModel.TotalDamage);

        // Shows the battles left out of the maximum, so a maximum of 3 with 1 used shows "2 / 3".
        labelBattleCount.text = string.Format("{0} / {1}", (StaticData.Constants.GUILD_TOWER_COUNT_MAX - _resultModel.BattleCount).ToString(), StaticData.Constants.GUILD_TOWER_COUNT_MAX.ToString());

        labelGsp.text = _resultModel.Gsp.ToString();
    }

    private void OnTouchScreen(GameObject _go)
    {
        gameObject.SetActive(false);

		if(isClear)
		{
            SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILDTOWER, StageManager.Instance.CurrentStageID);
		}
		else
		{
            // The popup is created lazily on the first touch after a failure and then reused.
            if (this.PopupKnowhow == null)
                this.PopupKnowhow = PopupKnowhow.CreateKnowhowPopup(global::PopupKnowhow.HelpType.Stage).GetComponent<PopupKnowhow>();

            if(PopupKnowhow != null)
            {
                this.PopupKnowhow.GuildTowerClearController = this;
                this.PopupKnowhow.Show();
            }
		}
    }

    public void OnClosed()
    {
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILDTOWER, StageManager.Instance.CurrentStageID);
    }
}
