/*
 * Full-screen viewer for one photo file given by path, with zoom through PhotoViewAttacher and a
 * save option opened by long press or the Menu key. Saving copies the original file into the
 * shared Pictures collection. On API 29 and up it goes through MediaStore; on older versions it
 * goes into a folder named after the app, followed by a media scan, and needs the write-storage
 * permission first. DoWithPermission and OnRequestPermissionsResult share the afterPermission
 * field so the save runs once the grant arrives. The bitmap and attacher are released in
 * OnDestroy.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using ImageViews.Photo;
using PCLDoki;
using System;
using System.Collections.Generic;
using System.IO;

namespace AndroidVersion
{
    [Activity(LaunchMode = LaunchMode.SingleTask, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class PhotoActivity: DokiActivity, View.IOnLongClickListener
    {
        /// <summary>
        /// Holds one pending action at a time; a second request before the result arrives replaces
        /// the first.
        /// </summary>
        Action afterPermission;
        /// <summary>
        /// Only permissions not yet granted are requested. If all are already granted, the action
        /// runs at once. RequestCode.Permission links the result back here.
        /// </summary>
        protected void DoWithPermission(Action action, params string[] permissions)
        {
            List<string> list = new List<string>();
            foreach (string str in permissions)
            {
                if (ContextCompat.CheckSelfPermission(this, str) != Permission.Granted)
                {
                    list.Add(str);
                }
            }

            if (list.Count > 0)
            {
                afterPermission = action;
                // The answer comes back to OnRequestPermissionsResult under the same request code.
                ActivityCompat.RequestPermissions(this, list.ToArray(), RequestCode.Permission);
            }
            else
            {
                action();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == RequestCode.Permission)
            {
                // An empty result array, as when the request is interrupted, is treated as a
                // refusal.
                if (grantResults.Length == 0)
                {
                    this.ShowLocalizedToast("DDPS2_Permission_Required");
                }
                else
                {
                    foreach (var result in grantResults)
                    {
                        // A single denial is enough to stop, and the pending action is kept.
                        if (result != Permission.Granted)
                        {
                            this.ShowLocalizedToast("DDPS2_Permission_Required");
                            return;
                        }
                    }

                    if (afterPermission != null)
                    {
                        afterPermission();
                        // The action is cleared after it runs so a later grant cannot run it
                        // again.
                        afterPermission = null;
                    }
                }
            }
        }
        private Bitmap bitmap;
        private PhotoViewAttacher mAttacher;
        private string photoPath;
        protected override int ContentLayout { get { return Resource.Layout.activity_photo; } }

        protected override void OnInitView(Bundle savedInstanceState)
        {
            // The extra key is DokiKeyNames.PhotoFileName, the same key ReplyActivity uses for its
            // saved path.
            photoPath = Intent.GetStringExtra(DokiKeyNames.PhotoFileName);

            bitmap = ImageHelper.DecodeBitmap(photoPath, 650, 650);
            if (bitmap != null)
            {
                ImageView photoView = FindViewById<ImageView>(Resource.Id.photoView);
                photoView.SetImageBitmap(bitmap);

                mAttacher = new PhotoViewAttacher(photoView);
                mAttacher.SetOnLongClickListener(this);
            }
        }

        /// <summary>
        /// Copies raw bytes, so the saved image is the original file and not the decoded bitmap
        /// shown on screen.
        /// </summary>
        private void CopyFile(string orgPath, Stream destStream)
        {
            if (destStream == null)
                return;

            if (!File.Exists(orgPath))
                return;

            using (var source = File.OpenRead(orgPath))
            using (destStream)
            {
                source.CopyTo(destStream);
            }
        }

        private void SavePhoto()
        {
            try
            {
                // The name has one-second resolution. Before API 29, two saves in the same second
                // reach File.Copy with an existing target, which throws, and the catch below shows
                // the failure toast.
                var filename = string.Format("{0}.jpg", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                if ((int)Build.VERSION.SdkInt >= 29)
                {
                    var contentResolver = ContentResolver;
                    var contentValues = new ContentValues();
                    contentValues.Put(MediaStore.IMediaColumns.DisplayName, filename);
                    contentValues.Put(MediaStore.IMediaColumns.MimeType, "image/jpeg");
                    // RelativePath puts the new entry under the shared Pictures directory, which
                    // from API 29 needs no storage permission.
                    contentValues.Put(MediaStore.IMediaColumns.RelativePath, Android.OS.Environment.DirectoryPictures);
                    Android.Net.Uri uri = contentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, contentValues);
                    if (uri != null)
                    {
                        var outputStream = contentResolver.OpenOutputStream(uri);

                        CopyFile(photoPath, outputStream);
                    }
                }
                else
                {
                    var picturesDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
                    var appPicturesDir = System.IO.Path.Combine(picturesDir.AbsolutePath, PCLLocal.GetString(R.String.app_name));
                    Directory.CreateDirectory(appPicturesDir);
                    string destPath = System.IO.Path.Combine(appPicturesDir, filename);
                    // Before API 29 the file goes into an app-named folder under the public
                    // Pictures directory, which is created if it is missing.
                    System.IO.File.Copy(photoPath, destPath);

                    // The scan registers the new file so gallery apps can list it.
                    Android.Media.MediaScannerConnection.ScanFile(this, new string[] { destPath }, null, null);
                }

                this.ShowLocalizedToast("photo_saved");
            }
            catch (System.Exception e)
            {
                // Any exception on either path is logged and reported with the failure toast
                // instead of the success toast.
                PCLLogger.WriteLog(e.ToString());
                this.ShowLocalizedToast("photo_save_failed");
            }
        }

        private void ShowMenu()
        {
            Action action = () => {
                // On API 29 and up the permission list is empty, so DoWithPermission finds nothing
                // to request and runs SavePhoto at once.
                DoWithPermission(SavePhoto, (int)Build.VERSION.SdkInt >= 29 ? new string[0] : new[] { "android.permission.WRITE_EXTERNAL_STORAGE" });
            };

            this.ShowLocalizedActionSheet(null,
                "save_photo", action);
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // The Menu key opens the save menu only while a photo is shown; otherwise it gets
            // default handling.
            if (keyCode == Keycode.Menu && bitmap != null)
            {
                ShowMenu();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        public bool OnLongClick(View v)
        {
            if (bitmap != null)
            {
                ShowMenu();
                return true;
            }
            return false;
        }

        protected override void OnDestroy()
        {
            if (bitmap != null)
            {
                UIHelper.RecycleDispose(bitmap);
                bitmap = null;
            }

            if (mAttacher != null)
            {
                // The long-click listener is removed before the attacher is disposed.
                mAttacher.SetOnLongClickListener(null);
                mAttacher.Dispose();
                mAttacher = null;
            }

            base.OnDestroy();
        }
    }
}
