using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using ZwSoft.ZwCAD.Windows;

namespace ScreenMenuNet
{
    /// <summary>
    /// 已加载的屏幕菜单文件, and the host's palette that shows them.
    /// </summary>
    public class Menus : IDisposable
    {
        /// <summary>
        /// 已加载的菜单文件
        /// </summary>
        private List<MenuFile> m_menuFiles = new List<MenuFile>();

        public Menus()
        {
            PaletteSet = new PaletteSet("屏幕菜单");
        }

        /// <summary>
        /// 屏幕菜单面板
        /// </summary>
        public PaletteSet PaletteSet { get; private set; }

        /// <summary>
        /// 是否已加载该菜单文件
        /// </summary>
        /// <param name="sFile"></param>
        /// <returns></returns>
        public bool ContainsFile(string sFile)
        {
            return m_menuFiles.Any(f => string.Equals(f.FilePath, sFile, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 加载菜单文件, with the resource DLL of the same name beside it
        /// </summary>
        /// <param name="sFile"></param>
        /// <returns>false when the file can't be read or holds no SCREEN block</returns>
        public bool AddMenu(string sFile)
        {
            MenuFile mf = new MenuFile(this) { DllFile = Path.ChangeExtension(sFile, ".dll") };
            if (!mf.LoadFromTextFile(sFile) || !mf.ScreenMenu.Any())
                return false;
            m_menuFiles.Add(mf);
            AddPalette(mf);
            PaletteSet.Visible = true;
            return true;
        }

        /// <summary>
        /// Adds the file's page to the palette. The WPF types stay in this method, so that AddMenu
        /// answers for a bad file where WPF can't load.
        /// </summary>
        /// <param name="mf"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPalette(MenuFile mf)
        {
            PaletteSet.AddVisual(string.IsNullOrEmpty(mf.MenuTitle) ? Path.GetFileNameWithoutExtension(mf.FilePath) : mf.MenuTitle,
                new SideMenu(mf));
        }

        public void Dispose()
        {
            PaletteSet.Dispose();
        }
    }
}
