/*
 * Confirms an enhance between choosing a material and the preview. Init stores target and material
 * and writes a coloured message naming the material. A button click, after a grade warning for
 * Superior or better materials, opens PopupMeteorEnhancePreview for one or all enhancement, then
 * hides this popup.
 */
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 강화 대상 선택 팝업
/// </summary>
public class PopupConfirmMeteorEnhance : PopupWindow
{
    public UILabel message;
    public PopupMeteorEnhancePreview popupMeteorEnhancePreview;
    public UIButton enhanceAllButton;

    public enum ButtonType
    {
        Button_EnhanceAll,
        Button_EnhanceOne,
        Button_Cancel
    }

    private SlotData target;
    private SlotData material;
    /// <summary>
    /// Reused for every string built here; each use starts by setting Length to 0.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    void Start()
    {
    }

    void Update()
    {
    }

    void ShowPreview(bool enhanceAll)
    {
        popupMeteorEnhancePreview.gameObject.SetActive(true);
        popupMeteorEnhancePreview.SetData(target, material, enhanceAll);
    }

    /// <summary>
    /// The name becomes the grade colour plus "[Name][-]". Only normal meteors with identify info
    /// get a status line of localized option names joined by commas, e.g. two options give "A, B",
    /// placed in the SublistOption format, coloured and ending in a newline.
    /// </summary>
    public void Init(SlotData target_, SlotData material_)
    {
        material = material_;
        target = target_;
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGradeDark(material.itemData.Grade));
        builder.Append("[");
        builder.Append(material.itemData.Name);
        builder.Append("][-]");

        string nameColored = builder.ToString();
        builder.Length = 0;

        string statusMeteor = string.Empty;

        if (material.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_NORMAL &&
            material.identifyInfo.IsNullOrEmpty() == false)
        {
            builder.Length = 0;
            foreach (ItemIdentifyModel item in material.identifyInfo)
            {
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(Locale.Locale.Localize("UI.Status." + item.statusName));
            }

            statusMeteor = String.Format(Locale.Locale.Localize("UI.Inven.Meteor.SublistOption"), builder.ToString());

            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGradeDark(material.itemData.Grade));
            builder.Append(statusMeteor);
            builder.Append("[-]\n");

            statusMeteor = builder.ToString();
        }

        builder.Length = 0;
        builder.Append("[7c0000]");
        // Special materials get a message without a status line and cannot use enhance-all; others
        // pass the name and the status line, which is empty without identify info.
        if (material.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_SPECIAL)
        {
            builder.Append(String.Format(Locale.Locale.Localize("UI.Meteor.Enhance.PopupConfirmMessage"), nameColored));
            enhanceAllButton.isEnabled = false;
        }
        else
        {
            builder.Append(String.Format(Locale.Locale.Localize("UI.Meteor.Enhance.PopupConfirmMessage2"), nameColored, statusMeteor));
            enhanceAllButton.isEnabled = true;
        }
        builder.Append("[-]");
        message.text = builder.ToString();
    }

    /// <summary>
    /// Needs a UISoundController on this object. The clicked object's name is parsed as a
    /// ButtonType, so names must match the enum exactly or Enum.Parse throws.
    /// </summary>
    void OnClickEvent(GameObject _go)
    {
        GetComponent<UISoundController>().Play();
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(material.itemData.Grade));
        builder.Append(Locale.Locale.Localize("UI.ItemGrade." + material.itemData.Grade.ToString()));
        builder.Append("[-]");
        string gradeMessge = string.Format(Locale.Locale.Localize("UI.Meteor.Warning.Enhance"), builder.ToString());

        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_EnhanceAll:
                // Superior or higher materials open a Yes/No warning and show the preview only
                // from the Yes callback; lower grades go straight to the preview.
                if (material.itemData.Grade >= ItemData.ItemGrade.Superior)
                {
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 490, 300, gradeMessge, 20,
                        string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () => { ShowPreview(true); });
                }
                else
                {
                    ShowPreview(true);
                }
                break;

            case ButtonType.Button_EnhanceOne:
                if (material.itemData.Grade >= ItemData.ItemGrade.Superior)
                {
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 490, 300, gradeMessge, 20,
                        string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () => { ShowPreview(false); });
                }
                else
                {
                    ShowPreview(false);
                }
                break;

            case ButtonType.Button_Cancel:
            default:
                break;
        }

        // Runs after every parsed button, so this popup closes whether the preview opens now,
        // waits on the warning, or the click was Cancel.
        Hide();
    }
}
