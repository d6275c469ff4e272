/*
 * Shows the player's gold plus any gold change held by a stage buff list. It registers with
 * PlayerInfoController in Start, which then refreshes it.
 */
using UnityEngine;

public class PlayerInfoGold : MonoBehaviour, PlayerInfoController.IPlayerInfo
{
    public UILabel labelGold;
    public StageBuffListController stageBuffListController;

    void Start()
    {
        SingletonMonoBehaviour< PlayerInfoController >.Instance.Regist(this);
    }

    public void UpdateControl(CharInfo info)
    {
        // Searches for an object named BuffList on each refresh until one is found, then keeps
        // that reference.
        if( stageBuffListController == null )
        {
            GameObject go = GameObject.Find( "BuffList" );
            if( go != null )
            {
                stageBuffListController = go.GetComponent< StageBuffListController >();
            }
        }

        int plusGold = 0;
        if(
           stageBuffListController != null )
        {
            plusGold = stageBuffListController.ChangeGold;
        }

        if (labelGold != null)
        {
            // The text is tinted red when gold equals int.MaxValue. The buff change is added only
            // to the shown number.
            labelGold.text = ( SingletonMonoBehaviour< PlayerManager >.Instance.gold == int.MaxValue ? "[FF0000]" : string.Empty) + Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour< PlayerManager >.Instance.gold + plusGold);
        }
    }

    /// <summary>
    /// Clears the buff change and shows base gold only.
    /// </summary>
    public void ResetControl()
    {
        if(stageBuffListController != null )
        {
            stageBuffListController.ChangeGold = 0;
        }

        labelGold.text = ( SingletonMonoBehaviour< PlayerManager >.Instance.gold == int.MaxValue ? "[FF0000]" : string.Empty ) + Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour< PlayerManager >.Instance.gold);
    }

    /// <summary>
    /// Any click opens the gold shop popup.
    /// </summary>
    void OnClickButtonEvent(GameObject _go)
    {
        PopupGoldShop.GetGoldShopPopup().Show();
    }
}
