/*
 * Turns camera shots, downloaded streams and on-screen views into JPEG files sized for upload, and
 * downloads images over HTTP. Both RotateAndResize overloads share one pipeline. The source is
 * placed in the upload folder under a tick-count name, and DecodeBitmap reads it subsampled via
 * CalculateInSampleSize. RotateBitmap then applies its EXIF orientation, the result is saved as a
 * .jpg beside it, and CopyExifToNew carries the metadata across. Failures are logged and returned
 * as a null path or false rather than thrown. Bitmap memory is released explicitly: ownership
 * passes from DecodeBitmap to RotateBitmap to the caller's finally block, which calls
 * RecycleDispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Core.App;
using Melvibex.PCLController;
using PCLDoki;
using Xamarin.Essentials;
using Path = System.IO.Path;

#pragma warning disable CS0168
#pragma warning restore CS0618

namespace AndroidVersion
{
    public static class ImageHelper
    {
        private static string externalCacheFolder;
        /// <summary>
        /// Lazily resolves to an "upload" subfolder of the app's external cache directory and keeps
        /// that path for the rest of the process; the path is only built here, not created.
        /// </summary>
        private static string ExternalCacheFolder
        {
            get
            {
                if (externalCacheFolder == null)
                {
                    /* Context.ExternalCacheDir.AbsolutePath + /upload */
                    var cacheDir = Android.App.Application.Context.ExternalCacheDir.AbsolutePath;
                    externalCacheFolder = Path.Combine(cacheDir, "upload");
                }
                return externalCacheFolder;
            }
        }

        /// <summary>
        /// Renders a view into an ARGB_8888 bitmap and saves it as a quality-80 JPEG, returning the
        /// file path or null on any failure. The view must already be measured: a zero
        /// MeasuredWidth or MeasuredHeight makes CreateBitmap throw, which lands in the catch and
        /// yields null.
        /// </summary>
        public static string CaptureView(View view)
        {
            Bitmap bitmap = null;
            try
            {
                // The folder is cleared before each capture, and the capture only continues when
                // the folder exists afterwards.
                PCLFile.ClearDirectory(ExternalCacheFolder);
                if (!PCLFile.DirectoryExists(ExternalCacheFolder))
                    return null;
                using (bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb8888))
                using (var canvas = new Canvas(bitmap))
                {
                    view.Draw(canvas);
                    /* 日期 time stamp */
                    var imgPath = Path.Combine(ExternalCacheFolder, DateTime.Now.Ticks.ToString() + ".jpg");
                    using (var fos = File.OpenWrite(imgPath))
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 80, fos);
                    return imgPath;
                }
            }
            catch (Exception ex)
            {
                ex.ToString().WriteLog();
                return null;
            }
        }

        /// <summary>
        /// Picks a power-of-two subsampling factor that keeps both decoded sides at or above the
        /// requested size, using options filled by a bounds-only decode. Example: a 4000x3000 image
        /// with 650x650 requested has halves 2000 and 1500. Divided by the factor, these pass at 1
        /// (2000, 1500) and at 2 (1000, 750), then fail at 4 (500, 375). So 4 is returned and the
        /// image decodes at about 1000x750. An image already inside the bounds gets 1.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            var inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                while ((halfHeight / inSampleSize) >= reqHeight && (halfWidth / inSampleSize) >= reqWidth)
                    inSampleSize *= 2;
            }

            return inSampleSize;
        }

        /// <summary>
        /// Rotates and resizes, removes the source and returns the new rotated image.
        /// </summary>
        public static string RotateAndResize(string originalPath)
        {
            Bitmap bitmap = null;
            try
            {
                // The upload folder is cleared first. The original file is then moved, not copied,
                // into it under an extensionless tick-count name, so the caller's file is gone
                // afterwards even if later steps fail.
                PCLFile.ClearDirectory(DokiPath.UploadFolder);
                var path = Path.Combine(DokiPath.UploadFolder, DateTime.Now.Ticks.ToString());
                File.Move(originalPath, path);

                /* decode, resizing the snapshot for efficient memory usage */
                var localBitmap = DecodeBitmap(path, 650, 650);
                // Null here means the file had no readable bounds or decoding ran out of memory
                // twice; no bitmap is held yet, so the finally has nothing to release.
                if (localBitmap == null)
                    return null;

                /* rotate after resizing */
                bitmap = RotateBitmap(path, localBitmap);

                /* save to a new file */
                var newPath = path + ".jpg";
                using (var fos = File.Create(newPath))
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 60, fos);

                /* copy the EXIF info to the new file */
                CopyExifToNew(new ExifInterface(path), new ExifInterface(newPath), bitmap.Width, bitmap.Height);
                // The moved source stays in the upload folder beside the result; only the .jpg
                // path is returned.
                return newPath;
            }
            catch (Exception ex)
            {
                ex.ToString().WriteLog();
                return null;
            }
            finally
            {
                // bitmap is set only once RotateBitmap returns, and RotateBitmap has already
                // recycled the unrotated decode if it made a new one, so releasing this single
                // variable frees the bitmap this method produced.
                if (bitmap != null)
                {
                    bitmap.RecycleDispose();
                    bitmap = null;
                }
            }

        }

        /// <summary>
        /// Rotates and resizes the image read from the stream and returns the new rotated image.
        /// </summary>
        public static string RotateAndResize(Stream remoteStream)
        {
            // Copies the stream into the upload folder instead of moving a file, then follows the
            // same decode, rotate, save and EXIF steps as the path overload.
            Bitmap bitmap = null;
            try
            {
                PCLFile.ClearDirectory(DokiPath.UploadFolder);
                var path = Path.Combine(DokiPath.UploadFolder, DateTime.Now.Ticks.ToString());
                // The stream is read from its current position to the end; it is not disposed
                // here, so the caller keeps ownership of it.
                using (var fos = File.OpenWrite(path))
                    remoteStream.CopyTo(fos);

                /* decode, resizing the snapshot for efficient memory usage */
                var localBitmap = DecodeBitmap(path, 650, 650);
                if (localBitmap == null)
                    return null;

                /* rotate after resizing */
                bitmap = RotateBitmap(path, localBitmap);

                /* save to a new file */
                var newPath = path + ".jpg";
                using (var fos = File.Create(newPath))
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 60, fos);

                /* copy the EXIF info to the new file */
                CopyExifToNew(new ExifInterface(path), new ExifInterface(newPath), bitmap.Width, bitmap.Height);
                return newPath;
            }
            catch (Exception ex)
            {
                ex.ToString().WriteLog();
                return null;
            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.RecycleDispose();
                    bitmap = null;
                }
            }
        }

        /// <summary>
        /// Copies selected EXIF tags from the source file to the re-encoded JPEG. A tag is written
        /// only when the source has a value, so absent tags are never written as empty. The tag
        /// groups are gated on SdkInt. Width and length are always replaced with the rotated
        /// bitmap's size.
        /// </summary>
        private static void CopyExifToNew(ExifInterface oldExif, ExifInterface newExif, int width, int height)
        {
            var sdk = Build.VERSION.SdkInt;
            /* API 11 */
            if (sdk >= BuildVersionCodes.Honeycomb)
            {
                if (oldExif.GetAttribute(ExifInterface.TagFNumber) != null)
                    newExif.SetAttribute(ExifInterface.TagFNumber, oldExif.GetAttribute(ExifInterface.TagFNumber));
                if (oldExif.GetAttribute(ExifInterface.TagExposureTime) != null)
                    newExif.SetAttribute(ExifInterface.TagExposureTime, oldExif.GetAttribute(ExifInterface.TagExposureTime));
                if (oldExif.GetAttribute(ExifInterface.TagIsoSpeedRatings) != null)
                    newExif.SetAttribute(ExifInterface.TagIsoSpeedRatings, oldExif.GetAttribute(ExifInterface.TagIsoSpeedRatings));
            }

            /* API 9 */
            if (sdk >= BuildVersionCodes.Gingerbread)
            {
                if (oldExif.GetAttribute(ExifInterface.TagGpsAltitude) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsAltitude, oldExif.GetAttribute(ExifInterface.TagGpsAltitude));
                if (oldExif.GetAttribute(ExifInterface.TagGpsAltitudeRef) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsAltitudeRef, oldExif.GetAttribute(ExifInterface.TagGpsAltitudeRef));
            }

            /* API 8 */
            if (sdk >= BuildVersionCodes.Froyo)
            {
                if (oldExif.GetAttribute(ExifInterface.TagFocalLength) != null)
                    newExif.SetAttribute(ExifInterface.TagFocalLength, oldExif.GetAttribute(ExifInterface.TagFocalLength));
                if (oldExif.GetAttribute(ExifInterface.TagGpsDatestamp) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsDatestamp, oldExif.GetAttribute(ExifInterface.TagGpsDatestamp));
                if (oldExif.GetAttribute(ExifInterface.TagGpsProcessingMethod) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsProcessingMethod, oldExif.GetAttribute(ExifInterface.TagGpsProcessingMethod));
                if (oldExif.GetAttribute(ExifInterface.TagGpsTimestamp) != null)
                    newExif.SetAttribute(ExifInterface.TagGpsTimestamp, oldExif.GetAttribute(ExifInterface.TagGpsTimestamp) ?? "");
            }

            /* API 5 */
            if (oldExif.GetAttribute(ExifInterface.TagDatetime) != null)
                newExif.SetAttribute(ExifInterface.TagDatetime, oldExif.GetAttribute(ExifInterface.TagDatetime));
            if (oldExif.GetAttribute(ExifInterface.TagFlash) != null)
                newExif.SetAttribute(ExifInterface.TagFlash, oldExif.GetAttribute(ExifInterface.TagFlash));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLatitude) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLatitude, oldExif.GetAttribute(ExifInterface.TagGpsLatitude));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLatitudeRef) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLatitudeRef, oldExif.GetAttribute(ExifInterface.TagGpsLatitudeRef));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLongitude) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLongitude, oldExif.GetAttribute(ExifInterface.TagGpsLongitude));
            if (oldExif.GetAttribute(ExifInterface.TagGpsLongitudeRef) != null)
                newExif.SetAttribute(ExifInterface.TagGpsLongitudeRef, oldExif.GetAttribute(ExifInterface.TagGpsLongitudeRef));

            /* image length and width: the size of the already rotated pixels */
            newExif.SetAttribute(ExifInterface.TagImageLength, height.ToString());
            newExif.SetAttribute(ExifInterface.TagImageWidth, width.ToString());

            if (oldExif.GetAttribute(ExifInterface.TagMake) != null)
                newExif.SetAttribute(ExifInterface.TagMake, oldExif.GetAttribute(ExifInterface.TagMake));
            if (oldExif.GetAttribute(ExifInterface.TagModel) != null)
                newExif.SetAttribute(ExifInterface.TagModel, oldExif.GetAttribute(ExifInterface.TagModel));
            // Orientation, when present, is forced to Normal because RotateBitmap already turned
            // the pixels. Example: a shot tagged Rotate90 is decoded, turned upright, and marked
            // Normal, so viewers do not turn it a second time.
            if (oldExif.GetAttribute(ExifInterface.TagOrientation) != null)
                newExif.SetAttribute(ExifInterface.TagOrientation, ((int)Orientation.Normal).ToString());
            if (oldExif.GetAttribute(ExifInterface.TagWhiteBalance) != null)
                newExif.SetAttribute(ExifInterface.TagWhiteBalance, oldExif.GetAttribute(ExifInterface.TagWhiteBalance));
            // SaveAttributes rewrites the new JPEG on disk, so it must run after the file at
            // newPath has been fully written and closed, as both callers ensure.
            newExif.SaveAttributes();
        }

        /// <summary>
        /// Decodes only the header, allocating no pixel memory; a missing or non-image file leaves
        /// OutWidth and OutHeight non-positive and gives false.
        /// </summary>
        public static bool IsDecodableImage(string path)
        {
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };
            BitmapFactory.DecodeFile(path, options);
            return (options.OutWidth > 0 && options.OutHeight > 0);
        }

        /// <summary>
        /// Two-pass decode: a bounds pass chooses InSampleSize, then the real subsampled decode
        /// runs. Returns null when the bounds pass finds no image, or when decoding runs out of
        /// memory both before and after a forced collection. The caller owns the returned bitmap
        /// and must recycle it.
        /// </summary>
        public static Bitmap DecodeBitmap(string path, int reqWidth, int reqHeight)
        {
            Bitmap result = null;
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };
            BitmapFactory.DecodeFile(path, options);
            if (options.OutWidth > 0 && options.OutHeight > 0)
            {
                options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
                options.InJustDecodeBounds = false;
                try
                {
                    result = BitmapFactory.DecodeFile(path, options);
                }
                catch (Java.Lang.OutOfMemoryError)
                {
                    // One retry follows a full collection; a second OutOfMemoryError gives null
                    // instead of propagating.
                    System.GC.Collect();
                    try
                    {
                        result = BitmapFactory.DecodeFile(path, options);
                    }
                    catch (Java.Lang.OutOfMemoryError)
                    {
                        result = null;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the EXIF orientation stored in the file at path to an already decoded bitmap.
        /// Returns the input unchanged for Normal, unknown values, a null result or any exception.
        /// Otherwise it returns a new transformed bitmap and recycles the input, so callers must
        /// use only the returned bitmap afterwards.
        /// </summary>
        private static Bitmap RotateBitmap(string path, Bitmap bitmap)
        {
            try
            {
                var exif = new ExifInterface(path);
                int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
                if (orientation == (int)Orientation.Normal)
                    return bitmap;

                // The rotation is set first and the mirror is post-applied; for example, Transpose
                // is a 90-degree turn followed by a horizontal flip.
                var matrix = new Matrix();
                switch (orientation)
                {
                    case (int)Orientation.FlipHorizontal:
                        matrix.SetScale(-1, 1);
                        break;
                    case (int)Orientation.Rotate180:
                        matrix.SetRotate(180);
                        break;
                    case (int)Orientation.FlipVertical:
                        matrix.SetRotate(180);
                        matrix.PostScale(-1, 1);
                        break;
                    case (int)Orientation.Transpose:
                        matrix.SetRotate(90);
                        matrix.PostScale(-1, 1);
                        break;
                    case (int)Orientation.Rotate90:
                        matrix.SetRotate(90);
                        break;
                    case (int)Orientation.Transverse:
                        matrix.SetRotate(-90);
                        matrix.PostScale(-1, 1);
                        break;
                    case (int)Orientation.Rotate270:
                        matrix.SetRotate(-90);
                        break;
                    default:
                        return bitmap;
                }
                // The new bitmap is built in the transformed frame, so a 90 or -90 rotation swaps
                // width and height; filter=true smooths the resampling.
                var rotatedImage = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                if (rotatedImage != null)
                {
                    bitmap.RecycleDispose();
                    return rotatedImage;
                }
            }
            catch (Exception e)
            {

            }
            return bitmap;
        }

        static HttpClient _downloadClient;
        /// <summary>
        /// Lazily creates one HttpClient shared by every download. It sends the configured
        /// credentials with the first request instead of waiting for a challenge, and times out
        /// after 90 seconds.
        /// </summary>
        static HttpClient downloadClient
        {
            get
            {
                if (_downloadClient == null)
                {
                    var handler = new HttpClientHandler();
                    handler.Credentials = new NetworkCredential("<username>", "<password>");
                    handler.PreAuthenticate = true;
                    _downloadClient = new HttpClient(handler);
                    _downloadClient.Timeout = TimeSpan.FromSeconds(90);
                }
                return _downloadClient;
            }
        }

        /// <summary>
        /// Downloads url into localPath + ".tmp" and moves it to localPath only if it decodes as an
        /// image, so a partial or non-image response never appears at localPath. Returns false on
        /// any failure and logs exceptions. On failure, both the temp file and any existing file at
        /// localPath are deleted.
        /// </summary>
        public static async Task<bool> Download(string url, string localPath)
        {
            var success = false;
            var tempFilePath = localPath + ".tmp";
            try
            {
                using (var remoteStream = await downloadClient.GetStreamAsync(url))
                {
                    using (var localStream = File.Create(tempFilePath))
                    {
                        await remoteStream.CopyToAsync(localStream, 32768);
                    }
                    if (IsDecodableImage(tempFilePath))
                    {
                        // Overwrite is allowed, so a repeated download replaces the earlier image.
                        File.Move(tempFilePath, localPath, true);
                        success = true;
                    }
                }
                return success;
            }
            catch (Exception e)
            {
                e.ToString().WriteLog();
                return success;
            }
            finally
            {
                if (!success)
                {
                    tempFilePath.DeleteFile();
                    localPath.DeleteFile();
                }
            }
        }
    }
}
