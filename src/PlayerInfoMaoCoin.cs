/*
 * Shows the account's MAO_COIN ticket count, refreshed through PlayerInfoController registration;
 * ResetControl performs the same refresh on demand.
 */
using UnityEngine;

public class PlayerInfoMaoCoin : MonoBehaviour, PlayerInfoController.IPlayerInfo
{
    public UILabel labelMaoCoin;

    void Start()
    {
        SingletonMonoBehaviour<PlayerInfoController>.Instance.Regist(this);
    }

    public void UpdateControl(CharInfo info)
    {
        if (labelMaoCoin != null)
        {
            int ticket = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN);
            // The count is tinted red when it equals int.MaxValue.
            labelMaoCoin.text = (ticket == int.MaxValue ? "[FF0000]" : string.Empty) + Locale.Locale.GetFormattedNumber(ticket);
        }
    }

    public void ResetControl()
    {
        if (labelMaoCoin != null)
        {
            int ticket = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN);
            labelMaoCoin.text = (ticket == int.MaxValue ? "[FF0000]" : string.Empty) + Locale.Locale.GetFormattedNumber(ticket);
        }
    }

    /// <summary>
    /// Clicks are received but do nothing.
    /// </summary>
    void OnClickButtonEvent(GameObject _go)
    {
    }
}
