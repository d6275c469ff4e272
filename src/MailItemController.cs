/*
 * Shows one mail row's sender, message and read state. A click stores that mail's id as the list
 * controller's current mail.
 */
using UnityEngine;
using KritikaMobile.Network.Model;

public class MailItemController : MonoBehaviour
{
	public UILabel characterName;
	public UILabel title;
	public UILabel body;
	public UILabel state;

	private Mail mail;
	private MailListController controller;

	public void InitItem(Mail mail, MailListController controller)
	{
		this.mail = mail;
		this.characterName.text = mail.fromCharacterName;
		this.title.text = mail.message;
		this.state.text = mail.read ? "Read" : "Receive";
		this.controller = controller;
	}

	private void OnClick()
	{
		// This relies on InitItem having run first; otherwise controller and mail are null.
		this.controller.currentMailId = this.mail.mailId;
	}
}
