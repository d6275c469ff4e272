/*
 * Base shop package button. A click plays the button sound and instantiates packagePrefab on the
 * root panel. When the new object has PopupEventLimited, it is initialized and marked as a single
 * popup.
 */
using UnityEngine;

public class PackageButtonContents : MonoBehaviour {

    public GameObject packagePrefab;

    void OnClick()
    {
        if (this.gameObject.GetComponent<UISoundController>() == null)
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
        GameObject newPopupFunctionallyPackage = packagePrefab.InstantiateOnRootPanel();
        // A prefab without PopupEventLimited is instantiated but left uninitialized.
        if (newPopupFunctionallyPackage != null && newPopupFunctionallyPackage.GetComponent<PopupEventLimited>() != null)
        {
            newPopupFunctionallyPackage.GetComponent<PopupEventLimited>().Init();
            newPopupFunctionallyPackage.GetComponent<PopupEventLimited>().singlePopup = true;
        }
    }
}
