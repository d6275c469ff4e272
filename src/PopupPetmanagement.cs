/*
 * Popup that previews and confirms training a pet with gold, with one chosen equipment item, or
 * with all equipment of one grade. Init fills in the title, the pet's current level and truncated
 * exp percent, and a message predicting the level and percent after training. It uses
 * GetPetLevelAndExpTraining to carry surplus exp across levels in the StaticDataManager tables.
 * For same-grade training, Init only requests the item list, and OnSetPetLevelAndExp builds the
 * prediction later from the list that comes back. The Training button sends the matching
 * UIPetManager request, and OnResultTraining handles the reply: it passes the stored prediction to
 * the parent PetManagementController, then refreshes or hides the popup.
 */
using System.Collections.Generic;
using System;
using System.Text;

public class PopupPetmanagement : PopupWindow
{
	/// <summary>
	/// Values must match the names of the clicked button GameObjects, because OnClickEvent parses
	/// _go.name with Enum.Parse, which throws on any other name.
	/// </summary>
	public enum ButtonType
	{
		Button_Training,
		Button_Cancel,
	}

	public UIButton buttonTraining;

	public UISlider slider;
	public UISprite iconGold;
	public UILabel labelTitle;
	public UILabel labelMessage;
	public UILabel labelPercent;
	public UILabel labelLevel;
	public UILabel labelTraining;

	/// <summary>
	/// The training path Init prepared; OnClickEvent and OnResultTraining both branch on it.
	/// </summary>
	private PetManagementController.ButtonType trainingType;

	private Lobby.Inventory.SlotData selectedPet;
	private Lobby.Inventory.SlotData materialItem;
	/// <summary>
	/// Predicted level and percent after training, set by Init or OnSetPetLevelAndExp and handed to
	/// the parent controller in OnResultTraining.
	/// </summary>
	private string nextLevel;
	private float nextPercent;
	private float nextSliderValue;
	private float currentExpPercent;
	private string message					= string.Empty;
	/// <summary>
	/// Shared scratch buffer; each string it builds starts with Length = 0 so no earlier text leaks
	/// in.
	/// </summary>
	private StringBuilder builder			= new StringBuilder();
	private UnityEngine.GameObject levelupPrefab;
	private UnityEngine.GameObject levelUpInstance;
	/// <summary>
	/// Pet level captured at the last Init; OnResultTraining compares the returned level against it
	/// to detect a level-up.
	/// </summary>
	private int currentLevel;

	private void Start()
	{
		if (levelupPrefab == null)
		{
			// Loaded once here, and OnResultTraining instantiates it, so Start must have run
			// before a level-up result arrives.
			levelupPrefab = UnityEngine.Resources.Load("UI/SmallLevelup") as UnityEngine.GameObject;
		}

	}

	private void Update()
	{
	}

	/// <summary>
	/// Runs for each newly opened popup and again after each gold result. selectedPet must be
	/// non-null with level at least 1, since the table lookup uses level - 1. materialItem must be
	/// non-null on both equipment paths.
	/// </summary>
	public void Init(PetManagementController.ButtonType _trainingType, Lobby.Inventory.SlotData _selectedPet, Lobby.Inventory.SlotData _materialItem)
	{
		// Removes a level-up effect left from the previous result, so repeated training does not
		// stack effects.
		if (levelUpInstance != null)
		{
			UnityEngine.Object.DestroyImmediate(levelUpInstance);
			levelUpInstance = null;
		}

		trainingType		= _trainingType;
		selectedPet			= _selectedPet;
		materialItem		= _materialItem;
		currentLevel		= (int)selectedPet.level;


		string fullPetName	= string.Empty;
		string materialName	= string.Empty;

		// Enhanced pets show as name plus enhancement, e.g. enhanceLevel 2 gives Name+2.
		if ((int)_selectedPet.enhanceLevel > 0)
		{
			builder.Length = 0;
			builder.Append(_selectedPet.itemData.Name);
			builder.Append("+");
			builder.Append(_selectedPet.enhanceLevel);
			fullPetName = builder.ToString();
		}
		else
		{
			fullPetName = _selectedPet.itemData.Name;
		}

		// A pet already at or above the account's highestCharacterLevel cannot train. The button
		// is disabled, the message names cap + 1 as the level needed, and the method returns
		// before any exp table lookup.
		bool enable	= ((int)selectedPet.level < SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel ? true : false);
		buttonTraining.isEnabled = enable;

		if (!enable)
		{
			labelTitle.text = (trainingType == PetManagementController.ButtonType.Button_TrainingByGold ? Locale.Locale.Localize("UI.Pet.Management.TrainingByGold") : Locale.Locale.Localize("UI.Pet.Management.TrainingByEquipment"));

			builder.Length	= 0;
			builder.Append("[20170E]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.CanNotTraining"), fullPetName, (SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel + 1)));
			builder.Append("[-]");
			labelMessage.text = builder.ToString();

			labelLevel.text		= string.Format(Locale.Locale.Localize("UI.Common.Level"), _selectedPet.level);
			labelPercent.text	= "0%";
			slider.value		= 0.0f;

			return;
		}

		int currentPetLevel				= (int)selectedPet.level;
		StaticData.PetStatusData item	= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.petStatusData[selectedPet.itemData.Grade.ToString()];
		StaticData.PetLevelData itemLevel	= item.petLevelDataList[currentPetLevel - 1];
		// Fraction of the current level's requirement already earned, e.g. exp 50 of nextLevelExp
		// 200 gives 0.25, stored as 25.
		float percentValue				= (float)(int)selectedPet.exp / (float)System.Convert.ToSingle(itemLevel.petExpData.nextLevelExp);
		currentExpPercent				= percentValue * 100.0f;

		if (trainingType == PetManagementController.ButtonType.Button_TrainingByGold)
		{
			message					= string.Empty;
			labelTitle.text			= Locale.Locale.Localize("UI.Pet.Management.TrainingByGold");
			materialName			= Locale.Locale.GetFormattedNumber((long)itemLevel.petExpData.requiredGold);
			nextLevel				= ((int)selectedPet.level).ToString();

			// Gold training adds the current level's goldExp to the pet's exp, and the helper
			// rolls any surplus into the following levels.
			float currentExp		= ((int)selectedPet.exp + itemLevel.petExpData.goldExp);
			GetPetLevelAndExpTraining(ref currentPetLevel, ref currentExp, ref itemLevel, selectedPet.itemData.Grade);

			// At the cap the prediction shows the cap level with 0 percent, because the helper
			// stops leveling there.
			if (currentPetLevel >= SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel)
			{
				nextLevel			= SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel.ToString();
				nextPercent			= 0.0f;
			}
			else
			{
				if (currentPetLevel > (int)selectedPet.level)
				{
					itemLevel		= item.petLevelDataList[currentPetLevel - 1];
				}
				// Percent of the final level's requirement, truncated toward zero, so 33.9 shows
				// as 33.
				nextPercent = (float)currentExp / (float)System.Convert.ToSingle(itemLevel.petExpData.nextLevelExp) * 100.0f;
				nextPercent = (float)System.Convert.ToSingle((System.Math.Truncate(System.Convert.ToDouble(nextPercent))));
			}

			builder.Length			= 0;
			builder.Append("[20170E]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.TrainingByGold"), fullPetName, materialName, nextLevel, System.Convert.ToInt32(nextPercent)));
			builder.Append("[-]");
			message = builder.ToString();

		}
		else if (trainingType == PetManagementController.ButtonType.Button_TrainingBySameGradeEquipment)
		{
			labelTitle.text		= Locale.Locale.Localize("UI.Pet.Management.TrainingByEquipment");

			// Same-grade training builds no prediction here; OnSetPetLevelAndExp fills the message
			// once the requested list arrives. message is not reset on this path, so labelMessage
			// shows its earlier value until then.
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetTrainingSameEquipmentList(materialItem.itemData.Grade);
		}
		else
		{
			message					= string.Empty;
			labelTitle.text			= Locale.Locale.Localize("UI.Pet.Management.TrainingByEquipment");

			if ((int)materialItem.enhanceLevel > 0)
			{
				builder.Length		= 0;
				builder.Append(materialItem.itemData.Name);
				builder.Append("+");
				builder.Append(materialItem.enhanceLevel);
				materialName		= builder.ToString();
			}
			else
			{
				materialName		= materialItem.itemData.Name;
			}

			// Exp this single item would give, as reported by UIPetManager.
			float expEquipment		= SingletonMonoBehaviour<UIPetManager>.Instance.GetExpEquipment(materialItem);
			nextLevel				= ((int)selectedPet.level).ToString();

			float currentExp		= ((int)selectedPet.exp + expEquipment);
			GetPetLevelAndExpTraining(ref currentPetLevel, ref currentExp, ref itemLevel, selectedPet.itemData.Grade);

			if (SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel <= currentPetLevel)
			{
				nextLevel			= SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel.ToString();
				nextPercent			= 0.0f;
			}
			else
			{
				nextPercent			= (float)currentExp / (float)System.Convert.ToSingle(itemLevel.petExpData.nextLevelExp) * 100.0f;
				nextPercent			= (float)System.Convert.ToSingle((System.Math.Truncate(System.Convert.ToDouble(nextPercent))));
			}

			builder.Length		= 0;
			// The material name is wrapped in its grade color and square brackets before being
			// formatted into the message.
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(materialName);
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();

			builder.Length		= 0;
			builder.Append("[20170E]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.TrainingByEquipment"), fullPetName, materialName.ToString(), nextLevel, System.Convert.ToInt32(nextPercent)));
			builder.Append("[-]");
			message = builder.ToString();
		}

		// Truncated after all branches so the label and slider agree, e.g. 25.7 gives 25% and a
		// slider value of 0.25.
		currentExpPercent			= (float)System.Convert.ToSingle((System.Math.Truncate(System.Convert.ToDouble(currentExpPercent))));

		labelMessage.text			= message;
		labelLevel.text				= string.Format(Locale.Locale.Localize("UI.Common.Level"), ((int)selectedPet.level).ToString());
		labelPercent.text			= System.Convert.ToInt32(currentExpPercent) + "%";
		slider.value				= currentExpPercent / 100.0f;
	}

	/// <summary>
	/// Plays the click sound, adding a UISoundController on first use, then dispatches on the
	/// clicked object's name.
	/// </summary>
	private void OnClickEvent(UnityEngine.GameObject _go)
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();

		switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
			case ButtonType.Button_Training:
			{
				if (trainingType == PetManagementController.ButtonType.Button_TrainingByEquipment || trainingType == PetManagementController.ButtonType.Button_TrainingBySameGradeEquipment)
				{
					// Material with grade value 3 or above asks for confirmation first; lower
					// grades send the request directly.
					if ((int)materialItem.itemData.Grade >= 3)
					{
						builder.Length		= 0;
						builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
						builder.Append("[");
						builder.Append(Locale.Locale.Localize("UI.ItemGrade." + materialItem.itemData.Grade.ToString()));
						builder.Append("]");
						builder.Append("[-]");
				
						string content		= string.Format(Locale.Locale.Localize("UI.Pet.Management.TrainingByEquipmentItemList.Warning"), builder.ToString());
				
						if (trainingType == PetManagementController.ButtonType.Button_TrainingByEquipment)
						{
							// The Yes delegate sends the request; No passes null, so the popup
							// stays as it is.
							Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 490, 300, content, 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
											delegate 
											{
												SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetEquipmentTraining(selectedPet.UniqueId, materialItem.UniqueId);
											},
											null);
						}
						else
						{
							Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 490, 300, content, 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
											delegate 
											{
												SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetSameEquipmentTraining(selectedPet.UniqueId, materialItem.itemData.Grade);
											},
											null);
						}
					}
					else
					{
						if (trainingType == PetManagementController.ButtonType.Button_TrainingByEquipment)
						{
							SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetEquipmentTraining(selectedPet.UniqueId, materialItem.UniqueId);
						}
						else
						{
							SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetSameEquipmentTraining(selectedPet.UniqueId, materialItem.itemData.Grade);
						}
					}
				}
				else if (trainingType == PetManagementController.ButtonType.Button_TrainingByGold)
				{
					// Checks gold against the current level's requiredGold before sending. With
					// too little gold, the popup hides and UIPetManager shows its not-enough-gold
					// popup instead.
					StaticData.PetStatusData item       = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.petStatusData[selectedPet.itemData.Grade.ToString()];
					StaticData.PetLevelData levelData   = item.petLevelDataList[(int)selectedPet.level - 1];

					if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < levelData.petExpData.requiredGold)
					{
						Hide();

						SingletonMonoBehaviour<UIPetManager>.Instance.popupType	= UIPetManager.PopupType.NotEnoughRequestGold;
						SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
						return;
					}

					SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetGoldTraining(selectedPet.UniqueId);
				}
			}
			break;

			case ButtonType.Button_Cancel:
			{
				Hide();
			}
			break;
		}
	}

	/// <summary>
	/// Handles the training result, and does nothing unless the popup sits under a
	/// PetManagementController.
	/// </summary>
	public void OnResultTraining(Lobby.Inventory.SlotData slotData)
	{
		if (base.gameObject.transform.parent == null)
		{
			return;
		}
		if (base.gameObject.transform.parent.GetComponent<PetManagementController>() == null)
		{
			return;
		}

		selectedPet	= slotData;
		// Sends the prediction computed before training, so the parent slider moves to it before
		// Init recomputes nextLevel and nextPercent.
		base.gameObject.transform.parent.GetComponent<PetManagementController>().OnSetLevelSlider(nextLevel, nextPercent);

		if (trainingType == PetManagementController.ButtonType.Button_TrainingByGold)
		{
			bool isLevelUp	= false;
			// Compared before Init, which overwrites currentLevel; currentLevel 0 means no earlier
			// Init and never counts as a level-up.
			if ((currentLevel > 0) && ((int)selectedPet.level > currentLevel))
			{
				isLevelUp	= true;
			}
			// Re-initialises for another gold training with the updated pet; a null material works
			// because the gold path never reads it.
			Init(PetManagementController.ButtonType.Button_TrainingByGold, slotData, null);

			if (isLevelUp)
			{
				if (!base.gameObject.GetComponent<UISoundController>())
				{
					base.gameObject.AddComponent<UISoundController>();
				}
				base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/PetLevel";
				base.gameObject.GetComponent<UISoundController>().Play();

				// Created after Init because Init destroys any existing levelUpInstance; the
				// effect is anchored to labelLevel.
				levelUpInstance					= UnityEngine.Object.Instantiate(levelupPrefab) as UnityEngine.GameObject;
				levelUpInstance.GetComponent<SmallLevelupDirect>().StartDirect(labelLevel.transform, 0.0f, 0.0f, 120, null);
			}

			SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetList();
		}
		else
		{
			// Equipment training drops the consumed material, refreshes the item list and closes
			// the popup.
			SingletonMonoBehaviour<UIPetManager>.Instance.isFristEquipmentItem	= false;
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestTrainingItemList();
			materialItem												= null;

			Hide();
		}

		base.gameObject.transform.parent.GetComponent<PetManagementController>().SetTooltip(false);
		// Both paths push the updated pet back to UIPetManager.
		SingletonMonoBehaviour<UIPetManager>.Instance.PetSelected(selectedPet);
		SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet	= selectedPet;
	}

	/// <summary>
	/// Rolls exp upward through the levels. While exp meets the current requirement and level is
	/// below highestCharacterLevel, it subtracts that requirement, increments level and loads the
	/// next level's data, clamping the table index to the last entry. Example: level 3 with exp
	/// 150, needing 100 then 200, becomes level 4 with exp 50; since 50 &lt; 200 it stops with
	/// nextLevel "4". Stopping at the cap leaves nextLevel unchanged, so callers set it themselves.
	/// </summary>
	private void GetPetLevelAndExpTraining(ref int level, ref float exp, ref StaticData.PetLevelData petLevelData, StaticData.ItemData.ItemGrade grade)
	{
		while (true)
		{
			if (exp >= petLevelData.petExpData.nextLevelExp)
			{
				if (level >= SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel)
				{
					break;
				}

				StaticData.PetStatusData item       = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.petStatusData[grade.ToString()];
				int temp							= ((level - 1) >= item.petLevelDataList.Count ? item.petLevelDataList.Count - 1 : (level - 1));
				petLevelData						= item.petLevelDataList[temp];

				level								= level + 1;
				exp									= exp - petLevelData.petExpData.nextLevelExp;

				temp								= ((level - 1) >= item.petLevelDataList.Count ? item.petLevelDataList.Count - 1 : (level - 1));
				petLevelData						= item.petLevelDataList[temp];
			}
			else
			{
				nextLevel							= level.ToString();
				break;
			}
		}		
	}

	/// <summary>
	/// Builds the same-grade prediction from the list UIPetManager returned, adding each item's exp
	/// to the pet's exp; materialItem's grade picks the label.
	/// </summary>
	public void OnSetPetLevelAndExp(List<Lobby.Inventory.SlotData> equipmentList)
	{
		int currentLevel	= (int)selectedPet.level;
		float currentExp	= (int)selectedPet.exp;

		for (int i = 0; i < equipmentList.Count; ++i)
		{
			currentExp	+= SingletonMonoBehaviour<UIPetManager>.Instance.GetExpEquipment(equipmentList[i]);
		}

		StaticData.PetStatusData item       = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.petStatusData[selectedPet.itemData.Grade.ToString()];
		StaticData.PetLevelData levelData   = item.petLevelDataList[currentLevel - 1];

		GetPetLevelAndExpTraining(ref currentLevel, ref currentExp, ref levelData, selectedPet.itemData.Grade);

		if (currentLevel >= SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel)
		{
			nextLevel			= SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel.ToString();
			nextPercent			= 0.0f;
		}
		else
		{
			nextPercent			= (float)currentExp / (float)System.Convert.ToSingle(levelData.petExpData.nextLevelExp) * 100.0f;
			nextPercent			= (float)System.Convert.ToSingle((System.Math.Truncate(System.Convert.ToDouble(nextPercent))));
		}

		message					= string.Empty;
		string materialName     = string.Empty;
		string petName          = string.Empty;

		// Each listed grade maps to its own localized label in the grade color; any other grade
		// falls back to the Low label.
		if (materialItem.itemData.Grade == StaticData.ItemData.ItemGrade.Low)
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentLow"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}
		else if (materialItem.itemData.Grade == StaticData.ItemData.ItemGrade.Middle)
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentMiddle"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}
		else if (materialItem.itemData.Grade == StaticData.ItemData.ItemGrade.High)
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentHigh"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}
		else if (materialItem.itemData.Grade == StaticData.ItemData.ItemGrade.Rare)
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentRare"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}
		else if (materialItem.itemData.Grade == StaticData.ItemData.ItemGrade.Legendary)
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentLegendary"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}
		else if (materialItem.itemData.Grade == StaticData.ItemData.ItemGrade.Superior)
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentSuperior"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}
		else if (materialItem.itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior)
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentExSuperior"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}
		else
		{
			builder.Length		= 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(materialItem.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.Pet.Management.Training.EquipmentLow"));
			builder.Append("]");
			builder.Append("[-]");
			materialName		= builder.ToString();
		}

		if ((int)selectedPet.enhanceLevel > 0)
		{
			builder.Length		= 0;
			builder.Append(selectedPet.itemData.Name);
			builder.Append("+");
			builder.Append(selectedPet.enhanceLevel);
			petName				= builder.ToString();
		}
		else
		{
			petName				= selectedPet.itemData.Name;
		}

		builder.Length			= 0;
		builder.Append("[20170E]");
		// Unlike Init, this sets only labelMessage; the level label, percent and slider keep
		// Init's values.
		builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.TrainingBySameGradeEquipment"), petName, materialName, nextLevel, System.Convert.ToInt32(nextPercent)));
		builder.Append("[-]");
		message = builder.ToString();

		labelMessage.text = message;
	}
}
