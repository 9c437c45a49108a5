/*
 * PCLSize holds a width and height of any type. PCLImage forwards size and thumbnail calls to the
 * IPCLImage given to MakeReal, which must run before any other call.
 */
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	public class PCLSize<T> {
		public T Width;
		public T Height;

		public PCLSize(T w, T h) {
			Width = w;
			Height = h;
		}
	}

	public static class PCLImage
	{
		static IPCLImage real;
		public static void MakeReal(IPCLImage concrete) {
			real = concrete;
		}

		public static PCLSize<int> GetImageSize(string path) {
			return real.GetImageSize (path);
		}

		/// <summary>
		/// maxWidth and maxHeight are floats. The platform's success flag is returned as is.
		/// </summary>
		public static bool MakeThumbnail(string orgPath, string thumbnailPath, float maxWidth, float maxHeight) {
			return real.MakeThumbnail (orgPath, thumbnailPath, maxWidth, maxHeight);
		}

		public static Task<bool> MakeThumbnailAsync(string orgPath, string thumbnailPath, float maxWidth, float maxHeight) {
			return real.MakeThumbnailAsync (orgPath, thumbnailPath, maxWidth, maxHeight);
		}
	}
}
