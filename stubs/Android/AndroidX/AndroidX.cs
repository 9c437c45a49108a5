// Stand-in for the AndroidX libraries the app calls: AppCompatActivity with its fragment manager, fragments, local
// broadcasts on the UI loop, pull-to-refresh, default preferences, compat helpers and the FileProvider.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Phone;

namespace AndroidX.Fragment.App
{
	public class FragmentActivity : Activity
	{
		public FragmentActivity() { SupportFragmentManager = new FragmentManager(this); }

		public FragmentManager SupportFragmentManager { get; }

		public override void OnBackPressed()
		{
			if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStack();
			else Finish();
		}

		internal override void PerformResume()
		{
			base.PerformResume();
			foreach (var fragment in SupportFragmentManager.Fragments) fragment.PerformResume();
		}

		internal override void PerformPause()
		{
			foreach (var fragment in SupportFragmentManager.Fragments) fragment.PerformPause();
			base.PerformPause();
		}

		internal override void PerformDestroy()
		{
			foreach (var fragment in SupportFragmentManager.Fragments.ToList()) SupportFragmentManager.Detach(fragment);
			base.PerformDestroy();
		}

		internal override void PerformResult(int requestCode, Result resultCode, Intent data, Fragment fragment)
		{
			if (fragment != null && SupportFragmentManager.Fragments.Contains(fragment)) fragment.OnActivityResult(requestCode, (int)resultCode, data);
			else base.PerformResult(requestCode, resultCode, data, fragment);
		}
	}

	public class Fragment : Java.Lang.Object
	{
		internal int containerId;
		internal bool resumed;

		public Activity Activity { get; internal set; }

		public Context Context => Activity;

		public View View { get; internal set; }

		public Bundle Arguments { get; set; }

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }

		public virtual void OnCreate(Bundle savedInstanceState) { }

		public virtual void OnResume() { }

		public virtual void OnPause() { }

		public virtual void OnDestroyView() { }

		public virtual void OnDestroy() { }

		public virtual void OnDetach() { }

		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

		public virtual void OnSaveInstanceState(Bundle outState) { }

		public void StartActivity(Intent intent) => ActivityManager.Start(intent, Activity, -1);

		public void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.Start(intent, Activity, requestCode, this);

		internal void PerformResume()
		{
			if (resumed || View == null) return;
			resumed = true;
			OnResume();
		}

		internal void PerformPause()
		{
			if (!resumed) return;
			resumed = false;
			OnPause();
		}
	}

	public class DialogFragment : Fragment { }

	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;
		readonly List<Fragment> added = new List<Fragment>();
		readonly Stack<List<Action>> backStack = new Stack<List<Action>>();

		internal FragmentManager(FragmentActivity activity) { this.activity = activity; }

		internal IReadOnlyList<Fragment> Fragments => added;

		public int BackStackEntryCount => backStack.Count;

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

		public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.containerId == id);

		public void PopBackStack() => UiLoop.Post(() =>
		{
			if (backStack.Count == 0) return;
			var undo = backStack.Pop();
			for (int i = undo.Count - 1; i >= 0; i--) undo[i]();
		});

		internal void Commit(List<(int container, Fragment fragment, bool replace)> ops, bool toBackStack)
		{
			var undo = new List<Action>();
			foreach (var (container, fragment, replace) in ops)
			{
				if (replace)
				{
					foreach (var old in added.Where(f => f.containerId == container).ToList())
					{
						Detach(old);
						undo.Add(() => Attach(old, old.containerId));
					}
				}
				Attach(fragment, container);
				undo.Add(() => Detach(fragment));
			}
			if (toBackStack) backStack.Push(undo);
		}

		void Attach(Fragment fragment, int container)
		{
			var parent = activity.FindViewById<ViewGroup>(container) ?? throw new InvalidOperationException("no container " + container);
			fragment.Activity = activity;
			fragment.containerId = container;
			added.Add(fragment);
			fragment.OnCreate(null);
			fragment.View = fragment.OnCreateView(new LayoutInflater(activity), parent, null);
			if (fragment.View != null)
			{
				parent.AddView(fragment.View);
				fragment.OnViewCreated(fragment.View, null);
			}
			if (activity.resumed) fragment.PerformResume();
		}

		internal void Detach(Fragment fragment)
		{
			fragment.PerformPause();
			added.Remove(fragment);
			if (fragment.View != null)
			{
				fragment.View.Parent?.RemoveView(fragment.View);
				fragment.OnDestroyView();
			}
			fragment.OnDestroy();
			fragment.OnDetach();
			fragment.View = null;
			fragment.Activity = null;
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<(int, Fragment, bool)> ops = new List<(int, Fragment, bool)>();
		bool toBackStack;

		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add(int containerViewId, Fragment fragment) { ops.Add((containerViewId, fragment, false)); return this; }

		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add((containerViewId, fragment, true)); return this; }

		/// <summary>
		/// The name is dropped here, while Android keeps it on the back stack entry.
		/// </summary>
		public FragmentTransaction AddToBackStack(string name) { toBackStack = true; return this; }

		/// <summary>
		/// The transition is ignored, while Android animates the change with it.
		/// </summary>
		public FragmentTransaction SetTransition(int transit) => this;

		public int Commit()
		{
			UiLoop.Post(() => manager.Commit(ops, toBackStack));
			// Always 0 here. Android returns the back stack entry's id after AddToBackStack, and a
			// negative number otherwise.
			return 0;
		}
	}
}

namespace AndroidX.AppCompat.App
{
	public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }
}

namespace AndroidX.LocalBroadcastManager.Content
{
	public class LocalBroadcastManager : Java.Lang.Object
	{
		static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
		readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

		public static LocalBroadcastManager GetInstance(Context context) => instance;

		public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers) receivers.Add((receiver, filter));
		}

		public void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (receivers) receivers.RemoveAll(r => r.receiver == receiver);
		}

		/// <summary>Delivers the intent on the UI thread to the receivers registered for its action.</summary>
		public bool SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> targets;
			// Receivers are matched on the action alone, while Android's intent filters also check
			// categories and data.
			lock (receivers) targets = receivers.Where(r => r.filter.HasAction(intent.Action)).Select(r => r.receiver).ToList();
			foreach (var receiver in targets) UiLoop.Post(() => receiver.OnReceive(Android.App.Application.Context, intent));
			return targets.Count > 0;
		}
	}
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
	public class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout(Context context) : base(context) { }

		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool Refreshing { get; set; }

		public event EventHandler Refresh;

		/// <summary>A pull: the spinner shows and Refresh is raised, while pulling is enabled.</summary>
		internal void Pull()
		{
			if (!Enabled) return;
			Refreshing = true;
			Refresh?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace AndroidX.Preference
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(Device.PackageName + "_preferences", FileCreationMode.Private);
	}
}

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		/// <summary>
		/// Every permission is reported as granted, while Android checks what the app has actually
		/// been granted.
		/// </summary>
		public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
	}

	public class FileProvider : Java.Lang.Object
	{
		static readonly Dictionary<string, string> files = new Dictionary<string, string>();

		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			// The URI is built from the file name alone and remembered for PathOf. Android's
			// FileProvider maps the file through the provider's configured paths and rejects files
			// outside them.
			var uri = Android.Net.Uri.Parse("content://" + authority + "/files/" + Uri.EscapeDataString(file.Name));
			lock (files) files[uri.ToString()] = file.AbsolutePath;
			return uri;
		}

		internal static string PathOf(Android.Net.Uri uri)
		{
			lock (files) return files.TryGetValue(uri.ToString(), out var path) ? path : null;
		}
	}
}

namespace AndroidX.Core.App
{
	public static class ActivityCompat
	{
		public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
	}

	public static class NotificationCompat
	{
		public const int PriorityHigh = 1;

		public class Builder
		{
			readonly Notification notification = new Notification();

			public Builder(Context context, string channelId) { notification.channel = channelId; }

			/// <summary>
			/// The icon is ignored in this stub, while Android shows it in the status bar.
			/// </summary>
			public Builder SetSmallIcon(int icon) => this;

			public Builder SetContentIntent(PendingIntent intent) { notification.contentIntent = intent; return this; }

			/// <summary>
			/// The priority is ignored, while Android uses it to rank and present the notification.
			/// </summary>
			public Builder SetPriority(int priority) => this;

			public Builder SetContentText(string text) { notification.text = text; return this; }

			/// <summary>
			/// Only the vibrate bit is kept here, while Android also applies the default sound and
			/// lights flags.
			/// </summary>
			public Builder SetDefaults(int defaults) { notification.vibrate |= (defaults & (int)NotificationDefaults.Vibrate) != 0; return this; }

			public Builder SetSound(Android.Net.Uri sound) { notification.sound = sound?.ToString(); return this; }

			public Notification Build() => notification;
		}
	}

	public class NotificationManagerCompat : Java.Lang.Object
	{
		public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

		public void Notify(int id, Notification notification) => ((NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService)).Notify(id, notification);
	}
}
