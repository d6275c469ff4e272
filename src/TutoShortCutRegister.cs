using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shortcut buttons that a running tutorial locks (TutorialManager turns them off when a
/// tutorial starts and on again when it ends).
/// </summary>
public class TutoShortCutRegister : MonoBehaviour
{
	public List<UIButton> shortcutButtons = new List<UIButton>();

	public void SetShortcutButtonState(bool isEnabled)
	{
		foreach (UIButton button in shortcutButtons)
		{
			if (button != null)
			{
				button.isEnabled = isEnabled;
			}
		}
	}
}
