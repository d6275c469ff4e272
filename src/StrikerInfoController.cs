/*
 * Fills the striker card. A null striker shows a placeholder icon and a localized prompt;
 * otherwise the card shows the class sprite from static ClassInfo, the name, a formatted level and
 * the class name.
 */
using Hall.Friend;
using Hall.Friend.UIStruct;
using StaticData;
using UnityEngine;

public class StrikerInfoController : MonoBehaviour
{
    public UILabel labelFriendId;
    public UILabel labelFriendLevel;
    public UILabel labelFriendClass;
    public UISprite iconFriend;
    public UIButton buttonFriend;

    void Start() { }

    void Update() { }

    public void OnSetStrikerInfo(Striker _info) 
    {
        // The level and class labels are cleared so values from a previous striker do not linger.
        if (_info == null)
        {
            iconFriend.spriteName = "icon_no_friend";
            labelFriendId.text = Locale.Locale.Localize("UI.SelectStage.RequestSelectStriker");
            labelFriendLevel.text = string.Empty;
            labelFriendClass.text = string.Empty;
        }
        else
        {
            // ClassInfo is keyed by the class type's string form.
            iconFriend.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[_info.classType.ToString()].friendSpriteName;
            labelFriendId.text = _info.Name;
            labelFriendLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());
            labelFriendClass.text = _info.classType.ToString();
        }
    }    
}
