/*
 * Each time the component is enabled, raises the UIRoot's manual height on screens narrower than
 * minAcceptAspectRatio. Wider screens leave the height unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class UIRootHelper : MonoBehaviour
{
    public float minAcceptAspectRatio = 1.5f;
    UIRoot uiRoot;

    void Awake()
    {
        uiRoot = GetComponent<UIRoot>();
    }

    void OnEnable()
    {
        UpdateHeight();
    }

    void UpdateHeight()
    {
        float aspectRatio = (float)Screen.width / (float)Screen.height;

        int newHeight = Screen.height;
        int maxHeight = 1280;

        if (aspectRatio < minAcceptAspectRatio)
        {
            maxHeight = 1080;
            // For example, a 4:3 screen has a ratio of 1.333, which gives 1080 / 1.333 = 810.
            newHeight = (int)(maxHeight / aspectRatio);

            if (uiRoot.manualHeight != newHeight)
            {
                uiRoot.manualHeight = newHeight;
            }
        }
    }
}
