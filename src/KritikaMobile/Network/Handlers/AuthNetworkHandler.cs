/*
 * Declares the login and account requests, each tagged with a request name and a path template
 * with a {0} placeholder, and each sending the message data converted unchanged to a Hashtable.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
	/**
	 * @file AuthNetworkHandler.cs
	 * @brief PC버전의 로그인/계정 부분의 클라이언트 서버 통신을 담당한다.
	 */
	public class AuthNetworkHandler : NetworkHandler
	{
		[NetworkHandlerMapping("Login", "login")]
		public Hashtable Login(MessageData data) {
			return data.ToHashTable(); 
		}

		[NetworkHandlerMapping("SwitchUser", "account/{0}/switchuser")]
		public Hashtable SwitchUser(MessageData data) {
			return data.ToHashTable(); 
		}

		[NetworkHandlerMapping("GetAccountInfo", "account/{0}/accountInfo")]
		public Hashtable GetAccountInfo(MessageData data) {
			return data.ToHashTable (); 
		}

		[NetworkHandlerMapping("CheckLoginForbidden", "account/{0}/checkLoginForbidden")]
		public Hashtable CheckLoginForbidden(MessageData data) {
			return data.ToHashTable();
		}
	}
}
