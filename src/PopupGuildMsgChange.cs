/*
 * Edits the guild message. Init loads the current text, hooks OnChangeInputTxt to edits, finds
 * both scroll buttons by scene name and enables them only when the label is taller than the panel
 * view. OnChangeMsgPos scrolls the label one 62-unit line at a time, between 0 and label height
 * minus view height. Change is refused when forbidden words are found, and it sends a request only
 * when the text differs from the text Init loaded.
 */
using UnityEngine;
using System;

public class PopupGuildMsgChange : PopupWindow 
{
	public UILabel labelMsgType;
	public UIInput inputId;
	public UIPanel panelGuildMessage;
	
	private UIButton buttonMsgUp;
	private UIButton buttonMsgDown;
	
	private string prevMsg = string.Empty;
	
	public enum ButtonType {
		Button_Change,
		Button_Cancel
	}
	
	public void OnClickButtonEvent(GameObject _go)
	{	
		if(gameObject.GetComponent<UISoundController> () == null) {
			gameObject.AddComponent<UISoundController> ();	
		}
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
			
		ButtonType type = (ButtonType) Enum.Parse(typeof(ButtonType), _go.name);	
		
		switch(type) {
			case ButtonType.Button_Change:
				if(Chatting.HasForbiddenWords(inputId.value))
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Guild.Error.ForbiddenWords"), 20);
				}
				else
				{
					// The popup closes before the request; unchanged text closes it without any
					// request.
					Hide();
					
					if(prevMsg != inputId.value) 
					{
						UIGuildManager.Instance.ChangeGuildMsg(inputId.value);
					}
				}
				break;
			case ButtonType.Button_Cancel:
				Hide();
				break;	
		}
	}
	
	public void Init(string _msg) {
		prevMsg = _msg;
		Show();
		inputId.defaultText = _msg;
		inputId.value = prevMsg;
		inputId.label.text = inputId.defaultText;
		inputId.label.transform.localPosition = new Vector3(inputId.label.transform.localPosition.x, 0, 1);
		EventDelegate.Add(inputId.onChange, new EventDelegate.Callback(OnChangeInputTxt));
		
		// GameObject.Find searches the whole scene by name and only finds active objects, so both
		// buttons must be active when Init runs.
		buttonMsgUp = GameObject.Find("Button_ChangeMsg_0").GetComponent<UIButton>();
		buttonMsgDown = GameObject.Find("Button_ChangeMsg_1").GetComponent<UIButton>();
		
		buttonMsgUp.isEnabled = inputId.label.height > panelGuildMessage.GetViewSize().y;
		buttonMsgDown.isEnabled = inputId.label.height > panelGuildMessage.GetViewSize().y;
		
		labelMsgType.text = string.Format("[ {0} ]", Locale.Locale.Localize("UI.Guild." + UIGuildManager.Instance.selectedGuildMsgType.ToString()).ToString());
	}
	
	public void OnChangeMsgPos(GameObject _go)
	{
		buttonMsgUp.isEnabled = true;
		buttonMsgDown.isEnabled = true;
		
		// The third part of the name picks the direction: Button_ChangeMsg_1 adds one line to y
		// and Button_ChangeMsg_0 subtracts one.
		string[] nameText = _go.name.Split('_');
		
		// message move	
		float y = inputId.label.transform.localPosition.y;
		float dy = 62f;// 1Line Height
		
		if(nameText[2] == "1")
		{
			y = y + dy;
		}
		else if(nameText[2] == "0")
		{
			y = y - dy;
		}
		
		// Both buttons are re-enabled first and then disabled at the ends. For example, with a
		// label height of 300 and a view height of 186, the limit is 114; from y 62 the down
		// button gives 124, which is clamped to 114 and disables down. If the label fits inside
		// the view, the method returns without moving it.
		if(inputId.label.height < panelGuildMessage.GetViewSize().y)
		{
			buttonMsgUp.isEnabled = false;
			buttonMsgDown.isEnabled = false;
			
			return;
		}	
		else if(y <= 0)
		{
			y = 0;
			buttonMsgUp.isEnabled = false;
		}
		else if(y >= (inputId.label.height - panelGuildMessage.GetViewSize().y)) 
		{
			y = inputId.label.height - panelGuildMessage.GetViewSize().y;
			buttonMsgDown.isEnabled = false;
		}
			
		inputId.label.transform.localPosition = new Vector3(inputId.label.transform.localPosition.x, y, 1);
	}
	
	/// <summary>
	/// Any edit resets the scroll to the top and re-checks whether scrolling is needed.
	/// </summary>
	private void OnChangeInputTxt() {
		inputId.label.transform.localPosition = new Vector3(inputId.label.transform.localPosition.x, 0, 1);
		buttonMsgUp.isEnabled = inputId.label.height > panelGuildMessage.GetViewSize().y;
		buttonMsgDown.isEnabled = inputId.label.height > panelGuildMessage.GetViewSize().y;
	}
}
