/*
 * Lists each supported language, taking items by position straight from
 * PCLLocal.SupportedLanguageList and the count from SupportedLanguageCount. Rows are inflated from
 * LanguageCell only when no recycled view is given, and are rebound on every call.
 */
using Android.Widget;
using Android.Views;
using Melvibex;
using Android.App;
using Android.Content;
using Melvibex.PCLController;
using PCLDoki;

namespace AndroidVersion
{
	public class LanguageAdapter : BaseAdapter<string> {
		LayoutInflater  _inflater;
		public override string this[int index] { get{ return PCLLocal.SupportedLanguageList[index];} }
		public override long GetItemId(int position) {
			return 0;
		}
		public override int Count {
			get { return PCLLocal.SupportedLanguageCount; }
		}

		LayoutInflater inflater {
			get { 
				if (_inflater == null){
					_inflater = Application.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater; 
				}
				return _inflater;
			}
		} 

		public override View GetView(int position, View convertView, ViewGroup parent) {
			if (convertView == null){
				convertView = inflater.Inflate(Resource.Layout.LanguageCell, parent, false);
			}
			BindCell(convertView, position);
			return convertView;
		}

		private void BindCell(View cell, int position) {
			var language = this[position];
			TextView textView = cell.FindViewById<TextView>(Resource.Id.DDPS2_Text);
			// Each row shows the DDPS2_CurrentLanguage entry fetched through GetRawString with
			// that row's language, not the app's current one.
			textView.Text = PCLLocal.GetRawString(language, "DDPS2_CurrentLanguage");
		}





	}
}
