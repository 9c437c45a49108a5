/*
 * Lists languages from LanguageAdapter, reusing the country layout. Choosing the current language
 * just closes the screen. Choosing another asks for confirmation; on OK it saves the choice to
 * DokiOption.Language and starts MainActivity with ClearTop and exit=true, and on Cancel the
 * screen stays open.
 */
using System;
using System.Text;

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
    public class LanguageActivity : DokiActivity
    {
        LanguageAdapter adapter = new LanguageAdapter();

		// Life cycle -------------------------------------------
		protected override int ContentLayout => Resource.Layout.country;
        protected override string NavigationTitle => PCLLocal.GetString("DDPS2_Option_Language");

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
            this.SafeButtonHandlerAsync(async () =>
            {
                string language = adapter[position];
                if (language == PCLLocal.CurrentLanguage)
                {
                    Finish();
                    return;
                }

                var result = await this.ShowLocalizedMessageBox("DDPS2_Option_Language_Confirm", DialogButtons.OKCancel);
                if (result == DialogResult.OK)
                {
                    // Only the stored option changes here; OnInitPCL is where DokiOption.Language
                    // is copied into PCLLocal.CurrentLanguage.
                    PCLDoki.DokiOption.Language = language;

                    Intent intent = new Intent(this, typeof(MainActivity));
                    // ClearTop removes the screens above an existing MainActivity, and the boolean
                    // exit extra goes with the intent.
                    intent.SetFlags(ActivityFlags.ClearTop);
                    intent.PutExtra("exit", true);
                    StartActivity(intent);
                }
            });
        }
    }
}
