/*
 * Builds a settings list from OptionCellMetaData descriptors. Callers fill it with the Add
 * helpers, and each helper resolves its localized label once and stores callbacks. GetView
 * inflates a layout chosen by the cell type and sets the label only on a fresh view. It then calls
 * the stored delegates on every bind, so check state, image or sub-text reflect current values on
 * each redraw. Every position is its own view type, so a recycled view only comes back to the row
 * it was made for. Click is stored but not called here; the list's owner reads it from the item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Widget;
using Android.Views;
using Melvibex;
using Android.App;
using Android.Content;
using Melvibex.PCLController;
using Android.Gms.Common;

namespace AndroidVersion
{
	/// <summary>
	/// Type picks the layout and what is rebound. Text is the fixed label. Each Get delegate is
	/// called on each bind only for its matching Type, so only that one needs setting.
	/// </summary>
	public class OptionCellMetaData {
		public OptionCellType Type;
		public string Text;

		public Action Click;

		public Func<bool> GetChecked;
		public Func<int> GetImage;
		public Func<string> GetText;
	}

	public class OptionAdapter : BaseAdapter<OptionCellMetaData> {
		List<OptionCellMetaData> items;
		public override OptionCellMetaData this[int index] { get{ return items[index];} }
		public override long GetItemId(int position) {
			return 0;
		}

		/// <summary>
		/// A passed list is stored by reference, so later Add calls also grow the caller's list.
		/// </summary>
		public OptionAdapter(List<OptionCellMetaData> metaList=null){
			if (metaList == null)
				items = new List<OptionCellMetaData>();
			else
				items = metaList;
		}

		public void Add(OptionCellMetaData meta){
			items.Add(meta);
		}

		public void AddHeader(string key) {
			var meta = new OptionCellMetaData() {
				Type = OptionCellType.Header,
				Text = PCLLocal.GetString(key),
			};
			items.Add(meta);
		}

		public void AddChecker(string key, Func<bool> getCheck, Action onClick) {
			var meta = new OptionCellMetaData() {
				Type = OptionCellType.Checker,
				Text = PCLLocal.GetString(key),
				GetChecked = getCheck,
				Click = onClick,
			};
			items.Add(meta);
		}

		public void AddImage(string key, Func<int> getImage, Action onClick) {
			var meta = new OptionCellMetaData() {
				Type = OptionCellType.Image,
				Text = PCLLocal.GetString(key),
				GetImage = getImage,
				Click = onClick,
			};
			items.Add(meta);
		}

		public void AddButton(string key, Action onClick) {
			var meta = new OptionCellMetaData() {
				Type = OptionCellType.Button,
				Text = PCLLocal.GetString(key),
				Click = onClick,
			};
			items.Add(meta);
		}

		public void AddSubText(string key, Func<string> getText, Action onClick) {
			var meta = new OptionCellMetaData() {
				Type = OptionCellType.SubText,
				Text = PCLLocal.GetString(key),
				GetText = getText,
				Click = onClick,
			};
			items.Add(meta);
		}


		/// <summary>
		/// With one view type per item and the type equal to the position, a view is never reused
		/// for a different row. That is why InitCell's label needs setting only once.
		/// </summary>
		public override int ViewTypeCount {
			get {
				return items.Count;
			}
		}	

		public override int GetItemViewType(int position) {
			return position;
		}

		public override int Count {
			get { return items.Count; }
		}
		LayoutInflater  _inflater;
		
		LayoutInflater inflater {
			get { 
				if (_inflater == null){
					_inflater = Application.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater; 
				}
				return _inflater;
			}
		} 

		/// <summary>
		/// Image and Button cells both use LocaleCell; a Button has nothing rebound after the
		/// label.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent) {
			var meta = items[position];
			if (convertView == null){
				if (meta.Type == OptionCellType.Header)
					convertView = inflater.Inflate(Resource.Layout.OptionHeader, parent, false);
				else if (meta.Type == OptionCellType.Checker)
					convertView = inflater.Inflate(Resource.Layout.OptionChecker, parent, false);
				else if (meta.Type == OptionCellType.SubText)
					convertView = inflater.Inflate(Resource.Layout.LanguageCell, parent, false);
				else
					convertView = inflater.Inflate(Resource.Layout.LocaleCell, parent, false);
				
				InitCell(convertView, meta);
			}
			BindCell(convertView, meta);
			return convertView;
		}

		void InitCell(View cell, OptionCellMetaData meta) {
			TextView textView = cell.FindViewById<TextView>(Resource.Id.DDPS2_Text);
			textView.Text = meta.Text;
		}

		/// <summary>
		/// Header and Button cells fall through with nothing to refresh.
		/// </summary>
		void BindCell(View cell, OptionCellMetaData meta) {
			if (meta.Type == OptionCellType.Checker) {
				var check = meta.GetChecked();
				ImageView imageView = cell.FindViewById<ImageView>(Resource.Id.DDPS2_Image);
				imageView.SetImageResource(check ? Resource.Drawable.checkbox_on : Resource.Drawable.checkbox_off);
			} else if (meta.Type == OptionCellType.Image) {
				ImageView imageView = cell.FindViewById<ImageView>(Resource.Id.DDPS2_Image);
				imageView.SetImageResource(meta.GetImage());
			} else if (meta.Type == OptionCellType.SubText) {
				TextView textView = cell.FindViewById<TextView>(Resource.Id.DDPS2_SubText);
				textView.Text = meta.GetText();
			}
		}

	}
}
