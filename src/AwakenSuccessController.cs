/*
 * Fills the awakening success popup from the current character. Init builds a localization key
 * from the awaken type and the base class name, then sets the icon sprite and the localized class
 * label, skipping either when it is unassigned.
 */
using UnityEngine;

/// <summary>
/// 각성 성공 연출 팝업 (UI/13.Panel_AwakenSuccess). 각성한 캐릭터의 아이콘과 각성 직업 이름을
/// 보여 준다.
/// </summary>
public class AwakenSuccessController : MonoBehaviour
{
	public enum AwakenType
	{
		Awaken,
		SuperAwaken,
	}

	public UISprite characterIcon;
	public UILabel characterClassLabel;

	public void Init(AwakenType type)
	{
		System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		// The builder is shared through a singleton, so it is emptied before use.
		buffer.Length = 0;
		// SuperAwaken gives "UI.Class.Super.Awaken." followed by the base class type name; any
		// other type gives "UI.Class.Awaken.".
		buffer.Append(type == AwakenType.SuperAwaken ? "UI.Class.Super.Awaken." : "UI.Class.Awaken.");
		buffer.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());

		if (characterIcon != null)
		{
			characterIcon.spriteName = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.ingameSpriteName;
		}
		if (characterClassLabel != null)
		{
			characterClassLabel.text = Locale.Locale.Localize(buffer.ToString());
		}
	}
}
