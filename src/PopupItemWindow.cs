/*
 * Shows a mail's attached items as slots. OnSetData keeps the mail id and type, and the OK button
 * passes them to MailRead before hiding the popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Lobby.Inventory;
using SecureTypeForUnity;

public class PopupItemWindow : PopupWindow
{
	public PageListController itemSlotController;

	private string mailId;

	private Mail.Type type;

	public void OnSetData(string _mailId, Mail.Type _type, List<Mail.MailItem> _items)
	{
		this.mailId = _mailId;
		this.type = _type;
		this.Show();
		// A null item list opens the popup without refreshing the slots.
		if (_items != null)
		{
			List<SlotData> list = new List<SlotData>();
			foreach (Mail.MailItem current in _items)
			{
				SlotData slotData = new SlotData(current.itemId);
				slotData.StackCount = current.count;
				slotData.enhanceLevel = current.enhanceLevel;
				list.Add(slotData);
			}
			this.itemSlotController.InitItemList(list);
		}
	}

	public void OnPressedButtonOk()
	{
		SingletonMonoBehaviour<UILobbyManager>.Instance.MailRead(this.mailId, this.type);
		this.Hide();
	}

	public void OnPressedButtonCancel()
	{
		this.Hide();
	}
}
