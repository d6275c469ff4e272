/*
 * Builds and maintains the scrollable daily quest list under a UIGrid. OnSetListData sorts the
 * quests, destroys old rows, creates one row per ordinary quest, and sends the final daily quest
 * to the separate complete button instead of a row. It also records the counts behind the
 * completion gauge and a space-separated string of the listed quest ids. OnSetDataChange updates
 * one row and the gauge after a quest completes. HaveNewQuest compares the id string with one
 * stored in PlayerPrefsManager to decide whether there is something new to flag.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SecureTypeForUnity;

[RequireComponent(typeof(UIGrid))]
public class DailyQuestListController : MonoBehaviour
{
    /// <summary>
    /// Row prefab; each instance must carry a DailyQuestListContents component.
    /// </summary>
    public GameObject DailyQuestBotton;
    public UILabel   labelcompleteRate;
    public IncreaseprogressBar completeRateGauge;
    public UIButton buttonComplete;

    private UIGrid grid;
    private List<GameObject> ListData = new List<GameObject>();

    /// <summary>
    /// Counters rebuilt by OnSetListData and adjusted by OnSetDataChange; completableCount also
    /// drives HaveNewQuest.
    /// </summary>
    private int completableCount = 0;
    private int completedCount = 0;
    private int maxCount = 0;
    /// <summary>
    /// Id of the quest whose condition is FinalDailyQuest. It has no row and is completed through
    /// OnCompleteFinalDailyQuest.
    /// </summary>
    private string finalDailyQuestId = "";

    /// <summary>
    /// Ids of the quests given rows, each followed by a space, in sorted order.
    /// </summary>
    public string questlistString
    {
        get;set;
    }

	public void UpdateExpInfo()
    {
        DailyQuestListContents[] tempData = gameObject.GetComponentsInChildren<DailyQuestListContents>();

        foreach (DailyQuestListContents listContenst in tempData)
            listContenst.UpdateExpInfo();
    }

    public void OnSetListData(List<Stage.Quest.UIStruct.QuestInfo> _list)
    {
		// Sort order is COMPLETABLE first, COMPLETED last, everything else in between. For
		// example, ACCEPTED, COMPLETED, COMPLETABLE becomes COMPLETABLE, ACCEPTED, COMPLETED.
		StaticFunctions.InsertionSort( _list, (a,b) => {
            if (a.State == StaticData.QuestState.COMPLETABLE) {
                if (b.State == StaticData.QuestState.COMPLETABLE)
                    return 0;

                return -1;
            }
            else if (a.State == StaticData.QuestState.COMPLETED) {
                if (b.State == StaticData.QuestState.COMPLETED)
                    return 0;

                return 1;
            }
            else {
                if (b.State == StaticData.QuestState.COMPLETABLE)
                    return 1;
                if (b.State == StaticData.QuestState.COMPLETED)
                    return -1;
            }

            return 0;
        });

        OnResetGrid();

        questlistString = string.Empty;

        completableCount = 0;
        completedCount = 0;
        // One less than the list length, so the gauge denominator leaves out one quest. With six
        // quests and three completed, the label reads 3 / 5 = 60%.
        maxCount = _list.Count - 1;

        grid = GetComponent<UIGrid>();
        if (grid == null)
            throw new MissingComponentException("UIGrid Not Found");

        int acceptedCount = 0;

        for (int i = 0; i < _list.Count; i++) {
            Stage.Quest.UIStruct.ConditionType conditionType = Stage.Quest.UIStruct.ConditionType.None;
            string objectString = _list[i].GetQuestObjectString(ref conditionType);

            // The final daily quest only sets the complete button, enabled while it is
            // COMPLETABLE. It gets no row and is not counted.
            if (conditionType == Stage.Quest.UIStruct.ConditionType.FinalDailyQuest) {
                finalDailyQuestId = _list[i].QuestData.Id;
                OnSetButtonType( buttonComplete, _list[i].State == StaticData.QuestState.COMPLETABLE );
                continue;
            }

            GameObject buttonObj = Instantiate(DailyQuestBotton);
            // Assigning the parent keeps the world transform, so the local scale is reset to one
            // after reparenting.
            buttonObj.transform.parent = transform;            
            buttonObj.transform.localScale = Vector3.one;

            buttonObj.GetComponent<DailyQuestListContents>().OnSetData(_list[i]);
            
            if (_list[i].State == StaticData.QuestState.ACCEPTED)
                ++acceptedCount;
            else if (_list[i].State == StaticData.QuestState.COMPLETABLE)
                ++completableCount;
            else if (_list[i].State == StaticData.QuestState.COMPLETED)
                ++completedCount;

            ListData.Add( buttonObj );

            questlistString += _list[i].QuestData.Id + " ";
        }            

        questlistString.Trim();

        OnSetMissionCompleteRate(completedCount, maxCount);
        
        // Reposition lays out the new rows, then the parent scroll view, if there is one, is
        // scrolled back to its start.
        grid.Reposition();

        UIScrollView scrolView = transform.parent.GetComponent<UIScrollView>();
        if (scrolView != null)
            scrolView.ResetPosition();
    }

    private void OnSetMissionCompleteRate(int _current, int _max)
    {
        completeRateGauge.OnSetGauege(_current, _max);

        // The percentage is rounded down, so 2 of 3 is 66.67 and shows as 66%.
        float percent = (float)_current / (float)_max * 100.0f;
        labelcompleteRate.text = Mathf.FloorToInt(percent).ToString() + "%";        
    }

    private void OnSetButtonType(UIButton _button, bool _isEnable)
    {
        // Only child labels named Title_Button are tinted. An NGUI color tag is prepended to the
        // text ([97f1f2] when enabled, [d4d4d4] when disabled), and the effect color is set to
        // dark blue or black.
        _button.isEnabled = _isEnable;

        string enable = _button.isEnabled == true ? "[97f1f2]" : "[d4d4d4]";
        Color EnableColor  = _button.isEnabled == true ? new Color( 11 / 255.0f, 20 / 255.0f, 63 / 255.0f) : new Color( 0.0f, 0.0f, 0.0f);

        UILabel[] labelComponent
            = _button.gameObject.GetComponentsInChildren<UILabel>();

        foreach( UILabel label in labelComponent ){
            if( label.name == "Title_Button" ){
                label.text = enable + label.text;
                label.effectColor = EnableColor;
            }
        }
    }

    private void OnResetGrid()
    {        
        DailyQuestListContents[] tempData = gameObject.GetComponentsInChildren<DailyQuestListContents>();

        // DestroyImmediate removes the rows at once. A destroy deferred to the end of the frame
        // would leave them for the grid reposition later in OnSetListData to pick up.
        foreach( DailyQuestListContents DQListContent in tempData )
            DestroyImmediate(DQListContent.gameObject);
    }

    public void OnSetDataChange(string questId)
    {
        // The final daily quest has no row, so completing it just disables the complete button.
        if (finalDailyQuestId == questId)
        {
            OnSetButtonType(buttonComplete, false);
            return;
        }

        DailyQuestListContents[] tempData
            = gameObject.GetComponentsInChildren<DailyQuestListContents>();

        foreach (DailyQuestListContents listContenst in tempData) {

            // Only the first matching row changes, and an id with no row changes nothing. One
            // quest moves from completable to completed and the gauge is redrawn.
            if (listContenst.questId == questId) {

                listContenst.ChangeState();

                --completableCount;
                ++completedCount;

                OnSetMissionCompleteRate(completedCount, maxCount);
                return;
            }
        }
    }

    public void OnSetDataChangeFinalDailyQuest() {
        OnSetButtonType(buttonComplete, true);
    }

    public void OnCompleteFinalDailyQuest() {
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // Uses the id recorded by the last OnSetListData.
        SingletonMonoBehaviour<QuestManager>.Instance.Complete(finalDailyQuestId, StaticData.QuestCategory.SUB);
    }

    private bool CompareList(string a, string b) {

        // Returns true when every id in a also appears in b, ignoring order and duplicates. For
        // example, "q1 q2" against "q2 q3 q1" is true, while "q1 q4" against the same is false. A
        // null or empty string on either side gives false.
        if (!string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b)) {
            List<string> A = a.Split(' ').Cast<string>().ToList( );
            List<string> B = b.Split(' ').Cast<string>().ToList( );

            if (!A.IsNullOrEmpty() && !B.IsNullOrEmpty()) {

                List<string> C = A.Except(B).ToList();

                if (C != null)
                    return C.Count == 0;
            }
        }

        return false;
    }

    public bool HaveNewQuest()
    {
        string localDailyQuestlist = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("DailyQuest", string.Empty);

		// There is something new when the current list has an id missing from the stored list, or
		// when any quest is waiting to be completed.
		if (!CompareList(questlistString, localDailyQuestlist) || completableCount > 0)
			return true;

		return false;
	}

    void OnEnable()
    {
        // OnEnable can run before OnSetListData has fetched the grid, so it is looked up here
        // before repositioning.
        if (grid == null)
            grid = GetComponent<UIGrid>();
        grid.Reposition();
    }
}
