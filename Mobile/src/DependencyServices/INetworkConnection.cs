using System;

namespace Mobile.DependencyServices
{
	public enum NetworkStatus
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaWiFiNetwork,
		ReachableViaOtherNetwork
	}

	/// <summary>
	/// The platform's network state, and a callback run on each change of it.
	/// </summary>
	public interface INetworkConnection
	{
		NetworkStatus InternetConnectionStatus ();

		void SetConnectionChangedEvent (Action function);
	}
}
