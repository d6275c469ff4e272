/*
 * Clicking shows the help object if it is hidden, and Hide turns it off.
 */
using UnityEngine;

public class HelpButtonController : MonoBehaviour
{
    public GameObject help;

    void OnClick()
    {
        if (!help.activeSelf)
        {
            help.SetActive(true);
        }
    }

    public void Hide()
    {
        help.SetActive(false);
    }
}
