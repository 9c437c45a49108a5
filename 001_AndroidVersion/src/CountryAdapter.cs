/*
 * Feeds an Android list with one row per entry of DokiController.LocaleTable, each showing a
 * country name and flag. The table's keys are copied into a list when the adapter is built, so a
 * position maps to a key and then to the table value. BindCell passes that value to CountryName
 * and FlagResource. Rows are inflated from LocaleCell only when no recycled view is supplied.
 */
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using PCLDoki;
using Android.App;
using Android.Content;

namespace AndroidVersion
{
	public class CountryAdapter : BaseAdapter<string> {
		LayoutInflater  _inflater;
		/// <summary>
		/// Returns the table value for the key at this position, not the key itself.
		/// </summary>
		public override string this[int index] { get{ return DokiController.LocaleTable[items[index]];} }
		public override long GetItemId(int position) {
			return 0;
		}
		public override int Count {
			get { return DokiController.LocaleTable.Count; }
		}

		/// <summary>
		/// Key order is fixed at construction by the order the Keys collection enumerates.
		/// </summary>
		List<string> items = new List<string>(DokiController.LocaleTable.Keys);
	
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
				convertView = inflater.Inflate(Resource.Layout.LocaleCell, parent, false);
			}
			BindCell(convertView, position);
			return convertView;
		}

		private void BindCell(View cell, int position) {
			var locale = this[position];
			TextView textView = cell.FindViewById<TextView>(Resource.Id.DDPS2_Text);
			textView.Text = DokiController.CountryName(locale);
			ImageView imageView = cell.FindViewById<ImageView>(Resource.Id.DDPS2_Image);
			int flagResource = UIHelper.FlagResource(locale);
			imageView.SetImageResource(flagResource);
		}





	}
}
