/*
 * Client version information with server endpoints and locale descriptions.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ClientVersionInfo
    {
        [Serializable]
        public class ServerInfo
        {
            public string region;
            public string gameServerUrl;
            public List<string> chatServerUrlList;
            public string chatServerHostName;
            public string videoDownloadUrl;
            public int localeVersion;
        }

        [Serializable]
        public class LocaleDesc
        {
            public string lang;
            public string title;
            public string desc;
        }
        
        public string version;
        public ServerInfo serverInfo;

        /// <summary>
        /// True only when serverInfo exists and its gameServerUrl is neither null nor empty. The
        /// other server fields are not checked.
        /// </summary>
        public bool IsServerAvailable()
        {
            bool is_available = (serverInfo != null);
            return is_available && !string.IsNullOrEmpty(serverInfo.gameServerUrl);
        }
    }
}
