/*
 * Builds one toggle button per world under a UIGrid and centres the row. Each click goes on to
 * UIWorldMapManager with the button's list position as the world index.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapButtonController : MonoBehaviour
{
	public GameObject Button;

	private List<GameObject> ButtonList = new List<GameObject>();
	private UIGrid grid;

	public void OnSetListData(int count)
	{
		grid = GetComponent<UIGrid>();
		if (grid == null)
		{
			throw new MissingComponentException("UIGrid Not Found");
		}

		for (int i=0; i<count; i++)
		{
			GameObject go = Instantiate(Button) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.GetComponent<UIButtonMessage>().target = gameObject;
			ButtonList.Add(go);
		}
		grid.Reposition();

		// RePositionGrid
		Vector3 vec = new Vector3(0f, 0f, 0f);
		// Moves the grid left by half its span so the row is centred; for example, 3 buttons with
		// cellWidth 100 give x = -100.
		vec.x = -1 * ((grid.cellWidth * (count - 1)) / 2f);
		vec.y = grid.transform.localPosition.y;
		vec.z = grid.transform.localPosition.z;
		grid.transform.localPosition = vec;
	}

	public void OnSelectIndex(int index)
	{
		ButtonList[index].gameObject.GetComponent<UIToggle>().value = true;
	}

	public void OnClickButtonEvent(GameObject go)
	{
		for(int i=0; i < ButtonList.Count; i++)
		{
			if (ButtonList[i] == go)
			{
				// Marks the click so the list controller's mouse-release snap leaves this
				// selection alone.
				UIWorldMapManager.Instance.isButtonClick = true;
				UIWorldMapManager.Instance.OnChangeSelect(i);
			}
		}
	}
}
