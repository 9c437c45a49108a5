/*
 * Shows one message thread at a time in a ListView102 backed by a PostAdapter, with paging through
 * the inbox. OnInitView chooses the starting message number from saved state, the fragment
 * arguments or the inbox's first message, sets up the adapter, list, refresher and page bar, then
 * calls Reload. Reload is the one place that switches message: it reloads the adapter, resets
 * pull-to-refresh, plays the slide animation, toggles the empty view and updates the position
 * text. The page, reply, delete and report actions ask DokiController for the next message number
 * and reload only when it differs. LoadMore handles pull-to-refresh, and LazyLoader downloads
 * missing pictures row by row, remembering failures so they are not retried.
 */
#nullable enable
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using AndroidX.Core.Content;
using AndroidX.SwipeRefreshLayout.Widget;
using PCLDoki;

namespace AndroidVersion
{
    public class ReadPostFragment : DokiFragment
    {
        /// <summary>
        /// Message numbers whose picture download failed; LazyLoader skips them for the rest of
        /// this fragment's life.
        /// </summary>
        private readonly Marker<long> marker = new Marker<long>();
        private SwipeRefreshLayout refresher;
        private ListView102 listView;
        private PostAdapter adapter;
        private TextView positionView;
        private FrameLayout emptyView;
        /// <summary>
        /// Inbox size at the last Reload or resume; OnResume compares against it to decide whether
        /// the shown position needs updating.
        /// </summary>
        private int lastInboxCount;

        /// <summary>
        /// Read through the adapter, so it is only valid after InitAdapter. A value of 0 means
        /// there is nothing to show, and SetEmpty shows the empty view.
        /// </summary>
        private long MessageNo => adapter.MessageNo;
        private int WriterNo => adapter.WriterNo;
        protected override int ContentLayout => Resource.Layout.read_post_fragment;
        protected override string NavigationTitle => PCLLocal.GetString("DDPS2_MainMenu_ReadPost");

        private void InitAdapter(Bundle savedInstanceState)
        {
            // Precedence of the starting message: on a fresh start, the MessageNo argument,
            // falling back to the inbox's first message. After a restore, the saved number if
            // present. OnSaveInstanceState saves only positive numbers, so restoring an empty
            // screen falls back to FirstMessage.
            var readMessageNo = DokiInbox.FirstMessage;
            if (savedInstanceState == null)
            {
                readMessageNo = Arguments.GetLong(DokiKeyNames.MessageNo, readMessageNo);
            }
            else if (savedInstanceState.ContainsKey(DokiKeyNames.MessageNo))
            {
                readMessageNo = savedInstanceState.GetLong(DokiKeyNames.MessageNo);
            }
            adapter = new PostAdapter(readMessageNo);
        }

        private void InitListView()
        {
            listView = View.FindViewById<ListView102>(Resource.Id.listView);
            
            // The list's RefreshActivated event runs LoadMore, and the refresher's pull gesture
            // below is forwarded to the list.
            listView.LazyLoader = LazyLoader;
            listView.RefreshActivated += (_, _) => LoadMore();

            // Swipe paging is attached only if the option is on when the view is built:
            // right-to-left goes to the next message, left-to-right to the previous one.
            if (DokiOption.Swipe)
            {
                listView.RightToLeft = () => controller.SafeButtonHandlerAsync(NextPageButtonClicked);
                listView.LeftToRight = () => controller.SafeButtonHandlerAsync(PrevPageButtonClicked);
            }

            listView.Adapter = adapter;

            refresher = View.FindViewById<SwipeRefreshLayout>(Resource.Id.edittext_number_refresher);
            refresher.Refresh += (sender, e) => listView.OnRefreshActivated();
        }

        private void InitPagebar()
        {
            var pagebar = View.FindViewById<View>(Resource.Id.pagebar);
            positionView = pagebar.FindViewById<TextView>(Resource.Id.position_view);
            // positionView is looked up even when the bar is hidden; RefreshPosition then writes
            // the position into the title instead.
            if (!DokiOption.Pagebar)
            {
                pagebar.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnInitView(Bundle savedInstanceState)
        {
            // Order matters: Reload uses emptyView, the adapter, the refresher and positionView,
            // so all of them are set up before it runs. Direction 0 means no slide animation on
            // the first draw.
            emptyView = View.FindViewById<FrameLayout>(Resource.Id.emptyView);
            InitAdapter(savedInstanceState);
            InitListView();
            InitPagebar();
            BindText("DDPS2_Reply");
            BindText("DDPS2_Delete");
            BindText("DDPS2_Report");
            BindText("DDPS2_EmptyText");
            
            Reload(MessageNo, 0);
        }

        /// <summary>
        /// Returns true only when a picture was just downloaded. It returns false for a missing
        /// row, a row without a picture, a previously failed message, a picture already on disk, or
        /// a download that fails now; only that last case marks the message.
        /// </summary>
        private async Task<bool> LazyLoader(int position)
        {
            var item = adapter[position];
            if (item == null)
            {
                return false;
            }
            
            if (!item.HasPicture)
            {
                return false;
            }

            if (marker.Marked(item.messageNo))
            {
                return false;
            }

            var file = DokiPath.PicturePath(item.messageNo);
            if (File.Exists(file))
            {
                return false;
            }

            if (!await DokiController.GetPicture(item.messageNo))
            {
                marker.Mark(item.messageNo);
                return false;
            }

            return true;
        }
        
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // A missing adapter or the empty value 0 saves nothing, so a restore falls back to the
            // inbox's first message.
            var messageNo = adapter?.MessageNo ?? 0;
            if (messageNo > 0)
            {
                outState.PutLong(DokiKeyNames.MessageNo, messageNo);
            }
        }

        private async void LoadMore()
        {
            if (await DokiController.LoadMore(MessageNo))
            {
                // Refresh returns a row position; when it is positive the list scrolls to the row
                // before it, so a result of 3 scrolls to index 2.
                var position = adapter.Refresh();

                if (position > 0)
                {
                    adapter.NotifyDataSetChanged();
                    listView.ScrollToIndex(position - 1);
                }
                
                listView.TryLazyLoading();
            }
            
            // The spinner stops whether or not loading succeeded, and pulling is disabled once the
            // cache reports nothing more for this message.
            refresher.Refreshing = false;
            refresher.Enabled = DokiMessageCache.HasMore(MessageNo);
        }

        public override void OnPause()
        {
            base.OnPause();

            listView?.OnPause();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            listView?.OnDestroy();
        }

        public override void OnResume()
        {
            base.OnResume();
            
            listView?.OnResume();
            // The inbox may have changed while the fragment was paused, which changes the position
            // shown.
            if (lastInboxCount != DokiInbox.Count)
            {
                lastInboxCount = DokiInbox.Count;
                RefreshPosition(MessageNo);
            }
            listView.TryLazyLoading();
        }
        
        private void SetEmpty(bool empty)
        {
            emptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
        }

        private void RefreshPosition(long msgNo)
        {
            // With the page bar off, the position is added to the navigation title in parentheses,
            // and only when the inbox is not empty; with the bar on, it goes to positionView.
            if (!DokiOption.Pagebar)
            {
                var title = PCLLocal.GetString("DDPS2_MainMenu_ReadPost");
                if (DokiInbox.Count > 0)
                {
                    title += $" ({DokiInbox.GetPosition(msgNo)})";
                }

                navigationBar.SetTitleText(title);
                return;
            }

            positionView.Text = DokiInbox.GetPosition(msgNo);
        }

        private void Reload(long msgNo, int animationDirection)
        {
            // A negative number means there is no message to move to, so the screen is left
            // through the back action.
            if (msgNo < 0)
            {
                controller.OnBackPressed();
                return;
            }

            // Recording the count here means OnResume updates the position only after a later
            // inbox change.
            lastInboxCount = DokiInbox.Count;
            adapter.Reload(msgNo);
            // MessageNo now returns the number just loaded, so this reflects the new message.
            refresher.Enabled = DokiMessageCache.HasMore(MessageNo);

            // 1 slides the list in from the right, -1 from the left; any other value shows it with
            // no animation.
            if (animationDirection == 1)
            {
                PCLNetwork.SupressWarning(UIHelper.FromRight(listView));
            }
            else if (animationDirection == -1)
            {
                PCLNetwork.SupressWarning(UIHelper.FromLeft(listView));
            }
            
            SetEmpty(msgNo == 0);
            
            RefreshPosition(msgNo);
            listView.ScrollToBottom();
        }

        public void SBC_CopyButtonClicked(View view)
        {
            // A negative position means the view is not inside a list row, so the tap is ignored.
            var position = UIHelper.GetSafePositionForView(listView, view);
            if (position < 0)
            {
                return;
            }

            var item = adapter[position];
            PCLUtil.CopyToClipboard(item.message);
            controller.ShowLocalizedToast("DDPS2_Clipboard", false);
        }

        public void SBC_PictureClicked(View view)
        {
            var position = UIHelper.GetSafePositionForView(listView, view);
            if (position < 0)
            {
                return;
            }

            var item = adapter[position];
            if (item.HasPicture)
            {
                var path = DokiPath.PicturePath(item.messageNo);
                if (File.Exists(path))
                {
                    controller.StartActivity(typeof(PhotoActivity), DokiKeyNames.PhotoFileName, path);
                }
            }
        }

        public void SBC_ShareButtonClicked(View view)
        {
            if (UIHelper.GetChildForView(listView, view) is PostCell dokiCell)
            {
                // The visible cell is captured to an image file; if there is no path, or the file
                // does not exist, nothing is shared.
                var absPath = ImageHelper.CaptureView(dokiCell);
                if (string.IsNullOrEmpty(absPath))
                {
                    return;
                }

                var shareIntent = new Android.Content.Intent(Android.Content.Intent.ActionSend);
                shareIntent.SetType("image/*");
                using (var imagePath = new Java.IO.File(absPath))
                {
                    if (!imagePath.Exists())
                    {
                        return;
                    }
                    
                    // Below API 24 a plain file Uri is attached. From API 24 on, the Uri comes
                    // from the app's FileProvider authority, because Android rejects file Uris
                    // passed to other apps on those versions.
                    if ((int)Android.OS.Build.VERSION.SdkInt < 24)
                    {
                        shareIntent.PutExtra(Android.Content.Intent.ExtraStream, Android.Net.Uri.FromFile(imagePath));
                    }
                    else
                    {
                        shareIntent.PutExtra(Android.Content.Intent.ExtraStream, FileProvider.GetUriForFile(view.Context, "com.welrelio.dokidokipostbox.fileprovider", imagePath));
                    }
                }
                
                StartActivity(Android.Content.Intent.CreateChooser(shareIntent, PCLLocal.GetString("DDPS2_Share")));
            }
        }

        public async Task SBC_TranslateButtonClicked(View view)
        {
            var position = UIHelper.GetSafePositionForView(listView, view);
            if (position < 0)
            {
                return;
            }

            var item = adapter[position];

            // ToggleTranslate returns the text to show. An unchanged result leaves the row alone.
            // Otherwise the stored item and the visible cell are updated directly without a full
            // redraw; a row scrolled off screen picks up the new text when it is next drawn.
            var result = await Translator.ToggleTranslate(controller, item.message);

            if (result != item.message)
            {
                item.message = result;
                if (UIHelper.GetChildAtPosition(listView, position) is PostCell cell)
                {
                    cell.MessageText = result;
                }
            }
        }
        
        public void ReplyButtonClicked()
        {
            var intent = new Android.Content.Intent(Activity, typeof(ReplyActivity));
            // The current message goes to the reply screen; OnActivityResult reloads to the number
            // it sends back.
            intent.PutExtra(DokiKeyNames.MessageNo, MessageNo);
            StartActivityForResult(intent, RequestCode.Reply);
        }

        public async Task PrevPageButtonClicked()
        {
            // PrevPost returns the current number when there is nothing to move to, and then no
            // reload happens; otherwise the new message slides in from the left.
            var msgNo = await DokiController.PrevPost(controller, MessageNo);
            if (msgNo == MessageNo)
            {
                return;
            }
            
            Reload(msgNo, -1);
        }

        public async Task NextPageButtonClicked()
        {
            // Same as PrevPageButtonClicked, but the new message slides in from the right.
            var msgNo = await DokiController.NextPost(controller, MessageNo);
            if (msgNo == MessageNo)
            {
                return;
            }
            Reload(msgNo, 1);
        }

        public void PageButtonClicked()
        {
            // Jumps back to the inbox's first message unless it is already shown.
            var msgNo = DokiInbox.FirstMessage;
            if (MessageNo == msgNo)
            {
                return;
            }
            
            Reload(msgNo, -1);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode != (int)Result.Ok)
            {
                return;
            }

            switch (requestCode)
            {
                case RequestCode.Reply:
                    // A result without the extra gives 0, which Reload shows as the empty view.
                    Reload(data.GetLongExtra(DokiKeyNames.MessageNo, 0), 1);
                    break;
            }
        }

        public async Task DeleteButtonClicked()
        {
            // DeletePost returns the message to show next; the same number means nothing was
            // deleted. A negative result makes Reload leave the screen.
            var msgNo = await DokiController.DeletePost(controller, MessageNo);
            if (msgNo == MessageNo)
            {
                return;
            }

            SoundPlayer.Play("delete");
            Reload(msgNo, 1);
        }
        
        public async Task ReportButtonClicked()
        {
            // Same flow as DeleteButtonClicked, with the writer number passed along for the
            // report.
            var msgNo = await DokiController.ReportPost(controller, MessageNo, WriterNo);
            if (msgNo == MessageNo)
            {
                return;
            }

            SoundPlayer.Play("delete");
            Reload(msgNo, 1);
        }
        
        public async void PushRefresh()
        {
            // Acts only once the list is set up and only while the screen is empty. The adapter is
            // checked again after the sync, and a nonzero result loads the first thread.
            if (listView?.Adapter != null && MessageNo == 0)
            {
                var msgNo = await DokiController.SyncFirstThread(controller);
                if (msgNo != 0 && listView?.Adapter != null)
                {
                    Reload(msgNo, 1);
                }
            }
        }
        
        public void NavigationBarClicked()
        {
            // Does nothing before InitListView has set listView.
            listView?.ScrollToTop();
        }
    }
}
