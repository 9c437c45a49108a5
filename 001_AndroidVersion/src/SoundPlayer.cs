/*
 * Plays short game sound effects from a SoundPool that is loaded once, and triggers device
 * vibration. Loading must run before Play, which looks up IDs in the table that Loading fills.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Media;
using Melvibex.PCLController;
using Xamarin.Essentials;

namespace AndroidVersion
{
    public static class SoundPlayer
    {
        static Dictionary<string, int> idTable;
        static SoundPool soundPool;

        public static void Loading()
        {
            // Runs only once; later calls find the existing pool and keep the IDs already loaded.
            if (soundPool == null)
            {
                idTable = new Dictionary<string, int>();
                var audioAttributes =
                    new AudioAttributes.Builder()
                    .SetUsage(AudioUsageKind.Game)
                    .SetContentType(AudioContentType.Sonification)
                    .Build();
                soundPool =
                    new SoundPool.Builder()
                    .SetAudioAttributes(audioAttributes)
                    .SetMaxStreams(3)
                    .Build();
                var id = soundPool.Load(Application.Context, Resource.Raw.delete, 1);
                idTable["delete"] = id;
                id = soundPool.Load(Application.Context, Resource.Raw.click, 1);
                // The click resource is registered under the name "new"; callers pass these names,
                // not resource IDs.
                idTable["new"] = id;
                id = soundPool.Load(Application.Context, Resource.Raw.send, 1);
                idTable["send"] = id;
            
            }
        }

        public static void Play(string soundName)
        {
            if (!PCLDoki.DokiOption.Sound)
                return;
            var id = 0;
            // Unknown names are ignored; playback uses full volume on both channels, priority 1,
            // no loop and normal rate.
            if (idTable.TryGetValue(soundName, out id))
                soundPool.Play(id, 1, 1, 1, 0, 1);
        }

        public static void Vibrate()
        {
            // Any failure, including unsupported hardware, is swallowed so vibration never
            // interrupts the caller.
            try
            {
                Vibration.Vibrate();
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }
    }
}
