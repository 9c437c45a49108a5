// Stand-in for Android.App's activities: the back stack, Android's lifecycle order, results, launch modes and
// intent filters, run on the phone's UI loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Phone;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	public enum FragmentTransit { None = 0, FragmentOpen = 4097, FragmentClose = 8194 }

	public class Application : ContextWrapper
	{
		public static Context Context { get; } = new Application();
	}

	public class Activity : ContextWrapper
	{
		internal Activity caller;
		internal int requestCode = -1;
		internal AndroidX.Fragment.App.Fragment callerFragment;
		internal Result resultCode = Result.Canceled;
		internal Intent resultData;
		internal bool resumed, destroyed;
		internal readonly List<Dialog> dialogs = new List<Dialog>();

		public Activity()
		{
			Window = new Window(this);
		}

		public Intent Intent { get; set; }

		public Window Window { get; }

		public bool IsFinishing { get; internal set; }

		public bool IsTaskRoot => ActivityManager.Stack.FirstOrDefault() == this;

		public ComponentName CallingActivity => caller == null || requestCode < 0 ? null : new ComponentName(caller.GetType());

		public LayoutInflater LayoutInflater => new LayoutInflater(this);

		public Content.PM.PackageManager PackageManager { get; } = new Content.PM.PackageManager();

		public override Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? LayoutInflater : base.GetSystemService(name);

		public void SetContentView(int layoutResId) => Window.SetContentView(LayoutInflater.Inflate(layoutResId, null));

		public void SetContentView(View view) => Window.SetContentView(view);

		public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

		public bool RequestWindowFeature(WindowFeatures feature) => true;

		public void RunOnUiThread(Action action)
		{
			if (UiLoop.OnLoop) action();
			else UiLoop.Post(action);
		}

		public override void StartActivity(Intent intent) => ActivityManager.Start(intent, this, -1);

		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.Start(intent, this, requestCode);

		public void SetResult(Result resultCode) => SetResult(resultCode, null);

		public void SetResult(Result resultCode, Intent data)
		{
			this.resultCode = resultCode;
			resultData = data;
		}

		public virtual void Finish() => ActivityManager.Finish(this);

		public void FinishAffinity()
		{
			foreach (var activity in ActivityManager.Stack.ToList()) ActivityManager.Finish(activity);
		}

		/// <summary>
		/// In this stub it finishes every activity on the stack, unlike Android's moveTaskToBack,
		/// which only sends the task to the background and keeps its activities alive.
		/// </summary>
		public bool MoveTaskToBack(bool nonRoot)
		{
			FinishAffinity();
			return true;
		}

		/// <summary>
		/// In this stub every permission comes back Granted on a later loop turn with no prompt,
		/// unlike Android, which asks the user and may report Denied.
		/// </summary>
		public void RequestPermissions(string[] permissions, int requestCode) => UiLoop.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Content.PM.Permission.Granted).ToArray()));

		protected virtual void OnCreate(Bundle savedInstanceState) { }

		protected virtual void OnStart() { }

		protected virtual void OnResume() { }

		protected virtual void OnPause() { }

		protected virtual void OnStop() { }

		protected virtual void OnDestroy() { }

		protected virtual void OnNewIntent(Intent intent) { }

		protected virtual void OnSaveInstanceState(Bundle outState) { }

		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Content.PM.Permission[] grantResults) { }

		public virtual void OnBackPressed() => Finish();

		public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back)
			{
				OnBackPressed();
				return true;
			}
			return false;
		}

		public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);

		internal virtual void PerformCreate() => OnCreate(null);

		internal void PerformStart() => OnStart();

		internal virtual void PerformResume() { resumed = true; OnResume(); }

		internal virtual void PerformPause() { resumed = false; OnPause(); }

		internal void PerformStop() => OnStop();

		internal virtual void PerformDestroy()
		{
			foreach (var dialog in dialogs.ToList()) dialog.Dismiss();
			destroyed = true;
			OnDestroy();
		}

		internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

		internal virtual void PerformResult(int requestCode, Result resultCode, Intent data, AndroidX.Fragment.App.Fragment fragment) => OnActivityResult(requestCode, resultCode, data);
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(Type type) { ClassName = type.FullName; }

		public string ClassName { get; }

		public override string ToString() => ClassName;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool Exported { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public Content.PM.LaunchMode LaunchMode { get; set; }
		public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }

		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
	}

	/// <summary>The phone's activity manager: starts, resumes and finishes activities in Android's order.</summary>
	public static class ActivityManager
	{
		internal static readonly List<Activity> Stack = new List<Activity>();

		public static Activity Top => Stack.LastOrDefault();

		static ActivityAttribute Attr(Type type) => type.GetCustomAttribute<ActivityAttribute>();

		/// <summary>The app's activity whose [IntentFilter] takes a VIEW intent for this URI, or null.</summary>
		public static Type Match(Android.Net.Uri uri)
		{
			if (uri == null || Device.App == null) return null;
			foreach (var type in Device.App.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t)))
			{
				foreach (var filter in type.GetCustomAttributes<IntentFilterAttribute>())
				{
					if (filter.Actions.Contains(Intent.ActionView) && filter.DataScheme == uri.Scheme && (filter.DataHost == null || filter.DataHost == uri.Host)) return type;
				}
			}
			return null;
		}

		public static void Start(Intent intent, Activity caller, int requestCode, AndroidX.Fragment.App.Fragment fragment = null)
		{
			UiLoop.Post(() => Launch(intent, caller, requestCode, fragment));
		}

		static void Launch(Intent intent, Activity caller, int requestCode, AndroidX.Fragment.App.Fragment fragment)
		{
			var type = intent.Component;
			if (type == null && intent.Action == Intent.ActionView) type = Match(intent.Data);
			if (type == null)
			{
				Outside.Handle(intent);
				if (caller != null && requestCode >= 0) UiLoop.Post(() => caller.PerformResult(requestCode, Result.Canceled, null, fragment));
				return;
			}
			var attr = Attr(type) ?? new ActivityAttribute();
			var top = Top;
			var existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
			// A ClearTop intent reuses the existing activity through OnNewIntent whatever its
			// launch mode. Android does that only for a non-standard launch mode or with the
			// SingleTop flag, and otherwise destroys and recreates the activity.
			bool reuse = existing != null && (attr.LaunchMode == Content.PM.LaunchMode.SingleTask || attr.LaunchMode == Content.PM.LaunchMode.SingleInstance
				|| intent.Flags.HasFlag(ActivityFlags.ClearTop) || (attr.LaunchMode == Content.PM.LaunchMode.SingleTop && existing == top));
			if (reuse)
			{
				if (existing == top)
				{
					existing.PerformPause();
				}
				else
				{
					foreach (var above in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList()) Remove(above);
				}
				existing.PerformNewIntent(intent);
				existing.PerformResume();
				return;
			}
			// The covered activity is only paused, never stopped, so it gets no OnStop and no
			// second OnStart. On Android, an activity hidden by a full-screen one is stopped.
			if (top != null && top.resumed) top.PerformPause();
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			activity.caller = caller;
			activity.requestCode = requestCode;
			activity.callerFragment = fragment;
			Stack.Add(activity);
			Device.Closed = false;
			activity.PerformCreate();
			if (activity.IsFinishing) return;
			activity.PerformStart();
			activity.PerformResume();
			if (top != null && !top.IsFinishing && (Attr(top.GetType())?.NoHistory ?? false)) Finish(top);
		}

		public static void Finish(Activity activity)
		{
			if (activity.IsFinishing) return;
			activity.IsFinishing = true;
			// Here the finished activity is paused, stopped and destroyed before its caller gets
			// the result and resumes. Android delivers the result and resumes the activity below
			// before it stops and destroys the finished one.
			UiLoop.Post(() =>
			{
				bool wasTop = activity == Top;
				Remove(activity);
				if (activity.caller != null && activity.requestCode >= 0 && Stack.Contains(activity.caller))
				{
					activity.caller.PerformResult(activity.requestCode, activity.resultCode, activity.resultData, activity.callerFragment);
				}
				if (wasTop && Top != null && !Top.resumed) Top.PerformResume();
				if (Stack.Count == 0)
				{
					Device.Closed = true;
					Device.Event("app closed");
				}
			});
		}

		static void Remove(Activity activity)
		{
			activity.IsFinishing = true;
			if (activity.resumed) activity.PerformPause();
			Stack.Remove(activity);
			if (!activity.destroyed)
			{
				activity.PerformStop();
				activity.PerformDestroy();
			}
		}
	}
}
