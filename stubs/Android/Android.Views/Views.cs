// Stand-in for Android.Views: a view tree with ids, tags, visibility and clicks (android:onClick is called on the
// view's Context by name, as Android does), windows, key and touch events, and layout inflation from the layout
// XML that the app embeds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Phone;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum WindowFeatures { NoTitle = 1 }

	[Flags]
	public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

	[Flags]
	public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 0x10, AdjustPan = 0x20 }

	[Flags]
	public enum GravityFlags { NoGravity = 0, Center = 0x11, CenterHorizontal = 1, CenterVertical = 0x10, Left = 3, Right = 5, Top = 0x30, Bottom = 0x50 }

	public enum Keycode { Back = 4, Menu = 82 }

	public enum KeyEventActions { Down = 0, Up = 1 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }

		public KeyEventActions Action { get; }

		public Keycode KeyCode { get; }
	}

	public class MotionEvent : Java.Lang.Object
	{
		readonly float x, y;

		public MotionEvent(MotionEventActions action, float x, float y) { Action = action; this.x = x; this.y = y; }

		public MotionEventActions Action { get; }

		public float GetX() => x;

		public float GetY() => y;
	}

	public interface IViewParent { }

	public class View : Java.Lang.Object
	{
		/// <summary>Drawing is not rendered: a shown view measures the display's width by a fixed row height.</summary>
		internal const int RowHeight = 160;

		int measuredWidth, measuredHeight;
		internal string onClickName;

		public View(Context context) { Context = context; }

		public View(Context context, IAttributeSet attrs) : this(context) { }

		public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		public Context Context { get; }

		public int Id { get; set; } = -1;

		public Java.Lang.Object Tag { get; set; }

		public virtual ViewStates Visibility { get; set; }

		public bool Enabled { get; set; } = true;

		public bool Selected { get; set; }

		public ViewGroup Parent { get; internal set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public IBinder WindowToken { get; } = new IBinder();

		public int Width => MeasuredWidth;

		public int Height => MeasuredHeight;

		public int MeasuredWidth => measuredWidth > 0 ? measuredWidth : Content.Res.Resources.System.DisplayMetrics.WidthPixels;

		public int MeasuredHeight => measuredHeight > 0 ? measuredHeight : RowHeight;

		public event EventHandler Click;

		public event EventHandler<LongClickEventArgs> LongClick;

		public event EventHandler<TouchEventArgs> Touch;

		public class LongClickEventArgs : EventArgs
		{
			public bool Handled { get; set; } = true;
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(MotionEvent e) { Event = e; }

			public MotionEvent Event { get; }

			public bool Handled { get; set; } = true;
		}

		public interface IOnClickListener
		{
			void OnClick(View v);
		}

		public interface IOnLongClickListener
		{
			bool OnLongClick(View v);
		}

		/// <summary>
		/// Each call adds one more handler, so earlier listeners keep running, while Android's
		/// setter replaces the previous listener.
		/// </summary>
		public void SetOnLongClickListener(IOnLongClickListener listener) => LongClick += (s, e) => e.Handled = listener.OnLongClick(this);

		internal bool Clickable => Click != null || onClickName != null;

		internal bool LongClickable => LongClick != null;

		public virtual bool PerformClick()
		{
			if (Click != null)
			{
				Click(this, EventArgs.Empty);
				return true;
			}
			if (onClickName != null)
			{
				var method = Context.GetType().GetMethod(onClickName, new[] { typeof(View) }) ?? throw new InvalidOperationException($"no method {onClickName}(View) on {Context.GetType().Name}");
				method.Invoke(Context, new object[] { this });
				return true;
			}
			return false;
		}

		public bool PerformLongClick()
		{
			var args = new LongClickEventArgs();
			LongClick?.Invoke(this, args);
			return LongClick != null && args.Handled;
		}

		/// <summary>
		/// Only the Touch handlers run. In Android an unhandled touch goes on to onTouchEvent,
		/// which performs the click when a clickable view is released; here no click follows from a
		/// touch.
		/// </summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch == null) return false;
			var args = new TouchEventArgs(e);
			Touch(this, args);
			return args.Handled;
		}

		public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;

		internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

		public bool Post(Action action)
		{
			UiLoop.Post(action);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			UiLoop.PostDelayed(action, delayMillis);
			return true;
		}

		/// <summary>
		/// Focus is not tracked: this returns true and moves nothing, while Android returns false
		/// when the view cannot take focus.
		/// </summary>
		public bool RequestFocus() => true;

		public void StartAnimation(Animations.Animation animation) => animation.Run(this);

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));

		protected void SetMeasuredDimension(int width, int height)
		{
			measuredWidth = width;
			measuredHeight = height;
		}

		/// <summary>
		/// The extent is stored as the measured size, so Width and MeasuredWidth always agree here,
		/// while Android keeps the laid-out and measured sizes apart.
		/// </summary>
		public void Layout(int l, int t, int r, int b) => SetMeasuredDimension(r - l, b - t);

		public virtual void Draw(Canvas canvas) { }

		protected virtual void OnDetachedFromWindow() { }

		internal void Detached()
		{
			OnDetachedFromWindow();
			foreach (var child in Children) child.Detached();
		}

		public static class MeasureSpec
		{
			public static int GetSize(int spec) => spec & 0x3fffffff;
		}
	}

	public class IBinder : Java.Lang.Object { }

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

		internal override IEnumerable<View> Children => children;

		public int ChildCount => children.Count;

		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

		/// <summary>
		/// A child that already has a parent is taken from it without complaint, while Android
		/// throws IllegalStateException until the child is removed first.
		/// </summary>
		public virtual void AddView(View child)
		{
			child.Parent?.RemoveView(child);
			children.Add(child);
			child.Parent = this;
		}

		public void AddView(View child, LayoutParams layoutParams)
		{
			child.LayoutParameters = layoutParams;
			AddView(child);
		}

		public void AddView(View child, int index, LayoutParams layoutParams)
		{
			AddView(child, layoutParams);
			children.Remove(child);
			children.Insert(index < 0 ? children.Count : index, child);
		}

		/// <summary>
		/// OnDetachedFromWindow runs on the child and all its descendants even when the group was
		/// never in a window, while Android calls it only for views that were attached.
		/// </summary>
		public void RemoveView(View child)
		{
			if (children.Remove(child))
			{
				child.Parent = null;
				child.Detached();
			}
		}

		public void RemoveAllViews()
		{
			foreach (var child in children.ToList()) RemoveView(child);
		}

		public override T FindViewById<T>(int id)
		{
			if (Id == id && this is T self) return self;
			foreach (var child in children)
			{
				var found = child.FindViewById<T>(id);
				if (found != null) return found;
			}
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }

			public int Width { get; set; }

			public int Height { get; set; }
		}
	}

	public class Window : Java.Lang.Object
	{
		internal WindowManagerFlags flags;

		public Window(Context context) { DecorView = new Widget.FrameLayout(context); }

		public ViewGroup DecorView { get; }

		internal void SetContentView(View view)
		{
			DecorView.RemoveAllViews();
			DecorView.AddView(view);
		}

		public void AddFlags(WindowManagerFlags flags) => this.flags |= flags;

		public void ClearFlags(WindowManagerFlags flags) => this.flags &= ~flags;

		public void SetStatusBarColor(Color color) { }

		public void SetBackgroundDrawableResource(int resId) { }
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	public class WindowManager : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	public class Display : Java.Lang.Object
	{
		/// <summary>
		/// The rotation is always reported as Rotation0, while Android reports the display's
		/// current rotation.
		/// </summary>
		public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
	}

	/// <summary>The attributes of one layout element.</summary>
	sealed class AttributeSet : IAttributeSet
	{
		readonly XElement element;

		public AttributeSet(XElement element) { this.element = element; }

		public string GetAttributeValue(string ns, string name) => (string)element.Attribute(XName.Get(name, ns ?? ""));

		public string Android(string name) => (string)element.Attribute(Device.AndroidNs + name);
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		public LayoutInflater(Context context) { this.context = context; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		/// <summary>Reads Resources/layout/NAME.xml of the assembly whose Resource.Layout holds the id.</summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var (asm, kind, name) = Device.Resource(resource);
			if (kind != "Layout") throw new InvalidOperationException("no layout " + resource);
			using var stream = Device.OpenResource(asm, "layout", name) ?? throw new InvalidOperationException("no layout file " + name);
			var view = Create(XDocument.Load(stream).Root, asm);
			// When a root is given but not attached to, it is not used at all, while Android still
			// uses it to make layout parameters for the inflated view.
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		View Create(XElement element, Assembly asm)
		{
			var attrs = new AttributeSet(element);
			// Apart from what a view's constructor takes from attrs, only id, tag, onClick,
			// visibility, text, hint and an @drawable src are applied. Merge and include elements,
			// which Android expands, are looked up here as view classes.
			var type = ViewType(element.Name.LocalName);
			var view = (View)Activator.CreateInstance(type, context, attrs);
			var id = attrs.Android("id");
			if (id != null) view.Id = Device.ResourceId(asm, "Id", id.Substring(id.IndexOf('/') + 1));
			if (attrs.Android("tag") is string tag) view.Tag = tag;
			if (attrs.Android("onClick") is string onClick) view.onClickName = onClick;
			if (attrs.Android("visibility") is string visibility) view.Visibility = Enum.Parse<ViewStates>(visibility, true);
			if (view is Widget.TextView text)
			{
				if (attrs.Android("text") is string t) text.Text = Value(t, asm);
				if (attrs.Android("hint") is string h) text.Hint = Value(h, asm);
			}
			if (view is Widget.ImageView image && attrs.Android("src") is string src && src.StartsWith("@drawable/"))
			{
				image.SetImageResource(Device.ResourceId(asm, "Drawable", src.Substring(10)));
			}
			if (view is ViewGroup group)
			{
				foreach (var child in element.Elements()) group.AddView(Create(child, asm));
			}
			return view;
		}

		static string Value(string text, Assembly asm) => text.StartsWith("@string/") ? Device.StringResource(Device.ResourceId(asm, "String", text.Substring(8))) : text;

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>A stand-in view class by Android's simple or Java name, or the app's own view class by its .NET name.</summary>
		static Type ViewType(string name)
		{
			lock (types)
			{
				if (types.TryGetValue(name, out var known)) return known;
				var stubs = typeof(View).Assembly;
				var found = stubs.GetType("Android.Widget." + name) ?? stubs.GetType("Android.Views." + name) ?? stubs.GetType("Android.Webkit." + name);
				if (found == null && name.StartsWith("androidx.")) found = stubs.GetType(name, false, true);
				found ??= AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
				return types[name] = found ?? throw new InvalidOperationException("no view class " + name);
			}
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum ShowFlags { Implicit = 1, Forced = 2 }

	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }

	public class InputMethodManager : Java.Lang.Object
	{
		public bool ShowSoftInput(View view, ShowFlags flags) { Device.Event("keyboard shown"); return true; }

		/// <summary>
		/// Nothing happens and no keyboard event is logged, unlike Show and Hide here, while
		/// Android toggles the keyboard.
		/// </summary>
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }

		public bool HideSoftInputFromWindow(IBinder token, HideSoftInputFlags flags) { Device.Event("keyboard hidden"); return true; }
	}
}

namespace Android.Views.Animations
{
	/// <summary>Animations draw nothing; they just take their time and then report their end.</summary>
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }

		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		public class AnimationEndEventArgs : EventArgs { }

		internal void Run(View view) => UiLoop.PostDelayed(() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs()), Duration);
	}

	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

	public class AlphaAnimation : Animation
	{
		public AlphaAnimation(float fromAlpha, float toAlpha) { }
	}

	public class TranslateAnimation : Animation
	{
		public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue, Dimension fromYType, float fromYValue, Dimension toYType, float toYValue) { }
	}
}
