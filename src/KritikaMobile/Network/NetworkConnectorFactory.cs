namespace KritikaMobile.Network
{
    using KritikaMobile.Network.Mock;

    /// <summary>
    /// NetworkConnector 생성을 담당하는 클래스
    /// </summary>
    public class NetworkConnectorFactory
    {
        // WWW 연결 객체
        public static INetworkConnector GetWWWNetworkConnector(string hostname)
        {
            // Makes a WWW-based connector bound to the given hostname.
            return new WWWNetworkConnector(hostname);
        }

        // MOCK 연결 객체
        public static INetworkConnector GetMockNetworkConnector()
        {
            // The mock connector takes no hostname.
            return new MockNetworkConnector();
        }
    }
}
