/*
 * One row of the guild member list, filled by OnSetData from a GuildMember. Which buttons show
 * depends on the manager's selected tab and on grades, where the code treats 2 as master and 1 as
 * manager. Clicking the row or one of its buttons first selects it, reporting its index to the
 * parent GuildMemberListController, then forwards attend, admin, accept or decline to
 * UIGuildManager. The row also shows awaken effects by class type, time since last access, and
 * points chosen by the manager's option value.
 */
using Locale;
using UnityEngine;
using System.Text;

public class GuildMemberListContents : MonoBehaviour {

	public enum ButtonType {
		Button_AttendCheck = 0,
		Button_Admin,
		Button_Accept,
		Button_Refusal
	}

	public UISprite	iconClass;
	public UILabel	labelName;
	public UILabel	labelLevel;

	public UILabel	labelLastAccessTime;
	public UILabel	labelActivityPoints;

	public GameObject iconSelected;

	public GameObject myGuild;

	public GameObject buttonAttendCheck;
	public GameObject buttonAdmin;
	public GameObject iconGuildMaster;
	public GameObject iconManager;

	public GameObject GuildAcceptRefusal;
	
	public GameObject AwakenEffect;
	public GameObject SuperAwakenEffect;
	
	[HideInInspector]
	public GuildMember	info;

	int towerIndex = 0;
	int index = 0;
	bool selectFlag = false;
	
	public int TowerIndex {
		get { return towerIndex; }
		set { towerIndex = value; }
	}

	public int	Index {
		get { return index; }
		set { index = value; }
	}

	public bool IsSelected {
		get { return selectFlag; }
		set {
			selectFlag = value;
			// Only setting true notifies the parent, which must hold a GuildMemberListController;
			// clearing it notifies nobody.
			if(selectFlag == true)
				(this.gameObject.transform.parent.GetComponent<GuildMemberListController>()).OnSelectGuildMemberListContents(index);
		}
	}

	void Start () {
	
	}

	void Update () {
	
	}

	void OnClickButtonEvent(GameObject _go) {
		UISoundController sound = this.gameObject.GetComponent<UISoundController>();
		
		// The sound component is added on first click and reused afterwards.
		if(sound == null) sound = this.gameObject.AddComponent<UISoundController>();
		
		sound.prefabName = "Sound/Prefab/UI/Button_Click";
		sound.Play();

		IsSelected = true;

		// Button object names must match a ButtonType member exactly, since Enum.Parse throws on
		// any other name.
		switch((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name)) {
		case ButtonType.Button_AttendCheck:
			SingletonMonoBehaviour<UIGuildManager>.Instance.CheckGuildAttend();
			break;
		case ButtonType.Button_Admin:
			SingletonMonoBehaviour<UIGuildManager>.Instance.ShowPopupGuildMemberAdmin();
			break;
		case ButtonType.Button_Accept:
			SingletonMonoBehaviour<UIGuildManager>.Instance.AcceptMember(info.characterId);
			break;
		case ButtonType.Button_Refusal:
			SingletonMonoBehaviour<UIGuildManager>.Instance.DeclineMember(info.characterId);
			break;
		default:
			break;
		}
	}

	public void OnSetData(GuildMember _info) {
		info = _info;
		myGuild.SetActive(SingletonMonoBehaviour<UIGuildManager>.Instance.selectedType == UIGuildManager.TabMenuType.MyGuild);		
		GuildAcceptRefusal.SetActive( SingletonMonoBehaviour<UIGuildManager>.Instance.selectedType == UIGuildManager.TabMenuType.Admin);		

		if( myGuild.activeSelf ) {
			// On the my-guild tab the attend check appears only on the player's own row.
			buttonAttendCheck.SetActive( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name == _info.name );
			buttonAdmin.SetActive(false);

			// A player of nonzero grade sees admin on other rows, but a grade-1 player sees it
			// only on grade-0 members, while grade 2 sees it on all others.
			if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade != 0 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name != _info.name) {
				buttonAdmin.SetActive(true);
				
				if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1 && _info.grade != 0)
					buttonAdmin.SetActive(false);
			}
			
			iconGuildMaster.SetActive(_info.grade == 2);
			iconManager.SetActive(_info.grade == 1);

			if(buttonAttendCheck.activeSelf) {
				// The attend button is disabled once the player's own member data says attended.
				buttonAttendCheck.GetComponent<UIButton>().isEnabled = !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.isAttend;
			}
		}
		
		// Class type 100 to 199 shows the awaken effect, 200 and up the super-awaken effect, below
		// 100 neither.
		this.AwakenEffect.SetActive(((int)info.classType >= 100 && (int)info.classType < 200));
		this.SuperAwakenEffect.SetActive(((int)info.classType >= 200));
		
		iconClass.spriteName	= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[_info.classType.ToString()].friendSpriteName;
		labelLevel.text			= string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());
		labelName.text			= _info.name.ToString();
		// Master rows place the name at x -100, all others at -120.
		labelName.gameObject.transform.localPosition = _info.grade == 2 ? new Vector3(-100.0f, 20.0f, 0.0f) : new Vector3(-120.0f, 20.0f, 0.0f);

		
		System.TimeSpan delta = TimeUtil.GetPeriod(_info.lastAccessTime);
		
		// Parts are shown as absolute values, so a period of either sign reads the same, e.g. 1
		// day 3 hours 5 minutes fills the "before" text with all three.
		string day = System.Math.Abs(delta.Days).ToString() + Locale.Locale.Localize("UI.Common.Day");
		string hour = System.Math.Abs(delta.Hours).ToString() + Locale.Locale.Localize("UI.Common.Hour");
		string minute = System.Math.Abs(delta.Minutes).ToString() + Locale.Locale.Localize("UI.Common.Minute");
		
		StringBuilder builder = new StringBuilder();
		
		builder.AppendFormat(Locale.Locale.Localize("UI.Friend.Before"), day + " " + hour + " " + minute);
		builder.AppendLine ();
		
		labelLastAccessTime.text = builder.ToString ();

		StringBuilder builder1 = new StringBuilder();
		
		// Option "2" shows daily points; "1" and any other value show total guild points.
		if(SingletonMonoBehaviour<UIGuildManager>.Instance.optionSelectedValue == "1")
			builder1.AppendFormat("{0} : {1}", Locale.Locale.Localize("UI.Guild.GuildUserPoint"), _info.activityPoint.ToString());
		else if(SingletonMonoBehaviour<UIGuildManager>.Instance.optionSelectedValue == "2")
			builder1.AppendFormat("{0} : {1}", Locale.Locale.Localize("UI.Guild.DailyPoint"), _info.dailyActivityPoint.ToString());
		else
			builder1.AppendFormat("{0} : {1}", Locale.Locale.Localize("UI.Guild.GuildUserPoint"), _info.activityPoint.ToString());
		
		builder1.AppendLine ();
		labelActivityPoints.text = builder1.ToString ();
	}

	void OnClick() {
		IsSelected = true;
		
		SingletonMonoBehaviour<UIGuildManager>.Instance.CharacterDetailInfo(info.name);
	}

	public void OnChangeAttendCheck(bool isAttend) {
		// Only acts when this row shows the attend button, disabling it once attended.
		if(buttonAttendCheck.activeSelf) {
			buttonAttendCheck.GetComponent<UIButton>().isEnabled = !isAttend;
		}
	}
}
