// Stand-in of Android's image API (Android.Graphics) over ImageSharp; a Canvas draws nothing.
using System;
using System.IO;
using System.Numerics;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Memory;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Graphics
{
	public sealed class Bitmap : Java.Lang.Object
	{
		internal readonly Image<Rgba32> Pixels;

		internal Bitmap(Image<Rgba32> pixels) { Pixels = pixels; }

		public int Width => Pixels.Width;

		public int Height => Pixels.Height;

		/// <summary>
		/// The config argument is ignored and every bitmap holds 8-bit RGBA pixels, while Android
		/// allocates the pixels by the given config.
		/// </summary>
		public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(new Image<Rgba32>(width, height));

		// As Android: the subset is mapped through the matrix and the result is the bounding box of that,
		// sampled at pixel centres (bilinear when filter).
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			var t = m?.M ?? Matrix3x2.Identity;
			var a = Vector2.Transform(Vector2.Zero, t);
			var b = Vector2.Transform(new Vector2(width, 0), t);
			var c = Vector2.Transform(new Vector2(0, height), t);
			var d = Vector2.Transform(new Vector2(width, height), t);
			var min = Vector2.Min(Vector2.Min(a, b), Vector2.Min(c, d));
			var size = Vector2.Max(Vector2.Max(a, b), Vector2.Max(c, d)) - min;
			var toPixels = Matrix3x2.CreateTranslation(0.5f, 0.5f) * t * Matrix3x2.CreateTranslation(-min - new Vector2(0.5f));
			return new Bitmap(source.Pixels.Clone(ctx => ctx.Crop(new Rectangle(x, y, width, height)).Transform(new Rectangle(0, 0, width, height),
				toPixels, new Size((int)MathF.Floor(size.X + 0.5f), (int)MathF.Floor(size.Y + 0.5f)), filter ? KnownResamplers.Triangle : KnownResamplers.NearestNeighbor)));
		}

		/// <summary>
		/// Format is ignored and the image is always written as JPEG, while Android writes the
		/// format it is given; the result is always true.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			Pixels.SaveAsJpeg(stream, new JpegEncoder { Quality = quality });
			return true;
		}

		public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) => Task.Run(() => Compress(format, quality, stream));

		public void Recycle() => Pixels.Dispose();

		public override void Dispose() => Pixels.Dispose();

		public sealed class Config : Java.Lang.Object
		{
			public static Config Argb8888 { get; } = new Config();
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			public static CompressFormat Jpeg { get; } = new CompressFormat();
		}
	}

	public class BitmapFactory : Java.Lang.Object
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }

			public int InSampleSize { get; set; }

			public bool InScaled { get; set; } = true;

			public int OutWidth { get; set; }

			public int OutHeight { get; set; }
		}

		// As Android: null when the file is not an image or only bounds are asked; the sample size is rounded
		// down to a power of two and the Out sizes are those of the sampled image (-1 when undecodable).
		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			// Unlike Android, which accepts null options, a null opts throws here, and the throw
			// comes before the try.
			opts.OutWidth = opts.OutHeight = -1;
			try
			{
				var info = Image.Identify(pathName, out var format);
				if (info == null)
					return null;
				var n = 1;
				while (n * 2 <= opts.InSampleSize)
					n *= 2;
				var round = format is JpegFormat ? n - 1 : 0;
				opts.OutWidth = Math.Max(1, (info.Width + round) / n);
				opts.OutHeight = Math.Max(1, (info.Height + round) / n);
				if (opts.InJustDecodeBounds)
					return null;
				var pixels = Image.Load<Rgba32>(pathName);
				pixels.Metadata.ExifProfile = null;
				pixels.Metadata.XmpProfile = null;
				pixels.Metadata.IptcProfile = null;
				if (n > 1)
					pixels.Mutate(ctx => ctx.Resize(opts.OutWidth, opts.OutHeight, KnownResamplers.Box));
				return new Bitmap(pixels);
			}
			catch (InvalidMemoryOperationException)
			{
				throw new Java.Lang.OutOfMemoryError();
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts) => Task.Run(() => DecodeFile(pathName, opts));
	}

	public class Matrix : Java.Lang.Object
	{
		internal Matrix3x2 M = Matrix3x2.Identity;

		public void SetScale(float sx, float sy) => M = Matrix3x2.CreateScale(sx, sy);

		public void SetRotate(float degrees) => M = Matrix3x2.CreateRotation(degrees * MathF.PI / 180);

		public bool PostScale(float sx, float sy)
		{
			M *= Matrix3x2.CreateScale(sx, sy);
			return true;
		}
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas(Bitmap bitmap) { }
	}

	/// <summary>Colours are not drawn.</summary>
	public struct Color
	{
		/// <summary>
		/// The three components are dropped and a default colour comes back, while Android keeps
		/// them in the colour.
		/// </summary>
		public static Color Rgb(int red, int green, int blue) => new Color();
	}
}
