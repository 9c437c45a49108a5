/*
 * Declares reading an image's size as PCLSize<int> and writing a thumbnail bounded by maxWidth and
 * maxHeight.
 */
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	public interface IPCLImage
	{
		PCLSize<int> GetImageSize(string path);
		bool MakeThumbnail(string orgPath, string thumbnailPath, float maxWidth, float maxHeight);
		Task<bool> MakeThumbnailAsync(string orgPath, string thumbnailPath, float maxWidth, float maxHeight);
	}
}
