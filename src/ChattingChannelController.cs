/*
 * Shows the current chat channel (room) number and lets the player type a new one. Each frame it
 * first checks the client's channel error. If there is none, it syncs the label with the client's
 * room index. lastRoomIndex caches the index last shown, with 0 meaning none, so the label is only
 * rewritten on a change.
 */
using KritikaMobile.Network;
using UnityEngine;

public class ChattingChannelController : MonoBehaviour 
{
	public UIInput inputChannel;
	public UILabel labelChannel;
	private int lastRoomIndex;
	
	private void Start()
	{
		SetDefaultChannelValue();
		UpdateChannelLabel();
	}

	private void Update()
	{
		if (!UpdateChannelError())
		{
			UpdateChannelLabel();
		}
	}

	private bool UpdateChannelError()
	{
		// While the client keeps this flag set with a non-None error, this branch runs every frame
		// and Update skips the label sync.
		if (!SingletonMonoBehaviour<MatriXClient>.Instance.isChannelError)
		{
			return false;
		}
		
		MatriXClient.ErrorType error = SingletonMonoBehaviour<MatriXClient>.Instance.channelError;
		
		if (error != MatriXClient.ErrorType.None)
		{
			UISystemMessage.UI_OnSetMessage("Root Panel", Locale.Locale.Localize("UI.Chatting.Channel.Full"));
			// Reverts the label to the last joined room, or to the loading text when there was
			// none.
			SetLabelChannel(lastRoomIndex == 0 ? null : lastRoomIndex.ToString());
			return true;
		}

		return false;
	}
	
	public void UpdateChannelLabel()
	{
		// Joined with a new index shows that index. Leaving clears the cache to 0 and shows the
		// loading text.
		if (SingletonMonoBehaviour<MatriXClient>.Instance.joined && lastRoomIndex != SingletonMonoBehaviour<MatriXClient>.Instance.roomIndex)
		{
			lastRoomIndex = SingletonMonoBehaviour<MatriXClient>.Instance.roomIndex;
			
			SetLabelChannel(SingletonMonoBehaviour<MatriXClient>.Instance.roomIndex.ToString());
		}
		else if (!SingletonMonoBehaviour<MatriXClient>.Instance.joined && lastRoomIndex != 0)
		{
			lastRoomIndex = 0;
			
			SetLabelChannel(null);
		}
	}

	private void SetLabelChannel(string channelNumber)
	{
		// Null or empty selects the loading text; anything else becomes "<Self text> <number>".
		if (string.IsNullOrEmpty(channelNumber))
		{
			labelChannel.text = Locale.Locale.Localize("UI.Chatting.Channel.Loading");
			return;
		}
		
		SingletonMonoBehaviour<UIStringBuilder>.Instance.Reset();
		
		labelChannel.text = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer.Append(Locale.Locale.Localize("UI.Chatting.Channel.Self")).Append(" ").Append(channelNumber).ToString();
	}

	private void SetDefaultChannelValue()
	{
		inputChannel.defaultText = Locale.Locale.Localize("UI.Chatting.Channel.Guide");
		inputChannel.UpdateLabel();
	}

	public void OnChangeChannel()
	{
		string roomIndexString = inputChannel.value;
		int roomIndex = 0;

		try
		{
			if (string.IsNullOrEmpty(roomIndexString))
			{
				return;
			}
			
			// int.Parse throws on non-numeric text; the catch drops that input silently.
			roomIndex = int.Parse(roomIndexString);
		}
		catch
		{
			return;
		}
		
		// Entering the current room is ignored without clearing the input.
		if (lastRoomIndex == roomIndex)
		{
			return;
		}

		inputChannel.value = null;

		// The input is already cleared, so "0" or "10000" just vanish without a request.
		if (roomIndex < 1 || roomIndex > 9999)
		{
			return;
		}
		
		SingletonMonoBehaviour<MatriXClient>.Instance.FindRoom(roomIndex);
		// Shows loading until UpdateChannelLabel sees the new room index.
		SetLabelChannel(null);
	}

	public bool SetPage(PopupChattingWindow.TabMenuType selectedType)
	{
		// Visible only on the All tab. The return value reports whether it is shown.
		if (selectedType == PopupChattingWindow.TabMenuType.All)
		{
			gameObject.SetActive(true);
			
			return true;
		}
		
		gameObject.SetActive(false);
		
		return false;
	}
}
