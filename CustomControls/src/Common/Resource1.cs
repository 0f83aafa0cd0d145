using System.Drawing;

namespace CustomControls.Common
{
    /// <summary>
    /// 程序集内嵌的资源。ImageError is the same picture as Theme/Image/ImageError.png, embedded so
    /// that it can be saved as a file (Bitmap.Save) when an image fails to load.
    /// </summary>
    internal static class Resource1
    {
        /// <summary>A new Bitmap on every call; the caller owns it.</summary>
        internal static Bitmap ImageError
        {
            get { return new Bitmap(typeof(Resource1).Assembly.GetManifestResourceStream("CustomControls.Common.ImageError.png")); }
        }
    }
}
