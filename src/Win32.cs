/*
 * Declares the Win32 calls for taking bitmaps out of a resource DLL. LoadLibraryEx gives a module
 * handle that is released with FreeLibrary. LoadImage gives a bitmap handle from that module, and
 * DeleteObject releases it.
 */
using System;
using System.Runtime.InteropServices;

namespace ScreenMenuNet
{
    /// <summary>
    /// Win32 函数: loading bitmaps from the menu's resource DLL.
    /// </summary>
    internal static class Win32
    {
        public enum ImageType : uint
        {
            Bitmap = 0
        }

        [Flags]
        public enum LoadImageFlags : uint
        {
            LoadTransparent = 0x20
        }

        /// <summary>
        /// SetLastError keeps the Win32 error code, so a caller that gets a zero handle can read it
        /// with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("kernel32", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// CharSet.Unicode binds the wide-character LoadImageW, so the resource name is passed as
        /// UTF-16.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadImage(IntPtr hinst, string lpszName, ImageType uType, int cxDesired, int cyDesired,
            LoadImageFlags fuLoad);

        [DllImport("gdi32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
