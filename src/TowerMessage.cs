/*
 * Encodes and decodes chat event commands of the form "/Where floor", such as "/Tower 12".
 * GetSendMessage writes that form, the string constructor parses it, and IsTowerMessage tests it
 * without building an object. GetChattingMessage renders a colored, localized line, with text only
 * for Tower events. Both builders use the shared UIStringBuilder buffer and return a new string.
 */
using Locale;
using System;
using System.Text;

public class TowerMessage
{
    public TowerMessage(Chatting.EventFrom _where, int _floor)
    {
        where = _where;
        floor = _floor;
    }

    public TowerMessage(string message)
    {
        // Slashes are trimmed from both ends and the rest is split on spaces. With fewer than two
        // parts, where and floor keep their default values.
        var contents = message.Trim('/').Split(' ');
        if (contents.Length < 2)
            return;

        try
        {
            where = (Chatting.EventFrom)Enum.Parse(typeof(Chatting.EventFrom), contents[0]);
        }
        catch
        {
            where = Chatting.EventFrom.Stage;
        }

        // Convert.ToInt32 throws FormatException when the second part is not a number.
        floor = Convert.ToInt32(contents[1]);
    }

    public Chatting.EventFrom where { get; set; }
    public int floor { get; set; }

    public string GetSendMessage()
    {
        var sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        sb.Length = 0;
        sb.Append("/");
        sb.Append(where);
        sb.Append(" ");
        sb.Append(floor);

        return sb.ToString();
    }

    public string GetChattingMessage(string from)
    {
        var sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        sb.Length = 0;

        sb.Append(Chatting.MessageColors[7]);
        // Only Tower adds text; other sources get just the color codes, the newline and "[-]".
        switch (@where)
        {
            case Chatting.EventFrom.Tower:
                {
                    var fromString = new StringBuilder();
                    fromString.Append("<");
                    fromString.Append(from);
                    fromString.Append(">");
                    // The format receives the sender wrapped in angle brackets and the floor
                    // number.
                    sb.Append(string.Format(Locale.Locale.Localize("UI.Chatting.Tower").ToString(), fromString.ToString(), floor));
                }
                break;
        }

        sb.Append(Chatting.MessageColors[0]);
        sb.Append("\n");
        sb.Append("[-]");
        return sb.ToString();
    }

    public static bool IsTowerMessage(string message)
    {
        var contents = message.Trim('/').Split(' ');
        if (contents.Length < 2)
            return false;

        Chatting.EventFrom type;
        try
        {
            type = (Chatting.EventFrom)Enum.Parse(typeof(Chatting.EventFrom), contents[0]);
        }
        catch
        {
            return false;
        }

        // A first word that fails to parse, or a parsed source other than Tower, returns false.
        return type == Chatting.EventFrom.Tower;
    }
}
