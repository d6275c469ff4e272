/*
 * Runs the level growth reward popup. The left list holds normal rewards and the right list holds
 * special rewards that need the package bought. getDatas decodes the bit masks in the character's
 * level-up model into a claimed flag per row. makeList builds or reuses the row objects and
 * scrolls both lists by character level. The click handlers send one claim request at a time, and
 * each reply replaces the model and reruns getDatas and makeList.
 */
using System.Collections.Generic;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;

using UnityEngine;

public class PopupEventGrowupLevel : PopupEventLimited
{
    public UILabel LabelPrice;
    public UIScrollView ListLeft;
    public UIScrollView ListRight;
    public GameObject PrefabLeft;
    public GameObject PrefabRight;
    public UIGrid leftGrid;
    public UIGrid rightGrid;

    private List<bool> leftVals;
    private List<bool> rightVals;
    private List<GameObject> leftItems;
    private List<GameObject> rightItems;
    private bool isItemMaked;
    private bool isProduct;
    private bool rewardReceiving;
    private RewardType rewardType;

    private int receiveLevel;

    private int[] normalLevelList = { 15, 25, 35, 45, 55, 65, 70 };
	/// <summary>
	/// One bit per normal row, from the highest bit for level 15 down to the lowest for level 70.
	/// All seven bits set is 127.
	/// </summary>
	private int[] normalReceviedIndex = {0x40, 0x20, 0x10, 0x8, 0x4, 0x2, 0x1 };

    private int[] specialLevelList = { 0, 1, 15, 25, 35, 45, 55, 65, 70 };
	/// <summary>
	/// The first two special rows (levels 0 and 1) share bit 0x80, and levels 15 to 70 follow the
	/// normal order. All eight bits set is 255.
	/// </summary>
	private int[] specialReceviedIndex ={0x80, 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };

    enum RewardType
    {
        NORMAL,
        SPECIAL
    }

    public override void Init()
    {
        popupState = LimitedPackageManager.LimitedPackageType.EventGrowupLevel;
        base.Init();

        getDatas();
        makeList();
    }

    void getDatas()
    {
        leftVals = new List<bool>();
        rightVals = new List<bool>();


        LevelUpPackageInfoModel model = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.levelUpPackageInfoModel;
		isProduct = model.product == 1;
		int normalReceive = model.normalRewardInfo;
        int specialReceive = model.specialRewardInfo;

        listButtons[0].gameObject.SetActive(!isProduct);

        for (int i = 0; i < normalLevelList.Length; i++)
        {
            // Shift binds tighter than &, so this tests normalReceive & (0x40 >> i), which equals
            // normalReceviedIndex[i]. For i = 2 it tests 0x10, the level 35 bit.
            leftVals.Add((normalReceive & normalReceviedIndex[0] >> i) == normalReceviedIndex[i]);
        }

        // Rows 0 and 1 both read bit 0x80, because 0x80 >> (i-1) at i = 1 is 0x80 again. From i =
        // 2 onward the shift matches specialReceviedIndex[i].
        rightVals.Add((specialReceive & specialReceviedIndex[0]) == specialReceviedIndex[0]);
        for (int i = 1; i < specialLevelList.Length; i++)
        {
            rightVals.Add((specialReceive & specialReceviedIndex[0] >> (i-1)) == specialReceviedIndex[i]);
        }
    }

    void makeList()
    {
        // Row objects are created on the first call only and reused later, so their counts follow
        // the level lists.
        if (!isItemMaked)
        {
            leftItems = new List<GameObject>();
            rightItems = new List<GameObject>();
        }

        for (int i = 0; i < normalLevelList.Length; i++)
        {
            GameObject item;
            if (isItemMaked)
            {
                item = leftItems[i];
            }
            else
            {
                item = Instantiate(PrefabLeft) as GameObject;
                item.transform.parent = this.leftGrid.transform;
                item.transform.localScale = Vector3.one;
                leftItems.Add(item);
            }

            item.GetComponent<EventGrowupLeftItem>().SetData(normalLevelList[i], leftVals[i], this);
        }

        for (int i = 0; i < specialLevelList.Length; i++)
        {
            GameObject item;
            if (isItemMaked)
            {
                item = rightItems[i];
            }
            else
            {
                item = Instantiate(PrefabRight) as GameObject;
                item.transform.parent = this.rightGrid.transform;
                item.transform.localScale = Vector3.one;
                rightItems.Add(item);
            }

            item.GetComponent<EventGrowupRightItem>().SetData(specialLevelList[i], rightVals[i], this, isProduct);
        }

        leftGrid.Reposition();
        rightGrid.Reposition();
        isItemMaked = true;

        // Scroll positions come from the level. At level 37, (37-5)/10 is 3, so the left list goes
        // to 0.6 and the right list to 0.6. Only the upper end is capped at 1, so level 14 gives
        // idx 0 and a left amount of -0.3.
        int idx = (((int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level) - 5) / 10; 
        float dragAmount = (idx - 1) * 0.3f;
        dragAmount = dragAmount > 1f ? 1f : dragAmount;
        ListLeft.SetDragAmount(0f, dragAmount, false);
        float dragAmount2 = idx * 0.2f;
        dragAmount2 = dragAmount2 > 1f ? 1f : dragAmount2;
        ListRight.SetDragAmount(0f, dragAmount2, false);
    }

    /// <summary>
    /// Normal claims do not check isProduct, and the guard flag keeps only one request in flight.
    /// </summary>
    public void ClickNormalReceive(int level)
    {
        if (rewardReceiving)
            return;
        rewardReceiving = true;
        rewardType = RewardType.NORMAL;
        receiveLevel = level;
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Package/Get/Levelup/Reward", MessageData.Data("level", level, "type", "normal"), OnReceiveReward, OnReceiveRewardError);
    }

    public void ClickSpecialReceive(int level)
    {
        // Special rows need the purchase, so without it only the need-buy notice shows.
        if (!isProduct)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 550, 300, Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.NeedBuy"), 105);
            return;
        }

        if (rewardReceiving)
            return;
        rewardReceiving = true;
        rewardType = RewardType.SPECIAL;
        receiveLevel = level;
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Package/Get/Levelup/Reward", MessageData.Data("level", level, "type", "special"), OnReceiveReward, OnReceiveRewardError);
    }

    public void OnReceiveReward(string response)
    {
        // The flag is cleared before the refresh, so the rebuilt rows can be clicked at once.
        rewardReceiving = false;
        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.RewardSend"), 105);

        LevelUpPackageInfoModel model = LitJson.JsonMapper.ToObject<LevelUpPackageInfoModel>(response);
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.levelUpPackageInfoModel = model;
        
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        // rewardType and receiveLevel were saved by the click handler and label the analytics
        // event, for example LevelUp-Special with COMPLETE-25.
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/Lobby/LevelUp", "LevelUp" + (rewardType == RewardType.SPECIAL ? "-Special" : string.Empty), "COMPLETE-" + receiveLevel, string.Empty, 1);

        getDatas();
        makeList();
    }

    public bool OnReceiveRewardError(GeneralErrorModel error)
    {
        rewardReceiving = false;
        return false;
    }
}
