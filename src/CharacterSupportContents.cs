/*
 * Shows one support slot whose index is compared with CharInfo.order, where 1 is the main slot and
 * higher values are sub slots. Awake sets the slot's type label from the index. OnSetData finds
 * the character holding this order and shows its class icon. For a sub below the main's level it
 * shows the added-exp badge, and it shows the season class skill icon. Without a match, the slot
 * resets to the blank icon. A null list only sets the blank icon.
 */
using UnityEngine;
using Lobby;

public class CharacterSupportContents : MonoBehaviour
{
    private const string emptySlot = "icon_blankcharacter";
    public UISprite Icon;
    public UILabel Label_Type;
    /// <summary>
    /// Used as the localization suffix, as the order to look up, and as the slot passed by
    /// CharacterSelectListContents to UI_RequestUpdateOrder.
    /// </summary>
    public int index;
    public GameObject addedExp;
    public UILabel labelAddedExp;
    public UISprite iconSeasonClassSkill;
    public GameObject awakenEffect;

    /// <summary>
    /// The label is built once from index, so changing index after Awake does not update it.
    /// </summary>
    private void Awake()
    {
        if (Label_Type != null)
        {
            Label_Type.text = Locale.Locale.Localize("UI.Hall.CharacterSupportContents.Type." + index);
        }
    }

    public void OnSetData(System.Collections.Generic.List<CharInfo> _listData)
    {
        if (_listData == null)
        {
            if (Icon)
            {
                Icon.spriteName = emptySlot;
            }
            return;
        }

        // Takes the first character whose order equals this slot's index.
        var data = _listData.Find(obj => obj.order == index);
        if (data != null)
        {
            if (Icon)
            {
                Icon.spriteName = data.classData.iconSpriteName;
            }

            // The badge applies only to sub slots above 1; the value is cut to one decimal in the
            // same way as the select list row, so "2.75" shows "2.7".
            if (addedExp != null && index > 1)
            {
                var mainData = _listData.Find(obj => obj.order == 1);
                if (mainData != null && mainData.level > data.level)
                {
                    var addText = SingletonMonoBehaviour<AccountManager>.Instance.GetSubCharacterAddedExp().ToString();
                    if (addText.IndexOf(".") != -1 && addText.IndexOf(".") + 2 <= addText.Length)
                    {
                        addText = addText.Substring(0, addText.IndexOf(".") + 2);
                    }
                    labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), addText);
                    addedExp.SetActive(true);
                }
                else
                {
                    addedExp.SetActive(false);
                }
            }

            // 矫利 冈仿
            if (iconSeasonClassSkill == null)
            {
                // Returns before awakenEffect is touched when no season icon is assigned.
                return;
            }
            iconSeasonClassSkill.gameObject.SetActive(false);
            var scInfo = StaticFunctions.GetSeasonClassInfoByLevel(data);
            if (scInfo != null)
            {
                iconSeasonClassSkill.gameObject.SetActive(true);
                var skill = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill["SeasonClass"][scInfo.skillId];
                iconSeasonClassSkill.spriteName = "skill_" + skill.subType;
            }

            // The awakening effect is hidden in both branches; CharInfo's awakening flags are not
            // read here.
            this.awakenEffect.SetActive(false);
        }
        else
        {
            if (Icon)
            {
                Icon.spriteName = emptySlot;
            }
            if (addedExp != null)
            {
                addedExp.SetActive(false);
            }

            if (iconSeasonClassSkill != null)
            {
                iconSeasonClassSkill.gameObject.SetActive(false);
            }

            this.awakenEffect.SetActive(false);
        }
    }
}
