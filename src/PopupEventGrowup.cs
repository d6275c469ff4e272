/*
 * A popup that shows level-up package rewards, decoding packed per-level reward values from the
 * current character's level-up package info into two lists of items. Init fills the values, then
 * builds the items and scrolls both lists toward the character's level. A receive click sends one
 * network request, and a flag blocks further clicks until a response or error arrives. On success
 * the returned info replaces the stored info, and the same decode-and-build pass runs again over
 * the existing items.
 */
using KritikaMobile.Network;
using System.Collections.Generic;
using UnityEngine;

public class PopupEventGrowup : PopupEventLimited
{
    public UILabel LabelPrice;
    public UIScrollView ListLeft;
    public UIScrollView ListRight;
    public GameObject PrefabLeft;
    public GameObject PrefabRight;
    public UIGrid leftGrid;
    public UIGrid rightGrid;

    private enum RewardType
    {
        NORMAL,
        SPECIAL
    }

    /// <summary>
    /// Eight level thresholds; index i pairs with digit i of each packed reward value.
    /// </summary>
    private int[] levelList = { 0, 15, 25, 35, 45, 55, 65, 70 };
    private List<int> leftVals;
    private List<int> rightVals;
    private List<GameObject> leftItems;
    private List<GameObject> rightItems;

    private bool isItemMaked = false;
    private bool isProduct = false; // 레벨업 패키지 구매 여부

    private bool rewardReceiving = false; // 보상 중복 버그 방어
    private RewardType rewardType;
    private int receiveLevel;

    void Start()
    {
    }

    public override void Init()
    {
        popupState = LimitedPackageManager.LimitedPackageType.EventGrowup;
        base.Init();

        getDatas();
        makeList();
    }

    private void getDatas()
    {
        leftVals = new List<int>();
        rightVals = new List<int>();

        KritikaMobile.Network.Model.LevelUpPackageInfoModel info = PlayerManager.Instance.currentCharacterInfo.levelUpPackageInfoModel;

        isProduct = info.product == 1; // 레벨업패키지를 구매했는지

        // 버튼 표시
        listButtons[0].gameObject.SetActive(!isProduct);

        int normal = info.normalRewardInfo;
        int special = info.specialRewardInfo;


        // Each packed int holds eight decimal digits, most significant first, one per level; e.g.
        // 11000000 gives 1 at index 0 (remainder 1000000), 1 at index 1, then zeros.
        for (int i = 0; i < 8; i++)
        {
            int value = (int)Mathf.Pow(10, 7 - i);
            leftVals.Add(normal / value);
            rightVals.Add(special / value);

            normal = normal % value;
            special = special % value;
        }
    }

    private void makeList()
    {
        // Items are created only on the first call; later calls reuse them by index, so a refresh
        // after a reward updates items instead of adding duplicates.
        if (!isItemMaked)
        {
            leftItems = new List<GameObject>();
            rightItems = new List<GameObject>();
        }

        for (int i = 0; i < 8; i++)
        {
            // The left list has no item for level 0, so it holds seven items and leftItems[i - 1]
            // belongs to threshold i.
            if (i > 0)
            {
                // set left reward
                GameObject leftObj;

                if (isItemMaked)
                    leftObj = leftItems[i - 1];
                else
                {
                    leftObj = (GameObject)Instantiate(PrefabLeft);

                    leftObj.transform.parent = leftGrid.transform;
                    // Scale is reset after reparenting so each item keeps the prefab's size under
                    // the grid.
                    leftObj.transform.localScale = Vector3.one;
                    leftItems.Add(leftObj);
                }

                leftObj.GetComponent<EventGrowupLeftItem>().SetData(levelList[i], leftVals[i], this);
            }

            // set right reward
            GameObject rightObj;

            if (isItemMaked)
                rightObj = rightItems[i];
            else
            {
                rightObj = (GameObject)Instantiate(PrefabRight);

                rightObj.transform.parent = rightGrid.transform;
                rightObj.transform.localScale = Vector3.one;
                rightItems.Add(rightObj);
            }

            rightObj.GetComponent<EventGrowupRightItem>().SetData(levelList[i], rightVals[i], this, isProduct);
        }

        // Grids are laid out once, after every item is created or updated.
        leftGrid.Reposition();
        rightGrid.Reposition();
        isItemMaked = true;

        // Buckets the level by tens; e.g. level 37 gives (37 - 5) / 10 = 3, so left drag is (3 -
        // 1) * 0.3 = 0.6 and right drag is 3 * 0.2 = 0.6, each capped at 1.
        int currentLevel = ((int)PlayerManager.Instance.currentCharacterInfo.level - 5) / 10;


        float value = (currentLevel - 1) * 0.3f;
        value = value > 1 ? 1 : value;
        ListLeft.SetDragAmount(0, value, false);

        value = currentLevel * 0.2f;
        value = value > 1 ? 1 : value;
        ListRight.SetDragAmount(0, value, false);
    }

    public void ClickNormalReceive(int level)
    {
        if (rewardReceiving)
            return;

        rewardReceiving = true;

        // Type and level are kept so the success handler can label its analytics event.
        rewardType = RewardType.NORMAL;
        receiveLevel = level;

        NetworkManager.Instance.RequestAuto("Package/Get/Levelup/Reward",
            MessageData.Data("level", level, "type", "normal"),
            OnReceiveReward, OnReceiveRewardError);
    }

    public void ClickSpecialReceive(int level)
    {
        // The purchase check comes before the guard, so the NeedBuy popup shows without setting
        // the flag.
        if (!isProduct)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 550, 300, 
                Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.NeedBuy"), 105);
            return;
        }

        if (rewardReceiving)
            return;

        rewardReceiving = true;

        rewardType = RewardType.SPECIAL;
        receiveLevel = level;

        NetworkManager.Instance.RequestAuto("Package/Get/Levelup/Reward",
            MessageData.Data("level", level, "type", "special"),
            OnReceiveReward, OnReceiveRewardError);
    }

    public void OnReceiveReward(string response)
    {
        // The flag is cleared first so the rebuilt items can send a new claim.
        rewardReceiving = false;

        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, 
            Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.RewardSend"), 105);

        KritikaMobile.Network.Model.LevelUpPackageInfoModel info =
            LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.LevelUpPackageInfoModel>(response);
        PlayerManager.Instance.currentCharacterInfo.levelUpPackageInfoModel = info;

        // 구글 어낼리틱스 : player dimension갱신
        // analytics
        GoogleAnalytics.Instance.SetPlayerCustomDimension();
        // Labels read "LevelUp" or "LevelUp-Special", with an action such as "COMPLETE-25".
        GoogleAnalytics.Instance.analytics.TrackEventWithPageview(
            "/Lobby/LevelUp",
            "LevelUp" + (rewardType == RewardType.SPECIAL ? "-Special" : string.Empty),
            "COMPLETE-" + receiveLevel, string.Empty, 1);

        // Re-decodes the new info and refreshes the existing items in place.
        getDatas();
        makeList();
    }

    public bool OnReceiveRewardError(KritikaMobile.Network.Model.GeneralErrorModel error)
    {
        // Clearing the flag lets the player try the claim again after a failed request.
        rewardReceiving = false;
        return false;
    }
}
