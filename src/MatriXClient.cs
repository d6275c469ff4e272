using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using UnityEngine;

/// <summary>
/// Chat client over XMPP (the MatriX protocol of the chat servers in ServerInfo): the character
/// name is the chat user on chatServerHostName, channels are the rooms "channel_N" and a guild has
/// the room "guild_ID" on the conference service. The session runs on its own thread; received
/// messages are put in newMessageQueue under lockMessageQueue, which Chatting.ProcessMessage
/// drains on the main thread. With no chat server in ServerInfo (offline) nothing connects and
/// connected stays false.
/// </summary>
public partial class MatriXClient : SingletonMonoBehaviour<MatriXClient>
{
	public enum ErrorType
	{
		None,
		RoomFull,
		RoomError,
	}

	const string NS_CLIENT = "jabber:client";
	const string NS_STREAM = "http://etherx.jabber.org/streams";
	const string NS_SASL = "urn:ietf:params:xml:ns:xmpp-sasl";
	const string NS_BIND = "urn:ietf:params:xml:ns:xmpp-bind";
	const string NS_REGISTER = "jabber:iq:register";
	const string NS_MUC = "http://jabber.org/protocol/muc";
	const string NS_MUC_OWNER = "http://jabber.org/protocol/muc#owner";
	// The server folds user names to lower case, so a whisper carries the character name as written.
	const string NS_NICK = "http://jabber.org/protocol/nick";
	const string CONFERENCE = "conference.";
	const string CHANNEL_PREFIX = "channel_";
	const string GUILD_PREFIX = "guild_";
	const int DEFAULT_PORT = 5222;
	const int MAX_ROOM_INDEX = 9999;

	public List<KM_MessageData> newMessageQueue = new List<KM_MessageData>();
	public readonly object lockMessageQueue = new object();
	public List<string> messageQueue = new List<string>();
	public List<string> whisperMessageQueue = new List<string>();
	public List<string> guildMessageQueue = new List<string>();

	public volatile bool connected;
	public volatile bool joined;
	public volatile int roomIndex;

	public ErrorType channelError = ErrorType.None;

	private volatile bool channelErrorPending;

	private TcpClient tcpClient;
	private Stream stream;
	private Thread sessionThread;
	private readonly object sendLock = new object();

	private string userName;
	private string domain;
	private string guildRoom;
	// The room asked for by FindRoom and the one to fall back to when it is full.
	private int requestedRoomIndex;
	private int fallbackRoomIndex;
	private int stanzaId;

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// True once after a channel could not be joined; channelError tells why.
	/// </summary>
	public bool isChannelError
	{
		get
		{
			if (channelErrorPending)
			{
				channelErrorPending = false;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Signs the character in, creating its chat account first.
	/// </summary>
	public void Regist(string name)
	{
		Open(name, true);
	}

	/// <summary>
	/// Signs the character in with an existing chat account.
	/// </summary>
	public void Connect(string name)
	{
		Open(name, false);
	}

	/// <summary>
	/// Ends the session. clearMessages also empties the received messages, as when the character
	/// is left.
	/// </summary>
	public void Close(bool clearMessages)
	{
		Disconnect();

		if (clearMessages)
		{
			lock (lockMessageQueue)
			{
				newMessageQueue.Clear();
			}
			messageQueue.Clear();
			whisperMessageQueue.Clear();
			guildMessageQueue.Clear();
		}
	}

	/// <summary>
	/// Moves to channel index (1 to 9999); a full channel leaves the current one joined and sets
	/// channelError.
	/// </summary>
	public void FindRoom(int index)
	{
		if (!connected || index < 1 || index > MAX_ROOM_INDEX)
		{
			return;
		}
		fallbackRoomIndex = roomIndex;
		if (joined)
		{
			Send(new XElement(XName.Get("presence", NS_CLIENT), new XAttribute("to", RoomJid(CHANNEL_PREFIX + roomIndex) + "/" + userName), new XAttribute("type", "unavailable")));
			joined = false;
		}
		JoinChannel(index);
	}

	public void SendRoomMessage(string message)
	{
		if (joined)
		{
			SendGroupMessage(RoomJid(CHANNEL_PREFIX + roomIndex), message);
		}
	}

	public void SendGuildMessage(string message)
	{
		if (guildRoom != null)
		{
			SendGroupMessage(RoomJid(guildRoom), message);
		}
	}

	/// <summary>
	/// Whispers message to the character named target.
	/// </summary>
	public void SendMessage(string target, string message)
	{
		if (!connected)
		{
			return;
		}
		Send(new XElement(XName.Get("message", NS_CLIENT),
			new XAttribute("to", target + "@" + domain),
			new XAttribute("type", "chat"),
			new XElement(XName.Get("body", NS_CLIENT), message),
			new XElement(XName.Get("nick", NS_NICK), userName)));
	}

	public void JoinGuildRoom(string guildId)
	{
		if (!connected)
		{
			return;
		}
		if (guildRoom != null && guildRoom != GUILD_PREFIX + guildId)
		{
			LeaveGuildRoom();
		}
		guildRoom = GUILD_PREFIX + guildId;
		Send(JoinPresence(guildRoom));
	}

	public void LeaveGuildRoom()
	{
		if (guildRoom == null)
		{
			return;
		}
		if (connected)
		{
			Send(new XElement(XName.Get("presence", NS_CLIENT), new XAttribute("to", RoomJid(guildRoom) + "/" + userName), new XAttribute("type", "unavailable")));
		}
		guildRoom = null;
		guildMessageQueue.Clear();
	}

	/// <summary>
	/// Removes the guild room from the server (the guild is disbanded); the caller leaves it
	/// afterwards.
	/// </summary>
	public void DestroyGuildRoom()
	{
		if (!connected || guildRoom == null)
		{
			return;
		}
		Send(new XElement(XName.Get("iq", NS_CLIENT),
			new XAttribute("type", "set"),
			new XAttribute("id", NextId()),
			new XAttribute("to", RoomJid(guildRoom)),
			new XElement(XName.Get("query", NS_MUC_OWNER), new XElement(XName.Get("destroy", NS_MUC_OWNER)))));
	}

	private void Open(string name, bool register)
	{
		if (connected || sessionThread != null)
		{
			return;
		}

		ClientVersionInfo.ServerInfo serverInfo = SingletonMonoBehaviour<NetworkManager>.Instance.currentServerInfo;
		if (serverInfo == null || serverInfo.chatServerUrlList == null || serverInfo.chatServerUrlList.Count == 0 || string.IsNullOrEmpty(serverInfo.chatServerHostName))
		{
			Debug.Log("MatriXClient: no chat server");
			return;
		}

		userName = name;
		domain = serverInfo.chatServerHostName;
		// The account key is the chat password, so only this account can sign its characters in.
		string password = SingletonMonoBehaviour<AccountManager>.Instance.id;
		// Each session picks one of the listed servers.
		string server = serverInfo.chatServerUrlList[UnityEngine.Random.Range(0, serverInfo.chatServerUrlList.Count)];

		sessionThread = new Thread(() => RunSession(server, password, register));
		sessionThread.IsBackground = true;
		sessionThread.Start();
	}

	private void Disconnect()
	{
		connected = false;
		joined = false;
		roomIndex = 0;
		guildRoom = null;
		if (stream != null)
		{
			try
			{
				lock (sendLock)
				{
					byte[] end = Encoding.UTF8.GetBytes("</stream:stream>");
					stream.Write(end, 0, end.Length);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}
		if (tcpClient != null)
		{
			tcpClient.Close();
		}
		tcpClient = null;
		stream = null;
		sessionThread = null;
	}

	/// <summary>
	/// Session thread: connect, (register,) authenticate, bind, go online, join the first channel
	/// with room, then read stanzas until the connection ends.
	/// </summary>
	private void RunSession(string server, string password, bool register)
	{
		TcpClient client = null;
		try
		{
			string host = server;
			int port = DEFAULT_PORT;
			int colon = server.LastIndexOf(':');
			if (colon > 0)
			{
				host = server.Substring(0, colon);
				port = int.Parse(server.Substring(colon + 1));
			}

			client = new TcpClient(host, port);
			tcpClient = client;
			stream = client.GetStream();

			XmlReader reader = OpenStream();
			// Stream features: this client signs in with PLAIN and binds a resource, whatever is offered.
			ReadStanza(reader);

			if (register)
			{
				Send(new XElement(XName.Get("iq", NS_CLIENT),
					new XAttribute("type", "set"),
					new XAttribute("id", NextId()),
					new XElement(XName.Get("query", NS_REGISTER),
						new XElement(XName.Get("username", NS_REGISTER), userName),
						new XElement(XName.Get("password", NS_REGISTER), password))));
				// A conflict answer means the account exists already, which is fine.
				ReadStanza(reader);
			}

			string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + userName + "\0" + password));
			Send(new XElement(XName.Get("auth", NS_SASL), new XAttribute("mechanism", "PLAIN"), credentials));
			XElement authResult = ReadStanza(reader);
			if (authResult == null || authResult.Name.LocalName != "success")
			{
				Debug.LogWarning("MatriXClient: sign-in refused for " + userName);
				return;
			}

			reader = OpenStream();
			ReadStanza(reader);
			Send(new XElement(XName.Get("iq", NS_CLIENT),
				new XAttribute("type", "set"),
				new XAttribute("id", NextId()),
				new XElement(XName.Get("bind", NS_BIND), new XElement(XName.Get("resource", NS_BIND), "km"))));
			ReadStanza(reader);
			Send(new XElement(XName.Get("presence", NS_CLIENT)));

			connected = true;
			fallbackRoomIndex = 0;
			JoinChannel(1);

			XElement stanza;
			while ((stanza = ReadStanza(reader)) != null)
			{
				Handle(stanza);
			}
		}
		catch (Exception e)
		{
			if (client == tcpClient)
			{
				Debug.LogWarning("MatriXClient: " + e.Message);
			}
		}
		finally
		{
			if (client != null && client == tcpClient)
			{
				connected = false;
				joined = false;
				client.Close();
				tcpClient = null;
				stream = null;
				sessionThread = null;
			}
		}
	}

	private XmlReader OpenStream()
	{
		SendRaw("<?xml version='1.0'?><stream:stream to='" + domain + "' xmlns='" + NS_CLIENT + "' xmlns:stream='" + NS_STREAM + "' version='1.0'>");
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;
		settings.IgnoreWhitespace = true;
		XmlReader reader = XmlReader.Create(stream, settings);
		// Reads up to the open <stream:stream> of the server.
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "stream")
			{
				break;
			}
		}
		return reader;
	}

	/// <summary>
	/// The next child of the stream, or null when the server ends the stream. The reader stops on
	/// the stanza's last node, so it never waits for data the server has not sent yet.
	/// </summary>
	private static XElement ReadStanza(XmlReader reader)
	{
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && reader.Depth == 1)
			{
				return ReadElement(reader);
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == 0)
			{
				return null;
			}
		}
		return null;
	}

	private static XElement ReadElement(XmlReader reader)
	{
		XElement root = NewElement(reader);
		if (reader.IsEmptyElement)
		{
			return root;
		}
		XElement current = root;
		while (reader.Read())
		{
			switch (reader.NodeType)
			{
			case XmlNodeType.Element:
				XElement child = NewElement(reader);
				current.Add(child);
				if (!reader.IsEmptyElement)
				{
					current = child;
				}
				break;
			case XmlNodeType.Text:
			case XmlNodeType.CDATA:
			case XmlNodeType.SignificantWhitespace:
				current.Add(new XText(reader.Value));
				break;
			case XmlNodeType.EndElement:
				if (current == root)
				{
					return root;
				}
				current = current.Parent;
				break;
			}
		}
		return null;
	}

	private static XElement NewElement(XmlReader reader)
	{
		XElement element = new XElement(XName.Get(reader.LocalName, reader.NamespaceURI));
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				if (reader.Prefix != "xmlns" && reader.Name != "xmlns")
				{
					element.Add(new XAttribute(XName.Get(reader.LocalName, reader.NamespaceURI), reader.Value));
				}
			}
			while (reader.MoveToNextAttribute());
			reader.MoveToElement();
		}
		return element;
	}

	private void Handle(XElement stanza)
	{
		string from = (string)stanza.Attribute("from") ?? string.Empty;
		string type = (string)stanza.Attribute("type");

		if (stanza.Name.LocalName == "presence")
		{
			HandleRoomPresence(from, type, stanza);
			return;
		}

		if (stanza.Name.LocalName != "message")
		{
			return;
		}

		XElement body = stanza.Element(XName.Get("body", NS_CLIENT));
		if (body == null)
		{
			return;
		}

		string bare = from.Split('/')[0];
		string nick = from.Contains("/") ? from.Substring(from.IndexOf('/') + 1) : string.Empty;

		if (type == "groupchat")
		{
			// The server repeats our own room messages back; they are shown like the others.
			string room = bare.Split('@')[0];
			KM_MessageType messageType = room.StartsWith(GUILD_PREFIX) ? KM_MessageType.Guild : KM_MessageType.Group;
			Enqueue(new KM_MessageData(messageType, room, nick, body.Value));
		}
		else if (type == "chat")
		{
			XElement sender = stanza.Element(XName.Get("nick", NS_NICK));
			Enqueue(new KM_MessageData(KM_MessageType.Whisper, null, sender != null ? sender.Value : bare.Split('@')[0], body.Value));
		}
		else if (type != "error")
		{
			// Server announcements (normal and headline messages).
			Enqueue(new KM_MessageData(KM_MessageType.Notice, null, bare, body.Value));
		}
	}

	/// <summary>
	/// Our own presence in a channel confirms the join; an error presence from a channel means it
	/// could not be joined (503: it is full), and the previous channel is taken again.
	/// </summary>
	private void HandleRoomPresence(string from, string type, XElement stanza)
	{
		string room = from.Split('@')[0];
		if (!room.StartsWith(CHANNEL_PREFIX) || !from.EndsWith("/" + userName))
		{
			return;
		}
		int index;
		if (!int.TryParse(room.Substring(CHANNEL_PREFIX.Length), out index) || index != requestedRoomIndex)
		{
			return;
		}

		if (type == "error")
		{
			XElement error = stanza.Element(XName.Get("error", NS_CLIENT));
			bool full = error != null && (string)error.Attribute("code") == "503";
			if (fallbackRoomIndex == 0 && full && index < MAX_ROOM_INDEX)
			{
				// The first join looks for the first channel with room.
				JoinChannel(index + 1);
				return;
			}
			channelError = full ? ErrorType.RoomFull : ErrorType.RoomError;
			channelErrorPending = true;
			if (fallbackRoomIndex > 0)
			{
				int previous = fallbackRoomIndex;
				fallbackRoomIndex = 0;
				JoinChannel(previous);
			}
		}
		else if (type != "unavailable")
		{
			roomIndex = index;
			joined = true;
			channelError = ErrorType.None;
		}
	}

	private void JoinChannel(int index)
	{
		requestedRoomIndex = index;
		Send(JoinPresence(CHANNEL_PREFIX + index));
	}

	private void Enqueue(KM_MessageData message)
	{
		lock (lockMessageQueue)
		{
			newMessageQueue.Add(message);
		}
	}

	private void SendGroupMessage(string roomJid, string message)
	{
		if (!connected)
		{
			return;
		}
		Send(new XElement(XName.Get("message", NS_CLIENT),
			new XAttribute("to", roomJid),
			new XAttribute("type", "groupchat"),
			new XElement(XName.Get("body", NS_CLIENT), message)));
	}

	private XElement JoinPresence(string room)
	{
		return new XElement(XName.Get("presence", NS_CLIENT),
			new XAttribute("to", RoomJid(room) + "/" + userName),
			new XElement(XName.Get("x", NS_MUC)));
	}

	private string RoomJid(string room)
	{
		return room + "@" + CONFERENCE + domain;
	}

	private string NextId()
	{
		return "km" + Interlocked.Increment(ref stanzaId);
	}

	private void Send(XElement stanza)
	{
		SendRaw(stanza.ToString(SaveOptions.DisableFormatting));
	}

	private void SendRaw(string xml)
	{
		Stream target = stream;
		if (target == null)
		{
			return;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(xml);
		try
		{
			lock (sendLock)
			{
				target.Write(bytes, 0, bytes.Length);
				target.Flush();
			}
		}
		catch (IOException e)
		{
			Debug.LogWarning("MatriXClient: " + e.Message);
		}
		catch (ObjectDisposedException)
		{
		}
	}

	public override void OnApplicationQuit()
	{
		Close(false);
		base.OnApplicationQuit();
	}
}
