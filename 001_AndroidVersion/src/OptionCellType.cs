using Android.Views;

namespace AndroidVersion
{
    /// <summary>
    /// Kinds of row a settings list can hold. Each value names one row layout, from a section
    /// header to an image or a row with subtext.
    /// </summary>
    public enum OptionCellType
    {
        /// <summary>
        /// Option is header.
        /// </summary>
        Header,
        /// <summary>
        /// Option is button.
        /// </summary>
        Button,
        /// <summary>
        /// Option is checker.
        /// </summary>
        Checker,
        /// <summary>
        /// Option is Image.
        /// </summary>
        Image,
        /// <summary>
        /// Option is Subtext.
        /// </summary>
        SubText,
    }

}
