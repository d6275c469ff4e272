/*
 * Manages one guild member. Init shows the member's class icon, level and name, then sets the
 * buttons from the viewer's grade and the member's grade. A grade 2 viewer gets the change-master
 * button and either a promote or a demote button. The authority toggles appear only when a grade 2
 * viewer opens a grade 1 member. Clicks close the popup and pass the request on to UIGuildManager
 * without a member argument.
 */
using UnityEngine;
using System;

public class PopupGuildMemberAdmin : PopupWindow {
	public UISprite iconClass;	
	public UILabel labelName;
	public UILabel labelLevel;
	
	public GameObject changeAdmin;
	public UIButton button_0;
	public UIButton button_1;
	public UIButton button_2;
	
	public int authority;
	
	public enum ButtonType {
		Button_ChangeMaster,
		Button_ChangeManager,
		Button_ChangeMember,
		Button_Ban,
		Button_Close
	}
	
	public void OnClickButtonEvent(GameObject _go)
	{
		if(gameObject.GetComponent<UISoundController> () == null) {
			gameObject.AddComponent<UISoundController> ();	
		}
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
			
		// The popup hides before any action runs, so every button closes it; the Close case only
		// hides it again.
		Hide();
		
		ButtonType type = (ButtonType) Enum.Parse(typeof(ButtonType), _go.name);
			
		switch(type)
		{		
			case ButtonType.Button_ChangeMaster:
				UIGuildManager.Instance.RequestChangeMaster();
				break;
				
			case ButtonType.Button_ChangeManager:
				UIGuildManager.Instance.RequestChangeManager();	
				break;
				
			case ButtonType.Button_ChangeMember:
				UIGuildManager.Instance.RequestChangeMember();
				break;
				
			case ButtonType.Button_Ban:
				UIGuildManager.Instance.RequestBanCheck();
				break;
		
			case ButtonType.Button_Close:
				Hide();
				break;	
		}
	}
	
	public void Init(GuildMember _info) {
		Show();
		authority = _info.authority;
		changeAdmin.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2 && _info.grade == 1);
		
		if(changeAdmin.activeSelf) {
			// Child toggle order sets the authority values: the first toggle is 0 and the second
			// is 1, so an authority of 1 turns on the second toggle. Setting each value here fires
			// OnSelectAdmin, which the early return below ignores.
			int idx = 0;
			UIToggle[] toggles = changeAdmin.GetComponentsInChildren<UIToggle>();
			foreach(var t in toggles) {
				EventDelegate.Add(t.onChange, new EventDelegate.Callback(OnSelectAdmin));
				t.value = idx == authority;
				idx++;
			}
		}
		
		iconClass.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[_info.classType.ToString()].friendSpriteName;
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());
		labelName.text = _info.name.ToString();
		
		// When the viewer is grade 2, a grade 1 member gets ChangeMember and a grade 0 member gets
		// ChangeManager on button_1; for any other member grade, button_1 is left as the previous
		// Init set it.
		if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2) {
			if(_info.grade == 1) {
				OnSetButtonTypeEnabled(button_1, true, ButtonType.Button_ChangeMember.ToString());
			}
			else if(_info.grade == 0)
			{
				OnSetButtonTypeEnabled(button_1, true, ButtonType.Button_ChangeManager.ToString());
			}
		}
		else
		{
			OnSetButtonTypeEnabled(button_1, false, ButtonType.Button_ChangeManager.ToString());
		}
		
		OnSetButtonTypeEnabled(button_0, SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2, ButtonType.Button_ChangeMaster.ToString());
	}
	
	/// <summary>
	/// Renaming the button to the type makes OnClickButtonEvent's Enum.Parse run that action. The
	/// label key is the text after the first underscore, so Button_ChangeMember reads
	/// UI.Guild.ChangeMember. The bracketed hex prefix colours the label text; an enabled button
	/// gets a dark red outline of (62, 11, 11)/255, a disabled one black.
	/// </summary>
	private void OnSetButtonTypeEnabled(UIButton _button, bool _isEnabled, string _type)
	{
		_button.isEnabled = _isEnabled;
		string textColor = _button.isEnabled ? "[ffcda0]" : "[d4d4d4]";
		Color effectColor = _button.isEnabled ? new Color(62.0f / 255.0f, 11.0f / 255.0f, 11.0f / 255.0f) : new Color(0, 0, 0);
		UILabel label = _button.gameObject.GetComponentInChildren<UILabel>();	
		label.effectColor = effectColor;
		
		if(null != _type && !string.IsNullOrEmpty(_type))
		{
			_button.name = _type;
			string key = _type.Split('_')[1];
			label.text = textColor + Locale.Locale.Localize("UI.Guild." + key);
		}
	}
	
	/// <summary>
	/// Toggle names map to authority 0 or 1; any other name leaves the value unchanged, so nothing
	/// is sent.
	/// </summary>
	private void OnSelectAdmin() {
		if(UIToggle.current.value == true)
		{
			int selected = authority;
			if(UIToggle.current.name == "Check_AdminAll") {selected = 0;}
			if(UIToggle.current.name == "Check_AdminGuildTower") {selected = 1;}
			
			// Init sets the member's own authority, and toggles that start only after it report it
			// then, so only a different choice is sent and opening the popup sends no change.
			if(selected == authority) {
				return;
			}
			
			authority = selected;
			UIGuildManager.Instance.OnChangeGuildManagerAuthority(authority);
		}
	}
}
