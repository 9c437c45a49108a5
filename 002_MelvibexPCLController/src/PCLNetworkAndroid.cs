/*
 * Reports Android connectivity through Xamarin.Essentials and sets DNS caching through
 * ServicePointManager. GetNetworkStatus classifies the connection from the reported access level
 * and connection profiles, and GetReachability builds on it by probing a fixed web host, blocking
 * until that probe ends.
 */
namespace Melvibex.PCLController
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.Net;
    using Xamarin.Essentials;
    using NetConnectivity = Xamarin.Essentials.Connectivity;

    public class PCLNetworkAndroid : IPCLNetwork
    {
        private const string HostName = "https://www.bing.com";

        public void DefaultDnsCache()
        {
            // Cached DNS results are refreshed after 120000 ms, which is two minutes.
            System.Net.ServicePointManager.DnsRefreshTimeout = 120000;
        }

        public void FlushDnsCache()
        {
            // A zero timeout makes cached DNS entries expire at once, so later requests resolve
            // host names again.
            System.Net.ServicePointManager.DnsRefreshTimeout = 0;
        }

        public NetworkStatus GetNetworkStatus()
        {
            // Any internet profile other than WiFi, including ethernet, counts as carrier data.
            if (NetConnectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                var networkState = NetConnectivity.ConnectionProfiles;
                if (networkState.Contains(Xamarin.Essentials.ConnectionProfile.WiFi))
                {
                    return NetworkStatus.ReachableViaWiFiNetwork;
                }
                else
                {
                    return NetworkStatus.ReachableViaCarrierDataNetwork;
                }
            }

            return NetworkStatus.NotReachable;
        }

        public NetworkStatus GetReachability()
        {
            NetworkStatus result = GetNetworkStatus();

            // Only a connection the platform already reports as usable is probed.
            if (result == NetworkStatus.NotReachable)
            {
                return result;
            }

            Task<bool> task = Task.Run(() =>
            {
                return PCLNetwork.CheckHostAsync(HostName, 3000);
            });

            try
            {
                // Wait blocks the calling thread for the whole probe, which runs on the thread
                // pool.
                task.Wait();
                if (task.IsFaulted || task.IsCanceled || !task.Result)
                {
                    result = NetworkStatus.NotReachable;
                }
            }
            catch (Exception e)
            {
                // Wait rethrows a faulted probe as an exception, which is logged and also counts
                // as not reachable.
                PCLLogger.WriteLog(e.ToString());
                result = NetworkStatus.NotReachable;
            }

            return result;
        }
    }
}
