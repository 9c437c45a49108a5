/*
 * Checks a SafetyNet attestation JSON payload against this app and the request that produced it.
 */
using System;
using Android.App;
using Android.Gms.Tasks;
using Android.Util;
using Melvibex.PCLController;
using Xamarin.Essentials;

namespace AndroidVersion
{
    public static class SafetyNetChecker
    {
        /// <summary>
        /// Returns true only if every check passes, in this order: the CTS profile matches, and the
        /// package name equals this app's. The server timestamp must be no more than 120 seconds
        /// after requestTime. The nonce must equal the Base64 form of sentNonce.
        /// </summary>
        static bool VerifyAttestResponse(string data, byte[] sentNonce, DateTimeOffset requestTime)
        {
            var result = JsonHelper.ToJsonObject<SafetyNetResult>(data);

            if (!result.ctsProfileMatch)
            {
                return false;
            }

            if (Application.Context.PackageName != result.apkPackageName)
            {
                return false;
            }

            var timestamp = DateTimeOffset.FromUnixTimeMilliseconds(result.timestampMs);
            var difference = (timestamp - requestTime).TotalSeconds;

            if (difference > 2 * 60)//2 mins
            {
                return false;
            }

            var nonce = System.Convert.ToBase64String(sentNonce);
            if (!result.nonce.Equals(nonce))
            {
                return false;
            }

            return true;
        }

        public class SafetyNetResult
        {
            public string nonce;
            public long timestampMs;
            public string apkPackageName;
            public string[] apkCertificateDigestSha256;
            public string apkDigestSha256;
            public bool ctsProfileMatch;
        }
    }
}
