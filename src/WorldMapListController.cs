/*
 * Fills a horizontal UIGrid with one WorldMapListContents per world, selects the world that holds
 * the saved SelectedStageId, and lets the player drag the row with the mouse. Selections go to
 * UIWorldMapManager.OnChangeSelect, which calls back into OnSelectIndex. SelectStage then tweens
 * the grid so the chosen item sits at x = 0, enlarges it and shrinks the rest. Tapping the item
 * that is already selected enters that world if it is Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapListController : MonoBehaviour
{
	public GameObject WoldMapList;
	public UILabel selectWorldTitle;

	private List<GameObject> WoldMapListData = new List<GameObject>();
	private UIGrid grid;
	private WorldMapListContents selectList;

	private bool isDown = false;
	private float xmouse;
	private float distance;

	public void OnSetListData(List<UIWorldMapManager.WorldMapData> _data)
	{
		OnResetGrid();
		grid = GetComponent<UIGrid>();
		if (grid == null)
		{
			throw new MissingComponentException("UIGrid Not Found");
		}

		string stageId = PlayerPrefsManager.Instance.GetString("SelectedStageId");
		string selectedEpisodeId = UISelectStageModeManager.CurrentEpisodeData(stageId).Id;
		int selectedEpisodeIndex = 0;

		for (int i = 0; i < _data.Count; i++)
		{
			GameObject go = Instantiate(WoldMapList) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			// Each world's index is assigned here, and items, buttons and selection all refer to
			// worlds by it.
			_data[i].index = i;
			go.GetComponent<WorldMapListContents>().OnSetData(_data[i]);
			go.GetComponent<UIButtonMessage>().target = gameObject;
			// If no world matches the saved episode, the first world stays selected.
			if (selectedEpisodeId == _data[i].EpisodeId)
			{
				selectedEpisodeIndex = i;
			}
			WoldMapListData.Add(go);
		}
		grid.Reposition();

		StartCoroutine(FirstSelect(selectedEpisodeIndex));
	}

	private IEnumerator FirstSelect(int selectIndex)
	{	
		//Grid가 초기화 될때까지 기다림
		yield return new WaitForSeconds(0.1f);
		UIWorldMapManager.Instance.OnChangeSelect(selectIndex);
	}

	private void OnResetGrid()
	{
		WorldMapListContents[] scripts = gameObject.GetComponentsInChildren<WorldMapListContents>();
		foreach(WorldMapListContents list in scripts)
		{
			// DestroyImmediate is used because Destroy waits until the end of the frame, and the
			// old items would still be children when the grid repositions.
			DestroyImmediate (list.gameObject);
		}
		WoldMapListData.Clear();
	}

	private void Update()
	{
		if(isDown)
		{
			// distance holds the last pointer x, so the grid moves only on frames where the
			// pointer moved. On each such frame it shifts by a tenth of the offset from the press
			// point; pressed at 500 and now at 400, it moves 10 units left.
			if(distance != Input.mousePosition.x)
			{
				distance = Input.mousePosition.x;
				Vector3 pos = grid.gameObject.transform.localPosition;
				pos.x = grid.gameObject.transform.localPosition.x - ((xmouse - Input.mousePosition.x)/10);
				grid.gameObject.transform.localPosition=pos;
			}

			// 최상
			if(grid.gameObject.transform.localPosition.x > 10f)
			{
				// Dragged more than 10 units past the first world: the drag ends and the grid
				// snaps to zero, which also resets its y and z.
				isDown = false;
				grid.gameObject.transform.localPosition = Vector3.zero;
				return;
			}

			//최하
			else if(grid.gameObject.transform.localPosition.x < (-1 * grid.cellWidth)*(WoldMapListData.Count-1)-10f)
			{
				// The same happens past the last world, whose item sits at -cellWidth*(count-1);
				// for example, 4 worlds with cellWidth 200 snap back to -600 once below -610.
				isDown = false;
				grid.gameObject.transform.localPosition = new Vector3(((-1 * grid.cellWidth)*(WoldMapListData.Count-1)),grid.gameObject.transform.localPosition.y, grid.gameObject.transform.localPosition.z);
				return;
			}
		}

		if(Input.GetMouseButtonDown(0))
		{
			xmouse = Input.mousePosition.x;
			isDown = true;
		}

		if(Input.GetMouseButtonUp(0))
		{
			isDown = false;

			// Unless a click handler flagged this release, the item whose world x is nearest zero
			// becomes the selection.
			if(UIWorldMapManager.Instance.isButtonClick == false)
			{
				// Only an item within 10 units of world x zero can win; if none is that close, the
				// first world is selected.
				float minimumX = 10f;
				int minimumIndex = 0;

				foreach(GameObject obj in WoldMapListData)
				{
						if (obj == null) continue;
						WorldMapListContents content = obj.GetComponent<WorldMapListContents> ();
						float compareValue = Mathf.Abs (content.gameObject.transform.position.x);
						if (compareValue < minimumX) {
							minimumX = compareValue;
							minimumIndex = content.index;
						}
				}

				UIWorldMapManager.Instance.OnChangeSelect(minimumIndex);
			}
			UIWorldMapManager.Instance.isButtonClick = false;
		}
	}

	public void OnSelectIndex(int index)
	{
		foreach(GameObject obj in WoldMapListData)
		{
			if (obj == null) continue;
			WorldMapListContents content = obj.GetComponent<WorldMapListContents>();
			if (content.index == index)
			{
				SelectStage(content);
				break;
			}
		}
	}

	private void SelectStage(WorldMapListContents list)
	{
		// Selecting the current item again does nothing, so its tweens don't restart.
		if(selectList == list) return;

		selectList = list;

		if (selectWorldTitle != null)
		{
			selectWorldTitle.text = list.stageName;
		}

		// The tween takes half the item's distance from world x zero, capped at 0.3 s; an item at
		// x = 0.4 takes 0.2 s.
		float speed = (Mathf.Abs(list.gameObject.transform.position.x) * 0.5f);
		if(speed > 0.3f)
			speed = 0.3f;
		if(speed <0f)
			speed = 0.1f;

		Vector3 vec = new Vector3(0f, 0f, 0f);
		// Moving the grid to -index*cellWidth brings the chosen item to x = 0, which matches the
		// positions the drag limits snap to.
		vec.x = (selectList.index * -grid.cellWidth);
		TweenPosition.Begin(grid.gameObject, speed, vec).method = UITweener.Method.Linear;

		foreach(GameObject obj in WoldMapListData)
		{
			if (obj == null) continue;
			WorldMapListContents content = obj.GetComponent<WorldMapListContents>();
			if(content == list)
			{
				TweenScale.Begin(content.gameObject, speed, new Vector3(1.25f, 1.25f, 1f)).method = UITweener.Method.EaseIn;
				content.OnSetStageInfoVisible(true);
			}
			else
			{
				TweenScale.Begin(content.gameObject, speed,new Vector3(0.85f, 0.85f, 1f)).method = UITweener.Method.EaseOut;
				content.OnSetStageInfoVisible(false);
			}
		}
		transform.parent.GetComponent<UIPanel>().Refresh();
	}

	public void OnClickButtonEvent(GameObject go)
	{
		WorldMapListContents content = go.GetComponent<WorldMapListContents>();
		// selectList is first set by the selection FirstSelect makes 0.1 s after the list is
		// built.
		if(selectList.index == content.index)
		{
			if (selectList.state != UIWorldMapManager.State.Open)
				return;
			else
			{
				UIWorldMapManager.Instance.RequestSelectWorld(selectList.stageId);
			}
		}
		else
		{
			UIWorldMapManager.Instance.isButtonClick = true;
			UIWorldMapManager.Instance.OnChangeSelect(content.index);
		}
	}
}
