/*
 * Shows and toggles the per-character setting that hides the awakened look. Start sets the button
 * to an active or dimmed state based on whether the current character is awakened. The toggle
 * sprite itself holds the on/off state, which OnClick flips, stores under the character's name and
 * reports to UIShopManager.
 */
using UnityEngine;

public class AwakenHideButtonController : MonoBehaviour {

	private static readonly string ON = "icon_eye";
	private static readonly string OFF = "icon_eye_dim";

	public UISprite bg;
	public UISprite Icon;
	public UISprite Toggle;
	public UILabel Label;

	private void Start()
	{
		// Awakened or super-awakened characters show their class icon; other characters show the
		// label, with bg and label at half alpha.
		if( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened )
		{
			Label.gameObject.SetActive( false );
			Icon.gameObject.SetActive( true );
		}
		else
		{
			Label.gameObject.SetActive( true );
			Icon.gameObject.SetActive( false );
			bg.alpha = 0.5f;
			Label.alpha = 0.5f;
		}

		// A stored hide setting of true shows the dimmed eye.
		Toggle.spriteName = StaticFunctions.GetAwakeningLookHideSetting( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name ) ? OFF : ON;
		Icon.spriteName = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.ingameSpriteName;
	}
	
	void OnClick()
	{
		// Clicks do nothing unless the character is awakened or super-awakened.
		if( ( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened ) == false )
			return;

		// Switching to the dimmed eye stores hide as true; switching back stores false.
		if( Toggle.spriteName.Equals( ON ) )
		{
			Toggle.spriteName = OFF;
			StaticFunctions.SetAwakeningLookHideSetting( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name, true );
		}
		else
		{
			Toggle.spriteName = ON;
			StaticFunctions.SetAwakeningLookHideSetting( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name, false );
		}

		SingletonMonoBehaviour<UIShopManager>.Instance.OnHideAwakening();
	}
}
