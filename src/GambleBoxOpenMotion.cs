/*
 * Plays the reveal animation for a making box. OnSetData centers and shows the object, picks the
 * icon and the title part from the box id, builds the title from grade, part and a fixed suffix,
 * restores label alpha and starts OnMotionPlay. The coroutine runs scale-in tweens, waits, fades
 * the icon and labels, flashes a white overlay, then hides itself and notifies a manager that the
 * open may proceed. While enabled it is registered with BackKeyManager.
 */
using UnityEngine;

public class GambleBoxOpenMotion : MonoBehaviour, IBackKeyResponse
{
	public UISlider slider;

	public GameObject labelContainer;

	public UILabel label_title;

	public UISprite icon;

	/// <summary>
	/// When null the intro tweens are skipped, but the waits, hiding and completion notice still
	/// run.
	/// </summary>
	public UI3DEffectController ManufactureEffect;

	public UITexture EffectTexture;

	public UISprite shadow;

	public UISprite white;

	public CustomTweenController tweenController;

	private UIGambleManager manager;

	public UIGambleManager Manager
	{
		get { return manager; }
		set { manager = value; }
	}

	public void OnSetData(GambleBoxController.BoxId _boxId, GambleBoxController.QualityType _grade)
	{
		base.transform.localPosition = Vector3.zero;
		base.gameObject.SetActive(true);
		string text = string.Empty;
		// Ids outside the making boxes leave the icon unchanged and pass an empty key to Localize.
		switch (_boxId)
		{
		case GambleBoxController.BoxId.WeaponMakingBox:
			icon.spriteName = "icon_random_weapon";
			text = "UI.Part.MAIN_WEAPON";
			break;
		case GambleBoxController.BoxId.HeadMakingBox:
			icon.spriteName = "icon_random_head";
			text = "UI.Part.HEAD";
			break;
		case GambleBoxController.BoxId.UpperMakingBox:
			icon.spriteName = "icon_random_upper";
			text = "UI.Part.UPPER";
			break;
		case GambleBoxController.BoxId.LowerMakingBox:
			icon.spriteName = "icon_random_lower";
			text = "UI.Part.LOWER";
			break;
		case GambleBoxController.BoxId.GloveMakingBox:
			icon.spriteName = "icon_random_hand";
			text = "UI.Part.HAND";
			break;
		case GambleBoxController.BoxId.ShoeMakingBox:
			icon.spriteName = "icon_random_foot";
			text = "UI.Part.FOOT";
			break;
		case GambleBoxController.BoxId.EaringMakingBox:
			icon.spriteName = "icon_random_earring";
			text = "UI.Part.EAR";
			break;
		case GambleBoxController.BoxId.NecklaceMakingBox:
			icon.spriteName = "icon_random_necklace";
			text = "UI.Part.NECK";
			break;
		case GambleBoxController.BoxId.RingMakingBox:
			icon.spriteName = "icon_random_ring";
			text = "UI.Part.FINGER";
			break;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Gives "<grade> <part> <title>", e.g. a ring box shows the localized grade, then FINGER,
		// then the title text.
		stringBuilder.Append(Locale.Locale.Localize("UI.Manufacture.Grade." + _grade));
		stringBuilder.Append(" ");
		stringBuilder.Append(Locale.Locale.Localize(text));
		stringBuilder.Append(" ");
		stringBuilder.Append(Locale.Locale.Localize("UI.Manufacture.Title"));
		label_title.text = stringBuilder.ToString();
		UIWidget[] componentsInChildren = labelContainer.GetComponentsInChildren<UIWidget>();
		// Undoes the alpha-0 fade left by the previous run, so the labels are visible again.
		foreach (UIWidget obj in componentsInChildren)
		{
			obj.alpha = 1f;
		}
		StartCoroutine(OnMotionPlay());
	}

	private System.Collections.IEnumerator OnMotionPlay()
	{
		if (ManufactureEffect != null)
		{
			// Marked active for the whole motion and cleared just before the completion notice.
			tweenController.isActivated = true;
			ManufactureEffect.StartEffect();
			EffectTexture.gameObject.SetActive(true);
			EffectTexture.alpha = 1f;
			shadow.gameObject.SetActive(true);
			shadow.alpha = 0f;
			TweenAlpha.Begin(shadow.gameObject, 0.5f, 1f);
			// The icon drops from 2.5x to 1.6x and the labels from 2x to 1x, each over 0.2 s with
			// a bounce.
			icon.transform.localScale = Vector3.one * 2.5f;
			labelContainer.transform.localScale = Vector3.one * 2f;
			TweenScale.Begin(icon.gameObject, 0.2f, Vector3.one * 1.6f).method = UITweener.Method.BounceOut;
			TweenScale.Begin(labelContainer, 0.2f, Vector3.one).method = UITweener.Method.BounceOut;
		}
		// With the later waits of 0.4 s and 0.8 s, completion fires about 3.4 s after start.
		yield return new WaitForSeconds(2.2f);
		TweenAlpha.Begin(icon.gameObject, 0.1f, 0f);
		UIWidget[] widgets = labelContainer.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets)
		{
			TweenAlpha.Begin(widget.gameObject, 0.1f, 0f);
		}
		yield return new WaitForSeconds(0.4f);
		white.gameObject.SetActive(true);
		white.alpha = 1f;
		yield return new WaitForSeconds(0.8f);
		TweenAlpha.Begin(white.gameObject, 0.7f, 0f);
		EffectTexture.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
		// Deactivating calls OnDisable, which removes this popup from the back-key stack.
		base.gameObject.SetActive(false);
		// Parked 38 units below center until the next OnSetData moves it back to zero.
		base.transform.localPosition = Vector3.up * -38f;
		// Restores the icon after its fade so the next run starts opaque.
		icon.alpha = 1f;
		tweenController.isActivated = false;
		// Completion goes to Manager if set, else to the gamble-box manager, else to the
		// manufacture manager; with none, nothing is notified.
		if (manager != null)
		{
			manager.UI_OpenMotionEnd_RequestOpen();
		}
		else if (SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
		{
			SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_OpenMotionEnd_RequestOpen();
		}
		else if (SingletonMonoBehaviour<UIManufactureManager>.IsInit)
		{
			SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_OpenMotionEnd_RequestOpen();
		}
	}

	/// <summary>
	/// Registered for back-key handling only while shown.
	/// </summary>
	private void OnEnable()
	{
		PushStack();
	}

	private void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// Removal happens only when BackKeyManager is initialized; PushStack does no such check.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	/// <summary>
	/// Empty, so the back key does nothing here while the motion plays.
	/// </summary>
	public void BackKeyResponse()
	{
	}
}
