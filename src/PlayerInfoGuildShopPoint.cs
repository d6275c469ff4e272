/*
 * Shows the guild store point from the current character's guild membership, refreshed through
 * PlayerInfoController registration. With no membership, the label keeps its previous text.
 */
using UnityEngine;

public class PlayerInfoGuildShopPoint : MonoBehaviour, PlayerInfoController.IPlayerInfo
{
    public UILabel label;

    void Start()
    {
        SingletonMonoBehaviour< PlayerInfoController >.Instance.Regist(this);
    }

    public void UpdateControl(CharInfo info)
    {
        if (SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.guildController.myGuildMember != null)
        {
            label.text = Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint);
        }
    }
}
