/*
 * Drives one selectable part slot in the manufacture popup. Start fills the part name and
 * random-item icon from Id, and OnSetData shows the grade name and a coloured power change with an
 * arrow. The slot's UIToggle marks the part the popup reads and decides whether the click sound
 * plays.
 */
using UnityEngine;

public class ManufactureBoxItem : MonoBehaviour {

    public string Id;
    public UILabel Label_Grade;
    public UILabel Label_Parts;
    public UILabel Label_Effect;

    public UISprite Icon_Item;
    public UISprite Icon_Effect;

    void Start() {
        if (Label_Parts != null) {
            Label_Parts.text = Locale.Locale.Localize("UI.Part." + Id);
        }
        if (Icon_Item != null) {
            // MAIN_WEAPON maps to icon_random_weapon; other ids are lowercased, so HEAD gives
            // icon_random_head.
            Icon_Item.spriteName = "icon_random_" + (Id == "MAIN_WEAPON" ? "weapon" : Id.ToLower());
        }
        // With this false, clicking the checked slot again does not uncheck it, so its group never
        // drops back to having no slot selected.
        this.GetComponent<UIToggle>().optionCanBeNone = false;
    }

    public void OnSetData(GambleBoxController.QualityType grade, int power) {
        Label_Grade.text = Locale.Locale.Localize("UI.Manufacture.Grade." + grade.ToString());

        // Zero counts as a loss here: power 0 shows a red 0 with the down arrow, and a negative
        // power such as -5 shows a red 5.
        if (power > 0) {
            if (Label_Effect != null) {
                Label_Effect.text = "[00FF00]" + power.ToString();
            }
            if (Icon_Effect != null) {
                Icon_Effect.spriteName = "icon_up_arrow";
            }
        } else {
            if (Label_Effect != null) {
                Label_Effect.text = "[FF0000]" + System.Math.Abs(power).ToString();
            }
            if (Icon_Effect != null) {
                Icon_Effect.spriteName = "icon_down_arrow";
            }
        }

    }

    public void OnPlaySound() {
        // Returns early when the toggle is not checked, so only selecting a slot clicks and
        // unchecking stays silent.
        if (!this.GetComponent<UIToggle>().value)
            return;

        if (!(bool)this.gameObject.GetComponent<UISoundController>()) {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
    }

}
