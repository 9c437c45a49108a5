/*
 * Supplies the Android side of two platform interfaces: device facts read from Android settings,
 * display metrics and the current UI culture, and cryptographic helpers built on .NET AES
 * (Rijndael), PBKDF2, MD5 and RSA. Encrypt and Decrypt share a binary layout in which the 16-byte
 * IV comes before the ciphertext, while Encrypt2 and Decrypt2 share a text layout in which a
 * 24-character Base64 IV comes before the Base64 ciphertext. Most crypto methods catch every
 * exception and return null, so callers must check for null.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Xamarin.Essentials;
using System.IO;

namespace Melvibex.PCLController {
    public class PCLDeviceAndroid : IPCLDevice {
        public bool IsPad () {
            try {
                var metrics = Application.Context.Resources.DisplayMetrics;
                float widthInInches = metrics.WidthPixels / metrics.Xdpi;
                float heightInInches = metrics.HeightPixels / metrics.Ydpi;
                // The physical diagonal in inches decides the result. For example, 1080x1920
                // pixels at 420 dpi gives 2.57 and 4.57 inches, a diagonal of about 5.2, so this
                // returns false. 1600x2560 pixels at 213 dpi gives about 14.2, so it returns true.
                return Math.Sqrt (Math.Pow (widthInInches, 2) + Math.Pow (heightInInches, 2)) >= 6.0;
            } catch (Exception) {
                return false;
            }
        }

        public string GetLanguage () {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }


        public string GetDeviceLanguage () {
            return GetLanguage ();
        }

        public string GetLocale () {
            return CultureInfo.CurrentUICulture.Name;
        }

        public string GetCountry () {
            try {
                // Any failure to build a region from the locale name falls back to the fixed code
                // below.
                return new RegionInfo (GetLocale ()).TwoLetterISORegionName;
            } catch (Exception) {
                return "un_kn";
            }
        }

        public string GetClientVersionName () {
            return VersionTracking.CurrentVersion;
        }

        public int GetClientVersionNumber () {
            // Int32.Parse throws FormatException when the build string is not an integer; nothing
            // here catches it.
            return Int32.Parse (VersionTracking.CurrentBuild);
        }

        public string GetModelName () {
            return Build.Model;
        }

        public int GetOSType () {
            return (int)OSType.Android;
        }

        public string GetAndroidId () {
            return Settings.Secure.GetString (Application.Context.ContentResolver, "android_id");
        }

        public string GetOSVersion () {
            return Build.VERSION.Release;
        }

        public string GetPackageName () {
            return Application.Context.PackageName;
        }

        public DeviceOrientations GetOrientation () {
            var orientation = Application.Context.GetSystemService (Context.WindowService).JavaCast<IWindowManager> ().DefaultDisplay.Rotation;
            // Only the 90 and 270 degree rotations count as landscape; 0 and 180 map to Portrait.
            if (orientation == SurfaceOrientation.Rotation90 || orientation == SurfaceOrientation.Rotation270) {
                return DeviceOrientations.Landscape;
            } else {
                return DeviceOrientations.Portrait;
            }
        }

        public ulong GetFreeSpace() {
            return (ulong)Application.Context.FilesDir.FreeSpace;
        }

        /// <summary>
        /// The signal names match the activity's public KeepScreenOn and ClearKeepScreenOn methods,
        /// which its signal receiver invokes by name.
        /// </summary>
        public void PreventSleepMode (bool turnOn) {
            if (turnOn) {
                PCLUtil.SendSignal ("KeepScreenOn");
            } else {
                PCLUtil.SendSignal ("ClearKeepScreenOn");
            }
        }
    }

    public class PCLCryptoAndroid : IPCLCrypto {
        // placeholder salt; set the application's own value
        byte[] pepper = { 0, 0, 0, 0, 0, 0, 0, 0 };
        MD5 md5 = System.Security.Cryptography.MD5.Create ();

        /// <summary>
        /// The salt is fixed, so the same password and key length always give the same key bytes.
        /// </summary>
        public byte[] GenerateKey (string password, int keyLength) {
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes (password, pepper)) {
                return key.GetBytes (keyLength);
            }
        }

        public byte[] Encrypt (byte[] binary, byte[] key) {
            if (binary == null || binary.Length == 0) return null;
            try {
                using (RijndaelManaged crypt = new RijndaelManaged ()) {
                    crypt.Key = key;
                    // The extra 32 bytes of capacity cover the 16-byte IV plus up to one 16-byte
                    // block of PKCS7 padding. A 10-byte input, for example, yields 16 + 16 = 32
                    // bytes.
                    using (var memoryStream = new MemoryStream (binary.Length + 32)) {
                        // A freshly generated IV is written ahead of the ciphertext so Decrypt can
                        // read it back from the first 16 bytes.
                        memoryStream.Write (crypt.IV, 0, crypt.IV.Length);
                        using (var cryptoStream = new CryptoStream (memoryStream, crypt.CreateEncryptor (), CryptoStreamMode.Write)) {
                            cryptoStream.Write (binary, 0, binary.Length);
                        }
                        // This runs only after the CryptoStream has been disposed, because
                        // disposing it writes the final padded block.
                        return memoryStream.ToArray ();
                    }
                }
            } catch (Exception) {
                return null;
            }
        }

        public byte[] Decrypt (MemoryStream inputStream, byte[] key) {
            // The minimum of 20 bytes is 16 for the IV plus at least some ciphertext; shorter
            // input returns null without decrypting.
            if (inputStream == null || inputStream.Length < 16 + 4) return null;
            try {
                inputStream.Seek (0, SeekOrigin.Begin);
                byte[] iv = new byte[16];
                // After reading the IV, the stream sits at offset 16, so the CryptoStream below
                // reads only the ciphertext.
                inputStream.Read (iv, 0, 16);
                using (RijndaelManaged crypt = new RijndaelManaged ()) {
                    crypt.Key = key;
                    crypt.IV = iv;
                    using (var memoryStream = new MemoryStream ((int)inputStream.Length)) {
                        using (var cryptoStream = new CryptoStream (inputStream, crypt.CreateDecryptor (),
                            CryptoStreamMode.Read)) {
                            cryptoStream.CopyTo (memoryStream);
                        }
                        return memoryStream.ToArray ();
                    }
                }
            } catch (Exception) {
                // A wrong key usually surfaces as a padding error during CopyTo and ends up here
                // as null.
                return null;
            }
        }


        /// <summary>
        /// The result is the 32-character uppercase hex form of the digest; non-ASCII characters
        /// are encoded as '?' before hashing.
        /// </summary>
        public string MD5Hash (string input) {
            byte[] data = Encoding.ASCII.GetBytes (input);
            byte[] hash = md5.ComputeHash (data);
            StringBuilder sb = new StringBuilder ();

            foreach (byte n in hash)
                sb.Append (n.ToString ("X2"));

            return sb.ToString ();
        }

        /// <summary>
        /// A default RijndaelManaged uses a 256-bit key, so this returns 32 random bytes.
        /// </summary>
        public byte[] GenerateRandomKey() {
            using (RijndaelManaged crypt = new RijndaelManaged ()) {
                crypt.GenerateKey ();
                return crypt.Key;
            }
        }

        public byte[] PublicEncrypt(byte[] data , string xmlKey) {
            try {
                byte[] encryptedData;
                using (var rsa = new RSACryptoServiceProvider (1024)) {
                    // FromXmlString replaces the generated 1024-bit key with the supplied one;
                    // passing true to Encrypt selects OAEP padding.
                    rsa.FromXmlString (xmlKey);
                    encryptedData = rsa.Encrypt (data, true);
                }
                return encryptedData;
            } catch (Exception exp) {
                PCLLogger.WriteLog (exp.ToString ());
                return null;
            }
        }

        public string Encrypt2(string clearText , byte[] key) {
            if (string.IsNullOrEmpty(clearText)) return null;
            try {
                using (RijndaelManaged crypt = new RijndaelManaged ()) {
                    crypt.Key = key;
                    using (var memoryStream = new MemoryStream ()) {
                        using (var cryptoStream = new CryptoStream (memoryStream, crypt.CreateEncryptor (), CryptoStreamMode.Write)) {
                            using (StreamWriter writer = new StreamWriter (cryptoStream, Encoding.UTF8)) {
                                writer.Write (clearText);
                            }
                        }
                        // A 16-byte IV is always exactly 24 Base64 characters, padding included,
                        // which is what lets Decrypt2 split at a fixed offset. The writer must be
                        // disposed first so that the text and the final block are flushed.
                        return string.Format ("{0}{1}" ,Convert.ToBase64String(crypt.IV) , Convert.ToBase64String(memoryStream.ToArray()));
                    }
                }
            } catch (Exception) {
                return null;
            }
        }

        public string Decrypt2(string cipherText , byte[] key) {
            if (string.IsNullOrEmpty(cipherText)) return null;
            try {
                // The first 24 characters are the IV written by Encrypt2; input shorter than that
                // throws inside the try block and returns null.
                var iv = Convert.FromBase64String(cipherText.Substring(0 , 24));
                var encrypted = Convert.FromBase64String(cipherText.Substring(24));
                using (RijndaelManaged crypt = new RijndaelManaged ()) {
                    crypt.Key = key;
                    crypt.IV = iv;
                    using (var memoryStream = new MemoryStream (encrypted)) {
                        using (var cryptoStream = new CryptoStream (memoryStream, crypt.CreateDecryptor (), CryptoStreamMode.Read)) {
                            using (StreamReader reader = new StreamReader (cryptoStream, Encoding.UTF8)) {
                                return reader.ReadToEnd ();
                            }
                        }
                    }
                }
            } catch (Exception) {
                return null;
            }
        }
    }
}
