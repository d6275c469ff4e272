using System;

/// <summary>
/// The chat messages the client hands to the screens (Chatting.ProcessMessage, ChattingComponent).
/// </summary>
public partial class MatriXClient
{
	// 값은 Chatting.MessageColors 의 색 순서다 (6, 7 번 색은 쓰는 종류가 없다).
	public enum KM_MessageType
	{
		Guild = 0,
		Notice,
		Group,
		Whisper,
		WhisperMyMessage,
		WhisperOthers,
		FriendInGroup = 8,
	}

	// 받은 메시지 하나. Chatting.ProcessMessage 가 type 을 바꾸므로 class 다.
	public class KM_MessageData
	{
		public KM_MessageType type;
		public string conference;
		public string from;
		public string message;

		public KM_MessageData(KM_MessageType type, string conference, string from, string message)
		{
			this.type = type;
			this.conference = conference;
			this.from = from;
			this.message = message;
		}
	}
}
