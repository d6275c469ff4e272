/*
 * Popup that lists the items won from a gamble. One OnSetData overload handles the regular boxes
 * and titles the popup with the box name. The other handles making boxes and titles it with the
 * grade and the equipment part. Both overloads pick the box sprite from the box id, show the
 * manager's level and level type, and pass the results to the list controller. Manager must be set
 * first, because both overloads read from it.
 */
using UnityEngine;
using Lobby.GambleBox.UIStruct;
using System.Collections.Generic;
/**
 * 뽑힌 아이템이 리스트형식으로 나오는 팝업 스크립트
 */

public class GambleItemGetPopup : PopupWindow
{
    public UILabel boxName;
    public UISprite boxImg;
    public UISprite boxLight;
    public UILabel level;
    public UILabel type;
    public GambleItemListController gambleItemListController;

    private UIGambleManager manager;

    
    public UIGambleManager Manager
    {
        get { return manager; }
        set { manager = value; }
    }

    /// <summary>
    /// Ids not listed in the switch leave the sprite name empty. The title's locale key is built
    /// from the enum name, so "UI.GambleBox.boxName.GoldenBox" is used for GoldenBox.
    /// </summary>
    public void OnSetData(UIGambleManager.BoxId _boxId, List<ResultOfGambleBox> resultOfGambleBox)
    {
        string textureName = string.Empty;
        switch (_boxId)
        {
            case UIGambleManager.BoxId.BronzeBox:
                textureName = "randombox_bronze";
                break;
            case UIGambleManager.BoxId.SilverBox:
                textureName = "randombox_silver";
                break;
            case UIGambleManager.BoxId.GoldenBox:
                textureName = "randombox_gold";
                break;
            case UIGambleManager.BoxId.ShoeBox:     //신발
                textureName = "icon_random_foot";
                break;
            case UIGambleManager.BoxId.GloveBox:    //장갑
                textureName = "icon_random_hand";
                break;
            case UIGambleManager.BoxId.HeadBox:    //머리
                textureName = "icon_random_head";
                break;
            case UIGambleManager.BoxId.LowerBox:     //하의 
                textureName = "icon_random_lower";
                break;
            case UIGambleManager.BoxId.UpperBox:     //상의 
                textureName = "icon_random_upper";
                break;
            case UIGambleManager.BoxId.WeaponBox:
                textureName = "icon_random_weapon";
                break;
        }
        boxName.text = Locale.Locale.Localize("UI.GambleBox.boxName." + _boxId) + " " + Locale.Locale.Localize("UI.GambleBox.ItemPopup.Title");
        this.boxImg.spriteName = textureName;
        this.level.text = "Lv." + manager.level.ToString();
        this.type.text = manager.levelType;
        gambleItemListController.OnSetListData(resultOfGambleBox);
    }

    
    /// <summary>
    /// The title joins the localized grade with the localized equipment part. Ids not listed in the
    /// switch leave both the sprite and the part key empty.
    /// </summary>
    public void OnSetData(UIGambleManager.BoxId _boxId, List<ResultOfGambleBox> resultOfGambleBox, GambleBoxController.QualityType _grade)
    {
        string textureName = string.Empty;
        string boxTypeName = string.Empty;
        switch (_boxId)
        {
            case UIGambleManager.BoxId.WeaponMakingBox:
                textureName = "icon_random_weapon";
                boxTypeName = "UI.Part.MAIN_WEAPON";
                break;
            case UIGambleManager.BoxId.HeadMakingBox:    //머리
                textureName = "icon_random_head";
                boxTypeName = "UI.Part.HEAD";
                break;
            case UIGambleManager.BoxId.UpperMakingBox:     //상의 
                textureName = "icon_random_upper";
                boxTypeName = "UI.Part.UPPER";
                break;
            case UIGambleManager.BoxId.LowerMakingBox:     //하의 
                textureName = "icon_random_lower";
                boxTypeName = "UI.Part.LOWER";
                break;
            case UIGambleManager.BoxId.GloveMakingBox:    //장갑
                textureName = "icon_random_hand";
                boxTypeName = "UI.Part.HAND";
                break;
            case UIGambleManager.BoxId.ShoeMakingBox:     //신발
                textureName = "icon_random_foot";
                boxTypeName = "UI.Part.FOOT";
                break;
            case UIGambleManager.BoxId.EaringMakingBox:     //귀걸이
                textureName = "icon_random_earring";
                boxTypeName = "UI.Part.EAR";
                break;
            case UIGambleManager.BoxId.NecklaceMakingBox:     //목걸이 
                textureName = "icon_random_necklace";
                boxTypeName = "UI.Part.NECK";
                break;
            case UIGambleManager.BoxId.RingMakingBox:     //반지 
                textureName = "icon_random_ring";
                boxTypeName = "UI.Part.FINGER";
                break;
        }
        boxName.text = Locale.Locale.Localize("UI.Manufacture.Grade." + _grade) + " " + Locale.Locale.Localize(boxTypeName);
        this.boxImg.spriteName = textureName;
        this.level.text = "Lv." + manager.level.ToString();
        this.type.text = manager.levelType;
        gambleItemListController.OnSetListData(resultOfGambleBox);
    }

    /// <summary>
    /// Adds a sound controller on first use, then plays the button click sound before hiding.
    /// </summary>
    public void OnHide()
    {
        if(!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
        Hide();
    }
}
