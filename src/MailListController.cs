using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mail test screen's list: one MailItemController row per mail of the current character,
/// the typed target of a stamina gift, and the mail picked by a click.
/// </summary>
public class MailListController : MonoBehaviour
{
	public UIInput toCharacterId;
	public UIGrid grid;
	public GameObject itemPrefab;

	[HideInInspector]
	public string currentMailId;

	private List<GameObject> items = new List<GameObject>();

	public void Init()
	{
		foreach (GameObject item in items)
		{
			Destroy(item);
		}
		items.Clear();
		currentMailId = null;

		MailContainer mailContainer = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer;
		foreach (Mail.Type type in System.Enum.GetValues(typeof(Mail.Type)))
		{
			foreach (Mail mail in mailContainer.GetList(type))
			{
				GameObject item = Instantiate(itemPrefab) as GameObject;
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;
				item.GetComponent<MailItemController>().InitItem(mail, this);
				items.Add(item);
			}
		}
		grid.Reposition();
	}
}
