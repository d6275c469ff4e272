/*
 * Holds one item event (source, item, enhance count, promotion level). It turns the event into a
 * slash-prefixed text broadcast and back, and renders it as a localized, color-tagged chat line.
 * GetSendMessage's output is the format the string constructor parses.
 */
using System.Text;

using StaticData;
using KritikaMobile.Network.Model;

public class ItemMessage
{
	public ItemMessage(StaticData.ItemData _itemData, Chatting.EventFrom _where, int _enhanceCount, int _exLevel = 0)
	{
		itemData = _itemData;
		where = _where;
		enhanceCount = _enhanceCount;
		exLevel = _exLevel;
	}

	public readonly StaticData.ItemData itemData;
	public Chatting.EventFrom where { get; set; }
	public int enhanceCount { get; set; }
	public int exLevel;

	public ItemMessage(string message)
	{
		// For example, "/Enhance id 15 2" splits into four tokens. Trim removes leading and
		// trailing slashes.
		string[] split = message.Trim(new char[]{'/'}).Split(new char[]{' '});
		
		// With fewer than three tokens every member keeps its default: Stage, null item, count 0.
		if (split.Length < 3)
		{
			return;
		}
		
		try
		{
			where = (Chatting.EventFrom)System.Enum.Parse(typeof(Chatting.EventFrom), split[0]);
		}
		catch
		{
			where = Chatting.EventFrom.Stage;
		}

		try
		{
			// An id that is missing from the item table leaves itemData null, and the line is then
			// built without an item name.
			itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[split[1]];
		}
		catch (System.Collections.Generic.KeyNotFoundException)
		{
			itemData = null;
		}
		
		try
		{
			enhanceCount = int.Parse(split[2]);
		}
		catch
		{
			enhanceCount = 0;
		}

		if (split.Length > 3)
		{
			try
			{
				exLevel = int.Parse(split[3]);
			}
			catch
			{
				exLevel = 0;
			}
		}
	}

	public string ColorMsgInBracket(string color, string msg)
	{
		// Reuses the shared buffer, but returns a copy, so several calls as Format arguments do
		// not overwrite each other. For example, "+15" becomes KeyMessageColors + "[+15][-]".
		System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;

		buffer.Append(color);
		buffer.Append("[");
		buffer.Append(msg);
		buffer.Append("][-]");
		return buffer.ToString();
	}

	public string GetChattingMessage(string from)
	{
		string startMsg = Chatting.MessageColors[0];
		string itemName = string.Empty;
		
		StringBuilder builder = new StringBuilder();
		StringBuilder senderBuilder = new StringBuilder();
		StringBuilder itemgoBuilder = new StringBuilder();
		StringBuilder countBuilder = new StringBuilder();
		StringBuilder msgKeyBuilder = new StringBuilder();

		if (itemData != null)
		{
			builder.Append("UI.ItemGrade.");
			builder.Append(itemData.Grade);

			string description = Locale.Locale.Localize(itemData.Name);
			string grade = Locale.Locale.Localize(builder.ToString());

			// A positive exLevel replaces the grade text with the promotion text for that level.
			itemName = string.Format(Locale.Locale.Localize("UI.Chatting.AcquireItemName"), description, exLevel > 0 ? string.Format(Locale.Locale.Localize("UI.ItemGrade.ExPromote"), exLevel) : grade);
		}

		senderBuilder.Append(Chatting.KeyMessageColors);
		senderBuilder.Append("<");
		senderBuilder.Append(from);
		senderBuilder.Append(">[-]");

		itemgoBuilder.Append(itemData != null ? StaticFunctions.GetColorItemGrade(itemData.Grade) : string.Empty);
		itemgoBuilder.Append(itemName);
		itemgoBuilder.Append("[-]");

		countBuilder.Append("+");
		countBuilder.Append(enhanceCount);

		builder.Length = 0;
		builder.Append(startMsg);
	
		// Enhance and Enhance_Socket report "+count". Every other source names its origin through
		// the locale key UI.Chatting.From.<where>.
		switch (where)
		{
		case Chatting.EventFrom.Enhance:
			builder.Append(string.Format(Locale.Locale.Localize("UI.Chatting.Enhance").ToString(), senderBuilder.ToString(), itemgoBuilder.ToString(), ColorMsgInBracket(Chatting.KeyMessageColors, countBuilder.ToString())));
			break;
		case Chatting.EventFrom.Enhance_Socket:
			string socketName = itemData != null ? ColorMsgInBracket(StaticFunctions.GetColorItemGrade(itemData.Grade), Locale.Locale.Localize(itemData.Name)) : string.Empty;
			builder.Append(string.Format(Locale.Locale.Localize("UI.Chatting.Enhance_Socket").ToString(), senderBuilder.ToString(), socketName, ColorMsgInBracket(Chatting.KeyMessageColors, countBuilder.ToString())));
			break;
		default:
			msgKeyBuilder.Append("UI.Chatting.From.");
			msgKeyBuilder.Append(where);
			
			builder.Append(string.Format(Locale.Locale.Localize("UI.Chatting.AcquireItem").ToString(), senderBuilder.ToString(), ColorMsgInBracket(Chatting.KeyMessageColors, Locale.Locale.Localize(msgKeyBuilder.ToString())), itemgoBuilder.ToString()));
			break;
		}
		
		// Reused to close the line with a color tag, newline and "[-]", matching the other chat
		// lines.
		msgKeyBuilder.Length = 0;
		msgKeyBuilder.Append(Chatting.MessageColors[0]);
		msgKeyBuilder.Append("\n");
		msgKeyBuilder.Append("[-]");
		
		builder.Append(msgKeyBuilder.ToString());
		
		string result = builder.ToString();
		return result;
	}

	public string GetSendMessage()
	{
		System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		
		// Produces "/<where> <id or None> <count> <exLevel>". It always has four tokens, so the
		// parser also reads exLevel.
		buffer.Append("/");
		buffer.Append(where);
		buffer.Append(" ");
		buffer.Append(itemData != null ? itemData.Id : "None");
		buffer.Append(" ");
		buffer.Append(enhanceCount);
		buffer.Append(" ");
		buffer.Append(exLevel);
		
		return buffer.ToString();
	}
}
