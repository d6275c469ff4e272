/*
 * Keeps a stack of open popups and, when Escape (the Android back key, also read in the Windows
 * and macOS editors) is pressed outside scene loading and tutorials, sends the back-key response
 * only to the most recently pushed popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackKeyManager : SingletonMonoBehaviour<BackKeyManager>
{
    public List<IBackKeyResponse> popups = new List<IBackKeyResponse> ();

    public override void Init ()
    {
    }

    void Update ()
    {
        if (DontDestroyOnLoadManager.Instance.isLoading)
        {
            return;
        }

        if ((Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor) && Input.GetKeyDown (KeyCode.Escape))
        {
            // TutorialGuide가 끊기지 않도록 튜토리얼 진행중에는 BackKey를 호출하지 않는다.
            if (TutorialManager.Instance.CurrentTutorial == null)
            {
                backKeyResponse ();
            }
        }
    }

    private void backKeyResponse ()
    {
        // Only the last entry is notified, so the popup pushed most recently handles the key.
        if (!popups.IsNullOrEmpty ())
        {
            popups [popups.Count - 1].BackKeyResponse ();
        }
    }

    public void PushPopup (IBackKeyResponse backKeyObject)
    {
        popups.Add (backKeyObject);
    }

    public void RemovePopup (IBackKeyResponse backKeyObject)
    {
        // Removal is skipped while a level is loading; Find matches with Equals and only the first
        // match is removed.
        if (!Application.isLoadingLevel && !popups.IsNullOrEmpty ())
        {
            var removePop = popups.Find (obj => obj.Equals (backKeyObject));

            if (removePop != null)
            {
                popups.Remove (removePop);
            }
        }
    }
}
