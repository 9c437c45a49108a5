// Stand-in for the phone's UI thread: one looper thread with a SynchronizationContext, as Android's main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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

		/// <summary>Waits until nothing has been queued for the given quiet time.</summary>
		public static void WaitIdle(int quietMillis = 500)
		{
			while (true)
			{
				Thread.Sleep(50);
				FireTimers();
				var since = new TimeSpan(DateTime.UtcNow.Ticks - Interlocked.Read(ref lastActivity));
				if (queue.Count == 0 && Volatile.Read(ref running) == 0 && since.TotalMilliseconds >= quietMillis) return;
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
			public override void Post(SendOrPostCallback d, object state) => UiLoop.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

			public override SynchronizationContext CreateCopy() => this;
		}
	}
}
