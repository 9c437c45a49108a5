/*
 * An ImageView whose measured height is always its measured width times Ratio.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;

namespace AndroidVersion
{
	public class SizableImageView : ImageView
	{

        public float Ratio { get; set; } = 0.75f;

        private SizableImageView(Context context) : base(context)
        {
        }
        
		public SizableImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
        
		public SizableImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}        

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            int w = MeasuredWidth;
            // Example: the default Ratio of 0.75 and a width of 400 px give a height of 300 px.
            // The parent's height spec is overridden.
            int h = (int)(w * Ratio);
            SetMeasuredDimension(w, h);
		}        
	}
}
