/*
 * Pet package button: a click plays the button sound, then shows the popup returned by
 * PopupPetSummonsPackage.GetPetSummonsPackagePopup.
 */
using UnityEngine;

public class PetPackageButtonContents : MonoBehaviour
{
    void OnClick()
    {
        if (this.gameObject.GetComponent<UISoundController>() == null)
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
        PopupPetSummonsPackage.GetPetSummonsPackagePopup().Show();
    }
}
