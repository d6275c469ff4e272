/*
 * Runs the attack-power growth reward popup for two packages. Init reads each package's reward
 * thresholds from static data and picks the package to show: the shop's stored index if nonzero,
 * otherwise findPopIdx. getDatas then decodes the character's claim state, and makeList builds or
 * refreshes nine reward rows. Rows call ClickReceive, which sends one reward request at a time.
 * The reply replaces the character's package model and reruns getDatas and makeList. popupIndex 1
 * and 2 select a package, while 0 and 3 hide the popup and skip the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;

using UnityEngine;

public class PopupEventGrowupATKPower : PopupEventLimited
{
    public UIScrollView ScrollList;
    public GameObject PrefabItem;
    public UIGrid ScrollGrid;

    public UILabel SubTitleLabel;
    public UILabel BottomLabel;

	/// <summary>
	/// Row 0 of each package needs no threshold, so powerArr holds the thresholds for rows 1 to 8.
	/// enhanceArr and itemCountArr give per-row values for all nine rows, with the first index
	/// being package 1 or package 2.
	/// </summary>
	int[][] powerArr = new int[][] {new int[]{}, new int[]{}};
	int[][] enhanceArr = new int[][] {new int[] {0,  0, 0, 9, 0, 0, 9, 0, 0}, new int[] {0, 0, 0, 0, 0, 0, 10, 0, 0} };
	int[][] itemCountArr = new int[][] { new int[] {0, 10, 18, 1, 1, 6, 1, 1, 2000}, new int[] {0, 1, 10, 2000, 3, 130, 1, 10, 3000} };

	string descStr = "UI.EventCustomized.CUSTOMIZED_GROWUPPOWER{0}.Desc";
	string titleStr = "UI.EventCustomized.CUSTOMIZED_GROWUPPOWER.Title";
	string subTitleStr = "UI.EventCustomized.CUSTOMIZED_GROWUPPOWER{0}.Title2";

    List<int> receiveVals;
    List<GameObject> items;
    bool isItemMaked;
    bool isProduct; 
    bool rewardReceiving;

    int receivePower;
    /// <summary>
    /// This is nine decimal digits of 1. The claim state keeps one digit per reward row, so this
    /// value means all nine digits are set.
    /// </summary>
    const int POWERUP_PACKAGE_ALL_RECEIVED = 111111111;

    public override void Init()
    {
        popupState = LimitedPackageManager.LimitedPackageType.EventGrowupATKPower;
        base.Init();

        var pack1RewardItems = StaticDataManager.Instance.customPackageData.CompleteRewards.Find(obj => obj.Id == "PowerUpPackage1").RewardItems;
        var period1Upgrades = new Dictionary<int, StaticData.CustomPackageData.RewardItem>();
        foreach (var item in pack1RewardItems)
        {
            // Entries with a zero condition count are skipped, and only the first entry for each
            // count is kept. The keys therefore become this package's distinct power thresholds.
            if (item.completeCondition.Count == 0 || period1Upgrades.ContainsKey(item.completeCondition.Count))
                continue;
            period1Upgrades.Add(item.completeCondition.Count, item);
        }

        var pack2RewardItems = StaticDataManager.Instance.customPackageData.CompleteRewards.Find(obj => obj.Id == "PowerUpPackage2").RewardItems;
        var period2Upgrades = new Dictionary<int, StaticData.CustomPackageData.RewardItem>();
        foreach (var item in pack2RewardItems)
        {
            if (item.completeCondition.Count == 0 || period2Upgrades.ContainsKey(item.completeCondition.Count))
                continue;
            period2Upgrades.Add(item.completeCondition.Count, item);
        }

        this.powerArr[0] = period1Upgrades.Keys.ToArray();
        this.powerArr[1] = period2Upgrades.Keys.ToArray();

		// A nonzero index stored in the shop manager is used in place of the computed one.
		if(SingletonMonoBehaviour<UIShopManager>.IsInit && SingletonMonoBehaviour<UIShopManager>.Instance.AtkPowerPackageIndex != 0)
			popupIndex = SingletonMonoBehaviour<UIShopManager>.Instance.AtkPowerPackageIndex;
		else
			popupIndex = findPopIdx();
		getDatas();
		makeList();
    }

	[NonSerialized]
	public int popupIndex;
	PowerUpPackageInfoModel[] model;
	
	void getDatas()
	{
		receiveVals = new List<int>();

		model = new PowerUpPackageInfoModel[]{SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpPackageInfoModel1, SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpPackageInfoModel2};

		// Hide returns before the product list, claim state and labels are touched, so receiveVals
		// stays empty for these indexes.
		if(popupIndex == 0 || popupIndex == 3)
		{
			Hide();
			return;
		}
		
		if(popupIndex == 1)
		{
			SetProductList(StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_POWERUP_PACKAGE1);
		}
		else if(popupIndex == 2)
		{
			SetProductList(StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_POWERUP_PACKAGE2);
		}
		isProduct = model[popupIndex-1].product == 1;
		listButtons[0].gameObject.SetActive(!isProduct);

		int powerUpPackageInfo = model[popupIndex - 1].powerUpPackageInfo;

        // Splits the state into nine decimal digits from the highest place, so row i gets digit i.
        // For example, 110000000 gives 1,1,0,0,0,0,0,0,0.
        for (int i = 0; i < 9; i++)
        {
            var pow = (int)Mathf.Pow(10, 8 - i);
            receiveVals.Add(powerUpPackageInfo / pow);
            powerUpPackageInfo = powerUpPackageInfo % pow;
        }

        string titleString = string.Format(Locale.Locale.Localize(titleStr), popupIndex);
        TitleLabel.text = titleString;

        BottomLabel.text = Locale.Locale.Localize(string.Format(descStr, popupIndex));
        SubTitleLabel.text = Locale.Locale.Localize(string.Format(subTitleStr, popupIndex));
	}

	public static int findPopIdx()
	{
		int atkPower = SingletonMonoBehaviour<PlayerManager>.Instance.GetPower();

		// if lv < 70, can't use this package
		if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level < 70)
			return 0;
		
		// 127 and 255 are seven and eight set bits, the full normal and special masks of the
		// level-up package. This popup is not offered until all normal rewards are set, and, when
		// the level-up package was bought, all special ones too.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.levelUpPackageInfoModel.normalRewardInfo != 127 ||
		    (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.levelUpPackageInfoModel.product == 1 && 
		 	SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.levelUpPackageInfoModel.specialRewardInfo != 255))
		{
			return 0;
		}

		var model = new[]{SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpPackageInfoModel1, SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpPackageInfoModel2};

		// if bought first, show first popup
		if (model[0].product == 1 && model[0].powerUpPackageInfo != POWERUP_PACKAGE_ALL_RECEIVED)
			return 1;

		// This is reached only when package 1 is unbought or fully claimed. A bought package 2
		// with rewards left comes next, before any power check.
		if (model[1].product == 1 && model[1].powerUpPackageInfo != POWERUP_PACKAGE_ALL_RECEIVED )
			return 2;

		// if atk < 1300000, show first popup
		if (atkPower < 1300000)
		{
			// Below 1,300,000 power only package 1 fits, and from 1,300,000 to 2,499,999 only
			// package 2. Each returns 3 once fully claimed, as does power of 2,500,000 or more.
			if (model[0].powerUpPackageInfo != PopupEventGrowupATKPower.POWERUP_PACKAGE_ALL_RECEIVED)
				return 1;

			return 3;
		}
		else if (atkPower < 2500000) // else if atk < 2500000, show second popup
		{
			if (model[1].powerUpPackageInfo != PopupEventGrowupATKPower.POWERUP_PACKAGE_ALL_RECEIVED)
				return 2;

			return 3;
		}

		return 3;
	}

    void makeList()
    {
        if (popupIndex == 0 || popupIndex == 3)
            return;

        var atkPower = SingletonMonoBehaviour<PlayerManager>.Instance.GetPower();

        // Rows are instantiated only on the first call and reused afterwards, so once isItemMaked
        // is set the loop expects items to hold nine entries.
        if (!isItemMaked)
            items = new List<GameObject>();

        for (int i = 0; i < 9; ++i)
        {
            GameObject item;

            if (isItemMaked)
            {
                item = items[i];
            }
            else 
            {
                item = Instantiate(PrefabItem) as GameObject;
                item.transform.parent = this.ScrollGrid.transform;
                item.transform.localScale = Vector3.one;
                items.Add(item);
            }

			// Row 0 is always unlocked, and row i unlocks when threshold i-1 is below current
			// power. With thresholds 100 and 200 and power 150, row 1 unlocks but row 2 does not.
			item.GetComponent<EventGrowupATKPowerItem>().SetData(i, i==0 ? true: powerArr[popupIndex-1][i-1] < atkPower, receiveVals[i], this, model[popupIndex-1].product == 1, enhanceArr[popupIndex-1][i], itemCountArr[popupIndex-1][i]);
        }

        ScrollGrid.Reposition();
        isItemMaked = true;

		int loopCnt;
		// loopCnt counts the thresholds before the first one at or above current power. Each step
		// scrolls 0.17, so 3 gives 0.51, and 6 or more is capped at 1.
		for( loopCnt=0; loopCnt<powerArr[popupIndex-1].Length; ++loopCnt)
			if(powerArr[popupIndex-1][loopCnt] >= atkPower)
				break;

		float dragAmount = loopCnt * 0.17f; 
        dragAmount = dragAmount > 1f ? 1f : dragAmount;
        ScrollList.SetDragAmount(0f, dragAmount, false);
    }

    public void ClickReceive(int idx)
	{
		// Without a purchase every row, including row 0, only shows the need-buy notice.
		if (model[popupIndex-1].product == 0)
        {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 550, 300, Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER.NeedBuy"), 105);
        }
		else if(idx > 0)
        {
			// rewardReceiving blocks further requests until the reply or error handler clears it.
			if (rewardReceiving)
				return;

			rewardReceiving = true;

			// Row idx sends threshold powerArr[idx-1] as its power, while row 0 sends 0.
			receivePower = powerArr[popupIndex-1][idx - 1];
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Package/Get/Powerup/Reward",
																        MessageData.Data("type", "powerup"+popupIndex, "power", receivePower),
	                                                                    OnReceiveReward, OnReceiveRewardError);
		}
		else
		{
			if (rewardReceiving)
				return;
			
			rewardReceiving = true;
			
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Package/Get/Powerup/Reward",
			                                                            MessageData.Data("type", "powerup"+popupIndex, "power", 0),
			                                                            OnReceiveReward, OnReceiveRewardError);
		}
    }

	void OnReceiveReward(string response)
    {
        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER.RewardSend"), 105);

        PowerUpPackageInfoModel model = LitJson.JsonMapper.ToObject<PowerUpPackageInfoModel>(response);
		// The reply is stored into the model slot of the shown package, so getDatas below reads
		// the new claim state.
		if(popupIndex == 1)
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpPackageInfoModel1 = model;
		else if(popupIndex == 2)
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpPackageInfoModel2 = model;

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/Lobby/PowerUp", "PowerUp", "COMPLETE-" + receivePower, string.Empty, 1);

        getDatas();
        makeList();
        rewardReceiving = false;
    }

    bool OnReceiveRewardError(GeneralErrorModel error)
    {
        rewardReceiving = false;
        // The error handler only clears the guard, so a row can be pressed again.
        return false;
    }
}
