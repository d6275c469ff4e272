/*
 * Button handlers for testing mail. They reinitialise the list controller, fetch the mail list,
 * send stamina to the character id typed into the controller, and read or delete the currently
 * selected mail as an event mail.
 */
using UnityEngine;
using KritikaMobile.Network.Model;

public class MailTestController : MonoBehaviour
{
	public MailListController controller;

	public void Refresh()
	{
		controller.Init ();
	}
	
	public void GetMailList()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.GetMailList();
	}
	
	public void SendMail()
	{
		string characterId = controller.toCharacterId.value;
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.SendStamina(characterId);
	}

	public void ReadEventMail()
	{
		// Does nothing until a mail item click has set currentMailId to a non-empty id.
		if(string.IsNullOrEmpty(controller.currentMailId) == false)
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.Read(controller.currentMailId, Mail.Type.EVENT);
	}

	public void DeleteEventMail()
	{
		if(string.IsNullOrEmpty(controller.currentMailId) == false)
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.Delete(controller.currentMailId, Mail.Type.EVENT);
	}
}
