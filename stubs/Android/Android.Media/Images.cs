// Stand-in of Android's image API (Android.Media ExifInterface, ThumbnailUtils) over ImageSharp.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Graphics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Media
{
	public enum Orientation { Undefined, Normal, FlipHorizontal, Rotate180, FlipVertical, Transpose, Rotate90, Transverse, Rotate270 }

	// Values are read and written as Android's strings: "n/d" rationals, comma-separated lists, and
	// decimals for FNumber and ExposureTime, "hh:mm:ss" for GPSTimeStamp.
	public class ExifInterface : Java.Lang.Object
	{
		public const string TagDatetime = "DateTime";
		public const string TagExposureTime = "ExposureTime";
		public const string TagFlash = "Flash";
		public const string TagFNumber = "FNumber";
		public const string TagFocalLength = "FocalLength";
		public const string TagGpsAltitude = "GPSAltitude";
		public const string TagGpsAltitudeRef = "GPSAltitudeRef";
		public const string TagGpsDatestamp = "GPSDateStamp";
		public const string TagGpsLatitude = "GPSLatitude";
		public const string TagGpsLatitudeRef = "GPSLatitudeRef";
		public const string TagGpsLongitude = "GPSLongitude";
		public const string TagGpsLongitudeRef = "GPSLongitudeRef";
		public const string TagGpsProcessingMethod = "GPSProcessingMethod";
		public const string TagGpsTimestamp = "GPSTimeStamp";
		public const string TagImageLength = "ImageLength";
		public const string TagImageWidth = "ImageWidth";
		public const string TagIsoSpeedRatings = "ISOSpeedRatings";
		public const string TagMake = "Make";
		public const string TagModel = "Model";
		public const string TagOrientation = "Orientation";
		public const string TagWhiteBalance = "WhiteBalance";

		readonly string filename;
		readonly ExifProfile profile;

		public ExifInterface(string filename)
		{
			this.filename = filename;
			profile = Image.Identify(filename)?.Metadata.ExifProfile ?? new ExifProfile();
		}

		/// <summary>
		/// A name that matches no public static ExifTag property fails here with an exception,
		/// while Android's getAttribute gives null for a tag it does not know.
		/// </summary>
		static ExifTag Find(string tag) => (ExifTag)typeof(ExifTag).GetProperty(tag, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).GetValue(null);

		static string Format(object value) => value is Rational r ? r.Numerator + "/" + r.Denominator : Convert.ToString(value, CultureInfo.InvariantCulture);

		static Rational ParseRational(string text)
		{
			var parts = text.Split('/');
			return parts.Length == 2 ? new Rational(uint.Parse(parts[0]), uint.Parse(parts[1]), false) : new Rational(double.Parse(text, CultureInfo.InvariantCulture));
		}

		public string GetAttribute(string tag)
		{
			var exifTag = Find(tag);
			switch (profile.Values.FirstOrDefault(v => v.Tag == exifTag)?.GetValue())
			{
				case null: return null;
				case Rational r when tag == TagFNumber || tag == TagExposureTime: return r.ToDouble().ToString(CultureInfo.InvariantCulture);
				case Rational[] time when tag == TagGpsTimestamp: return string.Join(":", time.Select(t => ((int)t.ToDouble()).ToString("00")));
				case EncodedString text: return text.Text;
				case string text: return text;
				case Array list: return string.Join(",", list.Cast<object>().Select(Format));
				case var value: return Format(value);
			}
		}

		public int GetAttributeInt(string tag, int defaultValue) => int.TryParse(GetAttribute(tag), out var value) ? value : defaultValue;

		public void SetAttribute(string tag, string value)
		{
			var exifTag = Find(tag);
			if (value == null)
			{
				profile.RemoveValue(exifTag);
				return;
			}
			var type = exifTag.GetType().GetGenericArguments()[0];
			object typed = type == typeof(Rational) ? ParseRational(value)
				: type == typeof(Rational[]) ? value.Split(tag == TagGpsTimestamp ? ':' : ',').Select(ParseRational).ToArray()
				: type == typeof(ushort[]) ? value.Split(',').Select(ushort.Parse).ToArray()
				: type == typeof(EncodedString) ? new EncodedString(value)
				: type == typeof(Number) ? (Number)uint.Parse(value)
				: Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			profile.SetValue((dynamic)exifTag, (dynamic)typed);
		}

		// As Android: the JPEG keeps its image data; its EXIF segment is replaced by one right after SOI.
		public void SaveAttributes()
		{
			var data = File.ReadAllBytes(filename);
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				throw new IOException("ExifInterface only supports saving attributes on JPEG formats.");
			var exif = profile.ToByteArray();
			using var output = new MemoryStream();
			output.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((exif.Length + 8) >> 8), (byte)(exif.Length + 8) });
			output.Write("Exif\0\0"u8);
			output.Write(exif);
			var i = 2;
			while (data[i] == 0xFF && data[i + 1] != 0xDA)
			{
				var length = data[i + 2] << 8 | data[i + 3];
				if (data[i + 1] != 0xE1 || !data.AsSpan(i + 4, 4).SequenceEqual("Exif"u8))
					output.Write(data, i, length + 2);
				i += length + 2;
			}
			output.Write(data, i, data.Length - i);
			File.WriteAllBytes(filename, output.ToArray());
		}
	}

	public class ThumbnailUtils : Java.Lang.Object
	{
		// As Android: scaled to cover the size (unless within 0.9..1) and centre-cropped to it; a source
		// smaller than the size is not scaled up but centred on a blank bitmap.
		public static Bitmap ExtractThumbnail(Bitmap source, int width, int height)
		{
			if (source == null)
				return null;
			int w = source.Width, h = source.Height;
			if (w < width || h < height)
			{
				var crop = new Rectangle(Math.Max(0, (w - width) / 2), Math.Max(0, (h - height) / 2), Math.Min(width, w), Math.Min(height, h));
				var blank = new Image<Rgba32>(width, height);
				using (var part = source.Pixels.Clone(ctx => ctx.Crop(crop)))
					blank.Mutate(ctx => ctx.DrawImage(part, new Point((width - crop.Width) / 2, (height - crop.Height) / 2), 1f));
				return new Bitmap(blank);
			}
			var scale = (float)w / h > (float)width / height ? (float)height / h : (float)width / w;
			var scaled = source;
			if (scale < .9f || scale > 1f)
			{
				var matrix = new Matrix();
				matrix.SetScale(scale, scale);
				scaled = Bitmap.CreateBitmap(source, 0, 0, w, h, matrix, true);
			}
			var thumbnail = new Bitmap(scaled.Pixels.Clone(ctx => ctx.Crop(new Rectangle((scaled.Width - width) / 2, (scaled.Height - height) / 2, width, height))));
			if (scaled != source)
				scaled.Recycle();
			return thumbnail;
		}

		public static Task<Bitmap> ExtractThumbnailAsync(Bitmap source, int width, int height) => Task.Run(() => ExtractThumbnail(source, width, height));
	}
}
