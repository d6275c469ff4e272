/*
 * Shows the revaluation cost options and keeps the displayed coin count current. Init writes
 * caller-formatted strings into the gold and cash buttons and labels. While enabled, the component
 * listens to account key-item updates, which set the count outright. It also listens to mail
 * updates, which add mailed coins to the number shown.
 */
using System.Collections.Generic;

using UnityEngine;
using StaticData;
using Locale;

public class MaoRevaluationController : MonoBehaviour
{
    public EnhanceButtonContents GoldButton;
    public UILabel RevaluationTicketLabel;
    public EnhanceButtonContents CashButton;
    public UILabel MaoCoinButtonLabel;
    public UILabel MaoCoinLabel;
    public GameObject maoCoinHelp;

    public void Init(string goldValue, string goldProb, string revaluationTicketValue, string cashValue, string cashProb, string maoCoinValue)
    {
        GoldButton.labelValue.text = goldValue;
        GoldButton.labelProbability.text = goldProb;
        RevaluationTicketLabel.text = revaluationTicketValue;
        CashButton.labelValue.text = cashValue;
        CashButton.labelProbability.text = cashProb;
        MaoCoinLabel.text = maoCoinValue;
    }

    public void showMaoCoinHelp()
    {
        maoCoinHelp.SetActive(true);
    }

    public void hideMaoCoinHelp()
    {
        maoCoinHelp.SetActive(false);
    }

    private void OnEnable()
    {
        // Both events take the overloaded updateMaoCoin, chosen by each event's delegate type.
        // OnDisable removes the same handlers, so a disabled panel stops updating.
        SingletonMonoBehaviour<InventoryManager>.Instance.HandlerUpdateAccountKeyItem += updateMaoCoin;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.MailUpdated += updateMaoCoin;
    }

    private void OnDisable()
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.HandlerUpdateAccountKeyItem -= updateMaoCoin;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.MailUpdated -= updateMaoCoin;
    }

    private void updateMaoCoin(KeyValuePair<string, int> keyItem)
    {
        // Only the coin key matters; the event's value replaces the shown count.
        if (keyItem.Key == StaticdataConstants.MAO_COIN)
        {
            MaoCoinLabel.text = keyItem.Value.ToString();
        }
    }

    private void updateMaoCoin(Mail mail)
    {
        if (mail.mailItemList != null)
        {
            foreach (Mail.MailItem mailItem in mail.mailItemList)
            {
                if (mailItem.itemId == StaticdataConstants.MAO_COIN)
                {
                    // Adds to the count shown on screen, so the label must hold a plain integer:
                    // "12" plus a mailed count of 3 gives "15". Each coin entry in the mail adds
                    // separately.
                    int totalCoinValue = int.Parse(MaoCoinLabel.text);
                    totalCoinValue += mailItem.count;
                    MaoCoinLabel.text = totalCoinValue.ToString();
                }
            }
        }
    }
}
