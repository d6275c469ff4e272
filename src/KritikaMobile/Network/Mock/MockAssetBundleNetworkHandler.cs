/*
 * Declines every asset bundle request: Handle returns false for any URL and never calls
 * onResponse.
 */
using System.Collections;
namespace KritikaMobile.Network.Mock
{
	public class MockAssetBundleNetworkHandler
	{
		public bool Handle(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			return false;
		}
	}
}
