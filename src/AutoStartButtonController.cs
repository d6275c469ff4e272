/*
 * Toggles an auto-start button between on and off, keeping its label, its selected marker and
 * InventoryOverflowManager's AutoStart flag in step with the stored state. Once the button is put
 * in the disappear state, the next click clears AutoStart and hides the button instead of toggling
 * it.
 */
using UnityEngine;
using Locale;
using KritikaMobile.Network.Model;

public class AutoStartButtonController : MonoBehaviour {
	
	public UILabel label;
	public GameObject selected;
	
	[HideInInspector]
	public Vector3 stagePos = new Vector3(0, -180, 0); 
	
	[HideInInspector]
	public Vector3 clearPos = new Vector3(0, -330, 0); 
	
	public enum State {
		ON,
		OFF,
		DISAPPEAR
	}
	
	private State buttonState;
	
	public State ButtonState {
		get {
			return buttonState;
		}
	}
	
	public void TurnOn()
	{
		gameObject.SetActive(true);
		label.text = Locale.Locale.Localize("UI.Stage.AutoStart.On");
		selected.SetActive(true);
		buttonState = State.ON;
		InventoryOverflowManager.Instance.AutoStart = true;
	}
	
	public void TurnOff()
	{
		gameObject.SetActive(true);
		label.text = Locale.Locale.Localize("UI.Stage.AutoStart.Off");
		selected.SetActive(false);
		buttonState = State.OFF;
		InventoryOverflowManager.Instance.AutoStart = false;
	}
	
	public void OnClick()
	{
		switch (buttonState) {
			case State.ON:
				TurnOff();
				break;
			case State.OFF:
				TurnOn();
				break;
			case State.DISAPPEAR:
				InventoryOverflowManager.Instance.AutoStart = false;
				gameObject.SetActive(false);
				break;
		} 
	}

	/// <summary>
	/// Only moves the button to clearPos and records the state; the button stays visible until the
	/// next click hides it.
	/// </summary>
	public void SetDisappearState()
	{
		buttonState = AutoStartButtonController.State.DISAPPEAR;
		transform.localPosition = clearPos;
	}
}
