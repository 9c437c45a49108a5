/*
 * Main menu screen built on DokiFragment. It inflates MainMenu and binds four localized labels.
 * While resumed, it shows a home-board message that changes over time and an inbox badge. OnResume
 * refreshes the badge and starts the home-board cycle. OnPause clears every pending callback on
 * the shared Handler, which stops that cycle. The public DDPS2_ methods open other screens or
 * dialogs through the hosting DokiActivity. PushRefresh lets outside code update the badge after a
 * push.
 */
using System;
using AndroidX.Fragment.App;
using Melvibex.PCLController;
using PCLDoki;
using Melvibex;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Threading.Tasks;

namespace AndroidVersion
{
	public class MainMenuFragment : DokiFragment
	{
		protected override int ContentLayout { get { return Resource.Layout.MainMenu; } }


		protected override void OnInitView(Bundle savedInstanceState) {
			// The app_name text goes into the view with id DDPS2_Postbox, since key and id differ
			// here.
			BindText("app_name", "DDPS2_Postbox");
			BindText("DDPS2_MainMenu_SendLocal");
			BindText("DDPS2_MainMenu_SendWorld");
			BindText("DDPS2_MainMenu_ReadPost");
		}

		public override void OnResume() {
			base.OnResume();
			RefreshCountBadge();
			ShowHomeBoard();
		}

		public override void OnPause() {
			base.OnPause();
			handler.RemoveCallbacksAndMessages(null);
		}

		Handler handler = new Handler();

		/// <summary>
		/// Each call first cancels any pending run, so only one cycle is ever queued. It returns
		/// without rescheduling when the view, the text view or the next item is missing, which
		/// ends the cycle. Otherwise one pass fades out, swaps the text, fades in, waits 3 s and
		/// then sets Selected.
		/// </summary>
		async void ShowHomeBoard() {
			handler.RemoveCallbacksAndMessages(null);

			if (View == null)
				return;
			var homeBoard = View.FindViewById<TextView> (Resource.Id.DDPS2_Text2);
			if (homeBoard == null)
				return;
			var currentItem = DokiHomeBoardCache.GetNextHomeBoard();
			if (currentItem == null)
				return;
			
			// The next run is queued before the animations, so passes start 27 s apart no matter
			// how long the fades take.
			handler.PostDelayed (ShowHomeBoard, 27 * 1000);
			await UIHelper.Fadeout (homeBoard);
			homeBoard.Selected = false;
			homeBoard.Text = DokiController.GetLocalizedString (currentItem.Title);
			await UIHelper.Fadein (homeBoard);
			await Task.Delay (3 * 1000);
			homeBoard.Selected = true;

		}

		void RefreshCountBadge() {
			if (View == null)
				return;
			var badgeView = View.FindViewById<TextView>(Resource.Id.DDPS2_Text3);
			if (badgeView == null)
				return;
			// A received push takes priority and shows "NEW". Otherwise the inbox count is shown,
			// and the badge is hidden when that count is 0.
			if (DokiController.PushReceived) {
				badgeView.Visibility = ViewStates.Visible;
				badgeView.Text = "NEW";
			} else {
				var inboxCount = DokiInbox.Count;
				badgeView.Visibility = inboxCount == 0 ? ViewStates.Gone : ViewStates.Visible;
				badgeView.Text = inboxCount.ToString();	
			}
		}

	
		public void DDPS2_Setting() {
			controller.ReplaceFragment(typeof(OptionFragment));
		}

		public void DDPS2_MainMenu_SendWorld() {
			controller.StartActivity(typeof(WriteActivity), "target", "world");
		}

		public void DDPS2_MainMenu_SendLocal() {
			controller.StartActivity(typeof(WriteActivity), "target", "local");
		}

		/// <summary>
		/// Waits for SyncFirstThread to return a message number, then opens ReadPostFragment with
		/// it.
		/// </summary>
		public async Task DDPS2_MainMenu_ReadPost() {
			var messageNo = await DokiController.SyncFirstThread(controller);
			
			controller.ReplaceFragment(typeof(ReadPostFragment), DokiKeyNames.MessageNo, messageNo);
		}

		/// <summary>
		/// Does nothing when there is no current home board. A non-empty localized Content replaces
		/// the Title as the dialog text. With a non-empty link, an OK/Cancel box is shown and OK
		/// opens the link; otherwise a plain message box is shown.
		/// </summary>
		public async Task DDPS2_HomeBoard() {
			var homeBoard = PCLDoki.DokiHomeBoardCache.CurrentHomeBoard;
			if (homeBoard != null) {
				var title = PCLDoki.DokiController.GetLocalizedString(homeBoard.Title);
				if (homeBoard.Content != null) {
					var content = PCLDoki.DokiController.GetLocalizedString(homeBoard.Content);
					if (!string.IsNullOrEmpty(content))
						title = content;
				}

				string link = null;
				if (homeBoard.Link != null) {
					link = PCLDoki.DokiController.GetLocalizedString(homeBoard.Link);
				}
				if (string.IsNullOrEmpty(link)) {
					await controller.ShowMessageBox(title);
				} else {
					var dr = await controller.ShowMessageBox(title, DialogButtons.OKCancel);
					if (dr == DialogResult.OK)
						controller.Browse(link);
				}
			}
		}

		public void PushRefresh() {
			RefreshCountBadge();
		}

	}
}
