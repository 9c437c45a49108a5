// Stand-in for the phone's UI thread: one looper thread with a SynchronizationContext, as Android's main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Phone
{
	public static class UiLoop
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static readonly List<(DateTime at, Action action, object token)> timers = new List<(DateTime, Action, object)>();
		static Thread thread;
		static long lastActivity = DateTime.UtcNow.Ticks;
		static int running;

		public static readonly SynchronizationContext Context = new LoopContext();

		public static bool OnLoop => Thread.CurrentThread == thread;

		public static void Start()
		{
			if (thread != null) return;
			DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
			{
				if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(new Observer<KeyValuePair<string, object>>(CountRequest), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
			}));
			thread = new Thread(Run) { IsBackground = true, Name = "main" };
			thread.Start();
		}

		public static void Post(Action action)
		{
			Interlocked.Exchange(ref lastActivity, DateTime.UtcNow.Ticks);
			queue.Add(action);
		}

		public static void PostDelayed(Action action, long delayMillis, object token = null)
		{
			lock (timers) timers.Add((DateTime.UtcNow.AddMilliseconds(delayMillis), action, token));
		}

		public static void RemoveCallbacks(object token)
		{
			lock (timers) timers.RemoveAll(t => token == null || ReferenceEquals(t.token, token));
		}

		/// <summary>Runs an action on the loop and waits for it.</summary>
		public static T Invoke<T>(Func<T> func)
		{
			if (OnLoop) return func();
			T result = default;
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() => { try { result = func(); } catch (Exception e) { error = e; } finally { done.Set(); } });
				done.Wait();
			}
			if (error != null) throw new AggregateException(error);
			return result;
		}

		public static void Invoke(Action action) => Invoke(() => { action(); return 0; });

		static int requests;

		/// <summary>An HTTP request the phone is waiting for keeps the loop busy, as the work it brings back is still to come.</summary>
		static void CountRequest(KeyValuePair<string, object> e)
		{
			if (e.Key.EndsWith(".Start")) Interlocked.Increment(ref requests);
			else if (e.Key.EndsWith(".Stop"))
			{
				Interlocked.Exchange(ref lastActivity, DateTime.UtcNow.Ticks);
				Interlocked.Decrement(ref requests);
			}
		}

		sealed class Observer<T> : IObserver<T>
		{
			readonly Action<T> next;

			public Observer(Action<T> next) { this.next = next; }

			public void OnNext(T value) => next(value);

			public void OnError(Exception error) { }

			public void OnCompleted() { }
		}

		/// <summary>Waits until nothing has been queued for the given quiet time, no request is on its way and no timer is due within a second.</summary>
		public static void WaitIdle(int quietMillis = 500)
		{
			long start = DateTime.UtcNow.Ticks;
			while (true)
			{
				Thread.Sleep(50);
				FireTimers();
				var since = new TimeSpan(DateTime.UtcNow.Ticks - Math.Max(start, Interlocked.Read(ref lastActivity)));
				bool timerDue;
				lock (timers) timerDue = timers.Any(t => t.at < DateTime.UtcNow.AddSeconds(1));
				if (queue.Count == 0 && Volatile.Read(ref running) == 0 && Volatile.Read(ref requests) == 0 && !timerDue && since.TotalMilliseconds >= quietMillis) return;
			}
		}

		static void FireTimers()
		{
			lock (timers)
			{
				var now = DateTime.UtcNow;
				for (int i = 0; i < timers.Count; i++)
				{
					if (timers[i].at <= now)
					{
						Post(timers[i].action);
						timers.RemoveAt(i--);
					}
				}
			}
		}

		static void Run()
		{
			SynchronizationContext.SetSynchronizationContext(Context);
			var ticker = new Timer(_ => FireTimers(), null, 20, 20);
			foreach (var action in queue.GetConsumingEnumerable())
			{
				Interlocked.Increment(ref running);
				try { action(); }
				catch (Exception e) { Device.Crash(e); }
				finally
				{
					Interlocked.Exchange(ref lastActivity, DateTime.UtcNow.Ticks);
					Interlocked.Decrement(ref running);
				}
			}
			GC.KeepAlive(ticker);
		}

		sealed class LoopContext : SynchronizationContext
		{
			/// <summary>
			/// Unlike the base SynchronizationContext, which queues work on the thread pool, this
			/// queues it on the loop thread.
			/// </summary>
			public override void Post(SendOrPostCallback d, object state) => UiLoop.Post(() => d(state));

			/// <summary>
			/// The base Send runs the callback at once on the caller's thread. Here it runs on the
			/// loop, and the caller waits for it. An exception comes back wrapped in an
			/// AggregateException.
			/// </summary>
			public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

			/// <summary>
			/// Returns this same context, where the base class returns a new
			/// SynchronizationContext.
			/// </summary>
			public override SynchronizationContext CreateCopy() => this;
		}
	}
}
