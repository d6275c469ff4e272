/*
 * Derives a bare host name from a server base URL and builds a check URL from that base. Reconnect
 * pacing is delegated to a NetworkDelay. Next, CurrentDelay, IsInDelay and Reset forward to it,
 * and GetIpAddress resolves the host through DNS.
 */
using System;

using System.Net;

public class WWWNetworkReconnector : NetworkReconnector {

	private readonly string testUrl;

	private readonly string hostname;

	private NetworkDelay networkDelay;

	public WWWNetworkReconnector(string _hostname) {
		this.networkDelay = new NetworkDelay();
		this.testUrl = _hostname + "test/l7check";
		if (string.IsNullOrEmpty(_hostname)) {
			this.hostname = string.Empty;
		} else {
			int index = _hostname.IndexOf("://");
			if (index > -1 && _hostname.Length > index) {
				string afterScheme = _hostname.Substring(index + 3);
				index = afterScheme.IndexOf(':');
				if (index == -1) {
					index = afterScheme.IndexOf('/');
				}
				if (index > 0) {
					this.hostname = afterScheme.Substring(0, index);
				} else {
					this.hostname = _hostname;
				}
			} else {
				this.hostname = _hostname;
			}
		}
	}

	private string[] GetIpAddress() {
		string[] result = null;
		try {
			IPAddress[] hostAddresses = Dns.GetHostAddresses(this.hostname);
			if (hostAddresses != null) {
				result = new string[hostAddresses.Length];
				for (int i = 0; i < hostAddresses.Length; i++) {
					result[i] = hostAddresses[i].ToString();
				}
			} else {
				result = new string[1];
				result[0] = "unknown";
			}
		} catch (Exception ex) {
			// Resolution errors come back as a single element holding the exception message
			// instead of an address.
			result = new string[1];
			result[0] = ex.Message;
		}
		return result;
	}

	public bool Next() {
		int currentStep = this.networkDelay.currentStep;
		this.networkDelay.Next();
		// Returns true when the step before advancing was zero or less.
		return currentStep <= 0;
	}

	public long CurrentDelay() {
		return this.networkDelay.CurrentDelay();
	}

	public bool IsInDelay() {
		return this.networkDelay.IsInDelay();
	}

	public void Reset() {
		this.networkDelay.Reset();
	}
}
