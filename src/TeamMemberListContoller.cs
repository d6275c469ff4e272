/*
 * Builds the grid of team-member rows and tracks which rows are selected, up to two. OnSetListData
 * removes existing rows and adds a row for each character other than the current one whose level
 * does not exceed it. It preselects rows whose names match ArenaManager.teamMate.
 * OnSelectTeamMemberListContents receives a row's index and toggles that row.
 */
using System.Collections.Generic;
using StaticData;
using UnityEngine;

[RequireComponent( typeof( UIGrid ) )] 
public class TeamMemberListContoller : MonoBehaviour
{
	public GameObject TeamMemberButton;
	private UIGrid grid;
	public List<GameObject> teamMemberList;
	/// <summary>
	/// Holds row indices, which count only the rows actually created, not positions in the source
	/// list.
	/// </summary>
	public List<int> teamMembers = new List<int>();
	
	void Start()
	{}

	public void OnSetListData( List<CharInfo> _list )
	{
		teamMemberList = new List<GameObject> ();
		grid = GetComponent<UIGrid>();
		
		if( grid == null )
		{
			throw new MissingComponentException( "UIGrid Not Found" );
		}
		
		// DestroyImmediate removes old rows at once, so they are not among the children found
		// later and do not shift the new rows' positions.
		OnResetGrid();
		teamMembers = new List<int> ();
		int index = 0;
		for( int i = 0; i < _list.Count; i++ )
		{
			// The current character, matched by name, is left out, as is any character above its
			// level.
			if(_list[i].name == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name)
			{
				continue;
			}
			if((int)_list[i].level > (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level)
			{
				continue;
			}
			GameObject contents = (GameObject) GameObject.Instantiate( TeamMemberButton );
			
			contents.transform.parent = transform;
			contents.transform.localScale = Vector3.one;
			contents.GetComponent<TeamMemberListContents>().Index = index;
			contents.GetComponent<TeamMemberListContents>().IsSelected = false;
			contents.GetComponent<TeamMemberListContents>().OnSetData( _list[i] );
			if(StaticFunctions.IsAwakenedClassType(_list[i].classType))
			{
				contents.GetComponent<TeamMemberListContents>().AwakenEffect.SetActive(true);
			}
			teamMemberList.Add( contents );
			foreach(CharInfo c in SingletonMonoBehaviour<ArenaManager>.Instance.teamMate)
			{
				if(c.name == _list[i].name)
				{
					contents.GetComponent<TeamMemberListContents>().IsSelected = true;
					teamMembers.Add(index);
				}
			}
			index++;
		}
		grid.Reposition();
	}

	/// <summary>
	/// Raises the select team member list contents event.
	/// </summary>
	/// <param name="_index">Index.</param>
	public void OnSelectTeamMemberListContents( int _index )
	{
		// _index is used directly as a position among the children found here.
		TeamMemberListContents[] contents = gameObject.GetComponentsInChildren<TeamMemberListContents>();

		// With two rows selected, only one of those two can be toggled, which deselects it.
		if(teamMembers.Count >= 2 && !teamMembers.Contains(_index))
		{
			return;
		}
		contents[ _index ].IsSelected = !contents[ _index ].IsSelected;
		if(contents[ _index ].IsSelected)
		{
			teamMembers.Add(_index);
		}
		else
		{
			teamMembers.Remove(_index);
		}
	}
	
	private void OnResetGrid()
	{
		TeamMemberListContents[] contents = gameObject.GetComponentsInChildren<TeamMemberListContents>();
		foreach( TeamMemberListContents c in contents )
		{
			DestroyImmediate( c.gameObject );
		}
	}
}
