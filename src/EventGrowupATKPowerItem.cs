/*
 * Fills one reward row of the attack power growth event and forwards its receive click to the
 * owning popup. Row 0 is a reward paid at once and shows only cash text. Later rows show a power
 * threshold and either cash alone or cash plus an extra item icon. The claim area is set from
 * received first, then canReceive.
 */
using UnityEngine;

public class EventGrowupATKPowerItem : MonoBehaviour {
    public GameObject LvObj;
    public GameObject LabelImmidiately;
    public UILabel LabelPower;
    public UILabel LabelTitle;
    public UILabel LabelTitle1;
    public UILabel LabelTitle2;
    public GameObject ButtonGet;
    public UILabel LabelProgress;
    public GameObject BgBlack;

    public GameObject Addition;
    public UISprite AddItem;
    public UILabel AddItemEnhance;
    public UILabel AddItemCount;
    public int idx;

    private PopupEventGrowupATKPower parent;

    
    /// <summary>
    /// Format arguments are the popup index, then the row index.
    /// </summary>
    private string powerStr = "UI.EventCustomized.CUSTOMIZED_GROWUPPOWER{0}.Power{1}";
    
    public void SetData(int idx, bool canReceive, int received, PopupEventGrowupATKPower parent, bool product = false, int enhanceLevel = 0, int addItemCount = 0) {
        this.parent = parent;

        this.idx = idx;

        // All three titles are blanked so the layout branch below fills only the ones it uses.
        LabelTitle.text = string.Empty;
        LabelTitle1.text = string.Empty;
        LabelTitle2.text = string.Empty;

        var strCash = Locale.Locale.Localize(string.Format("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER{0}.Cash{1}", parent.popupIndex, idx));

        if (idx == 0)
        {
            LvObj.SetActive(false);
            Addition.SetActive(false);

            LabelImmidiately.SetActive(true);
            LabelTitle2.text = strCash;
        }
        else
        {
            LvObj.SetActive(true);
            LabelPower.text = Locale.Locale.Localize(string.Format(powerStr, parent.popupIndex, idx));

            // Without an extra item, the cash text takes the main title. With one, it moves to
            // LabelTitle1 and the item reward text fills LabelTitle2.
            if (addItemCount < 1)
            {
                LabelTitle.text = strCash;
                Addition.SetActive(false);
            }
            else
            {
                Addition.SetActive(true);
                AddItem.spriteName = string.Format("icon_powerup_{0}_{1}", parent.popupIndex, idx);
                // The enhance level is shown only above 0 and the count only above 1.
                if (enhanceLevel > 0)
                    AddItemEnhance.text = "+" + enhanceLevel;
                if (addItemCount > 1)
                    AddItemCount.text = Locale.Locale.GetFormattedNumber(addItemCount);
                LabelTitle1.text = strCash;
                LabelTitle2.text = Locale.Locale.Localize(string.Format("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER{0}.Reward{1}", parent.popupIndex, idx));
            }
        }

        // A claimed row (received == 1) wins over canReceive: the button is hidden, the claimed
        // text is shown and the row is darkened. Otherwise the button appears when the reward can
        // be claimed, and the not-yet-reached text appears when it cannot.
        if (received == 1)
        {
            ButtonGet.SetActive(false);

            LabelProgress.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button2");

            BgBlack.SetActive(true);
        }
        else if (canReceive)
        {
            ButtonGet.SetActive(true);
        }
        else
        {
            ButtonGet.SetActive(false);

            LabelProgress.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button1");
        }
    }

    public void OnClickReceiveBtn()
    {
        // Passes this row's index back to the popup that set it up.
        parent.ClickReceive(idx);
    }
    
}
