/*
 * Confirms a character deletion by asking the player to type its name. Yes hides the popup and
 * passes the typed text to UICharacterManager.CheckDeleteCharacterName, while no only hides it.
 */
using UnityEngine;

public class PopupCharacterDeleteName : PopupWindow
{
    public UIInput InputField;

    /// <summary>
    /// Each enable resets the prompt and clears the input, so earlier text is not carried over.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        InputField.GetComponent<UILabel>().text = Locale.Locale.Localize("UI.Hall.CharacterSelect.typeNameInput");
        InputField.value = string.Empty;
    }

    public void OnClickYes()
    {
        Hide();
        SingletonMonoBehaviour<UICharacterManager>.Instance.CheckDeleteCharacterName(InputField.value);
    }

    public void OnClickNo()
    {
        Hide();
    }
}
