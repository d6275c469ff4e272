/// <summary>
/// Adds cash-based instant completion to a quest row, and supplies the controller that fills a
/// UIGrid with rows. AwakenQuestListContents runs the base button setup and then shows one of three
/// cash buttons. On a cash click it compares AccountManager's Cash with immediatelyCompleteCash:
/// too little offers the cash shop, and enough asks for confirmation and then requests completion.
/// AwakenQuestListController builds rows for its own mission type, tallies the COMPLETED ones for
/// the gauge and the complete button, and re-tallies when OnSetDataChange reports a changed quest.
/// </summary>
public class AwakenQuestListContents : AwakenQuestContentBase
{
	public UnityEngine.GameObject Button_CASH_COMPLETABLE;

	public UnityEngine.GameObject Button_CASH_COMPLETED;

	public UnityEngine.GameObject Button_CASH_INCOMPLETE;

	public UILabel cashLabel;

	protected override void OnSetButton()
	{
		// The base call resets and shows the state buttons first; the cash buttons are handled
		// separately below.
		base.OnSetButton();
		this.Button_CASH_COMPLETABLE.SetActive(false);
		this.Button_CASH_COMPLETED.SetActive(false);
		this.Button_CASH_INCOMPLETE.SetActive(false);
		// A negative cost takes precedence over state, so such a row shows only the incomplete
		// cash button whatever its state.
		if (this.info.immediatelyCompleteCash < 0)
		{
			this.Button_CASH_INCOMPLETE.SetActive(true);
		}
		else if (this.state == StaticData.QuestState.COMPLETABLE)
		{
			// COMPLETABLE and COMPLETED both show Button_CASH_COMPLETED; only ACCEPTED shows the
			// price label.
			this.Button_CASH_COMPLETED.SetActive(true);
		}
		else if (this.state == StaticData.QuestState.COMPLETED)
		{
			this.Button_CASH_COMPLETED.SetActive(true);
		}
		else if (this.state == StaticData.QuestState.ACCEPTED)
		{
			this.Button_CASH_COMPLETABLE.SetActive(true);
			this.cashLabel.text = this.info.immediatelyCompleteCash.ToString();
		}
	}

	public override void ChangeState()
	{
		// Unlike the base version, this marks the row COMPLETED and redraws without requesting the
		// mission list again.
		this.state = StaticData.QuestState.COMPLETED;
		this.OnSetButton();
	}

	private void OnClickCashButton()
	{
		// With less Cash than the price, the popup's delegate opens the cash shop list instead of
		// completing the quest.
		if (global::SingletonMonoBehaviour<global::AccountManager>.Instance.Cash < this.info.immediatelyCompleteCash)
		{
			global::Popup.ShowPopup(global::Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, global::Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), 20, string.Empty, global::Locale.Locale.Localize("UI.Common.Yes"), global::Locale.Locale.Localize("UI.Common.No"), delegate()
			{
				global::PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", global::UIShopManager.ShopListType.Cash, 31);
			}, null);
		}
		else
		{
			global::Popup.ShowPopup(global::Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Popup.CashComplete"), this.info.immediatelyCompleteCash), 20, string.Empty, global::Locale.Locale.Localize("UI.Common.Yes"), global::Locale.Locale.Localize("UI.Common.No"), delegate()
			{
				// Passes true where the base row's ordinary completion passes false.
				global::SingletonMonoBehaviour<global::AwakeningManager>.Instance.RequestAwakeningMissionComplete(this.questId, true);
			}, null);
		}
	}
}

/// <summary>
/// A UIGrid is required because OnSetListData throws MissingComponentException without one.
/// </summary>
[UnityEngine.RequireComponent(typeof(UIGrid))]
public class AwakenQuestListController : UnityEngine.MonoBehaviour
{
	public string questlistString { get; set; }

	public StaticData.AwakenMissionData.MissionType type;

	public UnityEngine.GameObject AwakenQuestButton;

	public UIButton buttonComplete;

	public UILabel labelcompleteRate;

	public IncreaseprogressBar completeRateGauge;

	private UIGrid grid;

	protected int completedCount;

	protected int maxCount;

	private string finalDailyQuestId;

	private global::System.Collections.Generic.List<UnityEngine.GameObject> ListData = new global::System.Collections.Generic.List<UnityEngine.GameObject>();

	public virtual void OnSetListData(global::System.Collections.Generic.List<AwakenQuest> _list)
	{
		// Existing rows are destroyed first, so calling this again replaces the rows rather than
		// adding to them.
		this.OnResetGrid();
		this.grid = base.GetComponent<UIGrid>();
		if (this.grid == null)
		{
			throw new UnityEngine.MissingComponentException("UIGrid Not Found");
		}
		bool allCompleted = true;
		// Only quests whose missionType equals this controller's type become rows, and maxCount
		// counts just those quests.
		global::System.Collections.Generic.List<AwakenQuest> list = _list.FindAll((AwakenQuest obj) => obj.missionType == this.type);
		this.maxCount = list.Count;
		this.completedCount = 0;
		for (int i = 0; i < list.Count; i++)
		{
			global::UnityEngine.GameObject row = global::UnityEngine.Object.Instantiate<global::UnityEngine.GameObject>(this.AwakenQuestButton);
			row.transform.parent = base.transform;
			row.transform.localScale = UnityEngine.Vector3.one;
			AwakenQuestContentBase component = row.GetComponent<AwakenQuestContentBase>();
			component.OnSetData(list[i]);
			// allCompleted stays true for an empty filtered list, which enables buttonComplete.
			if (list[i].questState != StaticData.QuestState.COMPLETED)
			{
				allCompleted = false;
			}
			else if (list[i].questState == StaticData.QuestState.COMPLETED)
			{
				this.completedCount++;
			}
			this.ListData.Add(row);
		}
		this.buttonComplete.isEnabled = allCompleted;
		this.OnSetMissionCompleteRate(this.completedCount, this.maxCount);
		this.grid.sorting = UIGrid.Sorting.Custom;
		// Rows are sorted with MyCustomSort, so COMPLETABLE rows come first.
		this.grid.onCustomSort = new global::System.Comparison<UnityEngine.Transform>(this.MyCustomSort);
		this.grid.Reposition();
	}

	private void OnSetMissionCompleteRate(int _current, int _max)
	{
		if (this.labelcompleteRate != null && this.completeRateGauge != null)
		{
			this.completeRateGauge.OnSetGauege(_current, _max);
			// Example: 3 of 8 completed gives 37.5, which is floored to 37%. Nothing is updated
			// unless both the label and the gauge are assigned.
			float rate = (float)_current / (float)_max * 100f;
			this.labelcompleteRate.text = UnityEngine.Mathf.FloorToInt(rate).ToString() + "%";
		}
	}

	private void OnSetButtonType(UIButton _button, bool _isEnable)
	{
		_button.isEnabled = _isEnable;
		// Prefixes the Title_Button label's current text with a color tag chosen by the enabled
		// state.
		string str = (!_button.isEnabled) ? "[d4d4d4]" : "[97f1f2]";
		UnityEngine.Color effectColor = (!_button.isEnabled) ? new UnityEngine.Color(0f, 0f, 0f) : new UnityEngine.Color(0.043137256f, 0.078431375f, 0.24705882f);
		UILabel[] componentsInChildren = _button.gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel uilabel in componentsInChildren)
		{
			if (uilabel.name == "Title_Button")
			{
				uilabel.text = str + uilabel.text;
				uilabel.effectColor = effectColor;
			}
		}
	}

	/// <summary>
	/// Changes every row whose questId matches, then recounts across all rows. grid is only
	/// assigned in OnSetListData, so that method must run first, and maxCount keeps the value it
	/// set there.
	/// </summary>
	public virtual void OnSetDataChange(string questId)
	{
		AwakenQuestContentBase[] componentsInChildren = base.gameObject.GetComponentsInChildren<AwakenQuestContentBase>();
		foreach (AwakenQuestContentBase awakenQuestContentBase in componentsInChildren)
		{
			if (awakenQuestContentBase.questId == questId)
			{
				awakenQuestContentBase.ChangeState();
			}
		}
		bool allCompleted = true;
		this.completedCount = 0;
		foreach (AwakenQuestContentBase quest in componentsInChildren)
		{
			if (quest.getState() != StaticData.QuestState.COMPLETED)
			{
				allCompleted = false;
			}
			else if (quest.getState() == StaticData.QuestState.COMPLETED)
			{
				this.completedCount++;
			}
		}
		this.buttonComplete.isEnabled = allCompleted;
		this.grid.Reposition();
		this.OnSetMissionCompleteRate(this.completedCount, this.maxCount);
	}

	public void OnResetGrid()
	{
		AwakenQuestContentBase[] componentsInChildren = base.gameObject.GetComponentsInChildren<AwakenQuestContentBase>();
		foreach (AwakenQuestContentBase awakenQuestContentBase in componentsInChildren)
		{
			// DestroyImmediate removes the rows at once, so GetComponentsInChildren calls made
			// later in the same frame no longer find them.
			UnityEngine.Object.DestroyImmediate(awakenQuestContentBase.gameObject);
		}
	}

	public int MyCustomSort(UnityEngine.Transform a, UnityEngine.Transform b)
	{
		AwakenQuestContentBase contentA = a.GetComponent<AwakenQuestContentBase>();
		AwakenQuestContentBase contentB = b.GetComponent<AwakenQuestContentBase>();
		// COMPLETABLE maps to -2, so it sorts before any state whose integer value is above -2.
		// Other states follow in ascending enum order.
		int orderA = (contentA.getState() != StaticData.QuestState.COMPLETABLE) ? ((int)contentA.getState()) : -2;
		int orderB = (contentB.getState() != StaticData.QuestState.COMPLETABLE) ? ((int)contentB.getState()) : -2;
		return orderA.CompareTo(orderB);
	}
}
