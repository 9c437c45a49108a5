/*
 * A ListView that recognizes horizontal swipes ahead of normal touch handling, reports when
 * scrolling begins, stops or reaches the end, and loads row content lazily. DispatchTouchEvent
 * passes each event through DetectSwipe, which consumes the final Up when a horizontal swipe
 * triggers RightToLeft or LeftToRight. Initialize connects the framework's scroll callbacks to the
 * scrollStopped flag and the custom events, and each ScrollStopped calls TryLazyLoading.
 * TryLazyLoading waits, then offers visible positions to LazyLoader until one succeeds, refreshes
 * that row and repeats. The paused flag, set by OnPause and OnDestroy and cleared by OnResume,
 * stops new loading passes.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using System.Threading.Tasks;
using Melvibex.PCLController;
using static Android.Widget.AbsListView;

namespace AndroidVersion
{
	public class ListView102 : ListView
	{
		/// <summary>
		/// True while the list is idle. Scrolling reports its negation, and TryLazyLoading runs
		/// loaders only while it holds.
		/// </summary>
		private bool scrollStopped = true;

		public event EventHandler RefreshActivated;

		public void OnRefreshActivated()
		{
			RefreshActivated?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler ScrollBegins;

		public event EventHandler ScrollStopped;

		public event EventHandler ScrolledToBottom;

		public bool Scrolling { get { return !scrollStopped; } }

		/// <summary>
		/// Minimum travel in pixels, from UIHelper.DpToPx(30), that counts as movement along either
		/// axis.
		/// </summary>
		private int swipeMin = UIHelper.DpToPx(30);

		/// <summary>
		/// swipeDown marks a gesture tracked since its first Move. swipeCancel marks vertical
		/// travel past swipeMin, so the gesture is left to scrolling.
		/// </summary>
		private bool swipeDown, swipeCancel;

		private float x1, x2, y1, y2;

		public Action RightToLeft, LeftToRight;

		// return true to stop event propagation
		private bool DetectSwipe(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Move)
			{
				// The start point comes from the first Move, not from Down.
				if (!swipeDown)
				{
					swipeDown = true;
					swipeCancel = false;
					x1 = e.GetX();
					y1 = e.GetY();
					return false;
				}
				else if (!swipeCancel)
				{
					y2 = e.GetY();
					// Example: with swipeMin at 60 px, moving from y1 100 to y2 170 cancels the
					// swipe.
					if ((y2 - y1) > swipeMin || (y1 - y2) > swipeMin)
					{
						swipeCancel = true;
					}
					return false;
				}
			}
            else if (swipeDown && e.Action == MotionEventActions.Up)
            {
                swipeDown = false;
                if (!swipeCancel)
                {
					x2 = e.GetX();
					y2 = e.GetY();

					// Example: x1 300 and x2 150 with swipeMin 60 give x1 - x2 = 150 > 60, so
					// RightToLeft runs.
					if ((y2 - y1) < swipeMin)
					{
                        if (RightToLeft != null && (x1 - x2) > swipeMin)
                        {
                            RightToLeft();
							// Returning true means the base ListView never receives this Up.
							return true;
                        }
                        if (LeftToRight != null && (x2 - x1) > swipeMin)
                        {
                            LeftToRight();
							return true;
                        }
                    }
				}
            }
            else if (e.Action == MotionEventActions.Cancel)
            {
                // Cancel ends tracking, so the next Move starts a fresh gesture.
                swipeDown = false;
            }
            return false;
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
            if (DetectSwipe(e))
            {
                return true;
            }
			return base.DispatchTouchEvent(e);
		}



        /// <summary>
        /// ScrolledToBottom fires once and is re-armed only after the item count changes. Because
        /// loading starts true and the count at 0, the first Scroll with items arms it.
        /// </summary>
        private int previousTotalItemCount;

        private bool loading = true;

		public ListView102(Context context) : base(context)
		{
            Initialize(context);
		}

		public ListView102(Context context, IAttributeSet attrs) : base(context, attrs)
		{
            Initialize(context);
		}

		public ListView102(Context context, IAttributeSet attrs, int defStyle) :
		base(context, attrs, defStyle)
		{
            Initialize(context);
		}

        private void Initialize(Context context)
        {
            ScrollingCacheEnabled = false;

            // Each time scrolling settles, content for the visible rows is tried.
            ScrollStopped += (o, e) => {
                TryLazyLoading();
            };

			// A refresh counts as stopped scrolling, so lazy loading can proceed.
			RefreshActivated += (o, e) => {
				scrollStopped = true;
			};

			base.ScrollStateChanged += (sender, e) =>
			{
				if (e.ScrollState == Android.Widget.ScrollState.Idle)
				{
					scrollStopped = true;
					if (ScrollStopped != null)
					{
						ScrollStopped(this, null);
					}
				}
				else
				{
					// ScrollBegins fires only on the change from idle, not on each switch between
					// touch-scroll and fling.
					if (scrollStopped && ScrollBegins != null)
					{
						ScrollBegins(this, null);
					}
					scrollStopped = false;
				}
			};

			Scroll += (sender, e) => {
				if (ScrolledToBottom == null || e.TotalItemCount == 0)
				{
					return;
				}
				if (loading)
				{
					if (e.TotalItemCount != previousTotalItemCount)
					{
						loading = false;
						previousTotalItemCount = e.TotalItemCount;
					}
				}
				// Example: 50 items, 10 visible and first visible 40 gives 40 >= 40, so the bottom
				// is reached.
				if (!loading && (e.FirstVisibleItem >= (e.TotalItemCount - e.VisibleItemCount)))
				{
					previousTotalItemCount = e.TotalItemCount;
					ScrolledToBottom(this, null);
					loading = true;
				}
			};
        }

        public void ScrollToIndex(int index)
        {
            // Runs before the bounds checks, so loading is attempted even when no scroll follows.
            TryLazyLoading();
            // Negative indexes are ignored and lists under two items are not scrolled. Indexes
            // that are too large clamp to the last item, which is how ScrollToBottom's
            // int.MaxValue reaches the end.
            if (index < 0)
            {
                return;
            }
            var count = Adapter?.Count ?? 0;
            if (count < 2)
            {
                return;
            }
            if (index >= count)
            {
                index = count - 1;
            }
     

            // SetSelection runs later, when the UI thread handles the posted action.
            Post(() => {
                SetSelection(index);
            });
        }

        public void ScrollToTop()
        {
            ScrollToIndex(0);
        }

        public virtual void ScrollToBottom()
        {
            ScrollToIndex(int.MaxValue);
        }

		private bool paused;

		/// <summary>
		/// Takes an adapter position and returns true when it loaded something for that row.
		/// </summary>
		public Func<int, Task<bool>> LazyLoader { get; set; }

        public void OnResume()
        {
            paused = false;
        }

		public void OnPause()
		{
			paused = true;
			swipeCancel = true; // ommit left to right
		}

        public void OnDestroy()
        {
            paused = true;
			swipeCancel = true; // ommit left to right
			// Clearing the delegates stops loaders and swipe callbacks from reaching the owner
			// after destruction.
			LazyLoader = null;
			LeftToRight = null;
			RightToLeft = null;
        }

		/// <summary>
		/// Held for one loading pass. A call that cannot enter it returns without loading.
		/// </summary>
		BitLocker locker = new BitLocker();

		public async void TryLazyLoading(int delay = 500)
		{
			bool keepGoing = false;
			if (LazyLoader == null || paused)
			{
				return;
			}
			await Task.Delay(delay);
			// Checked again after the delay, because scrolling or pausing may have started in the
			// meantime.
			if (!scrollStopped || paused || !locker.TryEnter())
			{
				return;
			}
			try
			{
				int position;
				// Positions are tried from first to last visible, and the first success ends the
				// pass.
				for (position = FirstVisiblePosition; position <= LastVisiblePosition; position++)
				{
					bool success = await LazyLoader(position);
					if (success)
					{
						keepGoing = true;
						UIHelper.RefreshRow(this, position);
						break;
					}
				}
			}
			catch (Exception ex)
			{
				PCLLogger.WriteLog(ex.ToString());
			}
			finally
			{
				// The locker is released before the next pass, so that pass can enter it.
				locker.Exit();
				if (keepGoing)
				{
					// Passes repeat, each after the default 500 ms delay, until no visible row
					// reports success.
					TryLazyLoading();
				}
			}
		}
    }
}
