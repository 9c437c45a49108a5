/*
 * Base fragment for the app's screens. A subclass picks its layout through ContentLayout, where 0
 * or less inflates nothing. It can give a title key in NavigationTitle and do its setup in
 * OnInitView. On each view creation, OnCreateView inflates the layout and drops the cached
 * navigation bar. OnViewCreated then sets the localized title before calling OnInitView, so
 * subclass setup sees the title already set. BindText looks up a view id by name and fills that
 * view with localized text.
 */
using System.Text;
using AndroidX.Fragment.App;
using Melvibex.PCLController;
using PCLDoki;
using Melvibex;
using Android.OS;
using Android.Widget;
using Android.Views;

namespace AndroidVersion
{
	public class DokiFragment : Fragment
	{
		NavigationBar _navigationBar;
		public override void OnDetach() {
			base.OnDetach();
			Dispose();
		}

		public virtual void SpareOnResume(){ }

		protected DokiActivity controller { get { return Activity as DokiActivity; } }

		protected virtual int ContentLayout { get { return 0; } }
		protected virtual string NavigationTitle { get { return null; } }
		protected virtual void OnInitView(Bundle savedInstanceState){}

		public override void OnViewCreated(View view, Bundle savedInstanceState) {
			base.OnViewCreated(view, savedInstanceState);
			var t = NavigationTitle;
			if (t != null) {
				navigationBar.SetLocalizedTitleText(t);
			}

			OnInitView(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			// The cached bar belongs to the previous view, so it must be looked up again in the
			// new one.
			_navigationBar = null;
			View result = null;
			var contentLayout = ContentLayout;
			if (contentLayout > 0) {
				result = inflater.Inflate(contentLayout, container, false);
			}

			return result;
		}

		protected NavigationBar navigationBar {
			get{ 
				if (_navigationBar == null)
					_navigationBar = View.FindViewById<NavigationBar>(Resource.Id.NavigationBar);
				return _navigationBar;
			}
		}

		/// <summary>
		/// When viewId is omitted, the key doubles as the id name:
		/// BindText("DDPS2_MainMenu_SendLocal") fills the view whose id has that name.
		/// </summary>
		public void BindText(string localKey, string viewId=null) {
			if (viewId == null)
				viewId = localKey;
			// viewId must name a field of Resource.Id, because GetField returns null for an
			// unknown name and this line then throws.
			var resourceId = (int)(typeof(Resource.Id).GetField(viewId).GetValue(null));
			TextView textView = View.FindViewById<TextView>(resourceId);
			if (textView != null) {
				textView.Text = PCLLocal.GetString(localKey);	
			}
		}

	}
}
