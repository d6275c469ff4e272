/*
 * Derives an offline user key as the lower-case hex MD5 of the UTF-8 bytes of the id, the
 * separator :km: and the password.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace KritikaMobile.Network.Mock
{
	public class MockAuthServer
	{
		public static string GetUserKey(string id, string password)
		{
			return MockAuthServer.Md5Sum(id + ":km:" + password);
		}

		private static string Md5Sum(string strToEncrypt)
		{
			UTF8Encoding ue = new UTF8Encoding();
			byte[] bytes = ue.GetBytes(strToEncrypt);

			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);

			string hashString = "";

			for (int i = 0; i < hashBytes.Length; i++)
			{
				// Convert.ToString with base 16 drops a leading zero, so PadLeft keeps two digits
				// per byte: 0x0a gives a, which is padded to 0a.
				hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
			}

			return hashString.PadLeft(32, '0');
		}
	}
}
