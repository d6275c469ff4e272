/*
 * Asks how to train a pet with a chosen equipment item and passes the answer to the parent object.
 * Init stores the material and shows its name in the localized prompt; OnClickEvent maps the
 * clicked button to a training type.
 */
using System;
using System.Linq;
using System.Text;

using UnityEngine;
using Lobby.Inventory;
using StaticData;
using Locale;

public class PopupPetSelectTrainingByEquipment : PopupWindow
{
    public UILabel message;
    SlotData material;

    System.Text.StringBuilder builder = new System.Text.StringBuilder();

    public enum ButtonType
    {
        Button_TrainingBySameGradeEquipment,
        Button_Training,
        Button_Cancel,
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Init(SlotData material_)
    {
        material = material_;

        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGradeDark(material.itemData.Grade));
        builder.Append("[");
        builder.Append((string)material.itemData.Name);
        builder.Append("]");
        builder.Append("[-]");
        string value = builder.ToString();


        builder.Length = 0;
        builder.Append("[20170E]");
        builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.SelectTraining"), value));
        builder.Append("[-]");
        message.text = builder.ToString();
    }

    void OnClickEvent(GameObject _go)
    {
        // Adds a UISoundController if the button has none, then plays the click sound through it.
        if (!_go.GetComponent<UISoundController>()) _go.AddComponent<UISoundController>();
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        // The button GameObject's name must equal a ButtonType member name; otherwise Enum.Parse
        // throws ArgumentException.
        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_TrainingBySameGradeEquipment:
                gameObject.transform.parent.gameObject.QuietSendMessage("ShowPopupTrainingByEquipment", MessageData.Data(
                    "TrainingType", "SameGradeEquipment"));
                break;

            case ButtonType.Button_Training:
                gameObject.transform.parent.gameObject.QuietSendMessage("ShowPopupTrainingByEquipment", MessageData.Data(
                    "TrainingType", "Equipment"));
                break;

            case ButtonType.Button_Cancel:
                break;
        }
        // Every button, Cancel included, hides the popup once any message has been sent.
        Hide();
    }
}
