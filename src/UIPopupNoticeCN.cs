/*
 * Shows one notice popup loaded from the UI/CN/PopupNotice_CN resource and keeps it in the static
 * popupInstance so later calls reuse it. OnClickClose hides it again. A persistent object named
 * dummyUIPopupNoticeCN records that Show has already run, so Show(true) displays the popup at most
 * once while that object exists.
 */
using UnityEngine;

public class UIPopupNoticeCN : MonoBehaviour
{
    public static GameObject popupInstance = null;
    public UILabel labelNotice;

    public UIPopupNoticeCN()
    {
    }

    /// <summary>
    /// With once true, returns early if the marker object or the popup already exists. With once
    /// false, it always ends by activating the popup.
    /// </summary>
    public static void Show(bool once)
    {
        GameObject dummyObj = GameObject.Find("dummyUIPopupNoticeCN");
        if (once && dummyObj != null)
        {
            return;
        }

        if (dummyObj == null)
        {
            dummyObj = new GameObject();
            dummyObj.name = "dummyUIPopupNoticeCN";
            GameObject.DontDestroyOnLoad(dummyObj);
        }

        if (popupInstance == null)
        {
            popupInstance = Instantiate(Resources.Load("UI/CN/PopupNotice_CN")) as GameObject;
            GameObject rootPanel = GameObject.Find("Root Panel");
            if (rootPanel != null)
            {
                popupInstance.transform.parent = rootPanel.transform;
                popupInstance.name = "PopupNoticeCN";
            }
            popupInstance.transform.localScale = Vector3.one;
            popupInstance.transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (once)
        {
            return;
        }

        popupInstance.SetActive(true);
    }

    void OnEnable()
    {

    }

    public void OnClickClose()
    {
        if (popupInstance != null)
        {
            popupInstance.SetActive(false);
        }
    }
}
