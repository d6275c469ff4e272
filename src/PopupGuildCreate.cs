/*
 * Creates a guild only after its name has passed a server duplicate check. Each button click is
 * routed by the clicked object's name. OnDuplicateCheckOk stores the label text that passed the
 * check, and creation is requested only while the label still shows that text, so editing the name
 * after a successful check forces a new check.
 */
using UnityEngine;
using System;

public class PopupGuildCreate : PopupWindow {
	public UIInput inputId;
	private bool isDuplicateCheck = false;
	private string dupCheckedName = string.Empty;	
	
	public enum ButtonType {
		Button_CheckGuildName,
		Button_CreateGuild,
		Button_Cancel
	}
	
	public void OnClickButtonEvent(GameObject _go)
	{	
		if(gameObject.GetComponent<UISoundController> () == null) {
			gameObject.AddComponent<UISoundController> ();	
		}
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
			
		// Enum.Parse takes the GameObject's name, so each button must be named exactly like a
		// ButtonType member; any other name throws.
		ButtonType type = (ButtonType) Enum.Parse(typeof(ButtonType), _go.name);	
		
		switch(type) {
			case ButtonType.Button_CheckGuildName:
				OnDuplicateCheck();
				break;
			case ButtonType.Button_CreateGuild:	
				OnRequestCreateGuild();
				break;
			case ButtonType.Button_Cancel:
				Hide();
				break;			
		}
	}

	public void Init()
	{
		// Only the flag is reset here; dupCheckedName keeps its old value, but the false flag
		// alone is enough to block creation.
		isDuplicateCheck = false;
		Show();
		OnClear();
	}
	
	#region 입력 초기화
	public void OnClear()
	{
		inputId.defaultText = Locale.Locale.Localize("UI.Guild.InputCreateGuild");
		inputId.value = string.Empty;
		inputId.label.text = inputId.defaultText;
	}
	#endregion
	
	#region 중복검사 
	public void OnDuplicateCheck()
	{
		// An empty name shows an error popup and is never sent to the server.
		if(inputId.value == string.Empty) 
		{
			UIGuildManager.Instance.popupType = UIGuildManager.PopupType.NotExistGuildName;			
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Guild.InputCreateGuild"), 20);
		}
		else
		{
			UIGuildManager.Instance.OnDuplicateCheckGuildName(inputId.value);
		}
	}
	
	public void OnDuplicateCheckOk()
	{
		isDuplicateCheck = true;
		// The label text is stored rather than the input value, and OnRequestCreateGuild compares
		// against the label in the same way.
		dupCheckedName = inputId.label.text;
	}
	
	public void OnRequestCreateGuild()
	{
		if(isDuplicateCheck && dupCheckedName == inputId.label.text) {
			UIGuildManager.Instance.RequestCreateGuild(inputId.value);
		}
		else
		{
			UIGuildManager.Instance.popupType = UIGuildManager.PopupType.IsNotDuplicateNameCheck;	
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Guild.Error.IsNotDuplicateNameCheck"), 20);
		}
	}
	#endregion	
}
