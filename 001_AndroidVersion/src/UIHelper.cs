/*
 * Extension helpers for Android views: keyboard display, short entry and exit animations, resource
 * lookup by name, bitmap loading with recycling, and ListView row access. LoadBitmap and Recycle
 * share ImageView.Tag as a record of which file the shown bitmap came from. The animation helpers
 * return after a delay equal to the animation length, so callers can await the effect.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using AndroidVersion;
using Fragment = AndroidX.Fragment.App.Fragment;
using System.Threading.Tasks;
using Android.Runtime;
using Android.Views.InputMethods;
using Android.Content.Res;
using Android.Util;
using Melvibex.PCLController;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Android.Webkit;

namespace AndroidVersion
{
    public static class UIHelper
    {
        public static void ShowKeyboard(this EditText view)
        {
            view.RequestFocus();
            var inputManager = view.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputManager.ShowSoftInput(view, ShowFlags.Forced);
            inputManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }

        public async static Task Fadein(this View view, int duration = 500)
        {
            var fadein = new AlphaAnimation(0, 1);
            fadein.Duration = duration;
            view.StartAnimation(fadein);
            await Task.Delay(duration);
        }

        /// <summary>
        /// FillAfter is not set, so when the animation ends the view is drawn as before; after
        /// Fadeout the view is visible again unless the caller hides it.
        /// </summary>
        public async static Task Fadeout(this View view, int duration = 500)
        {
            var fadeout = new AlphaAnimation(1, 0);
            fadeout.Duration = duration;
            view.StartAnimation(fadeout);
            await Task.Delay(duration);
        }


        public async static Task FromRight(this View view, int duration = 300)
        {
            // Starts one parent width to the right and slides to its laid-out position; FromLeft
            // mirrors this with -1.
            var trans = new TranslateAnimation(Dimension.RelativeToParent, 1, Dimension.RelativeToParent, 0, Dimension.RelativeToParent, 0, Dimension.RelativeToParent, 0);
            trans.Duration = duration;
            view.StartAnimation(trans);
            await Task.Delay(duration);
        }

        public async static Task FromLeft(this View view, int duration = 300)
        {
            var trans = new TranslateAnimation(Dimension.RelativeToParent, -1, Dimension.RelativeToParent, 0, Dimension.RelativeToParent, 0, Dimension.RelativeToParent, 0);
            trans.Duration = duration;
            view.StartAnimation(trans);
            await Task.Delay(duration);
        }

        public static int FlagResource(string locale)
        {
            // Example: "EN" looks up Resource.Drawable.flag_en by reflection; a locale without a
            // matching drawable gets flag_other.
            var flagName = string.Format("flag_{0}", locale.ToLower());
            var field = typeof(Resource.Drawable).GetField(flagName);
            if (field != null)
                return (int)field.GetValue(null);
            return Resource.Drawable.flag_other;
        }

        public static void BindText(this View thisView, string localKey, string viewId = null)
        {
            if (viewId == null)
                viewId = localKey;
            // viewId must name a field of Resource.Id, because the lookup result is used without a
            // check; a view missing from the hierarchy is skipped.
            var id = (int)(typeof(Resource.Id)).GetField(viewId).GetValue(null);
            var textView = thisView.FindViewById<TextView>(id);
            if (textView != null)
                textView.Text = PCLLocal.GetString(localKey);
        }

        public static void RecycleDispose(this Bitmap bitmap)
        {
            bitmap.Recycle();
            bitmap.Dispose();
        }

        public static void Recycle(this ImageView imageView)
        {
            if (imageView.Drawable is BitmapDrawable bd)
            {
                var bm = bd.Bitmap;
                if (bm != null)
                {
                    RecycleDispose(bm);
                }

                imageView.SetImageDrawable(null);
                // Clearing Tag tells LoadBitmap that no file is shown, so the next load of any
                // path goes ahead.
                imageView.Tag = null;
            }
        }

        public static void LoadBitmap(this ImageView imageView, string path, int reqWidth = 300, int reqHeight = 300)
        {
            // Tag holds the path of the bitmap LoadBitmap last placed in this view, so loading the
            // same path again returns without decoding. The previous bitmap is recycled before
            // loading, so a missing or undecodable new file leaves the view empty.
            string oldAttribute = (string)imageView.Tag;
            if (oldAttribute == path)
                return;

            if (oldAttribute != null)
                imageView.Recycle();

            if (File.Exists(path))
            {
                var bitmap = ImageHelper.DecodeBitmap(path, reqWidth, reqHeight);
                if (bitmap != null)
                {
                    imageView.SetImageBitmap(bitmap);
                    imageView.Tag = path;
                }
            }
        }


        public static View GetChildForView(this ListView listView, View childView)
        {
            var pos = listView.GetSafePositionForView(childView);
            if (pos >= 0)
                return listView.GetChildAtPosition(pos);
            return null;
        }

        public static int GetSafePositionForView(this ListView listView, View view)
        {
            try
            {
                // A view not inside the list gives -1, whether the ListView returns its invalid
                // position or throws.
                return listView.GetPositionForView(view);
            } 
            catch (Exception e)
            {
                return -1;
            }
        }

        public static View GetChildAtPosition(this ListView listView, int position)
        {
            try
            {
                // Converts an adapter position to a child index: with FirstVisiblePosition 10,
                // position 12 is child 2; positions outside the visible range give null.
                var childIndex = position - listView.FirstVisiblePosition;
                var numChildren = listView.ChildCount;
                if (childIndex >= 0 && childIndex < numChildren)
                    return listView.GetChildAt(childIndex);
            }
            catch (Exception e)
            {

            }
            return null;
        }

        public static void RefreshRow(this ListView listView, int position)
        {
            var childView = listView.GetChildAtPosition(position);
            if (childView != null)
            {
                // Rebinds the row in place by passing the existing child as the view to reuse; the
                // returned view is not attached, so the row changes only if the adapter fills in
                // the passed view.
                listView.Adapter.GetView(position, childView, listView);
            }
        }

        public static int DpToPx(int dp)
        {
            // Truncates toward zero: at density 2.0, 16 dp becomes 32 px, and PxToDp turns 33 px
            // back into 16 dp.
            return (int)(dp * Android.App.Application.Context.Resources.DisplayMetrics.Density);
        }

        public static int PxToDp(int px)
        {
            return (int)(px / Android.App.Application.Context.Resources.DisplayMetrics.Density);
        }
    }
}
