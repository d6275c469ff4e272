/*
 * Sends named server requests through a connector chosen once at startup. Init loads the request
 * handlers by name and sets how Locale values map to JSON. InitData, run as a coroutine, then
 * fills currentServerInfo and the connector, either from inspector fields for OFFLINE or from a
 * downloaded client version document, and sets isInit only on success. Request looks up the
 * handler, fills its url with path variables and runs the returned coroutine on this object,
 * sending every failure through the caller's OnError before the default popup; RequestAuto puts
 * the account and character ids first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network.Handlers;
using KritikaMobile.Network.Model;
using LitJson;
using UnityEngine;

namespace KritikaMobile.Network
{
    /// <summary>
    /// 서버 통신 관리. Handler에 정의된 이름으로 요청하고, 서버 종류에 맞는 연결 객체(WWW, MOCK)로 보낸다.
    /// </summary>
    public class NetworkManager : SingletonMonoBehaviour<NetworkManager>
    {
        /// <summary>
        /// Any value other than OFFLINE takes the client version download path in InitData.
        /// </summary>
        public enum ServerType
        {
            OFFLINE,
            CDN_SERVICE,
        }

        public delegate void OnResponse(string json);

        // true: 호출한 쪽에서 처리함, false: 기본 에러 처리(로그와 에러 코드 팝업)
        public delegate bool OnError(GeneralErrorModel error);

        // 서버 종류 (부트 씬이 InitData 전에 정한다)
        [SerializeField]
        private ServerType server = ServerType.OFFLINE;

        // 서비스 지역 (로고, 게스트 버튼, 통계 프로필)
        public string region = "kr";

        // OFFLINE일 때 서버 정보에 넣는 게임 서버 주소 (요청은 MockNetworkConnector가 받으므로 쓰지 않는다)
        public string gameServerUrl = string.Empty;

        // OFFLINE일 때 서버 정보에 넣는 채팅 서버 ("주소:포트") 와 그 XMPP 도메인. 비어 있으면 채팅은 꺼져 있다.
        public string chatServerUrl = string.Empty;
        public string chatServerHostName = string.Empty;

        // 그 밖의 서버: ClientVersionInfo를 받아 오는 주소
        public string clientVersionUrl = string.Empty;

        /// <summary>
        /// Maps request names to handlers; it is null until Init runs, and Request reports that as
        /// an unknown request.
        /// </summary>
        private Dictionary<string, NetworkHandlerContainer> handlerContainer;
        /// <summary>
        /// Stays null until InitData succeeds, and Request refuses to send while it is null.
        /// </summary>
        private INetworkConnector networkConnector;

        /// <summary>
        /// Set false at the start of InitData and true only on its two successful paths, so waiting
        /// code can poll it after starting the coroutine.
        /// </summary>
        public bool isInit { get; private set; }

        public ClientVersionInfo.ServerInfo currentServerInfo { get; private set; }

        public ServerType Server
        {
            get { return server; }
            set { server = value; }
        }

        public override void Init()
        {
            DontDestroyOnLoad(gameObject);
            // Collects handlers from the Handlers namespace of the assembly that holds
            // NetworkHandler, keyed by the name later passed to Request.
            handlerContainer = NetworkHandlerReader.Read(typeof(NetworkHandler).Assembly, "KritikaMobile.Network.Handlers");

            // 로케일 키(GameEvent.title 등)는 JSON에서 키 문자열로 주고받는다.
            JsonMapper.RegisterExporter<Locale.Locale>((Locale.Locale value, JsonWriter writer) => writer.Write(value.keyString));
            // The lambda returns a string where a Locale.Locale is expected, so importing relies
            // on the implicit conversion from string to Locale.Locale.
            JsonMapper.RegisterImporter<string, Locale.Locale>((string value) => value);
        }

        /// <summary>
        /// 서버 정보를 정하고 연결 객체를 만든다. 끝나면 isInit이 true가 된다.
        /// </summary>
        public IEnumerator InitData()
        {
            isInit = false;

            // OFFLINE builds server info from the inspector fields and never touches the network;
            // an empty chatServerUrl leaves the chat list empty rather than holding an empty
            // entry.
            if (server == ServerType.OFFLINE)
            {
                ClientVersionInfo.ServerInfo info = new ClientVersionInfo.ServerInfo();
                info.region = region;
                info.gameServerUrl = gameServerUrl;
                info.chatServerUrlList = new List<string>();
                if (!string.IsNullOrEmpty(chatServerUrl))
                {
                    info.chatServerUrlList.Add(chatServerUrl);
                }
                info.chatServerHostName = chatServerHostName;
                info.videoDownloadUrl = string.Empty;
                info.localeVersion = 0;
                currentServerInfo = info;
                networkConnector = NetworkConnectorFactory.GetMockNetworkConnector();
                isInit = true;
                yield break;
            }

            // Without a url there is nothing to fetch, so the coroutine ends with isInit still
            // false.
            if (string.IsNullOrEmpty(clientVersionUrl))
            {
                Debug.LogError("NetworkManager: no client version url for " + server);
                yield break;
            }

            ClientVersionInfo versionInfo = null;
            NetworkDelay delay = new NetworkDelay();
            // Retries until a response both arrives without error and parses; a failed download or
            // malformed JSON leaves versionInfo null and advances the delay before the next try.
            while (versionInfo == null)
            {
                // 실패하면 지연 주기만큼 기다렸다가 다시 받는다.
                while (delay.IsInDelay())
                {
                    yield return null;
                }

                using (WWW www = new WWW(clientVersionUrl))
                {
                    yield return www;
                    if (www.error == null)
                    {
                        try
                        {
                            versionInfo = JsonMapper.ToObject<ClientVersionInfo>(www.text);
                        }
                        catch (JsonException e)
                        {
                            Debug.LogError("NetworkManager: bad client version info: " + e.Message);
                        }
                    }
                    else
                    {
                        Debug.LogError("NetworkManager: client version info: " + www.error);
                    }
                }

                if (versionInfo == null)
                {
                    delay.Next();
                }
            }

            // 새 버전이 있거나 서버 점검 중이면 더 진행하지 않는다.
            if (IsNewVersion(versionInfo.version))
            {
                // This exit and the one below leave isInit false and do not touch the connector or
                // server info set by any earlier run.
                Debug.LogError("NetworkManager: new version " + versionInfo.version + " (this is " + StaticData.Constants.VERSION + ")");
                yield break;
            }

            if (!versionInfo.IsServerAvailable())
            {
                Debug.LogError("NetworkManager: server is not available");
                yield break;
            }

            // Only a usable response for a version that is not newer replaces the server info, and
            // its game server url becomes the base for the WWW connector.
            currentServerInfo = versionInfo.serverInfo;
            networkConnector = NetworkConnectorFactory.GetWWWNetworkConnector(currentServerInfo.gameServerUrl);
            isInit = true;
        }

        // 서버가 알려준 버전이 이 클라이언트보다 높으면 업데이트가 필요하다.
        private static bool IsNewVersion(string serverVersion)
        {
            Version server;
            Version client;
            // An unparsable version on either side counts as not newer, so startup continues.
            if (!Version.TryParse(serverVersion, out server) || !Version.TryParse(StaticData.Constants.VERSION, out client))
            {
                return false;
            }
            // System.Version compares component by component as numbers: server 1.2.10 against
            // client 1.2.9 is newer, although the strings would sort the other way.
            return server > client;
        }

        public string GetRegion()
        {
            return region;
        }

        // 서버가 알려준 지역 (받기 전에는 설정한 지역)
        public string GetGMSServerRegion()
        {
            if (currentServerInfo != null && !string.IsNullOrEmpty(currentServerInfo.region))
            {
                return currentServerInfo.region;
            }
            return region;
        }

        public void Request(string name, MessageData data, OnResponse onResponse, params object[] pathVariables)
        {
            // The cast picks the overload with an OnError parameter, so a null handler means only
            // the default error handling runs.
            Request(name, data, onResponse, (OnError)null, pathVariables);
        }

        /// <summary>
        /// name의 Handler 주소에 pathVariables를 채워 요청한다.
        /// </summary>
        public void Request(string name, MessageData data, OnResponse onResponse, OnError onError, params object[] pathVariables)
        {
            // Every failure path, including those raised before the request starts, goes through
            // this wrapper: the caller's handler runs first, and the default log and popup are
            // skipped only when it returns true.
            OnError errorHandler = (GeneralErrorModel error) =>
            {
                if (onError != null && onError(error))
                {
                    return true;
                }
                OnDefaultError(name, error);
                return false;
            };

            NetworkHandlerContainer container;
            // These checks report synchronously through the wrapper, so onError can run before
            // Request returns.
            if (handlerContainer == null || !handlerContainer.TryGetValue(name, out container))
            {
                errorHandler(MakeError("Unknown request: " + name));
                return;
            }

            if (networkConnector == null)
            {
                errorHandler(MakeError("NetworkManager is not initialized: " + name));
                return;
            }

            IEnumerator routine;
            try
            {
                routine = container.Handle(networkConnector, data, onResponse, errorHandler, pathVariables);
            }
            catch (FormatException)
            {
                // 주소의 {n}에 채울 값이 모자란다.
                errorHandler(MakeError("Missing path variables: " + name + " " + container.url));
                return;
            }

            if (routine == null)
            {
                errorHandler(MakeError("Request has no handler: " + name));
                return;
            }

            // The coroutine runs on this object, which survives scene loads, so a request started
            // before a scene change keeps running.
            StartCoroutine(routine);
        }

        public void RequestAuto(string name, MessageData data, OnResponse onResponse, params object[] pathVariables)
        {
            RequestAuto(name, data, onResponse, (OnError)null, pathVariables);
        }

        /// <summary>
        /// {0}에 계정 id, {1}에 현재 캐릭터 id를 채우고, pathVariables는 {2}부터 채워 요청한다.
        /// </summary>
        public void RequestAuto(string name, MessageData data, OnResponse onResponse, OnError onError, params object[] pathVariables)
        {
            // Example: pathVariables ("a", 3) give { accountId, characterId, "a", 3 }, and a null
            // pathVariables gives just the two ids.
            object[] variables = new object[2 + (pathVariables == null ? 0 : pathVariables.Length)];
            // An uninitialized AccountManager, or no current character, leaves that slot null
            // instead of stopping the request.
            variables[0] = SingletonMonoBehaviour<AccountManager>.IsInit ? SingletonMonoBehaviour<AccountManager>.Instance.id : null;
            if (SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
            {
                variables[1] = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id;
            }
            if (pathVariables != null)
            {
                pathVariables.CopyTo(variables, 2);
            }

            Request(name, data, onResponse, onError, variables);
        }

        private static GeneralErrorModel MakeError(string message)
        {
            // Only Message is set; ErrorCode keeps its default, which is what the default popup
            // then shows.
            GeneralErrorModel error = new GeneralErrorModel();
            error.Message = message;
            return error;
        }

        // 호출한 쪽이 처리하지 않은 에러: 로그를 남기고 에러 코드를 한 버튼 팝업으로 보인다.
        private void OnDefaultError(string name, GeneralErrorModel error)
        {
            Debug.LogError(string.Format("Request {0} failed: {1} {2}", name, error.ErrorCode, error.Message));
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.Error.ErrorWithCode").ToString(), error.ErrorCode), 100);
        }
    }
}
