/*
 * Sends JSON POST requests to one host as a coroutine and sorts each reply into a server error, a
 * success or a network failure. Request loops until the status leaves Checking. A failed transport
 * is retried while the shared reconnector allows it, and sending waits out the reconnector's delay
 * first. ParseError decides whether a body is a server error before the transport error is
 * considered.
 */
namespace KritikaMobile.Network
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    using KritikaMobile.Network.Model;
    using LitJson;
    using UnityEngine;

    /// <summary>
    /// WWW를 이용한 서버 연결 객체.
    /// 파라미터는 JSON으로 POST하고, 서버의 에러(ErrorCode를 가진 JSON)는 GeneralErrorModel로 넘겨준다.
    /// </summary>
    public class WWWNetworkConnector : INetworkConnector
    {
        // 네트워크 자체가 실패했을 때의 에러 코드 (알수 없는 네트워크 에러)
        public const int ERROR_NETWORK = 10000;

        private readonly string hostname;
        /// <summary>
        /// Shared by every request made through this connector, so one request's Reset or Next
        /// affects when the others may send.
        /// </summary>
        private readonly NetworkReconnector reconnector;

        public WWWNetworkConnector(string hostname)
        {
            this.hostname = hostname;
            this.reconnector = new WWWNetworkReconnector(hostname);
        }

        public IEnumerator Request(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            // A null param still posts an empty JSON object, so the body is never empty.
            byte[] postData = Encoding.UTF8.GetBytes(param == null ? "{}" : JsonMapper.ToJson(param));
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";

            // Checking means "send again"; both outcomes that stop the loop set Accessible or
            // NotAccessible.
            NetworkStatus status = NetworkStatus.Checking;
            while (status == NetworkStatus.Checking)
            {
                // 실패 뒤의 재요청은 지연 주기가 지나야 보낸다.
                while (reconnector.IsInDelay())
                {
                    yield return null;
                }

                string text = null;
                string error = null;
                using (WWW www = new WWW(hostname + url, postData, headers))
                {
                    yield return www;
                    error = www.error;
                    text = www.text;
                }

                GeneralErrorModel errorModel = ParseError(text);
                if (errorModel != null)
                {
                    // 서버가 에러로 응답
                    reconnector.Reset();
                    status = NetworkStatus.Accessible;
                    if (onError != null)
                    {
                        onError(errorModel);
                    }
                }
                else if (error == null)
                {
                    reconnector.Reset();
                    status = NetworkStatus.Accessible;
                    if (onResponse != null)
                    {
                        onResponse(text);
                    }
                }
                else if (!reconnector.Next())
                {
                    // 첫 실패만 한 번 더 보내고, 그 다음은 에러로 알린다.
                    status = NetworkStatus.NotAccessible;
                    Debug.LogError("Network error: " + hostname + url + " : " + error);
                    if (onError != null)
                    {
                        GeneralErrorModel networkError = new GeneralErrorModel();
                        networkError.ErrorCode = ERROR_NETWORK;
                        networkError.Message = error;
                        onError(networkError);
                    }
                }
            }
        }

        // 응답이 ErrorCode를 가진 JSON 객체이면 에러 모델로 읽는다.
        private static GeneralErrorModel ParseError(string text)
        {
            // Empty text or text not starting with an object brace cannot be a server error, so it
            // is left for the transport-error branches.
            if (string.IsNullOrEmpty(text) || !text.TrimStart().StartsWith("{"))
            {
                return null;
            }

            try
            {
                JsonData json = JsonMapper.ToObject(text);
                if (json.IsObject && ((IDictionary)json).Contains("ErrorCode"))
                {
                    return JsonMapper.ToObject<GeneralErrorModel>(text);
                }
            }
            catch (JsonException)
            {
            }
            return null;
        }
    }
}
