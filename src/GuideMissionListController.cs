/*
 * Builds a five-slot page of guide missions under a UIGrid and keeps it current with the player's
 * guide-mission event. OnEnable subscribes SetListData and runs it once, and OnDisable
 * unsubscribes it. SetListData copies the current mission's progress into its list entry, finds
 * that mission's position, and replaces the old buttons with five new ones for the page holding
 * it. It also fills the page counter, gauge, description and the page's special reward, and asks
 * the parent popup to finish once the last mission is done. MyCustomSort makes the grid order
 * buttons by the index each was given.
 */
using UnityEngine;

public class GuideMissionListController : MonoBehaviour {
	public PopupDailyQuest	parentPopup;
	public GameObject		guideMissionPrefab;
	public UILabel			missionDescLabel;
	public UILabel			missionCountLabel;
	public IncreaseprogressBar missionCountGauge;

	public ItemSlot			specialReward;
	public GameObject		specialLight;

	UIGrid					grid	= null;
	
	void OnEnable() {
		PlayerManager.Instance.onGuideMission += SetListData;
		SetListData ();
	}

	void OnDisable() {
		PlayerManager.Instance.onGuideMission -= SetListData;
	}

	public void SetListData() {
		grid	= GetComponent<UIGrid>();
		if(grid == null) 
			throw new MissingComponentException("UIGrid Not Found");
		
		// Only the first complete condition is read; the count IsDone returns through value is
		// stored only when above 0, so a zero never overwrites progress already held.
		if( PlayerManager.Instance.currentCharacterInfo.currentGuidMission != null ) {
			int value = 0;
			PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref value);
			if( value > 0 ) {
				PlayerManager.Instance.currentCharacterInfo.currentGuidMission.current = value;
				// The same count goes into the list entry with the matching Id, because the
				// buttons below are built from the list entries, not from currentGuidMission.
				PlayerManager.Instance.currentCharacterInfo.guideMissionModelList.Find( obj => obj.guideMission.Id == PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id ).current = value;
			}
		}

		// Old buttons are destroyed at once rather than at frame end, so only the five new buttons
		// are children when Reposition runs.
		resetGrid ();

		// i ends as the current mission's position in the list; with no current mission, or none
		// matching, it ends equal to the list count. Example: position 7 gives the label "2/5",
		// since 7 % 5 = 2.
		int i = 0;
		foreach (var item in PlayerManager.Instance.currentCharacterInfo.guideMissionModelList) {
			if(PlayerManager.Instance.currentCharacterInfo.currentGuidMission != null && 
				item.guideMission.Id == PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id)
				break;

			i++;
		}

		missionCountLabel.text = "[00ff00]" + i%5 + "[-]/5";
		missionCountGauge.OnSetGauege(i%5, 5);

		// pageBegin rounds i down to a multiple of 5, e.g. i = 7 gives 5. If that lands at or past
		// the list end, e.g. i = 10 in a list of 10, it steps back one page to 5.
		int pageBegin = i - i%5;
		if( pageBegin >= PlayerManager.Instance.currentCharacterInfo.guideMissionModelList.Count )
			pageBegin -= 5;
		// The description is formatted with the page's end, pageBegin + 5.
		missionDescLabel.text = string.Format(Locale.Locale.Localize("UI.GuideMission.Desc"), pageBegin + 5);
		missionDescLabel.width = 460;

		// Five entries from pageBegin are read, so the list must hold them; j > i flags missions
		// after the current one, while the current and earlier ones get false.
		for(int j = pageBegin; j < pageBegin + 5; ++j) {
			GameObject clone = Instantiate (guideMissionPrefab) as GameObject;
			clone.transform.parent = this.transform;
			clone.transform.localScale = Vector3.one;

			clone.GetComponent<GuideMissionButtonController> ().SetData(PlayerManager.Instance.currentCharacterInfo.guideMissionModelList[j], j, ( j > i ));
		}

		// The special reward is the first reward item, with its count, of the page's fifth mission
		// at pageBegin + 4.
		Lobby.Inventory.SlotData itemInfo = new Lobby.Inventory.SlotData(PlayerManager.Instance.currentCharacterInfo.guideMissionModelList [pageBegin + 4].guideMission.CompleteReward.Items [0].ItemId);
		itemInfo.StackCount = (SecureTypeForUnity.SecureInt)PlayerManager.Instance.currentCharacterInfo.guideMissionModelList [pageBegin + 4].guideMission.CompleteReward.Items [0].Count;

		specialReward.SetItemSlotInfo(itemInfo);
		specialReward.SetCount((int)itemInfo.StackCount);
		specialReward.GetComponent<BoxCollider>().enabled = true;
		// The light is on only when the current mission sits in the page's last slot, i % 5 == 4.
		specialLight.SetActive (i%5 == 4);
		
		// The whole guide counts as complete once the list's last entry is done.
		if( PlayerManager.Instance.currentCharacterInfo.guideMissionModelList[PlayerManager.Instance.currentCharacterInfo.guideMissionModelList.Count-1].isDone ) {
			parentPopup.CompleteGuideMission();
		}
		
		// The custom comparer must be set before Reposition so the new buttons are laid out by
		// index.
		grid.sorting = UIGrid.Sorting.Custom;
		grid.onCustomSort = MyCustomSort;
		grid.Reposition ();
	}

	/// <summary>
	/// Sorts ascending by the index passed to SetData, which is the list position j, so buttons
	/// appear in list order whatever order the grid finds its children.
	/// </summary>
	public int MyCustomSort(Transform a , Transform b){
		GuideMissionButtonController itemA = a.GetComponent<GuideMissionButtonController>();
		GuideMissionButtonController itemB = b.GetComponent<GuideMissionButtonController>();
		
		return (itemA.index.CompareTo(itemB.index));
	}

	void resetGrid() {
		GuideMissionButtonController[] btns = gameObject.GetComponentsInChildren<GuideMissionButtonController>();

		for (int i = 0; i < btns.Length; ++i) {
			DestroyImmediate (btns[i].gameObject);
		}
	}
}
