/*
 * Two invisible entry points that receive login redirects: the custom-scheme one passes the URI to
 * GoogleLogin, and the https app-link one passes it to FacebookLogin. When the handler accepts the
 * URI, MainActivity is started as a new task with ClearTop if an access token exists, otherwise
 * NewOrLoginActivity. In every case the dummy activity finishes at once.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;

using Melvibex.PCLController;

using PCLDoki;

namespace AndroidVersion
{
    [Activity(Exported = true, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    [IntentFilter(new string[] { "android.intent.action.VIEW" },
            Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
            DataScheme = "com.welrelio.dokidokipostbox")]
    public class DeepLinkDummyActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var uri = Intent?.Data;
            if (uri != null)
            {
                // The target is chosen before the login handler runs, so the token state from
                // before this callback decides it.
                var activityType = DokiController.HasAccessToken ? typeof(MainActivity) : typeof(NewOrLoginActivity);
                if (GoogleLogin.AfterGoogleLogin(uri.ToString()))
                {
                    var intent = new Intent(this, activityType);
                    // NewTask lets the screen start from this single-instance entry point, and
                    // ClearTop removes screens above an existing instance of the target.
                    intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(intent);
                }
            }

            Finish();
        }
    }

    // App links
    [Activity(Exported = true, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    [IntentFilter(new string[] { "android.intent.action.VIEW" },
            Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
            DataScheme = "https",
            DataHost = "com.welrelio.dokidokipostbox")]
    public class DeepLinkDummyActivity2 : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var uri = Intent?.Data;
            if (uri != null)
            {
                // Same choice as the custom-scheme activity, made before FacebookLogin processes
                // the URI.
                var activityType = DokiController.HasAccessToken ? typeof(MainActivity) : typeof(NewOrLoginActivity);
                if (FacebookLogin.AfterFacebookLogin(uri.ToString()))
                {
                    var intent = new Intent(this, activityType);
                    intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(intent);
                }
            }

            Finish();
        }
    }
}
