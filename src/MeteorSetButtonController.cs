/*
 * At Start, gives a meteor set button the "button_D" sprite when the VIP level is below the set's
 * requirement (2 for SET2, 6 for SET3). For example, VIP 5 changes only SET3; later VIP changes
 * are not applied.
 */
using UnityEngine;
using Lobby.Inventory;

/// <summary>
/// 블랙 메테오 탭 하단 - 메테오 세트버튼 컨트롤러
/// </summary>   
public class MeteorSetButtonController : MonoBehaviour
{
    public MeteorInventoryController.MeteorSet type;
    public UISprite buttonBG;

    void Start()
    {
        if (type == MeteorInventoryController.MeteorSet.SET2)
        {
            if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel < 2)
            {
                buttonBG.spriteName = "button_D";
            }
        }
        else if (type == MeteorInventoryController.MeteorSet.SET3)
        {
            if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel < 6)
            {
                buttonBG.spriteName = "button_D";
            }
        }
    }
}
