// Stand-in for WPF's PresentationCore, which doesn't run under Mono: only the image types that the
// plug-in names. WPF imaging isn't here, so no bitmap is ever made.
using System;

namespace System.Windows.Media
{
    /// <summary>
    /// An element that can be drawn; the palette hands one to the host's PaletteSet.
    /// </summary>
    public abstract class Visual
    {
    }

    /// <summary>
    /// An image that a menu item shows.
    /// </summary>
    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// An image made of pixels.
    /// </summary>
    public abstract class BitmapSource : ImageSource
    {
    }

    /// <summary>
    /// How a bitmap is sized when it is made.
    /// </summary>
    public class BitmapSizeOptions
    {
        private BitmapSizeOptions()
        {
        }

        /// <summary>
        /// Keeps the bitmap's own size.
        /// </summary>
        public static BitmapSizeOptions FromEmptyOptions()
        {
            return new BitmapSizeOptions();
        }
    }
}

namespace System.Windows.Interop
{
    /// <summary>
    /// Turns Win32 handles into WPF images.
    /// </summary>
    public static class Imaging
    {
        /// <summary>
        /// Always throws: WPF imaging isn't here.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource CreateBitmapSourceFromHBitmap(IntPtr bitmap, IntPtr palette,
            Int32Rect sourceRect, System.Windows.Media.Imaging.BitmapSizeOptions sizeOptions)
        {
            throw new NotSupportedException("WPF imaging isn't available");
        }
    }
}
