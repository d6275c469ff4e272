/*
 * Package list in the shop. Enabling it runs the grow-up package check and shows maoCoinInfo;
 * disabling it hides maoCoinInfo. DestroyLevelupPackage removes the level-up button and re-lays
 * out the grid.
 */
using UnityEngine;

public class PackageListController : MonoBehaviour
{
    public bool isNew;

    public UIGrid grid;

    public LevelupPackageButtonContents levelupPackage;
    public GameObject growupPackage;
    public GameObject powerupPackage;
    public UILabel powerupPackageTitle;

    public GameObject maoCoinInfo;

    void OnEnable()
    {
        chekcGrowupPackage();
        maoCoinInfo.SetActive(true);
    }

    void OnDisable()
    {
        maoCoinInfo.SetActive(false);
    }

    public void DestroyLevelupPackage()
    {
        if (levelupPackage != null)
        {
            // The grid is repositioned after the immediate destroy so the remaining buttons close
            // the gap.
            DestroyImmediate(levelupPackage.gameObject);
            grid.Reposition();
        }
    }

    public void chekcGrowupPackage()
    {
        // An index of 0 or less keeps growupPackage. An index of 1 or 2 also shows the power-up
        // button with that index in its title and stores the index in UIShopManager, if the button
        // is not already active. Any positive index destroys growupPackage.
        int growupPackageIndex = PopupEventGrowupATKPower.findPopIdx();
        if (growupPackageIndex > 0)
        {
            if (growupPackageIndex < 3 && !powerupPackage.activeSelf)
            { 
                powerupPackage.SetActive(true);
                powerupPackage.transform.parent = this.transform;
                powerupPackage.transform.localPosition = Vector3.zero;
                powerupPackageTitle.text = string.Format(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER.Title"), growupPackageIndex);
                SingletonMonoBehaviour<UIShopManager>.Instance.AtkPowerPackageIndex = growupPackageIndex;
            }
            DestroyImmediate(growupPackage);
        }
    }
}
