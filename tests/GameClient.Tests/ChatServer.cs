/*
 * Runs a real XMPP chat server, plus a raw XMPP client that stands in for another player.
 * ChatServer starts prosody under a watching shell, waits until its port accepts connections, and
 * publishes the address in a static property that ChatPeer and the chat tests read. ChatPeer opens
 * a socket, registers and logs in over XMPP, and collects everything the server sends on a
 * background thread, which WaitFor searches. A ChatServer must be constructed before any ChatPeer,
 * since the peer connects to the published address.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace GameClient.Tests
{
    // 이 기계의 채팅 서버: 데비안의 XMPP 서버 prosody 를 chat/prosody.cfg.lua 로 루프백의 빈 포트에 띄운다 (테스트 클래스마다,
    // 데이터는 임시 폴더). 클래스의 테스트가 끝나면 멈추고, 테스트 프로세스가 먼저 죽어도 지켜보던 셸이 멈춘다.
    // prosody 가 없으면 채팅 테스트는 실패한다.
    public sealed class ChatServer : IDisposable
    {
        /// <summary>
        /// The XMPP domain that peers address and that the chat tests hand to the game client.
        /// </summary>
        public const string Domain = "localhost";
        const string Prosody = "/usr/bin/prosody";

        /// <summary>
        /// The watching /bin/sh process, not prosody itself.
        /// </summary>
        readonly Process server;
        /// <summary>
        /// Per-instance temporary folder, also exported to the shell as KM_CHAT_DATA so the shell
        /// can remove it.
        /// </summary>
        readonly string data;

        /// <summary>
        /// Static, so it holds the address of the most recently started server.
        /// </summary>
        public static string Address { get; private set; }

        public ChatServer()
        {
            if (!File.Exists(Prosody))
                throw new InvalidOperationException("the chat server is not installed: apt-get install prosody");

            // Binding port 0 lets the OS pick a free loopback port; the listener is stopped at
            // once so prosody can take the port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // A GUID name keeps concurrent test classes from sharing a data folder.
            data = Path.Combine(Path.GetTempPath(), "gameclient-chat-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // The shell runs prosody in the foreground mode (-F) as its own background job and
            // checks every second that both the test process ($3) and prosody are alive. When
            // either is gone it kills prosody, waits for it and deletes the data folder.
            string watch = "\"$1\" -F --config \"$2\" & server=$!; while kill -0 $3 2>/dev/null && kill -0 $server 2>/dev/null; do sleep 1; done; kill $server 2>/dev/null; wait $server; rm -rf \"$KM_CHAT_DATA\"";
            ProcessStartInfo start = new ProcessStartInfo("/bin/sh");
            // The argument after the script becomes $0, so prosody's path, the config path and
            // this process's id arrive as $1, $2 and $3.
            foreach (string argument in new[] { "-c", watch, "chat-server", Prosody, Path.Combine(SourceFolder(), "chat", "prosody.cfg.lua"), Environment.ProcessId.ToString() })
                start.ArgumentList.Add(argument);
            // The chosen port and data folder reach prosody's environment through the shell.
            start.Environment["KM_CHAT_PORT"] = port.ToString();
            start.Environment["KM_CHAT_DATA"] = data;
            start.UseShellExecute = false;
            // Only the shell is started here; prosody becomes ready later.
            server = Process.Start(start);

            // Polls for up to 15 seconds, failing early if the shell exits, and includes prosody's
            // log in either failure.
            Stopwatch waited = Stopwatch.StartNew();
            while (waited.Elapsed < TimeSpan.FromSeconds(15))
            {
                if (server.HasExited)
                    throw new InvalidOperationException("the chat server stopped: " + Log());
                try
                {
                    // A successful connect means prosody is listening; the probe connection is
                    // closed at once and only then is the address published.
                    using (new TcpClient("127.0.0.1", port))
                    {
                        Address = "127.0.0.1:" + port;
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the chat server did not open its port: " + Log());
        }

        // prosody 를 멈추면 지켜보던 셸이 데이터 폴더를 지우고 끝난다.
        public void Dispose()
        {
            // The pid file is looked up in the data folder; killing that process makes the shell's
            // loop end and clean up.
            string pid = Path.Combine(data, "prosody.pid");
            if (File.Exists(pid))
                Process.GetProcessById(int.Parse(File.ReadAllText(pid).Trim())).Kill();
            // Waits up to 10 seconds for the shell to finish its cleanup.
            server.WaitForExit(10000);
        }

        /// <summary>
        /// Returns prosody's log from the data folder for error messages, or a placeholder if none
        /// was written.
        /// </summary>
        string Log()
        {
            string file = Path.Combine(data, "prosody.log");
            return File.Exists(file) ? File.ReadAllText(file) : "(no log)";
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so the config is found
        /// next to the sources rather than the build output.
        /// </summary>
        static string SourceFolder([CallerFilePath] string path = null)
        {
            return Path.GetDirectoryName(path);
        }
    }

    // 채팅 서버의 다른 사용자 (다른 기기에서 게임을 하는 캐릭터): 가입하고 로그인해 받은 것을 모으고, 게임처럼 캐릭터 이름을 붙여 귓속말을 보낸다.
    internal sealed class ChatPeer : IDisposable
    {
        /// <summary>
        /// One connection per peer; reads run on the background thread, writes on the calling
        /// thread.
        /// </summary>
        readonly TcpClient client;
        readonly NetworkStream stream;
        /// <summary>
        /// Everything received so far, appended by the reader thread; every access locks on it.
        /// </summary>
        readonly StringBuilder received = new StringBuilder();
        readonly Thread reader;
        readonly string name;

        /// <summary>
        /// Connects to the published address, so a ChatServer must already be running.
        /// </summary>
        public ChatPeer(string name, string password)
        {
            this.name = name;
            string[] address = ChatServer.Address.Split(':');
            client = new TcpClient(address[0], int.Parse(address[1]));
            stream = client.GetStream();
            reader = new Thread(Read) { IsBackground = true };
            reader.Start();

            OpenStream();
            // Registers the account in-band before logging in, so each peer creates its own user.
            Send("<iq type='set' id='reg'><query xmlns='jabber:iq:register'><username>" + name + "</username><password>" + password + "</password></query></iq>");
            WaitFor("id='reg'");
            // SASL PLAIN sends NUL, name, NUL, password, encoded in Base64.
            Send("<auth xmlns='urn:ietf:params:xml:ns:xmpp-sasl' mechanism='PLAIN'>" + Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + name + "\0" + password)) + "</auth>");
            WaitFor("<success");
            // The buffer is emptied before the stream restarts after authentication. Otherwise the
            // first stream's features closing tag would satisfy the next wait at once.
            Clear();
            OpenStream();
            // Binds the resource "peer" and then sends presence so the server routes messages to
            // this session.
            Send("<iq type='set' id='bind'><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'><resource>peer</resource></bind></iq>");
            WaitFor("id='bind'");
            Send("<presence/>");
        }

        public void Whisper(string to, string message)
        {
            // Addresses the game character as name@localhost and attaches this peer's name as an
            // XMPP nick.
            Send("<message to='" + to + "@" + ChatServer.Domain + "' type='chat'><body>" + message + "</body><nick xmlns='http://jabber.org/protocol/nick'>" + name + "</nick></message>");
        }

        // 받은 것 중에 text 가 오기를 (5초까지) 기다린다.
        public bool Received(string text)
        {
            try
            {
                WaitFor(text);
                return true;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        void OpenStream()
        {
            // Opens the client stream and waits until the server has sent its stream features.
            Send("<?xml version='1.0'?><stream:stream to='" + ChatServer.Domain + "' xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams' version='1.0'>");
            WaitFor("</stream:features>");
        }

        void Send(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            // Writes straight to the socket with no framing; the XML text is the whole message.
            stream.Write(bytes, 0, bytes.Length);
        }

        void Clear()
        {
            // Emptied under the same lock the reader thread uses when appending.
            lock (received) received.Length = 0;
        }

        /// <summary>
        /// Searches the whole buffer, not only new data, so text received before the call also
        /// counts. It polls every 20 ms for up to 5 seconds and puts everything received into the
        /// timeout message.
        /// </summary>
        void WaitFor(string text)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (waited.Elapsed < TimeSpan.FromSeconds(5))
            {
                lock (received)
                    if (received.ToString().Contains(text)) return;
                Thread.Sleep(20);
            }
            lock (received)
                throw new TimeoutException("the chat server did not send " + text + "; it sent: " + received);
        }

        void Read()
        {
            byte[] buffer = new byte[4096];
            // A stateful decoder keeps a UTF-8 character split across two reads intact.
            Decoder decoder = Encoding.UTF8.GetDecoder();
            char[] chars = new char[4096];
            try
            {
                int count;
                // A read of 0 bytes means the server closed the stream, which ends the thread.
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // Decodes into a buffer the same size as the byte buffer, since UTF-8 never
                    // yields more chars than bytes.
                    int length = decoder.GetChars(buffer, 0, count, chars, 0);
                    lock (received) received.Append(chars, 0, length);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            try
            {
                // The closing stream tag is sent first; an IOException from an already dropped
                // connection is ignored so the socket is still closed.
                Send("</stream:stream>");
            }
            catch (IOException)
            {
            }
            client.Close();
        }
    }
}
