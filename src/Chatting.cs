/*
 * Static helpers for the chat UI: a color-tag table indexed by message type, sender prefixes,
 * forbidden-word checks and the drain of the network client's incoming queue. ChattingComponent
 * calls ProcessMessage every frame, and it passes each pending message to a callback and then
 * empties the queue. EventFrom and the slash check cover the encoded item broadcasts that
 * ItemMessage writes and reads.
 */
using System;
using UnityEngine;
using KritikaMobile.Network;

public class Chatting
{
	/// <summary>
	/// Indexed by (int) KM_MessageType, so the order of these entries must follow that enum's
	/// values.
	/// </summary>
	public static string[] MessageColors = new string[]
	{
		"[009750]", "[FF0000]", "[E6E6E6]",
		"[BB27A9]", "[E6E6E6]", "[E6E6E6]", "[FFC000]", "[D11313]", "[92D044]"
	};

	public static string KeyMessageColors = "[92D050]";



	public delegate void OnMessageFunc(MatriXClient.KM_MessageType msgType, string conference, string from, string message);



	public static string GetSender(MatriXClient.KM_MessageType msgType, string from)
	{
		System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		
		// Notice gets a fixed prefix and WhisperMyMessage names the recipient as "<TO : abc> ".
		// Every other type falls through to "<abc> ".
		switch(msgType)
		{
		case MatriXClient.KM_MessageType.Notice:
			return "<Notice> ";
			
		case MatriXClient.KM_MessageType.WhisperMyMessage:
			buffer.Append("<TO : ");
			buffer.Append(from);
			buffer.Append("> ");
			
			return buffer.ToString();
		}
		
		buffer.Append("<");
		buffer.Append(from);
		buffer.Append("> ");
		
		return buffer.ToString();
	}
	
	public static bool HasForbiddenWords(string message)
	{
		// Spaces are removed and the text is lowercased before each substring test, so "B a D" is
		// checked as "bad". Entries are compared as stored.
		foreach (string text in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.forbiddenWordChattingInfo)
		{
			if (message.Replace(" ", string.Empty).ToLower().Contains(text))
			{
				return true;
			}
		}

		return false;
	}

	public static string ProcessForbiddenWords(string message)
	{
		// Returns null rather than the input while static data is not loaded.
		if (!SingletonMonoBehaviour<StaticData.StaticDataManager>.IsInit)
		{
			return null;
		}

		string result = message;
		
		foreach (string text in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.forbiddenWordChattingInfo)
		{
			if (message.Replace(" ", string.Empty).ToLower().Contains(text)) {
				result = Locale.Locale.Localize("UI.Chatting.ForbiddenMessage");
				break;
			}
		}

		return result;
	}

	public static void ProcessMessage(OnMessageFunc OnMessage)
	{
		if (SingletonMonoBehaviour<MatriXClient>.IsInit)
		{
			// Uses the client's own lock, so other code holding it cannot change the queue during
			// the walk. The callback runs inside the lock and must not touch newMessageQueue.
			lock (SingletonMonoBehaviour<MatriXClient>.Instance.lockMessageQueue)
			{
				foreach (MatriXClient.KM_MessageData message in SingletonMonoBehaviour<MatriXClient>.Instance.newMessageQueue)
				{
					// Group messages from friends are retagged FriendInGroup, which selects
					// another color slot. Slash-prefixed broadcasts keep Group so they are still
					// decoded.
					if (message.type == MatriXClient.KM_MessageType.Group && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.GetFriendByName(message.from) != null && !Chatting.IsSystemMessage(message.message))
					{
						message.type = MatriXClient.KM_MessageType.FriendInGroup;
					}

					OnMessage(message.type, message.conference, message.from, message.message);
				}

				// If the callback throws, this clear is skipped and the same messages come back on
				// the next call.
				SingletonMonoBehaviour<MatriXClient>.Instance.newMessageQueue.Clear();
			}
		}
	}

	public static bool IsSystemMessage(string message)
	{
		return message.StartsWith("/");
	}

	/// <summary>
	/// The names travel as text. GetSendMessage writes them, Enum.Parse reads them, and they also
	/// form the locale key UI.Chatting.From.&lt;name&gt;.
	/// </summary>
	public enum EventFrom
	{
		Stage = 0,
		Enhance,
		Combine,
		BronzeBox,
		SilverBox,
		GoldenBox,
		PlatinumBox,
		SpecialBox,
		WeaponBox,
		HeadBox,
		UpperBox,
		LowerBox,
		GloveBox,
		ShoeBox,
		SocketBronzeBox,
		SocketSilverBox,
		SocketGoldenBox,
		Manufacture_Low,
		Manufacture_High,
		Manufacture_Special,
		Manufacture_Hero,
		Enhance_Socket,
		Tower,
		PetSummons_Middle,
		PetSummons_Rare,
		PetSummons_High,
		PetSummons_Highest,
		PetSummons_HighestAttack,
		PetSummons_HighestAbility,
		PetSummons_HighestDefense,
		PetSummons_ExSuperior,
		PetCombine,
	}

	public struct MessageFilterLevel
	{
		public static StaticData.ItemData.ItemGrade GainItemGrade = StaticData.ItemData.ItemGrade.Superior;
		public static StaticData.ItemData.ItemGrade EnhancePetGrade = StaticData.ItemData.ItemGrade.Legendary;
		
		public static int ItemEnhanceLevel = 22;
		public static int SocketEnhanceLevel = 9;
		public static int PetEnhanceLevel = 14;
	}
}
