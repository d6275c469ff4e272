namespace KritikaMobile.Network
{
	using System.Collections;

	using KritikaMobile.Network.Handlers;

	/// <summary>
	/// Network 통신을 위한 Handler의 담는 컨테이너
	/// </summary>
	public class NetworkHandlerContainer
	{
		// 요청 Url (Code에 정의된 Url)
		public readonly string url;
		// Handler Name
		public readonly string name;
		// 메시지 데이터 포맷으로 만들어주기 위한 prehandle
		private readonly NetworkHandler.PreHandle preHandle;

		public NetworkHandlerContainer(string name, string url, NetworkHandler.PreHandle preHandle)
		{
			this.name = name;
			this.url = url;
			this.preHandle = preHandle;
		}

		// HttpConnector를 통해 네트워크 통신
		public IEnumerator Handle(INetworkConnector networkConnector, MessageData data, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, params object[] pathVariables)
		{
			// A container without a prehandle returns null, so callers must check the result
			// before running it as a coroutine.
			if (preHandle == null)
			{
				return null;
			}

            // 주소를 지정한 값으로 만들어 준다.
            string path = string.Format(url, pathVariables);

			// The prehandle converts the message data before the connector sends the request.
			return networkConnector.Request(path, preHandle(data), onResponse, onError);
        }
    }
}
