// Stand-in for Android.App's dialogs, notifications and services: shown on the phone's console, answered by its
// press/choose/type/back commands.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Phone;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		bool created, cancelable = true;

		public Dialog(Context context)
		{
			Context = context;
			Window = new Window(context);
		}

		public Context Context { get; }

		public Window Window { get; }

		public bool IsShowing { get; private set; }

		public event EventHandler CancelEvent;

		public event EventHandler DismissEvent;

		/// <summary>The console's reading of the dialog: its message and title, buttons and items.</summary>
		internal virtual IEnumerable<string> Describe() => Enumerable.Empty<string>();

		internal virtual void Press(DialogButtonType which) { }

		internal virtual void Choose(int which) { }

		protected virtual void OnCreate(Bundle savedInstanceState) { }

		public void SetContentView(int layoutResId) => Window.SetContentView(new LayoutInflater(Context).Inflate(layoutResId, null));

		public void SetContentView(View view) => Window.SetContentView(view);

		public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

		public bool RequestWindowFeature(int featureId) => true;

		public void SetCancelable(bool flag) => cancelable = flag;

		/// <summary>
		/// The flag is ignored in this stub, unlike Android, which uses it to decide whether a
		/// touch outside the dialog cancels it.
		/// </summary>
		public void SetCanceledOnTouchOutside(bool cancel) { }

		internal bool Cancelable => cancelable;

		public virtual void Show()
		{
			if (!created)
			{
				created = true;
				OnCreate(null);
			}
			if (IsShowing) return;
			IsShowing = true;
			(Context as Activity)?.dialogs.Add(this);
		}

		public void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			(Context as Activity)?.dialogs.Remove(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		public void Cancel()
		{
			bool showing = IsShowing;
			Dismiss();
			if (showing) CancelEvent?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void Dispose(bool disposing) { }

		public override void Dispose() => Dispose(true);
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }

		public int Which { get; }
	}

	public enum NotificationImportance { Default = 3, High = 4 }

	public enum NotificationVisibility { Private = 0, Public = 1 }

	[Flags]
	public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }

	[Flags]
	public enum PendingIntentFlags { UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

	public class NotificationChannel : Java.Lang.Object
	{
		internal string sound;
		internal bool vibration;

		/// <summary>
		/// Importance is ignored in this stub, while Android stores it on the channel.
		/// </summary>
		public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }

		public string Id { get; }

		public string Name { get; }

		public NotificationVisibility LockscreenVisibility { get; set; }

		public void SetShowBadge(bool show) { }

		public void EnableVibration(bool enable) => vibration = enable;

		public void SetSound(Android.Net.Uri sound, Java.Lang.Object audioAttributes) => this.sound = sound?.ToString();
	}

	public class Notification : Java.Lang.Object
	{
		internal string channel, text, sound;
		internal bool vibrate;
		internal PendingIntent contentIntent;
	}

	public class NotificationManager : Java.Lang.Object
	{
		internal static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
		internal static readonly Dictionary<int, Notification> Posted = new Dictionary<int, Notification>();

		public void CreateNotificationChannel(NotificationChannel channel)
		{
			lock (Channels) Channels[channel.Id] = channel;
		}

		public void Notify(int id, Notification notification)
		{
			NotificationChannel channel;
			lock (Channels) Channels.TryGetValue(notification.channel ?? "", out channel);
			lock (Posted) Posted[id] = notification;
			var sound = notification.sound ?? channel?.sound;
			var vibrate = notification.vibrate || (channel?.vibration ?? false);
			Device.Event($"notification on {notification.channel}: {notification.text}" + (sound != null ? " sound " + Raw(sound) : "") + (vibrate ? " vibrate" : ""));
		}

		static string Raw(string uri) => int.TryParse(uri.Substring(uri.LastIndexOf('/') + 1), out var id) ? Device.ResourceName(id) : uri;

		public void CancelAll()
		{
			lock (Posted) Posted.Clear();
		}
	}

	public class PendingIntent : Java.Lang.Object
	{
		internal Intent intent;

		/// <summary>
		/// Request code and flags are ignored here, whereas Android uses them to tell pending
		/// intents apart and, with UpdateCurrent, to update an existing one.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { intent = intent };
	}

	public abstract class Service : ContextWrapper
	{
		public virtual void OnCreate() { }
	}
}

namespace AndroidX.AppCompat.App
{
	using System;
	using System.Collections.Generic;
	using Android.App;
	using Android.Content;
	using Android.Views;

	public class AlertDialog : Dialog
	{
		internal string title, message;
		internal string[] items;
		internal View view;
		internal EventHandler<DialogClickEventArgs> itemHandler;
		internal readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

		AlertDialog(Context context) : base(context) { }

		public override void Show()
		{
			if (view != null && view.Parent == null) Window.SetContentView(view);
			base.Show();
		}

		internal override IEnumerable<string> Describe()
		{
			if (title != null) yield return "title: " + title;
			if (message != null) yield return "message: " + message;
			if (items != null)
			{
				for (int i = 0; i < items.Length; i++) yield return $"item {i}: {items[i]}";
			}
			foreach (var pair in buttons) yield return pair.Key.ToString().ToLowerInvariant() + ": " + pair.Value.text;
		}

		internal override void Press(DialogButtonType which)
		{
			if (!buttons.TryGetValue(which, out var button)) throw new InvalidOperationException("no " + which + " button");
			// The dialog is dismissed before the click handler runs. Android calls the handler
			// first and dismisses afterwards, so a handler here that reads IsShowing sees false.
			Dismiss();
			button.handler?.Invoke(this, new DialogClickEventArgs((int)which));
		}

		internal override void Choose(int which)
		{
			if (items == null || which < 0 || which >= items.Length) throw new InvalidOperationException("no item " + which);
			// As with buttons, the dialog is dismissed before the item handler runs, the reverse
			// of Android's order for a plain item list.
			Dismiss();
			itemHandler?.Invoke(this, new DialogClickEventArgs(which));
		}

		public class Builder
		{
			readonly AlertDialog dialog;

			public Builder(Context context) { dialog = new AlertDialog(context); }

			public Builder SetTitle(string title) { dialog.title = title; return this; }

			public Builder SetMessage(string message) { dialog.message = message; return this; }

			public Builder SetView(View view) { dialog.view = view; return this; }

			public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.items = items; dialog.itemHandler = handler; return this; }

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);

			Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.buttons[type] = (text, handler);
				return this;
			}

			/// <summary>
			/// Create hands back the single dialog this builder fills, so calling it twice gives
			/// the same object. Android's builder makes a new dialog on each create.
			/// </summary>
			public AlertDialog Create() => dialog;

			public AlertDialog Show()
			{
				dialog.Show();
				return dialog;
			}
		}
	}
}
