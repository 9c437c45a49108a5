/*
 * Declares DNS cache resets and reachability queries answering with NetworkStatus: none, carrier
 * data or Wi-Fi.
 */
namespace Melvibex.PCLController
{
	public enum NetworkStatus
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaWiFiNetwork
	}

	public interface IPCLNetwork
	{
		void DefaultDnsCache();
		void FlushDnsCache();
		NetworkStatus GetNetworkStatus();
		NetworkStatus GetReachability();
	}
}
