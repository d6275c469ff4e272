/*
 * Grid of selectable team arena characters. On the first OnSetListData it instantiates one item
 * per character. Every call then refills the items, and marks characters already picked in
 * UITeamArenaStart with their round order. It rebuilds teamMembers from ArenaManager's current
 * team. A custom sort then places round-ordered items first, then the rest by power, and resets
 * the scroll view. Selection toggles are capped at two members.
 */
using System.Collections.Generic;

using UnityEngine;

using KritikaMobile.Network.Model;

[RequireComponent(typeof(UIGrid))]
public class TeamArenaListController : MonoBehaviour
{
	public GameObject TeamMemberItem;
	
	private UIGrid grid;

	public List<TeamArenaSelectItem> teamMemberList;

	private bool isInit;

	/// <summary>
	/// Indices into the character list of those chosen for the team. Rebuilt on each OnSetListData
	/// call and changed by OnSelectTeamMemberListContents.
	/// </summary>
	public List<int> teamMembers = new List<int>();

	public void OnSetListData(List<CharInfo> _list)
	{
		// Items are created only on the first call. Later calls reuse them, and characters past
		// the first list's length are skipped.
		if (!isInit)
		{
			teamMemberList = new List<TeamArenaSelectItem>();

			for (int _index = 0; _index < _list.Count; ++_index)
			{
				GameObject _go = (GameObject)Instantiate(TeamMemberItem);
				_go.transform.parent = transform;
				_go.transform.localScale = Vector3.one;
				
				TeamArenaSelectItem _item = _go.GetComponent<TeamArenaSelectItem>();
				_item.Index = _index;

				teamMemberList.Add(_item);
			}
			
			isInit = true;
		}

		grid = GetComponent<UIGrid>();
		if (grid == null)
		{
			throw new MissingComponentException("UIGrid Not Found");
		}

		List<string> selected = new List<string>();

		foreach(var member in SingletonMonoBehaviour<UITeamArenaStart>.Instance.selectedList)
		{
			selected.Add(member.id);
		}

		teamMembers = new List<int>();

		for (int _index = 0; _index < _list.Count; ++_index)
		{
			if(_index >= teamMemberList.Count)
				continue;
			
			TeamArenaSelectItem item = teamMemberList[_index];
			item.OnSetData(_list[_index]);
			item.goAwakeningAnim.SetActive(_list[_index].classType >= (StaticData.ClassData.ClassType)100 && _list[_index].classType < (StaticData.ClassData.ClassType)200);
			item.goSuperAwakeningAnim.SetActive(_list[_index].classType >= (StaticData.ClassData.ClassType)200);

			// Team mates are matched by name, so two characters with the same name both count as
			// members.
			foreach(CharInfo info in SingletonMonoBehaviour<ArenaManager>.Instance.teamMate)
			{
				if(info.name == _list[_index].name)
					teamMembers.Add(_index);
			}
			
			if(selected.Contains(_list[_index].id))
			{
				// Round order is the position in the selected list plus one; the second picked
				// character shows round 2.
				int order = selected.IndexOf(_list[_index].id);
				item.setBtnState(true);
				item.setRoundState(order+1);
			}
			else
			{
				item.setBtnState(false);
			}
		}

		grid.sorting = UIGrid.Sorting.Custom;
		// Round-ordered items come first in ascending round order, and the rest follow by
		// descending power.
		grid.onCustomSort = (a,b)=>{return teamMateSort(a,b);};
		grid.Reposition();
		
		// Expects the parent object to hold a UIScrollView.
		transform.parent.GetComponent<UIScrollView>().ResetPosition();

	}
	
	int teamMateSort(Transform x, Transform y)
	{
		TeamArenaSelectItem itemX = x.GetComponent<TeamArenaSelectItem>();
		TeamArenaSelectItem itemY = y.GetComponent<TeamArenaSelectItem>();

		if(itemX.goRound.activeSelf)
		{
			if(itemY.goRound.activeSelf)
			{
				// The round labels are parsed as integers, so they must contain only a number.
				int xNum = int.Parse(itemX.labelRound.text);
				int yNum = int.Parse(itemY.labelRound.text);
				return xNum.CompareTo(yNum);				

			}else
				return -1;
		}else 
		{
			if(itemY.goRound.activeSelf)
				return 1;
			else
				return itemY.power.CompareTo(itemX.power);
		}
	}

	public void OnSelectTeamMemberListContents(int _index)
	{
		var componentList = gameObject.GetComponentsInChildren<TeamMemberListContents>();

		// Once two members are chosen, only clicks on an already chosen index pass, which then
		// unselect it.
		if(teamMembers.Count>=2 && !teamMembers.Contains(_index))
			return;

		// _index is the position among TeamMemberListContents children, which must line up with
		// the indices kept in teamMembers.
		componentList[_index].IsSelected = !componentList[_index].IsSelected;
		
		if(componentList[_index].IsSelected)
			teamMembers.Add(_index);
		else
			teamMembers.Remove(_index);
	}

	private void OnResetGrid()
	{
		var componentList = gameObject.GetComponentsInChildren<TeamArenaSelectItem>();

		foreach (var component in componentList)
		{
			// Destroys every item object under this grid immediately.
			DestroyImmediate(component.gameObject);
		}
	}

	public TeamArenaSelectItem GetTeamArenaPlayer(string id)
	{
		foreach(TeamArenaSelectItem item in teamMemberList)
		{
			if(item.playerId == id)
			{
				return item;
			}
		}
		// Returns null when no item has the given playerId.
		return null;
	}

}
