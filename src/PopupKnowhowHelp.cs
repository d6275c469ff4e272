/*
 * Fills and drives the detail panel for one know-how feature inside the know-how popup. Init is
 * called by PopupKnowhow with a feature and the popup's help type. It builds three locale keys
 * from the feature name, for the button, title and description, picks the icon, and appends a
 * level-dependent supplement to the description. The Go button then routes on the stored help
 * type: from the lobby it loads the feature's scene, and from a stage it exits the stage to that
 * scene. Some features also set temporarySceneInitValues entries that the next scene can read.
 */
using UnityEngine;
using System.Text;
using StaticData;
using Locale;

public class PopupKnowhowHelp : MonoBehaviour
{
	public UISprite iconButton;
	public UILabel labelButton;
	public UILabel labelTitle;
	public UILabel labelIcon;
	public UILabel labelDescription;

	private PopupKnowhow.KnowhowType type;
	private PopupKnowhow.HelpType helpType;

    /// <summary>
    /// Shared by all three keys, so its Length is reset to 0 before each one is built.
    /// </summary>
    StringBuilder builder = new StringBuilder();
	#region //// Init

	public void Init(PopupKnowhow.KnowhowType _type, PopupKnowhow.HelpType _helpType)
    {
        type = _type;
        helpType = _helpType;

        builder.Length = 0;
        builder.Append("UI.Die.KnowhowPopup.DialogButton.");
        // Appending the enum adds its name, so Skill produces
        // UI.Die.KnowhowPopup.DialogButton.Skill.
        builder.Append(type);

        labelButton.text = Locale.Locale.Localize(builder.ToString());

        builder.Length = 0;
        builder.Append("UI.Die.KnowhowPopup.Button.");
        builder.Append(type);

        labelTitle.text = Locale.Locale.Localize(builder.ToString());

        builder.Length = 0;
        builder.Append("UI.Die.KnowhowPopup.Dialog.");
        builder.Append(type);

        // The supplement depends on PlayerManager level, so the same feature can read differently
        // at another level.
        labelDescription.text = Locale.Locale.Localize(builder.ToString()) + AdditionalDescription(type, PlayerManager.Instance.level);
        // IconName follows KnowhowType order, so the enum value serves as its index.
        iconButton.spriteName = PopupKnowhow.IconName[(int)type];

        // The extra icon label shows for Guild only and is hidden for every other feature.
        if (_type == PopupKnowhow.KnowhowType.Guild)
            labelIcon.gameObject.SetActive(true);
        else
            labelIcon.gameObject.SetActive(false);
	}

    #endregion

    #region //// UI Event

    public void OnClickGo()
    {
		// HelpType.None matches no case, so Go does nothing.
		switch(helpType)
		{
		case PopupKnowhow.HelpType.Stage:
            ProcessInStage();
			break;
        case PopupKnowhow.HelpType.Lobby:
            ProcessInLobby();
			break;
		}
    }

	/// <summary>
	/// Each feature loads its own scene, except Buff, which goes to stage select.
	/// </summary>
	private void ProcessInLobby()
	{
        switch (type)
        {
            case PopupKnowhow.KnowhowType.Guild:
                SceneLoader.Load(StaticdataConstants.SCENE_GUILD);
                break;
            case PopupKnowhow.KnowhowType.SubCharacter:
                // Reorders the character list by last play before the hall scene loads.
                AccountManager.Instance.OrderCharacterListByLastPlay();
                SceneLoader.Load(StaticdataConstants.SCENE_HALL);
                break;
            case PopupKnowhow.KnowhowType.Pet:
                SceneLoader.Load(StaticdataConstants.SCENE_PET);
                break;
            case PopupKnowhow.KnowhowType.Meteor:
                SceneLoader.Load(StaticdataConstants.SCENE_METEOR);
                break;
            case PopupKnowhow.KnowhowType.Combine:
                SceneLoader.Load(StaticdataConstants.SCENE_COMBINE);
                break;
            case PopupKnowhow.KnowhowType.Skill:
                SceneLoader.Load(StaticdataConstants.SCENE_SKILL);
                break;
            case PopupKnowhow.KnowhowType.Socket:
                SceneLoader.Load(StaticdataConstants.SCENE_SOCKET);
                break;
            case PopupKnowhow.KnowhowType.GambleBox:
                SceneLoader.Load(StaticdataConstants.SCENE_GAMBLE);
                break;
            case PopupKnowhow.KnowhowType.Manufacture:
                SceneLoader.Load(StaticdataConstants.SCENE_MANUFACTURE);
                break;
            case PopupKnowhow.KnowhowType.Enhance:
                SceneLoader.Load(StaticdataConstants.SCENE_ENHANCE);
                break;
            case PopupKnowhow.KnowhowType.Buff:
                SceneLoader.Load(StaticdataConstants.SELECT_STAGE);
                break;
            case PopupKnowhow.KnowhowType.Avatar:
                // Opens the shop on its Avatar tab, passed as the tab's enum name.
                SceneLoader.Load(StaticdataConstants.SCENE_SHOP, UIShopManager.TabMenuType.Avatar.ToString());
                break;
            case PopupKnowhow.KnowhowType.Reidentify:
                // Set rather than added, so an EnhanceTab still set, for example when this runs
                // twice before the enhance scene reads it, is replaced.
                PlayerManager.Instance.temporarySceneInitValues["EnhanceTab"] = "ReIdentify";
                SceneLoader.Load(StaticdataConstants.SCENE_ENHANCE);
                break;
        }
	}

	private void ProcessInStage()
	{
        // Reaches the same targets as the lobby but leaves through StageManager.ExitStage; here
        // Avatar reaches the shop without a tab argument.
        switch (type)
        {
            case PopupKnowhow.KnowhowType.Combine:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_COMBINE);
                break;
            case PopupKnowhow.KnowhowType.Meteor:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_METEOR);
                break;
            case PopupKnowhow.KnowhowType.Pet:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_PET);
                break;
            case PopupKnowhow.KnowhowType.Guild:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_GUILD);
                break;
            case PopupKnowhow.KnowhowType.SubCharacter:
                AccountManager.Instance.OrderCharacterListByLastPlay();
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_HALL);
                break;
            case PopupKnowhow.KnowhowType.Skill:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_SKILL);
                break;
            case PopupKnowhow.KnowhowType.Socket:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_SOCKET);
                break;
            case PopupKnowhow.KnowhowType.GambleBox:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_GAMBLE);
                break;
            case PopupKnowhow.KnowhowType.Manufacture:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_MANUFACTURE);
                break;
            case PopupKnowhow.KnowhowType.Enhance:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_ENHANCE);
                break;
            case PopupKnowhow.KnowhowType.Buff:
			// Buff does nothing inside a guild tower stage.
			if(StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
			{
				break;
			}
			
			// A stage with Weekdays set flags DayDungeonTryAgain as true before returning to stage
			// select. The ContainsKey check chooses between overwriting the key and adding it.
			if(! string.IsNullOrEmpty(StaticDataManager.Instance.stageInfo[StageManager.Instance.CurrentStageID].Weekdays))
			{
				if(PlayerManager.Instance.temporarySceneInitValues.ContainsKey("DayDungeonTryAgain"))
				{
					PlayerManager.Instance.temporarySceneInitValues["DayDungeonTryAgain"] = "true";
				}
				else
				{
					PlayerManager.Instance.temporarySceneInitValues.Add("DayDungeonTryAgain", "true");
				}
			}
				StageManager.Instance.ExitStage(StaticdataConstants.SELECT_STAGE);
                break;
            case PopupKnowhow.KnowhowType.Avatar:
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_SHOP);
                break;
            case PopupKnowhow.KnowhowType.Reidentify:
                // Set as in the lobby, so a leftover EnhanceTab key is replaced here too.
                PlayerManager.Instance.temporarySceneInitValues["EnhanceTab"] = "ReIdentify";
                StageManager.Instance.ExitStage(StaticdataConstants.SCENE_ENHANCE);
                break;
        }
	}

	/// <summary>
	/// Returns a localized supplement chosen by level tier: below 25 gives _1, 25 to 44 gives _2,
	/// and 45 to 53 gives _3. For example, level 30 with GambleBox gives GambleBoxSupplement_2, and
	/// GambleBox at 54 or above gives an empty string.
	/// </summary>
	private string AdditionalDescription(PopupKnowhow.KnowhowType _type, int level)
	{
		string output = string.Empty;

		switch(_type)
		{
		case PopupKnowhow.KnowhowType.GambleBox:
			if (level < 25) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.GambleBoxSupplement_1");
			}
			else if (level < 45) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.GambleBoxSupplement_2");
			}
			else if (level < 54) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.GambleBoxSupplement_3");
			}
			break;
		// Combine has only two tiers, so from level 45 up it returns an empty string.
		case PopupKnowhow.KnowhowType.Combine:
			if (level < 25) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.CombineSupplement_1");
			}
			else if (level < 45) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.CombineSupplement_2");
			}
			break;
		case PopupKnowhow.KnowhowType.Manufacture:
			if (level < 25) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.ManufactureSupplement_1");
			}
			else if (level < 45) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.ManufactureSupplement_2");
			}
			else if (level < 54) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.ManufactureSupplement_3");
			}
			break;
		// Enhance alone has a fourth tier, so levels 54 and above still get a supplement.
		case PopupKnowhow.KnowhowType.Enhance:
			if (level < 25) 
			{
				
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.EnhanceSupplement_1");
			}
			else if (level < 45) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.EnhanceSupplement_2");
			}
			else if (level < 54) 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.EnhanceSupplement_3");
			}
			else 
			{
				output = Locale.Locale.Localize("UI.Die.KnowhowPopup.Dialog.EnhanceSupplement_4");
			}
			break;
		// Features without a case add nothing to the description.
		default:
			break;
		}
		return output;
	}
	
	#endregion
}
