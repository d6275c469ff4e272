/*
 * Shows the limited package popup for the current half month. It fills the period and
 * remaining-count labels, asks the server for the limited product list and, at most once per day
 * number, for refreshed account info. Each product reply fills listButtons by index. When
 * isButtonClicked is set, the reply is also compared with the model saved in player prefs to flag
 * new slots, and then becomes the new saved copy. The refresh reply updates
 * AccountManager.packageCnt, the count label and the firstPurchase marker.
 */
using System;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;

public class PopupEvent10Time : PopupEventLimited
{
	public UILabel PeriodLabel;
    public UILabel RemainCountLabel;
    public UnityEngine.GameObject firstPurchase;
    public bool isButtonClicked = false;

    public override void Init()
    {
        base.Init();

        DateTime now = DateTime.Now;
        int month = now.Month;
        int day = now.Day;
        // The month is split at day 15. On day 20 of a 30-day month the label shows 16 to 30, and
        // on day 9 it shows 1 to 15. The date comes from the device clock, not server time.
        int startDay = (day <= 15) ? 1 : 16;
        int endDay = (day <= 15) ? 15 : DateTime.DaysInMonth(now.Year, month);

        PeriodLabel.text = string.Format(Locale.Locale.Localize("UI.EventLimited.Date"), month, startDay, endDay);
        RemainCountLabel.text = string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCount"), SingletonMonoBehaviour<AccountManager>.Instance.packageCnt);

        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/LimitedProductInfo", MessageData.Data("LimitedType", "LIMITED"), OnLimitedProductInfo, OnLimitedProductInfoError);

        // Only the day of month is stored. The refresh runs whenever today's day number differs
        // from the stored one, so a later month reaching the same day number counts as already
        // requested.
        int requestedDay = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("Event10TimesPackageRequestedDay", -1);
        if (requestedDay != day)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("Event10TimesPackageRequestedDay", day);
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Common/RefreshInfo", MessageData.Data("LimitedType", "LIMITED"), OnRefreshInfo);
        }
    }

    void OnLimitedProductInfo(string response)
    {
        LimitedProductInfoModel newModel = LitJson.JsonMapper.ToObject<LimitedProductInfoModel>(response);

        // Each product is paired with the button at the same index, so listButtons needs at least
        // as many entries as the reply has products.
        for (int i = 0; i < newModel.productList.Count; ++i)
        {
            listButtons[i].SetData(newModel.productList[i]);
        }

        if (isButtonClicked)
        {
            setPackagUpdated(newModel);
        }
    }

    bool OnLimitedProductInfoError(GeneralErrorModel errorModel)
    {
        return true;
    }

    void OnRefreshInfo(string data)
    {
        RefreshInfoModel model = LitJson.JsonMapper.ToObject<RefreshInfoModel>(data);
        SingletonMonoBehaviour<AccountManager>.Instance.packageCnt = model.accountModel.packageCnt;
        RemainCountLabel.text = string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCount"), SingletonMonoBehaviour<AccountManager>.Instance.packageCnt);

        // The marker shows once the package count reaches 10: a count of 9 keeps it hidden and 10
        // shows it.
        if(firstPurchase != null)
            firstPurchase.SetActive(SingletonMonoBehaviour<AccountManager>.Instance.packageCnt >= 10);
    }

    private void setPackagUpdated(LimitedProductInfoModel newModel)
    {
        LimitedProductInfoModel oldModel = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<LimitedProductInfoModel>("OldLimitedPackageProductModel");
        // With no saved model nothing is flagged, and the reply is only stored below as the copy
        // for the next comparison.
        if (oldModel != null)
        {
            // Index i is used on the old list too; a slot the saved model did not have counts as
            // updated.
            for (int i = 0; i < newModel.productList.Count; ++i)
            {
                // A slot counts as updated when any item id in its new combined product list is
                // missing from the saved slot's combined list. Items that were only removed do not
                // flag it.
                bool isUpdated = false;
                foreach (var newItem in newModel.productList[i].GetCombinedProductList(newModel.productList[i].productPackChildList))
                {
                    if (i >= oldModel.productList.Count || oldModel.productList[i].GetCombinedProductList(oldModel.productList[i].productPackChildList).Find(obj => obj.itemId == newItem.itemId) == null)
                    {
                        isUpdated = true;
                    }
                }

                if (isUpdated)
                    listButtons[i].GetComponent<Event10TimeButton>().iconNew.SetActive(true);
            }
        }

        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<LimitedProductInfoModel>("OldLimitedPackageProductModel", newModel);
    }
}
