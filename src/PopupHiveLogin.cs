/*
 * Popup built from the "UI/PopupHiveLogin" resource whose confirm action depends on a static
 * state. ShowPopup instantiates and configures the prefab and records the state. A button press
 * then plays a click sound, runs the state's action and hides the popup.
 */
using UnityEngine;


public class PopupHiveLogin : Popup
{
    public enum PopupStatetype
    {
        HiveLogin,
        VipLevelUp
    }
    /// <summary>
    /// Shared across all instances, so the most recent ShowPopup that found its parent decides what
    /// the next confirm press does.
    /// </summary>
    private static PopupStatetype popupState;

    /// <summary>
    /// Returns the current popup state, despite the method's name.
    /// </summary>
    public static PopupStatetype GetPriceType()
    {
        return popupState;
    }

    public static void ShowPopup(Popup.PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth, string _title, string _buttonYes, string _buttonNo, PopupStatetype _state)
    {
        GameObject prefab = Instantiate(Resources.Load("UI/PopupHiveLogin")) as GameObject;

        // The prefab is configured and the state recorded only when a parent object with that name
        // is found. Scale and position are reset in every case.
        if(!string.IsNullOrEmpty(parent)) {
            GameObject targetObj = GameObject.Find(parent);
            if(targetObj != null) {
                prefab.transform.parent = targetObj.transform;
                prefab.name = "Popup" + _title;
                prefab.GetComponent<PopupHiveLogin>().Init(sizeX, sizeY, message, depth, targetObj);
                prefab.GetComponent<PopupHiveLogin>().OnSetPopuptype(type);
                prefab.GetComponent<PopupHiveLogin>().OnSetPopupInfo(_title, _buttonYes, _buttonNo);
                popupState = _state;
            }
        }

        prefab.transform.localScale = Vector3.one;
        prefab.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    void OnClickButtonEvent(GameObject _go)
    {
        // A UISoundController is added when missing, so the later GetComponent calls always find
        // one.
        if(gameObject.GetComponent<UISoundController>() == false) {
            gameObject.AddComponent<UISoundController>();
        }

        string sound = "Sound/Prefab/UI/Button_Click";

        HandleOnClickButtonEvent(_go);

        gameObject.GetComponent<UISoundController>().prefabName = sound;
        gameObject.GetComponent<UISoundController>().Play();

        Hide();
    }

    protected virtual void HandleOnClickButtonEvent(GameObject _go)
    {
        // The clicked GameObject's name must exactly match a ButtonType member, or Enum.Parse
        // throws.
        Popup.ButtonType type = (Popup.ButtonType)System.Enum.Parse(typeof(Popup.ButtonType), _go.name);

        switch(type) {
            case Popup.ButtonType.Button_Confirm:
            case Popup.ButtonType.Button_Yes: {
                    // HiveLogin starts a login through RalratiaManager, and VipLevelUp sets the
                    // flag to show the VIP window. Either way the lobby scene is loaded next.
                    if(popupState == PopupStatetype.HiveLogin) {
                        SingletonMonoBehaviour<RalratiaManager>.Instance.Login(false);
                    } else if(popupState == PopupStatetype.VipLevelUp) {
                        SingletonMonoBehaviour<PlayerManager>.Instance.showVipWindow = true;
                    }

                    SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY, null);
                    break;
                }
            case Popup.ButtonType.Button_Close:
            case Popup.ButtonType.Button_No: {
                    break;
                }

        }
    }
}
