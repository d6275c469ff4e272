/*
 * Fills a guild tower detail popup from a GuildTowerModel and turns its buttons into floor-open
 * requests or error popups. Init must run before any click. It caches the model, the static tower
 * data and the clamped floor, and it writes sprite names on the button backgrounds. OnClickEvent
 * later reads those sprite names back as its permission checks. Redemption towers show
 * victory-point and supplies gauges plus an extra add button, while other towers show
 * activity-point gauges. Each accepted expansion or summons click sets the manager's isSendPush,
 * asks PlayerManager's guildTowerInfo to open a floor, and hides the popup.
 */
using UnityEngine;
using StaticData;
using KritikaMobile.Network.Model;

public class PopupSelectGuildTower : PopupWindow {

    /// <summary>
    /// OnClickEvent parses the clicked GameObject's name into this enum, so each button object must
    /// be named exactly as one of these members or Enum.Parse throws.
    /// </summary>
    public enum ButtonType
    {
        Button_Close,
        Button_Expansion,
        Button_Expansion_Add,
        Button_Summons,
    }

    public UISprite                 iconGuildTowerType;
    public UISprite                 iconGuildTowerskill;

    public UILabel                  labelGuildTowerName;
    public UILabel                  labelSkillLevel; 
    public UILabel                  lableSkillName;
    public UILabel                  lableSkillDesc;
    public UILabel                  labelcurrentskillName;
    public UILabel                  labelcurrentskillSpec;
    public UILabel                  labelnextskillName;
    public UILabel                  labelnextskillSpec;
    public UILabel                  labelExpansionPoints;
    public UILabel                  labelSummonsPoints;
    public UILabel                  labelActivityPoints;
    public GameObject               nextSkillInfo;
    
    public IncreaseprogressBar      expansionBar;
    public IncreaseprogressBar      summonsBar;
    
    public UISprite                 expansionButtonBg;
    public UISprite                 summonsButtonBg;
    public UISprite                 summonsGaugeBg;
    
    public UIButton                 buttonExpansion;
    public UIButton                 buttonSummons;

    public UILabel                  labelGuildWarScoreOnlyAddTower;
    public UIButton                 buttonAddExpansion;
    public UISprite                 addButtonBg;

    /// <summary>
    /// Both are set by Init and read again by OnClickEvent, so a click before Init has nothing to
    /// index.
    /// </summary>
    GuildTowerModel info;
    GuildTowerData guildTowerData;

    /// <summary>
    /// This is finishFloor clamped at 0. It is both the count of finished floors and the FloorList
    /// index of the next floor to build: FloorList[floor - 1] holds the current floor and
    /// FloorList[floor] holds the next.
    /// </summary>
    int floor;
    /// <summary>
    /// This builder is shared across Init, so each use first resets Length to 0 before appending.
    /// </summary>
    System.Text.StringBuilder builder = new System.Text.StringBuilder();
    
    void Start ()
    {

	}
	
    void Update ()
    {
	}

	public void Init(GuildTowerModel _info)
	{
        info = _info;

        string strTowerId = info.strTowerId;
        // A negative finishFloor such as -1 becomes floor 0, which the code treats the same as
        // nothing finished.
        floor = info.finishFloor < 0 ? 0 : info.finishFloor;
        string strFloor = floor.ToString();
        
        // With floor 0 the result-floor text shows "--" in place of a number.
        string strResultFloor = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), floor == 0 ? "--" : floor.ToString());
        
        guildTowerData = StaticDataManager.Instance.guildTowerData[strTowerId];
       
        builder.Length = 0;
        // The tower-type icon sprite is named "icon_" followed by the tower id.
        builder.Append("icon_");
        builder.Append(strTowerId);
        iconGuildTowerType.spriteName = builder.ToString();

        builder.Length = 0;
        builder.Append("icon_");
        // The skill icon uses the tower's Status in the same "icon_" naming scheme.
        builder.Append(guildTowerData.Status);
        iconGuildTowerskill.spriteName = builder.ToString();
        
        builder.Length = 0;
        builder.Append(strResultFloor);
        builder.Append(" ");
        builder.Append(guildTowerData.Name);
        labelGuildTowerName.text = builder.ToString();

        // The skill level shown equals the number of finished floors.
        labelSkillLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), strFloor.ToString());
        lableSkillName.text = guildTowerData.SkillTitle;
        lableSkillDesc.text = guildTowerData.SkillDesc;
        
        //current Skill status
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The current line is the level text followed by the skill title, then a line break.
        sb.AppendFormat("{0} {1}", string.Format(Locale.Locale.Localize("UI.Common.Level"), strFloor.ToString()),  lableSkillName.text.ToString());
        sb.AppendLine();
        labelcurrentskillName.text = sb.ToString();

        // With nothing finished there is no current stat to show. Otherwise the stat comes from
        // the finished floor's entry; for example, floor 3 reads FloorList[2].StatusValue.
        if (info.finishFloor <= 0) labelcurrentskillSpec.text = string.Empty;
        else {
            
            System.Text.StringBuilder sb1 = new System.Text.StringBuilder();
            sb1.AppendFormat("{0} : {1}", Locale.Locale.Localize("UI.Status." + guildTowerData.Status.ToString()), StaticFunctions.GetSkillValueStr(guildTowerData.Status, guildTowerData.FloorList[floor - 1].StatusValue));
            labelcurrentskillSpec.text = sb1.ToString();
        }

        //next Skill status
        buttonSummons.isEnabled = true;
        // Count - 1 < floor means every floor in FloorList is already built. For example, 5
        // entries with floor 5 gives 4 < 5. In that case the next-skill panel is hidden and
        // expansion is disabled. Summons was re-enabled just above, so only a Redemption tower
        // turns summons and the add button off here. strTowerId must parse as a TowerType name.
        if (guildTowerData.FloorList.Count - 1 < floor)
        {
            nextSkillInfo.SetActive(false);

            buttonExpansion.isEnabled = false;

            if((UIGuildTowerManager.TowerType)System.Enum.Parse(typeof(UIGuildTowerManager.TowerType), strTowerId) == UIGuildTowerManager.TowerType.Redemption)
            {
                buttonAddExpansion.isEnabled = false;
                buttonSummons.isEnabled = false;
            }
        }
        else
        {
            // A next floor exists, so its level is floor + 1 and its stat comes from
            // FloorList[floor].
            nextSkillInfo.SetActive(true);

            buttonExpansion.isEnabled = true;
            buttonAddExpansion.isEnabled = true;

            System.Text.StringBuilder sb2 = new System.Text.StringBuilder();
            sb2.AppendFormat("{0} {1}", string.Format(Locale.Locale.Localize("UI.Common.Level"), (floor + 1).ToString()), lableSkillName.text.ToString());
            sb2.AppendLine();
            labelnextskillName.text = sb2.ToString();

            System.Text.StringBuilder sb3 = new System.Text.StringBuilder();
            sb3.AppendFormat("{0} : {1}", Locale.Locale.Localize("UI.Status." + guildTowerData.Status.ToString()), StaticFunctions.GetSkillValueStr(guildTowerData.Status, guildTowerData.FloorList[floor].StatusValue));
            sb3.AppendLine();
            labelnextskillSpec.text = sb3.ToString();
        }
        
        // Redemption towers build with guild victory points and supplies, not activity points, so
        // this branch swaps the visible labels and gauges.
        if((UIGuildTowerManager.TowerType)System.Enum.Parse(typeof(UIGuildTowerManager.TowerType), strTowerId) == UIGuildTowerManager.TowerType.Redemption)
        {
            buttonAddExpansion.gameObject.SetActive(true);
            labelActivityPoints.gameObject.SetActive(false);
            labelGuildWarScoreOnlyAddTower.gameObject.SetActive(true);
            
            System.Text.StringBuilder sb1 = new System.Text.StringBuilder();
            // The NGUI color tags wrap each line, and "[-]" closes the color before the next line
            // starts.
            sb1.Append("[eda423]");
            sb1.Append(string.Format(Locale.Locale.Localize("UI.GuildTower.GuildTowerScore"), Locale.Locale.GetFormattedNumber((long)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.victoryPoint)));
            sb1.Append("[-]");
            sb1.Append("\n");

            sb1.Append("[55bcff]");
            sb1.Append(string.Format(Locale.Locale.Localize("UI.GuildTower.GuildToweSupplies"), Locale.Locale.GetFormattedNumber((long)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildSupplies)));
            sb1.Append("[-]");

            labelGuildWarScoreOnlyAddTower.text = sb1.ToString();

            // Both titles name floor + 1, the floor that would be built next.
            labelExpansionPoints.text = string.Format(Locale.Locale.Localize("UI.GuildTower.BuildTowerVP.Title"), (floor + 1).ToString());
            labelSummonsPoints.text = string.Format(Locale.Locale.Localize("UI.GuildTower.BuildTowerSupplies.Title"), (floor + 1).ToString());

            summonsGaugeBg.spriteName = "gauge_exp";

            // When no floor is left to build, both gauges are zeroed and the add button gets the
            // "button_D" sprite.
            if (guildTowerData.FloorList.Count - 1 < floor)
            {
                expansionBar.OnSetGauege(0, 0);
                summonsBar.OnSetGauege(0, 0);

                addButtonBg.spriteName = "button_D";
            }
            else
            {
                // The gauges compare the guild's current victoryPoint and guildSupplies against
                // the next floor's BuildTowerVP and BuildTowerSupplies.
                expansionBar.OnSetGauege((long)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.victoryPoint, (long)guildTowerData.FloorList[floor].BuildTowerVP, true);
                summonsBar.OnSetGauege((long)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildSupplies,(long)guildTowerData.FloorList[floor].BuildTowerSupplies, true);

                // The add button turns red for a member of grade 2, or grade 1 with authority 0.
                // It also turns red when either resource is below the next floor's cost.
                addButtonBg.spriteName = 
                    (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2) ||
                    (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 0) ||
                    (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.victoryPoint < guildTowerData.FloorList[floor].BuildTowerVP ||
                        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildSupplies < guildTowerData.FloorList[floor].BuildTowerSupplies)
                    ? "button_red" : "button_D";
            }

            // The chosen sprite is copied to the parent UIButton's normalSprite so the button
            // keeps it in its normal state. This relies on addButtonBg being a direct child of the
            // button's GameObject.
            addButtonBg.gameObject.transform.parent.gameObject.GetComponent<UIButton>().normalSprite = addButtonBg.spriteName;
        }
        else
        {
            // Other tower types hide the add button and score text and show the guild's activity
            // points instead.
            buttonAddExpansion.gameObject.SetActive(false);
            labelActivityPoints.gameObject.SetActive(true);
            labelGuildWarScoreOnlyAddTower.gameObject.SetActive(false);

            System.Text.StringBuilder sb1 = new System.Text.StringBuilder();
            // This shows activity points as current/max. The max comes from the guild level table
            // at index myGuildLevel - 1, so guild level 1 reads entry 0.
            sb1.AppendFormat("{0} : {1}/{2}", Locale.Locale.Localize("UI.Guild.GuildPoint"), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<UIGuildTowerManager>.Instance.myGuildActivityPoints), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<StaticDataManager>.Instance.guildLevelTable.guildLevelDataList[SingletonMonoBehaviour<UIGuildTowerManager>.Instance.myGuildLevel - 1].GuildMaxAP));
            labelActivityPoints.text = sb1.ToString();

            // The expansion gauge measures activity points against the next floor's BuildTowerAP,
            // or is zeroed when no floor remains.
            labelExpansionPoints.text = string.Format(Locale.Locale.Localize("UI.GuildTower.BuildTowerAP.Title"), (floor + 1).ToString());
            if (guildTowerData.FloorList.Count - 1 < floor) expansionBar.OnSetGauege(0, 0);
            else expansionBar.OnSetGauege(SingletonMonoBehaviour<UIGuildTowerManager>.Instance.myGuildActivityPoints, (long)guildTowerData.FloorList[floor].BuildTowerAP, true);
            // The summons title names the current floor, not the next. Its gauge measures against
            // RepeatClearAP of the finished floor's entry, or is zeroed when nothing is finished.
            labelSummonsPoints.text = string.Format(Locale.Locale.Localize("UI.GuildTower.RepeatClearAP.Title"), floor.ToString());
            if (info.finishFloor <= 0) summonsBar.OnSetGauege(0, 0);
            else summonsBar.OnSetGauege(SingletonMonoBehaviour<UIGuildTowerManager>.Instance.myGuildActivityPoints, (long)guildTowerData.FloorList[info.finishFloor - 1].RepeatClearAP, true);
            
            summonsGaugeBg.spriteName = "gauge_mp";
        }

        // The expansion sprite is red only for grade 2, or grade 1 with authority 0. OnClickEvent
        // treats "button_red" here as permission for both expansion and add.
        expansionButtonBg.spriteName =
            (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2) ||
            (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 0)
            ? "button_red" : "button_D";

        // This overrides the red sprite once every floor is built, which also blocks expansion and
        // add clicks.
        if (guildTowerData.FloorList.Count - 1 < floor) expansionButtonBg.spriteName = "button_D";

        // As with the add button, the sprite becomes the parent UIButton's normal sprite.
        expansionButtonBg.gameObject.transform.parent.gameObject.GetComponent<UIButton>().normalSprite = expansionButtonBg.spriteName;

        // Summons gets "button_yellow" only when at least one floor is finished and the member
        // passes the same grade and authority rule. OnClickEvent checks for exactly that sprite
        // name.
        summonsButtonBg.spriteName =
            (info.finishFloor <= 0) ? "button_D" :
        (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2) ||
            (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 0)
            ? "button_yellow" : "button_D";

        summonsButtonBg.gameObject.transform.parent.gameObject.GetComponent<UIButton>().normalSprite = summonsButtonBg.spriteName;
    }

	/// <summary>
	/// Each click first makes sure a UISoundController exists on the clicked object, then plays the
	/// click sound, then dispatches on the object's name.
	/// </summary>
	void OnClickEvent (GameObject _go)
	{
		if (null == _go.GetComponent<UISoundController>()) {
			_go.AddComponent<UISoundController>();
		}
		_go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		_go.GetComponent<UISoundController>().Play();
		switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name)) {

            case ButtonType.Button_Close:
                {
                    Hide();
                }
                break;
            case ButtonType.Button_Expansion:
                {
                    // A red expansion sprite means the member has permission and a next floor
                    // exists. Only then is the activity-point cost of FloorList[floor] checked.
                    if (expansionButtonBg.spriteName == "button_red")
                    {
                        if (guildTowerData.FloorList[floor].BuildTowerAP <= SingletonMonoBehaviour<UIGuildTowerManager>.Instance.myGuildActivityPoints)
                        {
                            SingletonMonoBehaviour<UIGuildTowerManager>.Instance.isSendPush = true;
                            // The requested floor is the clamped finishFloor plus one; for
                            // example, finishFloor 2 requests floor 3.
                            SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestOpenGuildTower(info.strTowerId, (info.finishFloor < 0 ? 0 : info.finishFloor) + 1);
                            Hide();
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughActivityPoints, Popup.PopupSetType.OneButton);
                        }
                    }
                    else
                    {
                        SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughAuthority, Popup.PopupSetType.OneButton);
                    }
                }

                break;
            case ButtonType.Button_Expansion_Add:
                {
                    // The add button is gated on the expansion button's sprite, not its own. After
                    // that, both victory points and supplies must cover the next floor's cost.
                    if (expansionButtonBg.spriteName == "button_red")
                    {
                        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.victoryPoint < guildTowerData.FloorList[floor].BuildTowerVP || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildSupplies < guildTowerData.FloorList[floor].BuildTowerSupplies)
                        {
                            SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughVPSupplies, Popup.PopupSetType.OneButton);
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIGuildTowerManager>.Instance.isSendPush = true;
                            // This requests the same next floor as the expansion path.
                            SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestOpenGuildTower(info.strTowerId, (info.finishFloor < 0 ? 0 : info.finishFloor) + 1);
                            Hide();
                        }
                    }
                    else
                    {
                        SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughAuthority, Popup.PopupSetType.OneButton);
                    }
                }

                break;
            case ButtonType.Button_Summons:
                {
                    // Yellow implies finishFloor > 0, so FloorList[finishFloor - 1] is a valid
                    // entry here. The request passes finishFloor itself, which reopens the floor
                    // already finished instead of the next one.
                    if (summonsButtonBg.spriteName == "button_yellow")
                    {
                        if (guildTowerData.FloorList[info.finishFloor - 1].RepeatClearAP <= SingletonMonoBehaviour<UIGuildTowerManager>.Instance.myGuildActivityPoints)
                        {
                            SingletonMonoBehaviour<UIGuildTowerManager>.Instance.isSendPush = true;
                            SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestOpenGuildTower(info.strTowerId, info.finishFloor);
                            Hide();
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughActivityPoints, Popup.PopupSetType.OneButton);
                        }
                    }
                    else if (info.finishFloor <= 0)
                    {
                        // With no finished floor, members of grade 0, or grade 1 with authority 1,
                        // get the authority error and everyone else gets NotEnoughFloor. With a
                        // finished floor, only those same grades get the authority error from the
                        // next check.
                        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 0 ||
                            (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1 &&
                                        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 1)
                            )
                            SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughAuthority, Popup.PopupSetType.OneButton);

                        else SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughFloor, Popup.PopupSetType.OneButton);
                    }
                    else if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 0 ||
                            (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1 &&
                            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 1)
                        )
                        SingletonMonoBehaviour<UIGuildTowerManager>.Instance.OnErrorPopup(UIGuildTowerManager.PopupType.NotEnoughAuthority, Popup.PopupSetType.OneButton);
                }

                break;
        default:
            break;
		}
	}
}
