/*
 * Runs one part-category panel (weapon, armor or accessory) of the manufacture screen. The first
 * OnSetData call runs OnInit, which positions the scroll view, hands the category to every child
 * grade cell and initialises it, and sets the title and material labels; later calls skip it. Each
 * OnSetData then reads the normal and hero material entries for this category, shows the held
 * count over the possession limit, and gives each grade cell its matching count.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

using Lobby;

public class ManufactureRequiredItemInfo : MonoBehaviour {
    public enum Parts {
        weapon,
        armor,
        accessory
    }

    public Parts parts;

    [SerializeField]
    private UIPanel scrollPanel;

    [SerializeField]
    private UISprite partIcon;
    [SerializeField]
    private UILabel partLabel;
    [SerializeField]
    private UILabel materialLabel;
    [SerializeField]
    private UILabel normalMaterialCountLabel;
    [SerializeField]
    private UILabel heroMaterialCountLabel;

    StringBuilder builder = new StringBuilder();

    private bool init = false;
    private void OnInit() {
        // Only at exactly level 70: moving the panel by -175 while raising clipOffset by 175 keeps
        // the visible window in place and slides the contents 175 units left, as a drag would.
        if (PlayerManager.Instance.currentCharacterInfo.level == 70) {
            scrollPanel.transform.localPosition = new Vector3(-175, 0);
            scrollPanel.clipOffset = new Vector2(175, 0);
        }

        ManufactureGrade[] gradeList = this.GetComponentsInChildren<ManufactureGrade>();
        foreach (ManufactureGrade grade in gradeList) {
            // Must be assigned before OnInit, since the cell builds its icon and material sprite
            // names from it.
            grade.parts = this.parts;
            grade.OnInit();
        }

        builder.Length = 0;
        builder.Append("UI.GambleBox.Manufacture.");
        builder.Append(parts);
        builder.Append(".Title");
        partLabel.text = Locale.Locale.Localize(builder.ToString());

        builder.Length = 0;
        builder.Append("icon_");
        builder.Append(parts);
        builder.Append("_title");
        partIcon.spriteName = builder.ToString();

        builder.Length = 0;
        builder.Append("UI.GambleBox.Manufacture.");
        builder.Append(parts);
        builder.Append(".material.Title");
        materialLabel.text = Locale.Locale.Localize(builder.ToString());
    }

    public void OnSetData(Dictionary<string, Lobby.GambleBox.UIStruct.GambleBox> ingredientInfo) {
        if (!init) {
            init = true;
            OnInit();
        }

        // Keys are the category name and hero_ plus that name, e.g. armor and hero_armor. Both
        // must exist, because the dictionary indexer throws when a key is missing.
        var normal = ingredientInfo[parts.ToString()];
        int normalKeyOrTicketCount = normal.KeyOrTicketCount;
        string normalKeyId = normal.KeyOrTicketId;
        int normalMAX = StaticData.StaticDataManager.Instance.itemInfo[normalKeyId].MaxPossessionLimit;

        var hero = ingredientInfo["hero_" + parts.ToString()];
        int heroKeyOrTicketCount = hero.KeyOrTicketCount;
        string heroKeyId = hero.KeyOrTicketId;
        int heroMAX = StaticData.StaticDataManager.Instance.itemInfo[heroKeyId].MaxPossessionLimit;

        ManufactureGrade[] gradeList = this.GetComponentsInChildren<ManufactureGrade>();


        if (normalMaterialCountLabel != null) {
            normalMaterialCountLabel.gameObject.SetActive(true);
            builder.Length = 0;
            // Shown as held/limit, e.g. 3 held with a limit of 50 gives 3/50.
            builder.Append(normalKeyOrTicketCount);
            builder.Append("/");
            builder.Append(normalMAX);
            normalMaterialCountLabel.text = builder.ToString();
        }
        if (heroMaterialCountLabel != null) {
            heroMaterialCountLabel.gameObject.SetActive(true);
            builder.Length = 0;
            builder.Append(heroKeyOrTicketCount);
            builder.Append("/");
            builder.Append(heroMAX);
            heroMaterialCountLabel.text = builder.ToString();
        }

        foreach (ManufactureGrade grade in gradeList) {
            // Only the Hero cell gets the hero count; Low, High and Special cells all get the
            // normal count.
            if (grade.Grade == GambleBoxController.QualityType.Hero) {
                grade.ticketCount = heroKeyOrTicketCount;
            } else {
                grade.ticketCount = normalKeyOrTicketCount;
            }
        }
    }

}
