/*
 * Team arena member-selection popup. Init sorts the candidates by power, strongest first, and
 * passes them to the list controller. OnClickEvent routes buttons by GameObject name. Start checks
 * that at least one member is chosen, shows a popup and stays open if none is. Otherwise it
 * collects the chosen CharInfo entries, stores them on ArenaManager as the team, and in the arena
 * mode scene moves on to opponent selection before hiding.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Locale;
using KritikaMobile.Network.Model;

public class PopupSelectTeamMemeber : PopupWindow
{
	public TeamMemberListContoller teamMemberListContoller;
	private List<CharInfo> teamMememberList;

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	/// <summary>
	/// Compares b to a, giving a descending order: a power of 900 sorts before 500.
	/// </summary>
	public static int SortPower (CharInfo a, CharInfo b)
	{
		return StaticFunctions.GetPower(b).CompareTo(StaticFunctions.GetPower(a));
	}
	
	private void OnClickEvent(GameObject _go)
	{
		// The clicked GameObject's name must equal a ButtonType member exactly; Enum.Parse throws
		// on any other name.
		ButtonType _type = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);

		switch (_type)
		{
		case ButtonType.Button_Close:
			{
				// The sound component is added on first click and reused afterwards.
				if (!gameObject.GetComponent<UISoundController>())
				{
					gameObject.AddComponent<UISoundController>();
				}
				gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
				gameObject.GetComponent<UISoundController>().Play();
				Hide();
			}
			break;
		case ButtonType.Button_TeamArenaStart:
			{
				if (!gameObject.GetComponent<UISoundController>())
				{
					gameObject.AddComponent<UISoundController>();
				}
				gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_StageStart";
				gameObject.GetComponent<UISoundController>().Play();

				// With no selection, the current scene's manager gets the NoneTeamMember popup
				// type and the popup stays open because of the return.
				if(teamMemberListContoller.teamMembers.Count<1)
				{
					if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_MODE)
					{
						SingletonMonoBehaviour<UIArenaModeManager>.Instance.popupType = UIArenaModeManager.PopupType.NoneTeamMember;
					}
					else if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_OPPONENT)
					{
						SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.popupType = UIArenaOpponentManager.PopupType.NoneTeamMember;
					}
					Popup.ShowPopup( Popup.PopupSetType.OneButton,
					                "Root Panel",
					                450,
					                300,
					                Locale.Locale.Localize("UI.ArenaMode.NoneTeamMember"),
					                20);
					return;
				}

				List<CharInfo> _list = new List<CharInfo>();
				
				foreach(int _index in teamMemberListContoller.teamMembers)
				{
					// teamMembers holds indices into teamMemberList, so each index picks the
					// member shown at that position.
					_list.Add(teamMemberListContoller.teamMemberList[_index].GetComponent<TeamMemberListContents>().info);					
				}

				_list.Sort(SortPower);

				SingletonMonoBehaviour<ArenaManager>.Instance.teamMate = _list;

				// Only the arena mode scene proceeds to opponent selection; in other scenes the
				// team is stored and the popup just hides.
				if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_MODE)
				{
					SingletonMonoBehaviour<UIArenaModeManager>.Instance.GoTeamArenaOpponent(_list);
				}
				

				Hide();
			}
			break;
		}
	}

	public void Init(List<CharInfo> _list)
	{
		teamMememberList = _list;
		// List.Sort works in place, so the caller's list and the one passed to the controller are
		// both in power order.
		teamMememberList.Sort(SortPower);

		teamMemberListContoller.OnSetListData(_list);
	}

	public enum ButtonType
	{
		Button_Close,
		Button_TeamArenaStart,
	}
}
