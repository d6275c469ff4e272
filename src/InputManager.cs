/*
 * Keeps a list of escape handlers and, on Android or in the Windows editor, sends each Escape key
 * press to the one added most recently. Handlers join with Add and leave with Remove. A press is
 * ignored while LimitedPackageManager reports IsOpenMonthlyPackageLastDayPopup.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : SingletonMonoBehaviour<InputManager>
{
    private List<IEscape> sendMessageTargetList = new List<IEscape>();
	
	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
        sendMessageTargetList.Clear();
	}

    public void Add(IEscape target)
    {
        // Duplicates are allowed, and Remove drops only the first matching entry.
        sendMessageTargetList.Add(target);
    }

    public void Remove(IEscape target)
    {
        sendMessageTargetList.Remove(target);
    }

    public int GetInputTargetCount
    {
        get
        {
            return sendMessageTargetList.Count;
        }
    }

    void Update()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !sendMessageTargetList.IsNullOrEmpty())
            {
                if (SingletonMonoBehaviour<LimitedPackageManager>.Instance.IsOpenMonthlyPackageLastDayPopup)
                {
                    return;
                }

                // Only the last added target gets the press, so the newest handler takes
                // precedence.
                sendMessageTargetList[sendMessageTargetList.Count - 1].OnEscapeButton();
            }
        }
    }
}

public interface IEscape
{
    void OnEscapeButton();
}
