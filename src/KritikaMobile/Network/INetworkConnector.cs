namespace KritikaMobile.Network
{
    using System.Collections;

    /// <summary>
    /// 서버와 통신하는 연결 객체 (WWW, MOCK)
    /// </summary>
    public interface INetworkConnector
    {
        // url(호스트 뒤의 경로)로 param을 보내고 결과를 onResponse, 실패를 onError로 알려준다.
        IEnumerator Request(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError);
    }
}
