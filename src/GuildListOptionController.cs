/*
 * Labels the guild list's option entries for a tab, taking each entry's number from the third '_'
 * part of its label's object name. On the recommend tab entries numbered 4 or more are hidden and
 * the rest get sort-type texts; on other tabs all show option texts.
 */
using UnityEngine;

public class GuildListOptionController : MonoBehaviour {

	const int	guildSortLabelCount = 4;

	public	UILabel[]	labelOptionArr;


	public void SetOptionPanel(UIGuildManager.TabMenuType selectedType) {

		bool	isVisible	= true;
		string	num			= string.Empty;

		foreach(UILabel item in labelOptionArr) {
			num = item.gameObject.name.Split('_')[2];

			isVisible = selectedType == UIGuildManager.TabMenuType.Recommand ? int.Parse(num) < guildSortLabelCount : true;
			item.transform.parent.gameObject.SetActive( isVisible ) ;

			if(isVisible) {
				item.text = selectedType == UIGuildManager.TabMenuType.Recommand ? Locale.Locale.Localize("UI.Guild.SortType_" + num) : Locale.Locale.Localize("UI.Guild.Option_" + num);
			}
		}
	}
}
