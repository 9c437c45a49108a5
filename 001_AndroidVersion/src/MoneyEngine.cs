/*
 * Decides when to show an interstitial ad and shows it through a single
 * IronSourceFullscreenBanner. The last-show time and a request counter are persisted through
 * PCLSaver, so the pacing carries over between runs. Start must run before ShowTime, which
 * dereferences the banner.
 */
using System;
using Android.Media;
using Android.Util;
using AndroidX.Fragment.App;
using Melvibex.PCLController;
using PCLDoki;

namespace AndroidVersion
{
    using System.Threading.Tasks;
    using Android.OS;
    using Xamarin.Essentials;

    public static class MoneyEngine
    {
        static DateTime lastAdTime = DateTime.MinValue;
        /// <summary>
        /// On first read it loads the stored time, with now as the default, and saves it, so a
        /// first run starts its cooldown immediately.
        /// </summary>
        static DateTime LastAdTime {
            get
            {
                if (lastAdTime == DateTime.MinValue)
                {
                    lastAdTime = PCLSaver.LoadObject<DateTime>(DokiKeyNames.AdTimer, DateTime.Now);
                    PCLSaver.SaveObject(DokiKeyNames.AdTimer, lastAdTime);
                }
                return lastAdTime;
            }
            set
            {
                lastAdTime = value;
                PCLSaver.SaveObject(DokiKeyNames.AdTimer, lastAdTime);
            }
        }

        static int adCounter = PCLSaver.LoadObject<int>(DokiKeyNames.AdCounter, 0);
        static int AdCounter
        {
            get {
                return adCounter;
            }
            set
            {
                adCounter = value;
                PCLSaver.SaveObject(DokiKeyNames.AdCounter, adCounter);
            }
        }

        /// <summary>
        /// Reading this property has a side effect. While the counter is below 3, each read
        /// increments it and returns false. Example: starting from 0, three reads return false and
        /// leave the counter at 3. After that, a read returns true only once more than 30 minutes
        /// have passed since LastAdTime.
        /// </summary>
        static bool TimeToMoney { 
            get
            {
                if (AdCounter < 3)
                {
                    AdCounter++;
                    return false;
                }

                // interstitial cooldown time
                if ((DateTime.Now - LastAdTime).TotalMinutes > 30)
                    return true;

                return false;
            }
        }

        static IFullscreenBanner ironSource;

        public static void Start()
        {  
            if (ironSource == null)
            {
                ironSource = new IronSourceFullscreenBanner();
                ironSource.Start();
                ironSource.TryReload();
            }
        }

        public static async Task ShowTime()
        {
            // A reload is requested on every call, even when no ad will be shown.
            ironSource.TryReload();

            if (!TimeToMoney)
                return;

            if (ironSource.Ready()) {
                await ironSource.ShowTime();
                // Pacing restarts only after an actual show; when no ad was ready, the counter
                // keeps its value and the next call checks the cooldown again.
                LastAdTime = DateTime.Now;
                AdCounter = 0;
            }
        }


    }
}
