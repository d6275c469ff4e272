/*
 * Holds public sprite and label references, which Unity serializes so they can be assigned in the
 * inspector.
 */
using UnityEngine;

public class LobbyButtonController : MonoBehaviour {
	public UISprite buttonBG;
	public UISprite buttonIcon;
	public UISprite newTutorialBG;
	public UISprite maoIcon;

	public UILabel buttonLabel;
	public UILabel newTutorialLabel;
}
