/*
 * Runs a three-state support panel: Deactivated, Ready and Activated. On each enable, Init loads
 * the ticket count and cap, which is the item's max stack plus a VIP bonus. It compares the
 * current UTC time with the stored start time plus a fixed duration to pick a state. Activating
 * sends a "StartSupport" request; the reply sets the start time and account tickets and starts a
 * once-per-second countdown. When the countdown passes expiry it returns the panel to Deactivated.
 * ChangeObject shows only the stateObject entry whose index equals the state's enum value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class MaoSupportController : MonoBehaviour
{
    /// <summary>
    /// The values 0, 1 and 2 index stateObject, so the enum order must match the list order.
    /// </summary>
    public enum State
    {
        Deactivated,
        Ready,
        Activated
    }

    [SerializeField]
    PopupBuyMaoSupport popupBuyMaoSupport;

    public UIButton buttonActivate;
    public UILabel labelItemCount;
    public UILabel labelItemFull;

    public List<GameObject> stateObject;
    public UILabel labelTimeLeft;
    public UISlider progressBar;

    public GameObject deactivatedTooltip;
    public UILabel deactivatedTooltipLabel;
    public GameObject activatedTooltip;
    State currentState;
    DateTime expireDate;

    int currentCount;
    int maxTicket;


    void OnEnable()
    {
        Init();     
    }

    public void Init()
    {
        SetCount();

        // Expiry is the stored start time plus the duration, compared with a UTC "now", so the
        // start time is treated as UTC.
        expireDate = SingletonMonoBehaviour<AccountManager>.Instance.maoSupportStart.AddMinutes(StaticData.Constants.MAOSUPPORT_DURATION_IN_MIN);
        DateTime now = TimeUtil.NowUtc();


        // An active period wins even when tickets are full. Ready needs the count to reach the
        // cap.
        if (now < expireDate)
        {
            currentState = State.Activated;
            ChangeObject();
            // Unity stops coroutines when the object is disabled, so each enable starts the
            // countdown again.
            StartCoroutine(ActivatedTimer());
        }
        else if (currentCount >= maxTicket)
        {
            Ready();
        }
        else
        {
            currentState = State.Deactivated;
            ChangeObject();
        }
    
    }


    private void ChangeObject()
    {
        for (int i = 0; i < stateObject.Count; i++)
        {
            stateObject[i].SetActive((int)currentState == i);
        }
    }

    public void SetCount()
    {
        currentCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_MAO_SUPPORT_TICKET);
        maxTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MAO_SUPPORT_TICKET].MaxStackCount;

        // The VIP bonus applies only when the VIP level is a valid index into the list; otherwise
        // the base cap stands.
        if (SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList.Count > (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel)
        {
            VipData data = SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList[(int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel];

            maxTicket += data.AddMaoSupportMax;

        }

        // Fill is count over cap, capped at 1; 3 of 5 gives 0.6 and 7 of 5 gives 1.
        progressBar.value = currentCount > maxTicket ? 1 : (float)currentCount / (float)maxTicket;

        StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        buffer.Length = 0;
        buffer.Append("(");
        buffer.Append(currentCount);
        buffer.Append("/");
        buffer.Append(maxTicket);
        buffer.Append(")");
        labelItemCount.text = buffer.ToString();        
    }

    public void Deactivated()
    {
        currentState = State.Deactivated;
        ChangeObject();

        SetCount();

    }

    public void Ready()
    {
        currentState = State.Ready;
        ChangeObject();

        // Uses the count and cap from the last SetCount call without reloading them.
        StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        buffer.Length = 0;
        buffer.Append("(");
        buffer.Append(currentCount);
        buffer.Append("/");
        buffer.Append(maxTicket);
        buffer.Append(")");
        labelItemFull.text = buffer.ToString();        
    }

    private void OnActivated(string response)
    {
        currentState = State.Activated;
        ChangeObject();

        StartSupportResultModel AccountInforesult = JsonMapper.ToObject<StartSupportResultModel>(response);

        // The reply's start time is a 14-digit "yyyyMMddHHmmss" string parsed with the current
        // culture.
        SingletonMonoBehaviour<AccountManager>.Instance.maoSupportStart = DateTime.ParseExact(AccountInforesult.maoSupportStart, "yyyyMMddHHmmss", null);
        SingletonMonoBehaviour<InventoryManager>.Instance.InitInventoryAccountTicket(AccountInforesult.accountTickets);

        // Expiry is recomputed from the new start time before the countdown starts, so the first
        // tick does not read an old value.
        expireDate = SingletonMonoBehaviour<AccountManager>.Instance.maoSupportStart.AddMinutes(StaticData.Constants.MAOSUPPORT_DURATION_IN_MIN);

        SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateAddedExpPercent();
        
        StartCoroutine(ActivatedTimer());
    }

    /// <summary>
    /// Each pass shows the hours, then the minutes and seconds padded to two digits. The bar uses
    /// whole minutes left over the duration; with 90 minutes left of 180 it shows 0.5. Days and
    /// seconds are left out of the bar. Once past expiry, Deactivated reloads the counts and no new
    /// pass is started.
    /// </summary>
    private IEnumerator ActivatedTimer()
    {
        DateTime now = TimeUtil.NowUtc();
        if (now > expireDate)
        {
            Deactivated();
            yield break;
        }

        TimeSpan remain = expireDate.Subtract(now);

        labelTimeLeft.text = string.Format(Locale.Locale.Localize("UI.SelectStage.MaoSupportLeft"), remain.Hours.ToString(), remain.Minutes.ToString("D2"), remain.Seconds.ToString("d2"));

        progressBar.value = (float)(remain.Hours * 60 + remain.Minutes) / StaticData.Constants.MAOSUPPORT_DURATION_IN_MIN;

        yield return new WaitForSeconds(1);

        StartCoroutine(ActivatedTimer());
    }

    private void OnError()
    {
    }

    public void OnClickActivate()
    {
        // Only a success callback is passed; OnError is not used here.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("StartSupport", MessageData.Data(new object[] { 
            "SupportType", "MAO_SUPPORT"
            }), OnActivated);
    }

    public void OnClickActivatedHelpTooltip()
    {
        activatedTooltip.SetActive(true);
    }

    public void OnClickDeactivatedHelpTooltip()
    {
        deactivatedTooltip.SetActive(true);
        // The tooltip text shows the current cap, including any VIP bonus.
        deactivatedTooltipLabel.text = string.Format(Locale.Locale.Localize("UI.SelectStage.MaoSupportTooltipDeactivated"), maxTicket);
    }

    public void OnCloseTooltip()
    {
        deactivatedTooltip.SetActive(false);
        activatedTooltip.SetActive(false);
    }

    public void ShowPopupBuyMaoSupport()
    {
        popupBuyMaoSupport.Init(currentCount, maxTicket);
    }
}
