/*
 * Shop button for the level-up package. Awake writes the title with the package level and destroys
 * the button when the current time falls outside the window that starts at the saved
 * "LevelupPackage" timestamp. A click plays the button sound and asks LimitedPackageManager for
 * the level-up limited popup.
 */
using UnityEngine;
using System;

public class LevelupPackageButtonContents : MonoBehaviour
{
    public UILabel titleLabel;
    public UIGrid grid;
    
    void Awake()
    {
        titleLabel.text = String.Format(Locale.Locale.Localize("UI.Shop.Package.Contents5.Title"), PopupLevelupPackage.GetLevelUpPackageLevel());

        DateTime time = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<DateTime>("LevelupPackage");
        TimeSpan maxWaitTime = new TimeSpan(StaticData.Constants.LEVELUP_PACKAGE_REMAIN_HOUR, 0, 0);
        // Time left is the limit in hours minus the time elapsed since the stored timestamp.
        TimeSpan remainTime = maxWaitTime - (DateTime.Now - time);
        // With a 24-hour limit, a timestamp 30 hours old gives -6 hours and one 2 hours in the
        // future gives 26 hours; both destroy the button.
        if (remainTime.TotalHours > StaticData.Constants.LEVELUP_PACKAGE_REMAIN_HOUR || remainTime.TotalHours < 0)
        {
            DestroyImmediate(this.gameObject);
        }
    }

    void OnClick()
    {
        if (this.gameObject.GetComponent<UISoundController>() == null)
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
        SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventLevelup, true);
    }
}
