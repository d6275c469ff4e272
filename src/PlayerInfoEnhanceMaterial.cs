/*
 * Shows a material count that depends on the enhance screen's selected tab. It registers with
 * PlayerInfoController in Start, which then calls UpdateControl on each refresh.
 */
using UnityEngine;

public class PlayerInfoEnhanceMaterial : MonoBehaviour, PlayerInfoController.IPlayerInfo
{
    public UILabel label;

    void Start()
    {
        SingletonMonoBehaviour< PlayerInfoController >.Instance.Regist(this);
    }

    public void UpdateControl(CharInfo info)
    {
        // The label is left unchanged while no UIEnhanceManager is initialised. Tabs other than
        // succession and socket carve fall through to the account key-or-ticket count.
        if (SingletonMonoBehaviour< UIEnhanceManager >.IsInit)
        {
            if (SingletonMonoBehaviour< UIEnhanceManager >.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession)
            {
                label.text = SingletonMonoBehaviour< InventoryManager >.Instance.GetKeyCount(StaticData.Constants.ITEM_SUCCESSION_MATERIAL).ToString();
            }
            else if (SingletonMonoBehaviour< UIEnhanceManager >.Instance.selectedType == UIEnhanceManager.TabMenuType.SocketCarve)
            {
                label.text = SingletonMonoBehaviour< InventoryManager >.Instance.GetKeyCount("LAPIS").ToString();
            }
            else
            {
                label.text = SingletonMonoBehaviour< InventoryManager >.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_REIDENTIFY_REVALUATION_TICKET).ToString();
            }
        }
    }
}
