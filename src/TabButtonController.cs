/*
 * Styles an NGUI tab button from its UIToggle state and plays a click sound when it is pressed.
 * Start gives tabs that do not start active the unselected look, then subscribes to onChange, so
 * every later toggle change reruns OnSetActiveTab with the toggle's new value.
 */
using System;
using UnityEngine;

public class TabButtonController : MonoBehaviour {
	public UILabel labelTitle;
	public GameObject iconTitle;

	public int index;

	string type;
	public string Type {
		get { return type; }
		set { type = value; }
	}

	string title = string.Empty;
	public string Title {
		set {
			title = value;
			if (labelTitle != null) {
				labelTitle.text = value;
			}
		}
		get { return this.title; }
	}

	public Color norFontColor = UIUtil.GetColor(179, 228, 246);
	public Color selFontColor = UIUtil.GetColor(255, 255, 255);

	public int norFontSize = 22;
	public int selFontSize = 24;

	/// <summary>
	/// Tabs that start active keep their scene styling until their first toggle change.
	/// </summary>
	void Start() {
		if (!gameObject.GetComponent<UIToggle>().startsActive) {
			OnSetActiveTab(false);
		}

		EventDelegate.Add (gameObject.GetComponent<UIToggle> ().onChange, OnChangeTab);
	}

	void Update() {
	}

	void OnChangeTab() {
		OnSetActiveTab (UIToggle.current.value);
	}

	void OnPress(bool isPressed) {
		if (!isPressed) return;

		// The sound component is added on the first press and reused afterwards, and its prefab
		// path is set again before every Play.
		if (!gameObject.GetComponent<UISoundController> ()) {
			gameObject.AddComponent<UISoundController> ();
		}
		gameObject.GetComponent<UISoundController> ().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController> ().Play ();
	}

	/// <summary>
	/// Selected tabs get the sel color and size and full icon scale; unselected tabs get the nor
	/// values and an icon scaled to 0.9 on x and y.
	/// </summary>
	public void OnSetActiveTab(bool _isSel) {
		if (_isSel) {
			if (labelTitle != null) {
				labelTitle.color = selFontColor;
				labelTitle.fontSize = selFontSize;
				labelTitle.gameObject.transform.localPosition.SetY (-6);
			}

			if (iconTitle != null)
				iconTitle.transform.localScale = Vector3.one;
		} else {
			if (labelTitle != null) {
				labelTitle.color = norFontColor;
				labelTitle.fontSize = norFontSize;
				labelTitle.gameObject.transform.localPosition.SetY (-8);
			}

			if (iconTitle != null)
				iconTitle.transform.localScale = new Vector3 (0.9f, 0.9f, 1f);
		}
	}
}
