/*
 * Runs a Google OAuth authorization-code sign-in in stages. ShowLogin stores a callback and opens
 * the consent page in the controller's browser. When the app later receives a redirect URL,
 * AfterGoogleLogin matches it against the platform redirect scheme, takes its "code" query value
 * and passes it to the stored callback. The caller then trades that code for an access token with
 * GetAccessToken, and may fetch the profile name with GetName. The login URL and the token request
 * build their client ID and redirect URI from the same per-platform properties, as the code
 * exchange requires. Only one login can be pending at a time, because the callback is held in a
 * single static field.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

using Melvibex.PCLController;

namespace PCLDoki
{
    public static class GoogleLogin
    {

        /// <summary>
        /// Chosen on each read from the OS type: iOS gets the iOS ID, and any other OS gets the
        /// Android one.
        /// </summary>
        static string ClientID
        { 
            get 
            {
                if (PCLDevice.GetOSType() == (int)OSType.iOS) 
                {
                    return "YOUR_IOS_CLIENT_ID.apps.googleusercontent.com";
                }
                else 
                {
                    return "YOUR_ANDROID_CLIENT_ID.apps.googleusercontent.com";
                }

            }
        }

        const string AuthorizeUrl = "https://accounts.google.com/o/oauth2/v2/auth";
        const string TokenUrl = "https://www.googleapis.com/oauth2/v4/token";

        /// <summary>
        /// Serves as the redirect URI in both requests, and as the prefix that AfterGoogleLogin
        /// checks incoming URLs against.
        /// </summary>
        static string URLScheme 
        { 
            get 
            {
                if (PCLDevice.GetOSType() == (int)OSType.iOS) 
                {
                    return "com.welrelio.dokidokipostbox:/com.googleusercontent.apps.YOUR_IOS_CLIENT_ID";
                }
                else 
                {
                    return "com.welrelio.dokidokipostbox:";
                }

            }
        }
        static string Scope { get { return "profile"; } } 

        /// <summary>
        /// Each value is escaped separately. response_type=code asks Google to redirect back with a
        /// one-time authorization code rather than a token.
        /// </summary>
        static string LoginUrl
        {
            get
            {
                return $"{AuthorizeUrl}?client_id={Uri.EscapeDataString(ClientID)}" + 
                $"&redirect_uri={Uri.EscapeDataString(URLScheme)}" + 
                $"&scope={Uri.EscapeDataString(Scope)}" + 
                $"&response_type=code";
            }
        }

        /// <summary>
        /// The pending login callback. ShowLogin sets it, and both Cancel and any AfterGoogleLogin
        /// call that gets past its checks clear it.
        /// </summary>
        static Action<string> action;
        /// <summary>
        /// A second call before the redirect arrives replaces the earlier callback, so the first
        /// caller is never notified.
        /// </summary>
        public static void ShowLogin(IPCLController controller, Action<string> afterLogin)
        {
            action = afterLogin;
            controller.Browse(LoginUrl);
        }

        public static void Cancel()
        {
            action = null;
        }

        /// <summary>
        /// Posts the code as form data without a client secret and reads "access_token" from the
        /// JSON reply. The HTTP status is not checked before parsing.
        /// </summary>
        public static async Task<string> GetAccessToken(string code)
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("code", code));
            postData.Add(new KeyValuePair<string, string>("client_id", ClientID));
            postData.Add(new KeyValuePair<string, string>("grant_type", "authorization_code"));
            postData.Add(new KeyValuePair<string, string>("redirect_uri", URLScheme));

            using (var client = new HttpClient())
            using (var contents = new FormUrlEncodedContent(postData))
            using (var response = await client.PostAsync(TokenUrl, contents))
            {
                return JsonHelper.Extract(await response.Content.ReadAsStringAsync(), "access_token");
            }
        }

        /// <summary>
        /// Returns null for a non-success status or any exception, and logs the exception.
        /// </summary>
        public static async Task<string> GetName(string accessToken)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // fields=name limits the userinfo response to the name field.
                    string url = "https://www.googleapis.com/oauth2/v2/userinfo?fields=name";
                    var request = new HttpRequestMessage(HttpMethod.Get, url);
                    request.Headers.Add("Authorization", $"Bearer {accessToken}");

                    using (var response = await client.SendAsync(request))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return JsonHelper.Extract(await response.Content.ReadAsStringAsync(), "name");
                        }
                    }
                }
                catch (Exception e)
                {
                    PCLLogger.WriteLog(e.ToString());
                }

                return null;
            }
        }

        /// <summary>
        /// Returns true when the URL was taken as a login redirect, even if it has no code or
        /// parsing throws. Returns false when no login is pending or the URL lacks the scheme
        /// prefix.
        /// </summary>
        public static bool AfterGoogleLogin(string url)
        {
            if (action == null) return false;
            if (!url.StartsWith(URLScheme)) return false;
            try
            {
                string code = PCLUtil.ParseQueryString(url, "code");

                // A redirect without a code, such as an error reply, ends the login without
                // calling the callback.
                if (!string.IsNullOrWhiteSpace(code))
                {
                    action(code);
                }
                return true;
            }
            catch (Exception) {
                return true;
            }
            finally
            {
                // Runs on every path past the two checks, so each ShowLogin handles at most one
                // redirect.
                action = null;
            }
        }
    }
}
