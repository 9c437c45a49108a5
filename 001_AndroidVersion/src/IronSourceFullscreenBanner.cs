/*
 * Wraps the interstitial ad SDK behind IFullscreenBanner, turning its listener callbacks into a
 * ready flag, a reload throttle and a Task per show. Start must register this object as the
 * listener before callbacks can arrive. ShowTime's task completes true when the ad closes and
 * false when showing fails.
 */
using System;
using System.Threading.Tasks;
using Melvibex.PCLController;
using Com.Ironsource.Mediationsdk;
using Com.Ironsource.Mediationsdk.Adunit.Adapter.Utility;
using Com.Ironsource.Mediationsdk.Logger;
using Com.Ironsource.Mediationsdk.Sdk;
using Xamarin.Essentials;

namespace AndroidVersion
{
    public class IronSourceFullscreenBanner : Java.Lang.Object, IFullscreenBanner, ILevelPlayInterstitialListener
    {
        double ReloadTimeout = 30;
        DateTime reloadAfter = DateTime.MinValue;

        bool ready;

        public bool Ready()
        {
            return ready;
        }

        /// <summary>
        /// Replaced on every ShowTime; callbacks complete whichever show is current, and
        /// TrySetResult ignores repeated completions.
        /// </summary>
        TaskCompletionSource<bool> tcs;

        public Task<bool> ShowTime()
        {
            ready = false;
            tcs = new TaskCompletionSource<bool>();
            try
            {
                IronSource.ShowInterstitial();
            }
            catch (Exception e)
            {
                tcs?.TrySetResult(false);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Does nothing while an ad is ready; otherwise loads at most once per ReloadTimeout
        /// seconds unless forced. Example: a call at t=0 loads and sets reloadAfter to t=30, so an
        /// unforced call at t=10 does nothing.
        /// </summary>
        public void TryReload(bool force = false)
        {
            if (ready)
                return;

            var now = DateTime.Now;
            if (force ||  now > reloadAfter)
            {
                reloadAfter = now.AddSeconds(ReloadTimeout);
                try
                {
                    IronSource.LoadInterstitial();
                }
                catch (Exception e)
                {
                }
            }
        }

        public void Start()
        {
            IronSource.SetLevelPlayInterstitialListener(this);
        }
        public void OnAdClicked(AdInfo adInfo)
        {
        }

        public void OnAdClosed(AdInfo p0)
        {
            tcs?.TrySetResult(true);
        }

        public void OnAdLoadFailed(IronSourceError p0)
        {
            reloadAfter = DateTime.Now.AddSeconds(ReloadTimeout);
        }

        public void OnAdOpened(AdInfo p0)
        {
        }

        public void OnAdReady(AdInfo p0)
        {
            ready = true;
            // Resetting the throttle to now lets the first TryReload after this ad is shown load
            // straight away.
            reloadAfter = DateTime.Now;
        }

        public void OnAdShowFailed(IronSourceError p0, AdInfo p1)
        {
            tcs?.TrySetResult(false);
            TryReload(false);
        }

        public void OnAdShowSucceeded(AdInfo p0)
        {
        }
    }
}
