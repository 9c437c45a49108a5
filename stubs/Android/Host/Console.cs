// Stand-in for the phone's screen and touch: the console commands of the stand-in phone (tap, type, back, pick,
// push...) and the screen it prints after each one. The example program and the tests drive the phone through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Phone
{
	public static class Screen
	{
		/// <summary>Sets up the phone on a data folder and starts the app's launcher activity.</summary>
		public static string Launch(Assembly app, string dataDir, string locale = null)
		{
			if (locale != null) CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = new CultureInfo(locale);
			Device.Setup(app, dataDir);
			return Run("launch");
		}

		static Type Launcher => Device.App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

		/// <summary>Runs one console command, lets the UI loop settle, and returns the screen.</summary>
		public static string Run(string line)
		{
			var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return Print();
			string arg(int i) => words.Length > i ? words[i] : null;
			int? row = int.TryParse(arg(2), out var r) ? r : null;
			switch (words[0])
			{
				case "launch":
					UiLoop.Invoke(() => ActivityManager.Start(new Intent(Application.Context, Launcher) { Action = Intent.ActionMain }, null, -1));
					break;
				case "tap":
					UiLoop.Invoke(() => Find(arg(1), row).PerformClick());
					break;
				case "longtap":
					UiLoop.Invoke(() => Find(arg(1), row).PerformLongClick());
					break;
				case "type":
					UiLoop.Invoke(() => ((EditText)Find(arg(1), null)).Text = arg(2) ?? "");
					break;
				case "item":
					UiLoop.Invoke(() =>
					{
						var list = Views().OfType<AbsListView>().First();
						int n = int.Parse(arg(1));
						list.PerformItemClick(list.GetChildAt(n), n, list.Adapter.GetItemId(n));
					});
					break;
				case "swipe":
					UiLoop.Invoke(() => Swipe(arg(1) == "left"));
					break;
				case "pull":
					UiLoop.Invoke(() => Views().OfType<SwipeRefreshLayout>().First().Pull());
					break;
				case "press":
					UiLoop.Invoke(() => Dialog().Press(Enum.Parse<DialogButtonType>(arg(1), true)));
					break;
				case "choose":
					UiLoop.Invoke(() => Dialog().Choose(int.Parse(arg(1))));
					break;
				case "back":
					UiLoop.Invoke(() =>
					{
						var dialog = Top?.dialogs.LastOrDefault();
						if (dialog != null)
						{
							if (dialog.Cancelable) dialog.Cancel();
						}
						else Top?.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
					});
					break;
				case "key":
					UiLoop.Invoke(() => Top.OnKeyDown(Keycode.Menu, new KeyEvent(KeyEventActions.Down, Keycode.Menu)));
					break;
				case "web":
					UiLoop.Invoke(() => Views().OfType<WebView>().First().Navigate(arg(1)));
					break;
				case "link":
					UiLoop.Invoke(() => Views().OfType<WebView>().First().FollowLink(int.Parse(arg(1))));
					break;
				case "open":
					UiLoop.Invoke(() => ActivityManager.Start(new Intent(Intent.ActionView, Android.Net.Uri.Parse(arg(1))), null, -1));
					break;
				case "pick":
					UiLoop.Invoke(() => Xamarin.Essentials.MediaPicker.Pick(words.Length > 1 ? line.Trim().Substring(5) : null));
					break;
				case "push":
					Push(words.Skip(1).SelectMany(w => w.Split(' ')).ToList());
					break;
				case "wait":
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(double.Parse(arg(1), CultureInfo.InvariantCulture)));
					break;
				case "screen":
					break;
				default:
					throw new ArgumentException("unknown command: " + words[0]);
			}
			UiLoop.WaitIdle();
			return Print();
		}

		static Activity Top => ActivityManager.Top;

		static Dialog Dialog() => Top?.dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog");

		/// <summary>The views that show: the open dialog's, or else the top activity's.</summary>
		static IEnumerable<View> Views()
		{
			var dialog = Top?.dialogs.LastOrDefault();
			var root = dialog != null ? dialog.Window.DecorView : Top?.Window.DecorView;
			return root == null ? Enumerable.Empty<View>() : Walk(root);
		}

		static IEnumerable<View> Walk(View view)
		{
			if (view.Visibility != ViewStates.Visible) yield break;
			yield return view;
			foreach (var child in view.Children.SelectMany(Walk)) yield return child;
		}

		static string Name(View view) => view.Id > 0 ? Device.ResourceName(view.Id) : null;

		/// <summary>A shown view whose id or tag is NAME, inside list row ROW when given; field0, field1... are the id-less text fields.</summary>
		static View Find(string name, int? row)
		{
			IEnumerable<View> views = Views();
			if (row != null) views = Walk(Views().OfType<AbsListView>().First().GetChildAt(row.Value));
			var found = views.FirstOrDefault(v => Name(v) == name || v.Tag?.ToString() == name);
			if (found == null && name.StartsWith("field") && int.TryParse(name.Substring(5).DefaultIfEmpty('0').ToArray(), out var n))
			{
				found = views.OfType<EditText>().Where(v => v.Id <= 0).ElementAtOrDefault(n);
			}
			return found ?? throw new InvalidOperationException("no view " + name + (row != null ? " in row " + row : ""));
		}

		static void Swipe(bool left)
		{
			var list = Views().OfType<AbsListView>().First();
			float from = left ? 900 : 100, to = left ? 100 : 900;
			list.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, from, 500));
			list.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, (from + to) / 2, 500));
			list.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, to, 500));
		}

		/// <summary>
		/// A push of key=value data, or with the word token a new token, delivered to the app's [Service]
		/// FirebaseMessagingService off the UI thread, as Android does.
		/// </summary>
		static void Push(List<string> words)
		{
			var type = Device.App.GetTypes().First(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && t.GetCustomAttribute<ServiceAttribute>() != null);
			var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
			var data = words.Select(w => w.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
			System.Threading.Tasks.Task.Run(() =>
			{
				if (words.Contains("token")) service.OnNewToken(Firebase.Messaging.FirebaseMessaging.NewToken());
				else service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
			}).Wait();
		}

		public static string Print()
		{
			return UiLoop.Invoke(() =>
			{
				var text = new StringBuilder();
				if (Top == null) text.AppendLine("== (app closed)");
				else
				{
					text.AppendLine("== " + Top.GetType().Name);
					PrintView(text, Top.Window.DecorView, 0);
					foreach (var dialog in Top.dialogs)
					{
						text.AppendLine("-- dialog");
						foreach (var l in dialog.Describe()) text.AppendLine("  " + l);
						if (dialog.Window.DecorView.ChildCount > 0) PrintView(text, dialog.Window.DecorView, 1);
					}
				}
				foreach (var e in Device.TakeEvents()) text.AppendLine("* " + e);
				return text.ToString();
			});
		}

		static void PrintView(StringBuilder text, View view, int depth)
		{
			if (view.Visibility != ViewStates.Visible) return;
			var parts = new List<string> { new string(' ', depth * 2) + (Name(view) ?? "-"), view.GetType().Name };
			if (view is TextView t)
			{
				if (t.Text.Length > 0) parts.Add("\"" + t.Text.Replace("\n", "\\n") + "\"");
				else if (t.Hint != null) parts.Add("hint \"" + t.Hint + "\"");
			}
			if (view is ImageView i && i.Shows != null) parts.Add("[" + i.Shows + "]");
			if (view.Tag != null) parts.Add("tag " + view.Tag);
			if (view.onClickName != null && view.onClickName != "SafeButtonClick") parts.Add("onClick " + view.onClickName);
			if (view is WebView web)
			{
				parts.Add(web.Url ?? "(blank)");
				for (int n = 0; n < web.Links.Count; n++) parts.Add($"link {n}: {web.Links[n]}");
			}
			text.AppendLine(string.Join(" ", parts));
			if (view is AbsListView list)
			{
				for (int n = 0; n < list.ChildCount; n++)
				{
					text.AppendLine(new string(' ', depth * 2 + 2) + "row " + n);
					PrintView(text, list.GetChildAt(n), depth + 2);
				}
				return;
			}
			foreach (var child in view.Children) PrintView(text, child, depth + 1);
		}
	}
}
