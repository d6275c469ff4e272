/*
 * Fills one row of the guild war defender list from a GuildWarDefenderModel, or blanks and hides
 * every part of the row when given null. OnSetData keeps the model in info, and OnClick later
 * hands that same model to UIGuildTowerManager. Selection is allowed only when the server day is
 * not Sunday; on Sunday a message popup is shown instead.
 */
using System;
using LitJson;
using Locale;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class GuildWarMemberListContents : MonoBehaviour
{
    public UILabel labelPowerIndex;
    public UILabel labelLevel;
    public UILabel labelHpPercent;
    public UILabel labelName;
    public UILabel labelPowerValue;
    public UILabel labelAttackedCount;
    public UISprite iconClassType;
    public GameObject iconHpGauge;
    public GameObject iconDie;
    public GameObject awakeningEffect;
    public GameObject superAwakeningEffect;
    public GuildWarDefenderModel info;

    private int index;

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    void Start ()
    {
    }
	
	void Update ()
    {
	}

    public void OnSetData(GuildWarDefenderModel _info)
    {
        info = _info; 
        if(info == null)
        { 
            labelPowerIndex.text = string.Empty;
            labelHpPercent.text = string.Empty;
            labelLevel.text = string.Empty;
            labelName.text = string.Empty;
            labelPowerValue.text = string.Empty;
            labelAttackedCount.gameObject.SetActive(false);
            iconClassType.gameObject.SetActive(false);
            iconHpGauge.SetActive(false);
            iconDie.SetActive(false);
            awakeningEffect.SetActive(false);
            superAwakeningEffect.SetActive(false);
        }
        else 
        {
            // The model's number is zero-based, so a defender with number 0 is shown as 1.
            labelPowerIndex.text = (info.number + 1).ToString();
            labelName.text = info.name.ToString();
            labelPowerValue.text = Locale.Locale.GetFormattedNumber(info.power);

            iconClassType.gameObject.SetActive(true);
            ClassData.ClassType type = (ClassData.ClassType)info.classType;
            // The class icon and both awakening effects come from the ClassInfo entry keyed by the
            // enum name of the numeric class type.
            iconClassType.spriteName = StaticDataManager.Instance.ClassInfo[type.ToString()].friendSpriteName;
            awakeningEffect.SetActive(StaticDataManager.Instance.ClassInfo[type.ToString()].isAwakened);
            superAwakeningEffect.SetActive(StaticDataManager.Instance.ClassInfo[type.ToString()].isSuperAwakened);

            labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), info.level.ToString());
            // The remaining HP rate runs from 0 to 1 and is shown as a floored whole percent. A
            // small positive rate below 0.01 is raised to 1, so a living defender never reads 0.
            // For example, 0.005 shows 1 and 0.257 shows 25.
            int hp = info.remainHpRate > 0f && info.remainHpRate < 0.01f ? 1 : Mathf.FloorToInt(info.remainHpRate * 100);
            labelHpPercent.text = hp.ToString();
            iconHpGauge.SetActive(true);
            // The gauge is stretched on x only by the raw rate, so 0.5 draws a half-width bar.
            iconHpGauge.transform.localScale = new Vector3(info.remainHpRate, 1, 1);

            // 이긴 횟수
            labelAttackedCount.gameObject.SetActive(info.defenseWon > 0);
            // The win count text is written only when the label is shown, which is when the count
            // is above zero.
            if(labelAttackedCount.gameObject.activeSelf)
            {
                labelAttackedCount.text = info.defenseWon.ToString();
            }
            // The death icon appears once the rate is zero or below.
            iconDie.SetActive(info.remainHpRate <= 0f);
        }
    }

    private void OnClick()
    {
        // The sound controller is added on the first click and reused after that.
        if(!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // 일요일(0)을 제외
        if(TimeUtil.GetServerTime(AccountManager.Instance.timezoneRawOffset).DayOfWeek != DayOfWeek.Sunday)
        {
            // Reached only when the server-time day is not Sunday.
            UIGuildTowerManager.Instance.OnSelectGuildWarMember(info);
        }
        else 
        {
            // On Sunday the member is not selected and an error popup is shown instead.
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildTower.Error.NotExistGuildWarMember"), 100);
        }
    }
}
