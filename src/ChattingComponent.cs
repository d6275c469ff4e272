/*
 * Receives chat messages for one chat banner and writes them into the client's shared history
 * lists. Update drains pending messages through Chatting.ProcessMessage into OnMessage. OnMessage
 * formats each one, appends it to the normal, whisper or guild list (each capped at 50 entries),
 * and stores it in newMessage. The next part of Update shows that text for messageDuration
 * seconds. Slash-prefixed group broadcasts are decoded into item or tower text instead.
 */
using System.Collections.Generic;
using UnityEngine;
using KritikaMobile.Network;
using System.Text.RegularExpressions;

public class ChattingComponent : MonoBehaviour 
{
	public enum TargetGroup
	{
		Normal,
		Guild,
	}

	public PopupChattingWindow chattingWindow;
	public GameObject buttonChat;
	public GameObject display;
	public UILabel labelChat;
	public TargetGroup targetGroup = TargetGroup.Normal;
	public bool showLastMessage = false;
	private string newMessage;

	/// <summary>
	/// Seconds left before the banner hides. Each new message resets it to messageDuration.
	/// </summary>
	private float durShowMessage;
	public float messageDuration = 5f;

	int MAX_MESSAGEQUEUE_LENGTH = 50;
	/// <summary>
	/// Sender, stripped text and arrival time of the previous zh group message, used by the repeat
	/// check in OnMessage.
	/// </summary>
	string lastMessage = string.Empty;
	string lastFrom = string.Empty;
	/// <summary>
	/// Whisper partner. When another sender's whisper arrives, it is recolored as WhisperOthers.
	/// </summary>
	private string messageTarget;
	int MAX_MESSAGE_LENGTH = 20;
	float timeofLastReceivedMessage = 0f;
	private UISoundController soundController= null;
	int MAX_LASTMESSAGE_LENGTH = 10;

	private void Start()
	{
		if (chattingWindow != null)
		{
			buttonChat.SetActive(true);
			chattingWindow.chattingComponent = this;
		}
		else
		{
			buttonChat.SetActive(false);
		}
		
		display.SetActive(false);

		// Seeds the banner with the newest stored line, so it appears on the first Update.
		if (showLastMessage)
		{
			switch (targetGroup)
			{
			case TargetGroup.Guild:
				if (SingletonMonoBehaviour<MatriXClient>.Instance.guildMessageQueue.Count > 0)
				{
					newMessage = SingletonMonoBehaviour<MatriXClient>.Instance.guildMessageQueue[SingletonMonoBehaviour<MatriXClient>.Instance.guildMessageQueue.Count - 1];
				}
				break;
			case TargetGroup.Normal:
				if (SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.Count > 0)
				{
					newMessage = SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue[SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.Count - 1];
				}
				break;
			}
		}
		soundController = GetComponent<UISoundController> () as UISoundController;
	}
	
	private void Update()
	{
		if (durShowMessage > 0f)
		{
			durShowMessage -= Time.deltaTime;
		}

		// Runs before the newMessage check, so a message received here is displayed in the same
		// frame.
		Chatting.ProcessMessage(OnMessage);

		if (newMessage != null)
		{
			labelChat.text = newMessage;
			newMessage = null;
			durShowMessage = messageDuration;
			
			if (!display.activeSelf)
			{
				display.SetActive(true);
			}
		}
		
		if (durShowMessage <= 0f)
		{
			display.SetActive(false);
		}
	}

	public void OnMessage(MatriXClient.KM_MessageType msgType, string conference, string from, string message)
	{
			// Decoded broadcasts skip the forbidden-word filter and the zh checks. A guild-only
			// banner never shows them.
			if (msgType == MatriXClient.KM_MessageType.Group && Chatting.IsSystemMessage(message))
			{
				string msg;
				if (TowerMessage.IsTowerMessage(message))
				{
					TowerMessage msgData = new TowerMessage(message);
					msg = msgData.GetChattingMessage(from);
				}
				else 
				{
					ItemMessage msgData = new ItemMessage(message);
					msg = msgData.GetChattingMessage(from);
				}
				
				SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.Add(msg);
				
				// Removing index 0 drops the oldest line, so the list never exceeds 50 entries.
				if (SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.Count > MAX_MESSAGEQUEUE_LENGTH)
				{
					SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.RemoveAt(0);
				}
				
				if (chattingWindow != null)
				{
					chattingWindow.OnMessage();
				}
				
				if (targetGroup != TargetGroup.Guild)
				{
					newMessage = msg;
				}
				return;
			}

		message = Chatting.ProcessForbiddenWords(message);

		if (msgType == MatriXClient.KM_MessageType.Whisper)
		{
			// The partner changes only while the window is absent, hidden or on the All tab.
			if (chattingWindow == null || !chattingWindow.gameObject.activeSelf || chattingWindow.selectedType == PopupChattingWindow.TabMenuType.All)
			{
				messageTarget = from;
			}
		}
		else if(msgType == MatriXClient.KM_MessageType.Group)
		{
			if (Locale.Locale.CurrentLanguage() == "zh")
			{
				string noSpaceMessage = message;

				// The length checks use the text with this pattern's characters removed, but
				// truncation cuts the original text.
				noSpaceMessage = Regex.Replace(noSpaceMessage, @"[[0-9a-fA-F]|[-]]", string.Empty);

				// For example, 25 characters after stripping cuts the message to its first 20.
				if (noSpaceMessage.Length > MAX_MESSAGE_LENGTH)
				{
					message = message.Substring(0, MAX_MESSAGE_LENGTH);
				}

				// Messages from blocked senders are dropped, but only on this zh group path.
				bool isMine = CheckMsgFromBlockList(from);
				if (isMine == true)
				{
					return;
				}

				
				float timeCheck = Time.realtimeSinceStartup - timeofLastReceivedMessage;


				// Blocks a sender who repeats long messages quickly. Both messages must be over 10
				// stripped characters, and the seconds since the last message divided by the
				// length must be under 1. A 30-character message 12 s after a 15-character one
				// gives 0.4, so the sender is blocked.
				if (lastFrom == from && (noSpaceMessage.Length > MAX_LASTMESSAGE_LENGTH) && lastMessage.Length > MAX_LASTMESSAGE_LENGTH && (timeCheck/noSpaceMessage.Length) < 1f)
				{
					AddChattingBlockList(from);
				}

				lastMessage = noSpaceMessage;
				lastFrom = from;
				timeofLastReceivedMessage = Time.realtimeSinceStartup;




			}
		}

		SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.Add(Chatting.MessageColors[(int)msgType] + Chatting.GetSender(msgType, from) + message + "\n[-]");
		
		if (SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.Count > MAX_MESSAGEQUEUE_LENGTH)
		{
			SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue.RemoveAt(0);
		}
		
		if (msgType == MatriXClient.KM_MessageType.Whisper || msgType == MatriXClient.KM_MessageType.WhisperMyMessage)
		{
			if (from != messageTarget)
			{
				// Changes the color and also the sender prefix: a WhisperMyMessage from someone
				// other than the partner loses its "<TO : " form. The banner below uses the
				// changed type too.
				msgType = MatriXClient.KM_MessageType.WhisperOthers;
			}
			
			SingletonMonoBehaviour<MatriXClient>.Instance.whisperMessageQueue.Add(Chatting.MessageColors[(int)msgType] + Chatting.GetSender(msgType, from) + message + "\n[-]");
			
			if (SingletonMonoBehaviour<MatriXClient>.Instance.whisperMessageQueue.Count > MAX_MESSAGEQUEUE_LENGTH)
			{
				SingletonMonoBehaviour<MatriXClient>.Instance.whisperMessageQueue.RemoveAt(0);
			}
		}
		else if (msgType == MatriXClient.KM_MessageType.Guild)
		{
			SingletonMonoBehaviour<MatriXClient>.Instance.guildMessageQueue.Add(Chatting.MessageColors[(int)msgType] + Chatting.GetSender(msgType, from) + message + "\n[-]");
			
			if (SingletonMonoBehaviour<MatriXClient>.Instance.guildMessageQueue.Count > MAX_MESSAGEQUEUE_LENGTH)
			{
				SingletonMonoBehaviour<MatriXClient>.Instance.guildMessageQueue.RemoveAt(0);
			}
		}
		
		if (chattingWindow != null)
		{
			chattingWindow.OnMessage();
		}
		
		// A guild-target banner shows only guild messages; other banners show all of them.
		if (targetGroup != TargetGroup.Guild || msgType == MatriXClient.KM_MessageType.Guild)
		{
			newMessage = Chatting.MessageColors[(int)msgType] + Chatting.GetSender(msgType, from) + message + "\n[-]";
		}
	}

	void AddChattingBlockList(string from)
	{
		List<string> ChattingBlockList = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.ChattingBlockList;
		foreach (string friend in ChattingBlockList)
		{
			if (friend == from)
			{
				return;
			}
		}
		
		// Goes to a list on DontDestroyOnLoadManager, so blocks persist across scene loads.
		SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.ChattingBlockList.Add(from);
	}

	bool CheckMsgFromBlockList(string from)
	{
		List<string> ChattingBlockList = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.ChattingBlockList;
		foreach (string friend in ChattingBlockList)
		{
			if (friend == from)
			{
				return true;
			}
		}
		
		return false;
	}

	public void OnClickButtonEvent()
	{
		if (chattingWindow)
		{
			if (chattingWindow.gameObject.activeSelf)
			{
				chattingWindow.gameObject.SetActive(false);
			}
			else
			{
				chattingWindow.gameObject.SetActive(true);
				chattingWindow.FillMessageField();
				CharInfo myChar = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
				if (myChar != null)
				{
					// Opening the window registers the current character with the client if it is
					// not yet connected.
					if (!SingletonMonoBehaviour<MatriXClient>.Instance.connected)
					{
						SingletonMonoBehaviour<MatriXClient>.Instance.Regist(myChar.name);
					}
				}
			}
		}
	}

	public void OnPressButtonEvent()
	{
		soundController.prefabName = "Sound/Prefab/UI/Button_Click";
		soundController.Play();
	}
}
