/*
 * Fills one level reward row of the level growth event and forwards its receive click, with the
 * row's level, to the owning popup.
 */
using UnityEngine;

public class EventGrowupLeftItem : MonoBehaviour {
    public UILabel LabelLv;
    public UILabel LabelTitle;
    public GameObject ButtonGet;
    public UILabel LabelProgress;
    public GameObject BgBlack;
    public int level;

    private PopupEventGrowupLevel parent;
    public void SetData(int level, bool isReceived, PopupEventGrowupLevel parent) {
        this.parent = parent;
        this.level = level;
        LabelLv.text = "Lv." + level;

        LabelTitle.text = string.Format(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Gold" + level));

        

        // The level check comes first, so a row above the player's level always shows as not
        // reached, even if isReceived is true. A reached row is either claimed and darkened or
        // shows the receive button.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.level < level)
        {
            ButtonGet.SetActive(false);

            LabelProgress.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button1");
        }
        else if (isReceived)
        {
            ButtonGet.SetActive(false);

            LabelProgress.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button2");

            BgBlack.SetActive(true);
        }
        else
        {
            ButtonGet.SetActive(true);
        }
    }

    public void OnClickReceiveBtn()
    {
        parent.ClickNormalReceive(level);
    }
}
