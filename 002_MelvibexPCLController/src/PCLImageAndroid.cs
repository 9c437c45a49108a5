/*
 * Reads image dimensions and writes JPEG thumbnails on Android through BitmapFactory and
 * ThumbnailUtils. Both MakeThumbnail variants decode the source in two passes, bounds first and
 * then pixels, using a power-of-two sample size from CalculateInSampleSize that keeps the decoded
 * bitmap at or above the requested size. They then crop-scale the bitmap to the exact size and
 * compress it at quality 60. An out-of-memory error while decoding gets one retry after a garbage
 * collection, and other failures end as false.
 */
namespace Melvibex.PCLController
{
    using System;
    using System.Threading.Tasks;
    using Android.Graphics;

    public class PCLImageAndroid : IPCLImage
    {
        public PCLSize<int> GetImageSize(string path)
        {
            try
            {
                // InJustDecodeBounds makes DecodeFile read only the header and fill OutWidth and
                // OutHeight without allocating pixels; those values are returned unchecked, so (0,
                // 0) comes only from an exception.
                BitmapFactory.Options opt = new BitmapFactory.Options { InJustDecodeBounds = true, InScaled = false };

                BitmapFactory.DecodeFile(path, opt);
                return new PCLSize<int>(opt.OutWidth, opt.OutHeight);
            }
            catch (Exception)
            {
            }

            return new PCLSize<int>(0, 0);
        }

        /// <summary>
        /// The sample size starts at 1 and grows only when the image exceeds the request in either
        /// dimension. For a 4000x3000 image and a 200x150 request, the halves are 2000 and 1500;
        /// doubling gives 2, 4, 8 and 16, then stops because 1500/16 = 93 is not above 150, so the
        /// image decodes at about 250x187.
        /// </summary>
        private static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps
                // both height and width larger than the requested height and width.
                while (halfHeight / inSampleSize > reqHeight && halfWidth / inSampleSize > reqWidth)
                {
                    inSampleSize *= 2;
                }

                // has to see 2048 as limit
                while (width / inSampleSize >= 2048 || height / inSampleSize >= 2048)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        private static Bitmap DecodeBitmap(string path, int reqWidth, int reqHeight)
        {
            Bitmap image = null;
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };

            BitmapFactory.DecodeFile(path, options);
            // Only positive bounds lead to a pixel decode; otherwise null is returned.
            if (options.OutWidth > 0 && options.OutHeight > 0)
            {
                options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

                // Decode bitmap with inSampleSize set
                options.InJustDecodeBounds = false;
                try
                {
                    image = BitmapFactory.DecodeFile(path, options);
                }
                catch (Java.Lang.OutOfMemoryError)
                {
                    // A managed garbage collection is forced, then the decode is retried once with
                    // the same options, and a second failure yields null.
                    GC.Collect();
                    try
                    {
                        image = BitmapFactory.DecodeFile(path, options);
                    }
                    catch (Java.Lang.OutOfMemoryError)
                    {
                        image = null;
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// This is the same two-pass decode as DecodeBitmap, with both passes awaited off the
        /// caller's context.
        /// </summary>
        private static async Task<Bitmap> DecodeBitmapAsync(string path, int reqWidth, int reqHeight)
        {
            Bitmap image = null;
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };

            await BitmapFactory.DecodeFileAsync(path, options).ConfigureAwait(false);
            if (options.OutWidth > 0 && options.OutHeight > 0)
            {
                options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

                // Decode bitmap with inSampleSize set
                options.InJustDecodeBounds = false;
                try
                {
                    image = await BitmapFactory.DecodeFileAsync(path, options).ConfigureAwait(false);
                }
                catch (Java.Lang.OutOfMemoryError)
                {
                    GC.Collect();
                    try
                    {
                        image = await BitmapFactory.DecodeFileAsync(path, options).ConfigureAwait(false);
                    }
                    catch (Java.Lang.OutOfMemoryError)
                    {
                        image = null;
                    }
                }
            }

            return image;
        }

        public bool MakeThumbnail(string orgPath, string thumbnailPath, float maxWidth, float maxHeight)
        {
            try
            {
                // Casting truncates the float limits, so 199.9 becomes 199, and the same integers
                // drive both the sample size and the final crop.
                using (Bitmap original = DecodeBitmap(orgPath, (int)maxWidth, (int)maxHeight))
                {
                    if (original == null)
                    {
                        return false;
                    }

                    // ExtractThumbnail scales and center-crops to exactly the requested width and
                    // height; the using blocks release both bitmaps.
                    using (Bitmap thumbnail = Android.Media.ThumbnailUtils.ExtractThumbnail(original, (int)maxWidth, (int)maxHeight))
                    {
                        if (thumbnail == null)
                        {
                            return false;
                        }

                        // File.Create overwrites any existing thumbnail, and the result reports
                        // whether JPEG compression at quality 60 succeeded.
                        using (var localStream = System.IO.File.Create(thumbnailPath))
                        {
                            return thumbnail.Compress(Bitmap.CompressFormat.Jpeg, 60, localStream);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> MakeThumbnailAsync(string orgPath, string thumbnailPath, float maxWidth, float maxHeight)
        {
            try
            {
                using (Bitmap original = await DecodeBitmapAsync(orgPath, (int)maxWidth, (int)maxHeight).ConfigureAwait(false))
                {
                    if (original == null)
                    {
                        return false;
                    }

                    using (Bitmap thumbnail = await Android.Media.ThumbnailUtils.ExtractThumbnailAsync(original, (int)maxWidth, (int)maxHeight).ConfigureAwait(false))
                    {
                        if (thumbnail == null)
                        {
                            return false;
                        }

                        using (var localStream = System.IO.File.Create(thumbnailPath))
                        {
                            return await thumbnail.CompressAsync(Bitmap.CompressFormat.Jpeg, 60, localStream).ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
