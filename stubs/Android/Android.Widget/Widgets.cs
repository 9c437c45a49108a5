// Stand-in for Android.Widget: texts, images, layouts, toasts and list views whose rows an adapter makes through
// GetView (convertView reuse by view type), as Android's do.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Phone;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum ToastLength { Short = 0, Long = 1 }

	public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

	public class TextView : View
	{
		string text = "";

		public TextView(Context context) : base(context) { }

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// The defStyle argument is dropped here, while Android's TextView applies that default
		/// style when it builds the view.
		/// </summary>
		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

		public virtual string Text
		{
			get => text;
			set => text = value ?? "";
		}

		public string Hint { get; set; }

		public Android.Text.Util.MatchOptions AutoLinkMask { get; set; }

		public void Append(string more) => Text += more;
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }

		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// Does nothing in this stub, while Android's EditText moves the cursor to index.
		/// </summary>
		public void SetSelection(int index) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }

		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

		/// <summary>What the view shows, for the console: a resource name or a bitmap's size.</summary>
		internal string Shows { get; private set; }

		public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

		/// <summary>
		/// Drawable is left null here, while Android loads the resource's drawable. Only the
		/// resource name is kept, for the printed screen.
		/// </summary>
		public void SetImageResource(int resId)
		{
			Drawable = null;
			Shows = resId == 0 ? null : Device.ResourceName(resId);
		}

		public void SetImageBitmap(Bitmap bitmap)
		{
			Drawable = bitmap == null ? null : new Android.Graphics.Drawables.BitmapDrawable(bitmap);
			Shows = bitmap == null ? null : $"bitmap {bitmap.Width}x{bitmap.Height}";
		}

		public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable)
		{
			Drawable = drawable;
			Shows = null;
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }

		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public Orientation Orientation { get; set; }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }

		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }

		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Toast : Java.Lang.Object
	{
		string text;

		/// <summary>
		/// The context and duration are ignored. Android's toast keeps the duration and stays up
		/// for a short or long time.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

		/// <summary>
		/// Gravity and offsets are ignored in this stub, while Android places the toast by them.
		/// </summary>
		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }

		/// <summary>
		/// The text is recorded as a device event for the console, instead of being drawn on screen
		/// as Android does.
		/// </summary>
		public void Show() => Device.Event("toast: " + text);
	}

	public interface IListAdapter
	{
		int Count { get; }
		int ViewTypeCount { get; }
		int GetItemViewType(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		internal event Action Changed;

		public abstract int Count { get; }

		public virtual int ViewTypeCount => 1;

		public virtual int GetItemViewType(int position) => 0;

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public void NotifyDataSetChanged() => Changed?.Invoke();
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
	}

	public class AdapterView : ViewGroup
	{
		public AdapterView(Context context) : base(context) { }

		public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(View view, int position, long id) { View = view; Position = position; Id = id; }

			public View View { get; }

			public int Position { get; }

			public long Id { get; }
		}
	}

	public class AbsListView : AdapterView
	{
		IListAdapter adapter;
		readonly Dictionary<int, Stack<View>> recycled = new Dictionary<int, Stack<View>>();
		readonly List<int> rowTypes = new List<int>();
		bool layoutPosted;

		public AbsListView(Context context) : base(context) { }

		public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public AbsListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

		public bool ScrollingCacheEnabled { get; set; }

		public View EmptyView { get; set; }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public event EventHandler<ScrollEventArgs> Scroll;

		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

		public class ScrollEventArgs : EventArgs
		{
			public int FirstVisibleItem { get; set; }

			public int VisibleItemCount { get; set; }

			public int TotalItemCount { get; set; }
		}

		public class ScrollStateChangedEventArgs : EventArgs
		{
			public ScrollState ScrollState { get; set; }
		}

		public IListAdapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter is BaseAdapter old) old.Changed -= PostLayout;
				adapter = value;
				if (adapter is BaseAdapter now) now.Changed += PostLayout;
				recycled.Clear();
				RemoveAllRows();
				PostLayout();
			}
		}

		/// <summary>Every row is shown: the list is as tall as its rows.</summary>
		public int FirstVisiblePosition => 0;

		/// <summary>
		/// Every row is a child here, so this is the last adapter row. On Android it is the last
		/// row on screen.
		/// </summary>
		public int LastVisiblePosition => ChildCount - 1;

		public int Count => adapter?.Count ?? 0;

		public int GetPositionForView(View view)
		{
			for (var v = view; v != null; v = v.Parent)
			{
				if (v.Parent == this) return IndexOfChild(v);
			}
			return -1;
		}

		int IndexOfChild(View child)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				if (GetChildAt(i) == child) return i;
			}
			return -1;
		}

		/// <summary>
		/// Does nothing in this stub, while Android's list scrolls to bring that position into
		/// view.
		/// </summary>
		public void SetSelection(int position) { }

		void PostLayout()
		{
			if (layoutPosted) return;
			layoutPosted = true;
			UiLoop.Post(LayoutRows);
		}

		void RemoveAllRows()
		{
			for (int i = 0; i < ChildCount; i++)
			{
				var row = GetChildAt(i);
				if (!recycled.TryGetValue(rowTypes[i], out var pool)) recycled[rowTypes[i]] = pool = new Stack<View>();
				pool.Push(row);
			}
			RemoveAllViews();
			rowTypes.Clear();
		}

		/// <summary>Makes the rows again through the adapter, handing back old rows of the same view type.</summary>
		internal void LayoutRows()
		{
			layoutPosted = false;
			RemoveAllRows();
			int count = adapter?.Count ?? 0;
			// Every adapter row is built and kept as a child, unlike Android's ListView, which
			// builds only the rows that fit on screen.
			for (int i = 0; i < count; i++)
			{
				int type = adapter.GetItemViewType(i);
				var convert = recycled.TryGetValue(type, out var pool) && pool.Count > 0 ? pool.Pop() : null;
				var row = adapter.GetView(i, convert, this);
				if (row.Parent != null) row.Parent.RemoveView(row);
				AddView(row);
				rowTypes.Add(type);
			}
			if (EmptyView != null) EmptyView.Visibility = count == 0 ? ViewStates.Visible : ViewStates.Gone;
			Scroll?.Invoke(this, new ScrollEventArgs { FirstVisibleItem = 0, VisibleItemCount = count, TotalItemCount = count });
		}

		/// <summary>A row click, as a tap on row POSITION gives.</summary>
		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null) return false;
			ItemClick(this, new ItemClickEventArgs(view, position, id));
			return true;
		}

		internal void ScrollStateTo(ScrollState state) => ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs { ScrollState = state });
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
	}
}

namespace Android.Text.Util
{
	[Flags]
	public enum MatchOptions { None = 0, WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, All = 15 }
}

namespace Android.Text
{
	public class ClipboardManager : Java.Lang.Object
	{
		/// <summary>
		/// A plain property in this stub, while Android reads and writes the system clipboard.
		/// </summary>
		public string Text { get; set; }
	}
}
