/*
 * Runs the death popup, which pauses play and offers a paid resurrection or a way out to the
 * knowhow screen. Init freezes time, shows the panel and item list, finds the Yes/No buttons,
 * refreshes the sale event and fills the stage, exp, gold and price labels. OnPressedButtonOk
 * either opens the cash shop or disables both buttons and asks the current stage to check the
 * resurrection. OnPressedButtonOkResult re-enables the buttons and, on success, hides the popup,
 * resurrects the player and restores time. Declining clears level-up state and shows the knowhow
 * popup with a reference back to this one. Closed fails the stage.
 */
using UnityEngine;


public class PopupDie : PopupWindow, IDiscountRatio
{
	public UILabel labelStageName;
	public UILabel labelQuest;
	public UILabel labelExpValue;
	public UILabel labelGoldValue;
	public UILabel labelMessage;
	public UILabel labelCash;
	public PageListController itemSlotList;
	public GameObject diePopup;
	public PopupKnowhow knowhowPopup;

	private UIButton btnYes;
	private UIButton btnNo;

	public GameObject buttonYes;

	public CaratSaleEventController saleEventController;

	public enum ButtonType
	{
		Button_Yes,
		Button_No
	}

	/// <summary>
	/// Static, so it is shared by every instance and read by the static GetResurrectCash. A ratio
	/// set through SetDiscountRatio on any instance changes every later price, and 1 means full
	/// price.
	/// </summary>
	private static float discountRatio = 1f;// default value

	public void Init()
	{
		gameObject.SetActive(true);

		// Time scale 0 freezes gameplay while the popup is up. Only a successful
		// OnPressedButtonOkResult or Closed sets it back to 1.
		TimeUtil.ChangeTimeScale(0f);

		if(diePopup != null && !diePopup.activeSelf)
			diePopup.SetActive(true);

		if(itemSlotList != null && !itemSlotList.gameObject.activeSelf)
			itemSlotList.gameObject.SetActive(true);

		// Buttons are found by child names equal to the enum names, so the children must be named
		// exactly "Button_Yes" and "Button_No". If one is missing, its field keeps its earlier
		// value, or stays null and its enable/disable steps are skipped.
		Transform trans = transform.FindChild(ButtonType.Button_Yes.ToString());

		if(trans)
		{
			this.btnYes = trans.GetComponent<UIButton>();
		}

		trans = transform.FindChild(ButtonType.Button_No.ToString());
		
		if(trans)
		{
			this.btnNo = trans.GetComponent<UIButton>();
		}

		SingletonMonoBehaviour<UIStageManager>.Instance.UpdateSaleEvent();

		// If no sale is active after the refresh, the ratio is reset to 1 so a leftover discount
		// is not applied to the price computed just below.
		if(!saleEventController.gameObject.activeSelf)
		{
			discountRatio = 1f;
		}

		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		int cash = GetResurrectCash();

		// Builds "StageName / [color]LocalizedDifficulty", the bracketed hex being an NGUI color
		// tag; for HARD this gives "StageName / [f11f2e]" followed by the localized HARD text.
		string stageName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID].Name;
		sb.Length = 0;
		sb.Append("[");
		sb.Append(GetStageDifficultyColor(SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty));
		sb.Append("]");
		sb.Append(Locale.Locale.Localize(GetStageDifficultytTxt(SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty)));
		string difficulty = sb.ToString();
		// The localized message takes the already discounted price as its {0} argument, so it
		// matches labelCash.
		string message = string.Format(Locale.Locale.Localize("UI.Die.Popup.Message"), cash);

		sb.Length = 0;
		sb.Append(stageName);
		sb.Append(" / ");
		sb.Append(difficulty);

		this.labelStageName.text = sb.ToString();
		this.labelExpValue.text = SingletonMonoBehaviour<ScoreManager>.Instance.exp.ToString();
		this.labelGoldValue.text = SingletonMonoBehaviour<ScoreManager>.Instance.gold.ToString();
		this.labelMessage.text = message;
		this.labelCash.text = cash.ToString();

		if (this.itemSlotList != null)
		{
			this.itemSlotList.InitItemList(SingletonMonoBehaviour<ItemManager>.Instance.GetAcquiredSlotItems());
		}

		if (this.buttonYes != null)
		{
			this.buttonYes.GetComponent<UIButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// Takes the fee for the current stage's resurrectCount from resurrectInfo when StageManager is
	/// initialized, otherwise the flat generalInfo.resurrectCash. It then scales the fee by
	/// discountRatio and rounds down, so a fee of 150 at ratio 0.75 costs 112.
	/// </summary>
	public static int GetResurrectCash()
	{
		int cash;

		if (SingletonMonoBehaviour<StageManager>.IsInit)
		{
			cash = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.resurrectInfo.GetFee(SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.resurrectCount);
		}
		else
		{
			cash = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.resurrectCash;
		}

		return Mathf.FloorToInt(cash * discountRatio);
	}

	public void OnSetQuestInfo(string _info)
	{
		this.labelQuest.text = _info;
	}

	public void OnPressedButtonOk()
	{
		// A short balance opens the cash shop and stops here, except during the first-death
		// tutorial, where resurrection goes ahead regardless of balance.
		if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < GetResurrectCash() && !SingletonMonoBehaviour<StageManager>.Instance.firstDeathTutorial)
		{
			Popup.ShowShop(UIShopManager.ShopListType.Cash);
			return;
		}

		// Both buttons stay disabled while the resurrection check is pending, so repeated presses
		// cannot start it twice; OnPressedButtonOkResult turns them back on.
		if (this.btnYes)
		{
			this.btnYes.isEnabled = false;
		}

		if (this.btnNo)
		{
			this.btnNo.isEnabled = false;
		}

		SingletonMonoBehaviour<UIStageManager>.Instance.isClear = false;
		SingletonMonoBehaviour<UIStageManager>.Instance.OnResetPotionSlot();
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.CheckResurrectPlayer();
	}
	
	/// <summary>
	/// With isResurrect false the popup stays open and time stays frozen, and the re-enabled
	/// buttons let the player retry or decline.
	/// </summary>
	public void OnPressedButtonOkResult(bool isResurrect)
	{
		if (this.btnYes)
		{
			this.btnYes.isEnabled = true;
		}

		if (this.btnNo)
		{
			this.btnNo.isEnabled = true;
		}

		if (isResurrect)
		{
			Hide();

			SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.ResurrectPlayer();
			TimeUtil.ChangeTimeScale(1f);
		}
	}

	public void OnPressedButtonClosed()
	{
		// Drops the stored in-game level-up entry and flag before leaving the death screen.
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("InGameLevelup");
		SingletonMonoBehaviour<PlayerManager>.Instance.levelUpOnUpdate = false;

		ShowKnowhowPopup();
	}

	public void ShowKnowhowPopup()
	{
		// Hides the death panel and item list so only the knowhow popup shows; Init turns both
		// back on at the next death.
		diePopup.SetActive(false);
		itemSlotList.gameObject.SetActive(false);

		// The knowhow popup is created on first use and kept, so later calls reuse the same
		// instance.
		if (this.knowhowPopup == null)
		{
			this.knowhowPopup = PopupKnowhow.CreateKnowhowPopup(PopupKnowhow.HelpType.Stage).GetComponent<PopupKnowhow>();
		}

		if (this.knowhowPopup != null)
		{
			this.knowhowPopup.die = this;
			this.knowhowPopup.Show();
		}
	}

	/// <summary>
	/// Ends the run: hides the popup, reports the stage as failed and restores normal time.
	/// </summary>
	public void Closed()
	{
		Hide();
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.StageFail();
		TimeUtil.ChangeTimeScale(1f);
	}

	/// <summary>
	/// Returns the hex used inside NGUI [RRGGBB] color tags; any difficulty outside the four listed
	/// gets "000000".
	/// </summary>
	private string GetStageDifficultyColor(StageData.StageDifficultyType _difficulty)
	{
		switch (_difficulty)
		{
			case StageData.StageDifficultyType.EASY:
				return "36e436";
			case StageData.StageDifficultyType.NORMAL:
				return "00bfff";
			case StageData.StageDifficultyType.HARD:
				return "f11f2e";
			case StageData.StageDifficultyType.HELL:
				return "ff0202";
			default:
				return "000000";
		}
	}

	/// <summary>
	/// Returns a localization key; any other difficulty returns an empty key.
	/// </summary>
	private string GetStageDifficultytTxt(StageData.StageDifficultyType _difficulty)
	{
		switch (_difficulty)
		{
			case StageData.StageDifficultyType.EASY:
				return "UI.Common.EASY";
			case StageData.StageDifficultyType.NORMAL:
				return "UI.Common.NORMAL";
			case StageData.StageDifficultyType.HARD:
				return "UI.Common.HARD";
			case StageData.StageDifficultyType.HELL:
				return "UI.Common.HELL";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// SetDiscountRatio and GetDiscountRatio implement IDiscountRatio over the shared static ratio.
	/// </summary>
	public void SetDiscountRatio(float ratio)
	{
		discountRatio = ratio;
	}

	public float GetDiscountRatio()
	{
		return discountRatio;
	}
}
