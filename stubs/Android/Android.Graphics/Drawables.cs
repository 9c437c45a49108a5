// Stand-in of Android's image API (Android.Graphics.Drawables) over ImageSharp: a drawable holds a Bitmap.
namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object { }

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

		public Bitmap Bitmap { get; }
	}
}
