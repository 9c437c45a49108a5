/*
 * Lists countries from CountryAdapter. Tapping one sends it with DokiController.ChangeCountry and
 * closes the screen. The caller gets Result.Ok only when the change succeeded.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Melvibex.PCLController;

namespace AndroidVersion
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class CountryActivity : DokiActivity
    {
        CountryAdapter adapter = new CountryAdapter();

		// Life cycle -------------------------------------------
		protected override int ContentLayout => Resource.Layout.country;
        protected override string NavigationTitle => PCLLocal.GetString("DDPS2_Option_Country");

        protected override void OnInitView(Bundle savedInstanceState)
        {
            ListView listView = FindViewById<ListView>(Resource.Id.listView);
            listView.Adapter = adapter;
            listView.ItemClick += (sender, e) =>
            {
                OnItemClick(e.Position);
            };
        }

        private void OnItemClick(int position)
        {
            // Finish runs whether or not the change succeeded, so a failed change reaches the
            // caller as a canceled result.
            SafeButtonHandlerAsync(async () =>
            {
                string country = adapter[position];

                bool result = await PCLDoki.DokiController.ChangeCountry(this, country);
                if (result)
                {
                    SetResult(Result.Ok);
                }

                Finish();
            });
        }

        /// <summary>
        /// Posting delays the jump to the first row until the list has handled its queued work, so
        /// SetSelection(0) takes effect.
        /// </summary>
        public void NavigationBarClicked()
        {
            ListView listView = FindViewById<ListView>(Resource.Id.listView);
            listView.Post(() =>
            {
                listView.SetSelection(0);
            });
        }
    }
}
