using System.Drawing;

namespace ScreenMenuNet
{
    /// <summary>
    /// 内嵌资源: the submenu slider images, embedded from Resources.
    /// </summary>
    internal static class Res
    {
        /// <summary>
        /// 菜单折叠时的滑块
        /// </summary>
        internal static Bitmap SLIDERDOWN { get { return Load("SliderDown.png"); } }
        /// <summary>
        /// 菜单展开时的滑块
        /// </summary>
        internal static Bitmap SLIDERUP { get { return Load("SliderUp.png"); } }

        private static Bitmap Load(string sName)
        {
            // GDI+ reads the image lazily, so the stream stays open with the bitmap.
            return new Bitmap(typeof(Res).Assembly.GetManifestResourceStream("ScreenMenuNet.Resources." + sName));
        }
    }
}
