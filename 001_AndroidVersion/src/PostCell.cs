/*
 * A FrameLayout that inflates the given layout into itself and keeps six of its child views.
 * PostAdapter builds one per message with PostMyCell or PostFriendCell and refills it through the
 * setters on every bind. The setters use the child views without null checks, so both layouts must
 * contain all six ids. Pictures load as a 300×300 ".thm" thumbnail and are handed to
 * UIHelper.Recycle when the cell leaves the window.
 */
using System;
using System.Text;
using Melvibex;
using Melvibex.PCLController;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using AndroidX.Core.App;
using Android.Util;
using Android.OS;
using Android.Gms.Tasks;
using Android.Runtime;
using AndroidX.Preference;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Text;
using Android.Text.Util;
using System.Net.Http;
using Android.Graphics;
using Android.Widget;
using PCLDoki;

namespace AndroidVersion
{
	public class PostCell : FrameLayout {
		ImageView flagView;
		ImageView genderView;
		TextView contentView;
		TextView dateView;
		ImageView pictureView;
		TextView fromView;
		public PostCell(ViewGroup parent, int layoutResource) : base(parent.Context) {
			LayoutInflater inflater = LayoutInflater.From(parent.Context);
			// attachToRoot is true, so the layout's views become children of this cell itself.
			inflater.Inflate(layoutResource, this, true);
			flagView = FindViewById<ImageView>(Resource.Id.flagView);
			genderView = FindViewById<ImageView>(Resource.Id.genderView);
			contentView = FindViewById<TextView>(Resource.Id.contentView);
			dateView = FindViewById<TextView>(Resource.Id.dateView);
			pictureView = FindViewById<ImageView>(Resource.Id.pictureView);
			fromView = FindViewById<TextView>(Resource.Id.fromView);
		}

		public string MessageText {
			get { return contentView.Text;}
			set { contentView.Text = value;}
		}

		public void SetDate(DateTime date) {
			dateView.Text = DokiController.DateText(date);
		}

		public void SetFlag(string locale) {
			int flagResource = UIHelper.FlagResource(locale);
			flagView.SetImageResource(flagResource);
			fromView.Text = DokiController.CountryName(locale);
		}

		/// <summary>
		/// Admin posts replace the gender icon, sender name and flag with fixed resources.
		/// </summary>
		public void FromAdmin() {
			genderView.SetImageResource(Resource.Drawable.icon_alert);
			fromView.Text = PCLLocal.GetString("app_name");
			flagView.SetImageResource(Resource.Drawable.flag_kr);
		}

		/// <summary>
		/// Code 1 shows the male icon, 2 the female icon, and any other value the unknown icon.
		/// </summary>
		public void SetGenderOfWriter(int genderOfWriter) {
			if (genderOfWriter == 1)
				genderView.SetImageResource(Resource.Drawable.icon_male);
			else if (genderOfWriter == 2)
				genderView.SetImageResource(Resource.Drawable.icon_female);
			else
				genderView.SetImageResource(Resource.Drawable.icon_unknown);	
		}

		/// <summary>
		/// The thumbnail path is PicturePath(messageNo) plus ".thm", loaded at 300 by 300.
		/// </summary>
		public void SetPicture(bool hasPicture, long messageNo) {
			if (!hasPicture) {
				pictureView.Visibility = ViewStates.Gone;
			} else {
				UIHelper.LoadBitmap(pictureView, DokiPath.PicturePath(messageNo) + ".thm", 300, 300);
				pictureView.Visibility = ViewStates.Visible;
			}	
		}

		/// <summary>
		/// Set on every bind because a reused cell may come from a thread with the other setting.
		/// </summary>
		public void LinkOn(bool onOff) {
			if (onOff)
				contentView.AutoLinkMask = MatchOptions.WebUrls;
			else
				contentView.AutoLinkMask = MatchOptions.None;
		}

		/// <summary>
		/// The null check covers a layout without a pictureView.
		/// </summary>
		protected override void OnDetachedFromWindow() {
			base.OnDetachedFromWindow();
			if (pictureView != null)
				UIHelper.Recycle(pictureView);
		}


	}
}
