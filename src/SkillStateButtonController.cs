/*
 * Drives one skill's learn or upgrade button. OnSetSkillStateButton picks the title, button text,
 * cost and cost icon from the skill's learn type, and OnClick turns a click into the matching UI
 * manager request. OnClick reads the stored skill info, the cost remembered by setButtonData and
 * the cost icon's sprite name, so OnSetSkillStateButton must run first. A level-up click disables
 * the button until OnSetSkillStateButton runs again.
 */
using System.Text;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class SkillStateButtonController : MonoBehaviour
{
	private const string LEVELUP = "UI.Skill.LevelUp";

	private const string LEARN = "UI.Skill.Learn";

	private const string AWAKEN = "UI.Skill.Awakening.Confirm";

	private const string SUPER_AWAKEN = "UI.Common.SuperAwaken";

	public UILabel labelTitle;

	public UILabel labelButton;

	public UILabel labelCost;

	public UILabel labelNextMasterLevel;

	public UISprite BgButton;

	public UISprite IconCostType;

	public GameObject IconLock;

	private SkillContainer.SkillInfo skillInfo;

	/// <summary>
	/// The cost last shown by setButtonData, whatever its currency; OnClick compares owned
	/// awakening or super-awakening points against it.
	/// </summary>
	private int awakeningSkillNextPoint;

	private StringBuilder builder = new StringBuilder();

	private void OnClick()
	{
		// The sound component is added on the first click, and its prefab is set again on every
		// click.
		if (!((Object)base.gameObject.GetComponent<UISoundController>()))
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
		// Awakening skills need an awakened or super-awakened character, and super-awakening
		// skills need a super-awakened one; in either case the click only shows an error popup.
		if ((skillInfo.awakeningAvailable || skillInfo.isAwakening) && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAwaken.NotAwakened.PopupMessage"), 100);
		}
		else if ((skillInfo.superAwakeningAvailable || skillInfo.isSuperAwakening) && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToSuperAwaken.NotSuperAwakened.PopupMessage"), 100);
		}
		else
		{
			SkillContainer.SkillInfo.SkillLearnType skillLearnType = SkillContainer.SkillInfo.GetSkillLearnType(skillInfo);
			// An available super-awakening opens the tree selection if the skill is already
			// super-awakening and otherwise starts super-awakening; awakening follows the same
			// pattern.
			if (skillInfo.superAwakeningAvailable)
			{
				if (skillInfo.isSuperAwakening)
				{
					SingletonMonoBehaviour<UISkillManager>.Instance.UI_SkillAwakeningSelectTree(skillInfo.id);
				}
				else
				{
					SingletonMonoBehaviour<UISkillManager>.Instance.UI_SkillAwakening(skillInfo.id);
				}
			}
			else if (skillInfo.awakeningAvailable)
			{
				if (!skillInfo.isAwakening)
				{
					if (!SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
					{
						Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAwaken.NotAwakened.PopupMessage"), 100);
					}
					else
					{
						SingletonMonoBehaviour<UISkillManager>.Instance.UI_SkillAwakening(skillInfo.id);
					}
				}
				else
				{
					SingletonMonoBehaviour<UISkillManager>.Instance.UI_SkillAwakeningSelectTree(skillInfo.id);
				}
			}
			else if (skillInfo.isAccount)
			{
				SingletonMonoBehaviour<UISkillManager>.Instance.UI_AccountSkillGroupShow(skillInfo.id);
			}
			else
			{
				// The currency comes from the cost icon set in OnSetSkillStateButton: icon_GOLD
				// means gold, icon_CASH means cash, and any other sprite means the key item.
				string text = ((!(IconCostType.spriteName == "icon_GOLD")) ? ((!(IconCostType.spriteName == "icon_CASH")) ? StaticdataConstants.KEY_ITEM : StaticdataConstants.CASH) : StaticdataConstants.GOLD);
				if (text == StaticdataConstants.KEY_ITEM)
				{
					if (skillInfo.isSuperAwakening)
					{
						// Super-awakening upgrades check owned super-awakening points, and
						// awakening upgrades check awakening points, against the shown cost; other
						// costs are not checked here.
						if (SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(Constants.ITEM_SUPER_AWAKENING_POINT) < awakeningSkillNextPoint)
						{
							Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAcquire.NotEnoughSuperAwakenPoint.PopupMessage"), 100);
							return;
						}
					}
					else if (skillInfo.isAwakening && SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_AWAKENING_POINT) < awakeningSkillNextPoint)
					{
						Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToLvUp.NotEnoughSkillPoint.PopupMessage"), 100);
						return;
					}
				}
				SingletonMonoBehaviour<UISkillManager>.Instance.UI_SkillLevelUp(skillInfo.id, text);
				// Stays disabled until OnSetSkillStateButton re-enables it at its start.
				base.gameObject.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}

	public void OnSetSkillStateButton(SkillContainer.SkillInfo _skillInfo)
	{
		// Resets every part of the button first, because each learn type below hides or changes
		// only some of these parts.
		skillInfo = _skillInfo;
		BgButton.spriteName = "button_skill";
		labelTitle.gameObject.SetActive(true);
		labelCost.gameObject.SetActive(true);
		labelButton.gameObject.SetActive(true);
		IconCostType.gameObject.SetActive(true);
		IconLock.SetActive(false);
		labelNextMasterLevel.text = string.Empty;
		base.gameObject.GetComponent<UIButton>().isEnabled = true;
		SkillContainer.SkillInfo.SkillLearnType skillLearnType = SkillContainer.SkillInfo.GetSkillLearnType(_skillInfo);
		if (skillLearnType == SkillContainer.SkillInfo.SkillLearnType.Account)
		{
			// For account skills, a locked skill shows the lock, a -1 gold or cash cost shows the
			// maximum, and any other skill shows its point cost.
			if (skillInfo.locked)
			{
				setLock();
			}
			else if (skillInfo.nextLevelGold == -1 || skillInfo.nextLevelCash == -1)
			{
				setMax();
			}
			else
			{
				setButtonData("UI.Skill.LevelUp", "UI.Skill.LevelUp", skillInfo.nextLevelPoint);
			}
			IconCostType.spriteName = "icon_skill";
			IconCostType.transform.localPosition = new Vector3(-178f, 0f, 0f);
			// Runs after setLock and setMax, so the account's point count alone sets the final
			// enabled state.
			base.gameObject.GetComponent<UIButton>().isEnabled = SingletonMonoBehaviour<AccountManager>.Instance.point > 0;
		}
		else if (skillLearnType == SkillContainer.SkillInfo.SkillLearnType.SuperAwakenPoint)
		{
			if (skillInfo.isSuperAwakening)
			{
				// A nextLevelPoint of -1 means this entry has no next level, so the cost is read
				// from the first entry of the skill's awaken-version list. A skill that is not yet
				// super-awakening shows that same cost under the super-awaken label.
				if (skillInfo.nextLevelPoint == -1)
				{
					setButtonData("UI.Skill.LevelUp", "UI.Skill.LevelUp", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(skillInfo.id)[0].nextLevelPoint);
				}
				else
				{
					setButtonData("UI.Skill.LevelUp", "UI.Skill.LevelUp", skillInfo.nextLevelPoint);
				}
			}
			else
			{
				setButtonData("UI.Common.SuperAwaken", "UI.Common.SuperAwaken", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(skillInfo.id)[0].nextLevelPoint);
			}
			IconCostType.spriteName = "icon_SuperAwaken_point";
			IconCostType.transform.localPosition = new Vector3(-273f, -19f, 0f);
			IconCostType.SetDimensions(40, 49);
		}
		else if (skillLearnType == SkillContainer.SkillInfo.SkillLearnType.AwakenPoint)
		{
			if (skillInfo.isAwakening)
			{
				// Follows the same cost rule as the super-awakening branch, with the awakening
				// icon and labels.
				if (skillInfo.nextLevelPoint == -1)
				{
					setButtonData("UI.Skill.LevelUp", "UI.Skill.LevelUp", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(skillInfo.id)[0].nextLevelPoint);
				}
				else
				{
					setButtonData("UI.Skill.LevelUp", "UI.Skill.LevelUp", skillInfo.nextLevelPoint);
				}
			}
			else
			{
				setButtonData("UI.Skill.Awakening.Confirm", "UI.Skill.Awakening.Confirm", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(skillInfo.id)[0].nextLevelPoint);
			}
			IconCostType.spriteName = "icon_awakenig_point";
			IconCostType.MakePixelPerfect();
			IconCostType.transform.localPosition = new Vector3(-273f, -13f, 0f);
			// Width and height are set after MakePixelPerfect, so they override the sprite's
			// native size.
			IconCostType.width = 50;
			IconCostType.height = 59;
		}
		else if (skillLearnType == SkillContainer.SkillInfo.SkillLearnType.Max)
		{
			setMax();
		}
		else
		{
			// A locked skill or a cash learn type is offered for cash. Otherwise the cost is in
			// gold, labelled Learn at level 0 and LevelUp above it.
			if (skillInfo.locked || skillLearnType == SkillContainer.SkillInfo.SkillLearnType.Cash)
			{
				setButtonData(Locale.Locale.Localize("UI.Skill.SkillLearnCash"), Locale.Locale.Localize("UI.Skill.Learn"), skillInfo.nextLevelCash);
				IconCostType.spriteName = "icon_CASH";
			}
			else
			{
				if (skillInfo.level == 0)
				{
					setButtonData("UI.Skill.Learn", "UI.Skill.Learn", skillInfo.nextLevelGold);
				}
				else
				{
					setButtonData("UI.Skill.LevelUp", "UI.Skill.LevelUp", skillInfo.nextLevelGold);
				}
				IconCostType.spriteName = "icon_GOLD";
			}
			IconCostType.transform.localPosition = new Vector3(-273f, -19f, 0f);
			IconCostType.MakePixelPerfect();
		}
	}

	private void setButtonData(string titleKey, string buttonKey, int cost)
	{
		labelTitle.text = Locale.Locale.Localize(titleKey);
		labelButton.text = Locale.Locale.Localize(buttonKey);
		awakeningSkillNextPoint = cost;
		labelCost.text = cost.ToString();
	}

	private void setLock()
	{
		labelTitle.text = string.Empty;
		labelCost.text = string.Empty;
		builder.Length = 0;
		// NGUI colour tag that turns the text red; the text names the master level needed to learn
		// the next spec.
		builder.Append("[FF0000]");
		builder.Append(Locale.Locale.Localize("UI.Status.MasterLevel"));
		builder.Append(" : ");
		builder.Append(skillInfo.nextSkillSpec.minLevelToLearn);
		labelNextMasterLevel.text = builder.ToString();
		IconCostType.gameObject.SetActive(false);
		IconLock.SetActive(true);
	}

	private void setMax()
	{
		// For a maxed skill, the button is disabled, the title, cost and icon are hidden, and the
		// button shows the full text.
		base.gameObject.GetComponent<UIButton>().isEnabled = false;
		labelTitle.gameObject.SetActive(false);
		labelCost.gameObject.SetActive(false);
		IconCostType.gameObject.SetActive(false);
		labelButton.text = Locale.Locale.Localize("UI.Skill.Full");
		IconCostType.transform.localPosition = new Vector3(-273f, -19f, 0f);
	}
}
