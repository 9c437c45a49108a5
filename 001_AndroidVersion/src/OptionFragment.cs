/*
 * Builds the settings screen as one list of option cells. InitAdapter fills an OptionAdapter with
 * headers, buttons, check boxes, image cells and sub-text cells; each cell pairs a localized label
 * with a getter for its current value and a click action. OnInitView binds that adapter to the
 * ListView and sends every item click through OnItemClick. The country, language, gender and
 * privacy screens are started with one shared request code, and a successful result redraws the
 * list so the getters show the new values. Account linking goes through an action sheet to Google
 * or Facebook login, and both logins are cancelled in OnDestroy.
 */
#nullable enable
using System;
using Android.App;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Melvibex.PCLController;
using PCLDoki;

namespace AndroidVersion
{
    public class OptionFragment : DokiFragment
    {
        /// <summary>
        /// Filled only by InitAdapter, which OnInitView runs before binding the list; OnItemClick
        /// reads cells back from it by list position.
        /// </summary>
        private OptionAdapter adapter = new OptionAdapter(null);
        private ListView? listView;

        protected override int ContentLayout => Resource.Layout.option_fragment;
        protected override string NavigationTitle => PCLLocal.GetString("DDPS2_Option");

        /// <summary>
        /// Flips the stored flag and vibrates once only when the new value is on; turning it off is
        /// silent.
        /// </summary>
        private void ToggleVibrate()
        {
            DokiOption.Vibrate = !DokiOption.Vibrate;
            if (DokiOption.Vibrate)
            {
                SoundPlayer.Vibrate();
            }
        }

        /// <summary>
        /// Like ToggleVibrate: the "new" sound plays only when the option has just been switched
        /// on.
        /// </summary>
        private void ToggleSound()
        {
            DokiOption.Sound = !DokiOption.Sound;
            if (DokiOption.Sound)
            {
                SoundPlayer.Play("new");
            }
        }
        
        /// <summary>
        /// The order of the Add calls is the order the rows appear in. Getters such as () =&gt;
        /// DokiOption.Sound are read each time a row is drawn, so a redraw after a click is enough
        /// to show the flipped value.
        /// </summary>
        private void InitAdapter()
        {
            // This header shows the version string itself rather than a localization key.
            var headerA = new OptionCellMetaData { Type = OptionCellType.Header, Text = DokiController.VersionString };
            adapter.Add(headerA);
            adapter.AddButton("DDPS2_Option_Friend", TellAFriend);
            adapter.AddButton("DDPS2_Option_Rate", Rate);
            adapter.AddButton("DDPS2_Option_Contact", Contact);
            adapter.AddButton("DDPS2_PrivacyPolicy", PrivacyClicked);

            adapter.AddHeader("DDPS2_Option_Alarm");
            adapter.AddChecker("DDPS2_Option_AlarmSound", () => DokiOption.Sound, ToggleSound);
            adapter.AddChecker("DDPS2_Option_AlarmVibrate", () => DokiOption.Vibrate, ToggleVibrate);

            adapter.AddHeader("DDPS2_Option");
            adapter.AddImage("DDPS2_Option_Gender", CurrentGenderImage, GenderSelect);
            adapter.AddImage("DDPS2_Option_Country", CurrentFlagImage, CountrySelect);
            adapter.AddSubText("DDPS2_Option_Language", CurrentLanguage, LanguageSelect);
            adapter.AddSubText("DDPS2_Option_Time", CurrentTimeOption, ToggleTimeOption);
            adapter.AddButton("DDPS2_Option_ClearCache", ClearCache);
            
            adapter.AddHeader("DDPS2_Option_Paging");
            // These only flip the stored flags; ReadPostFragment reads Swipe and Pagebar when it
            // sets up its list and page bar.
            adapter.AddChecker("DDPS2_Option_PagingSwipe", () => DokiOption.Swipe, () => { DokiOption.Swipe = !DokiOption.Swipe; });
            adapter.AddChecker("DDPS2_Option_PagingToolbar", () => DokiOption.Pagebar, () => { DokiOption.Pagebar = !DokiOption.Pagebar; });

            adapter.AddHeader("DDPS2_Option_Account");
            adapter.AddSubText("DDPS2_Option_AccountLink", LinkedAccount, AccountClicked);
            adapter.AddButton("DDPS2_Option_AccountDelete", DeleteUser);

            adapter.AddHeader("DDPS2_Option_RecommendApp");
            adapter.AddSubText("DDPS2_Option_AirComix", () => PCLLocal.GetString("DDPS2_AirComix"), AirComixClicked);
        }

        /// <summary>
        /// The adapter must be filled before it is assigned, and the layout is expected to contain
        /// listView, which the null-forgiving operator asserts.
        /// </summary>
        protected override void OnInitView(Android.OS.Bundle savedInstanceState)
        {
            InitAdapter();

            listView = View?.FindViewById<ListView>(Resource.Id.listView);
            listView!.Adapter = adapter;
            listView.ItemClick += (sender, e) => OnItemClick(e.Position);
        }

        /// <summary>
        /// Clearing runs on a thread-pool task so the UI thread can keep showing the waiting
        /// indicator; a "No" answer leaves the cache untouched.
        /// </summary>
        private async void ClearCache()
        {
            if (await controller.ShowLocalizedMessageBox("DDPS2_Option_ClearCacheConfirm", DialogButtons.YesNo) == DialogResult.Yes)
            {
                controller.ShowWaiting();
                await System.Threading.Tasks.Task.Run(() =>
                {
                    DokiPath.ClearCache();
                });
                controller.HideWaiting();
            }
        }

        private void AirComixClicked()
        {
            controller.Browse("market://details?id=com.melvibex.aircomix");
        }

        private void OtakusRoomClicked()
        {
            controller.Browse("market://details?id=com.melvibex.otakusroom");
        }

        private void PrivacyClicked()
        {
            var intent = new Android.Content.Intent(Activity, typeof(AgreeActivity));
            // RequestCode.Option is shared with the country, language and gender pickers;
            // OnActivityResult only redraws the list for it.
            StartActivityForResult(intent, RequestCode.Option);
        }

        private void OnItemClick(int position)
        {
            // Header cells have no Click and are ignored.
            var cellMeta = adapter[position];
            if (cellMeta.Click != null)
            {
                cellMeta.Click();
                // A checker's action only flips a flag, so the list is redrawn here. Other cells
                // either redraw themselves (ToggleTimeOption) or are redrawn when their picker
                // returns.
                if (cellMeta.Type == OptionCellType.Checker)
                {
                    adapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Returns a preview of the chosen time style. With SimpleTime it is the localized
        /// "minsago" text for 5. Otherwise it is the current local time with the year padded to
        /// four digits and the other parts to two, so month 3 and minute 5 appear as 03 and 05.
        /// </summary>
        private string CurrentTimeOption()
        {
            if (DokiOption.SimpleTime)
            {
                return PCLLocal.GetString("minsago_format", 5);
            }
            var now = DateTime.Now;
            return string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}", now.Year, now.Month, now.Day, now.Hour, now.Minute);
        }

        private void ToggleTimeOption()
        {
            DokiOption.SimpleTime = !DokiOption.SimpleTime;
            // Redraws itself, because OnItemClick redraws only checker cells.
            adapter.NotifyDataSetChanged();
        }

        private string CurrentLanguage()
        {
            return PCLLocal.GetString("DDPS2_CurrentLanguage");
        }

        private int CurrentFlagImage()
        {
            return UIHelper.FlagResource(DokiOption.Locale);
        }

        private int CurrentGenderImage()
        {
            // Gender 1 selects the male picture; any other value, unset included, selects the
            // female one.
            return DokiOption.Gender == 1 ? Resource.Drawable.option_male : Resource.Drawable.option_female;
        }
        
        private string LinkedAccount()
        {
            // Shows the linked account name when there is one, otherwise the localized prompt to
            // log in.
            return DokiOption.HasLinkedAccount ? DokiOption.LinkedAccount : PCLLocal.GetString("DDPS2_Option_AccountLogin");
        }

        /// <summary>
        /// Cancelled pickers leave the list as it is.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Android.Content.Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode != (int)Result.Ok)
            {
                return;
            }

            switch (requestCode)
            {
                // Any of the four screens sharing this code ends here, so the whole list is
                // redrawn rather than a single row.
                case RequestCode.Option:
                    adapter.NotifyDataSetChanged();
                    break;
            }
        }

        /// <summary>
        /// The hosting activity is closed only when deletion reports success.
        /// </summary>
        private async void DeleteUser()
        {
            if (await DokiController.DeleteUser(controller))
            {
                controller.Finish();
            }
        }
        
        private void Contact()
        {
            controller.StartActivity(typeof(ContactActivity));
        }
        
        private void CountrySelect()
        {
            var intent = new Android.Content.Intent(Activity, typeof(CountryActivity));
            StartActivityForResult(intent, RequestCode.Option);
        }

        private void LanguageSelect()
        {
            var intent = new Android.Content.Intent(Activity, typeof(LanguageActivity));
            StartActivityForResult(intent, RequestCode.Option);
        }

        private void GenderSelect()
        {
            var intent = new Android.Content.Intent(Activity, typeof(GenderActivity));
            StartActivityForResult(intent, RequestCode.Option);
        }

        private void AccountClicked()
        {
            // No title; each of the two localized choices starts its own login path.
            controller.ShowLocalizedActionSheet(null, "DDPS2_Option_AccountFacebook", new Action(FacebookClicked), "DDPS2_Option_AccountGoogle", new Action(GoogleClicked));
        }

        private void GoogleClicked()
        {
            // The account check runs first, and the login screen opens only if it passes. The list
            // is redrawn after the check whatever its result.
            PCLNetwork.SupressWarning(controller.SafeButtonHandlerAsync(async () =>
            {
                if (await DokiController.CheckAccount(controller))
                {
                    GoogleLogin.ShowLogin(controller, AfterGoogleLogin);
                }

                adapter.NotifyDataSetChanged();
            }));
        }

        /// <summary>
        /// Receives the login result, possibly null, and hands it to registration; success redraws
        /// the account row, failure shows a retry message.
        /// </summary>
        private void AfterGoogleLogin(string? callback)
        {
            PCLNetwork.SupressWarning(controller.SafeButtonHandlerAsync(async () =>
            {
                if (await DokiController.RegisterGoogle(controller, callback))
                {
                    adapter.NotifyDataSetChanged();
                }
                else
                {
                    await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry");
                }
            }));
        }

        private void AfterFacebookLogin(string? callback)
        {
            // Mirrors AfterGoogleLogin for the Facebook result.
            PCLNetwork.SupressWarning(controller.SafeButtonHandlerAsync(async () =>
            {
                if (await DokiController.RegisterFacebook(controller, callback))
                {
                    adapter.NotifyDataSetChanged();
                }
                else
                {
                    await controller.ShowLocalizedMessageBox("DDPS2_ErrorRetry");
                }
            }));
        }
        
        private void FacebookClicked()
        {
            // Same flow as GoogleClicked, but through the Facebook login.
            PCLNetwork.SupressWarning(controller.SafeButtonHandlerAsync(async () =>
            {
                if (await DokiController.CheckAccount(controller))
                {
                    FacebookLogin.ShowLogin(controller, AfterFacebookLogin);
                }

                adapter.NotifyDataSetChanged();
            }));
        }

        /// <summary>
        /// Shares the localized recommendation as plain text through the system chooser, whose
        /// title is a fixed English string.
        /// </summary>
        private void TellAFriend()
        {
            var shareIntent = new Android.Content.Intent(Android.Content.Intent.ActionSend);
            shareIntent.SetType("text/plain");
            shareIntent.PutExtra(Android.Content.Intent.ExtraText, PCLLocal.GetString("DDPS2_Recommend"));
            StartActivity(Android.Content.Intent.CreateChooser(shareIntent, "Share Via..."));
        }

        private void Rate()
        {
            controller.Browse("market://details?id=com.welrelio.dokidokipostbox");
        }
        
        public void NavigationBarClicked()
        {
            // Post defers the jump to the first row until pending layout work has run; before
            // OnInitView sets listView this does nothing.
            listView?.Post(() => listView.SetSelection(0));
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Any Google or Facebook login still pending is cancelled once the base teardown is
            // done.
            GoogleLogin.Cancel();
            FacebookLogin.Cancel();
        }

        /// <summary>
        /// Redraws the list whatever result object is passed.
        /// </summary>
        public void OnActivityResult(Java.Lang.Object result)
        {
            adapter.NotifyDataSetChanged();
        }
    }
}
