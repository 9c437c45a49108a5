/*
 * A LinearLayout that inflates the NavigationBar layout into itself and offers setters for its
 * title and for its left and right buttons, as text or image. The button setters also make their
 * view visible. The localized variants resolve a key through PCLLocal.GetString and then call the
 * plain setters. Views are looked up by id on every call.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;

namespace AndroidVersion
{
	public class NavigationBar : LinearLayout
	{

		public void SetLeftButtonText(string text)
		{
			var view = this.FindViewById<TextView>(Resource.Id.leftButton);
			view.Text = text;
			view.Visibility = ViewStates.Visible;
		}

		public void SetLocalizedLeftButtonText(string key)
		{
			SetLeftButtonText(PCLLocal.GetString(key));
		}

		public void SetRightButtonText(string text)
		{
			var view = this.FindViewById<TextView>(Resource.Id.rightButton);
			view.Text = text;
			view.Visibility = ViewStates.Visible;
		}

		public void SetLocalizedRightButtonText(string key)
		{
			SetRightButtonText(PCLLocal.GetString(key));
		}

		public void SetLeftButtonImage(int resId)
		{
			var view = this.FindViewById<ImageView>(Resource.Id.leftButton_image);
			view.SetImageResource(resId);
			view.Visibility = ViewStates.Visible;
		}

		public void SetRightButtonImage(int resId)
		{
			var view = this.FindViewById<ImageView>(Resource.Id.rightButton_image);
			view.SetImageResource(resId);
			view.Visibility = ViewStates.Visible;
		}

		public void SetTitleText(string text)
		{
			var view = this.FindViewById<TextView>(Resource.Id.screenTitle_text);
			// Unlike the button setters, this leaves the title's visibility unchanged.
			view.Text = text;
		}

		public void SetLocalizedTitleText(string key)
		{
			SetTitleText(PCLLocal.GetString(key));
		}

		public NavigationBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
			// With attachToRoot true, the inflated views become children of this bar, so the
			// setters' FindViewById calls find them.
			inflater.Inflate(Resource.Layout.NavigationBar, this, true);
		}
	}
}
