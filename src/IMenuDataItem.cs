using System;
using System.Drawing;
using System.Windows.Media;

namespace ScreenMenuNet
{
    /// <summary>
    /// 菜单子项: a command, separator, switch or submenu line of a menu block.
    /// </summary>
    public interface IMenuDataItem
    {
        /// <summary>
        /// 子项 ID
        /// </summary>
        string Id { get; set; }
        /// <summary>
        /// 显示名字
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// 命令
        /// </summary>
        string Command { get; set; }
        /// <summary>
        /// 菜单文件
        /// </summary>
        MenuFile MainMenuFile { get; set; }
        /// <summary>
        /// 位图
        /// </summary>
        Bitmap Bitmap { get; }
        /// <summary>
        /// 图标
        /// </summary>
        ImageSource Icon { get; }
        /// <summary>
        /// 提示
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// 点击菜单子项
        /// </summary>
        void OnClick(object sender, EventArgs e);
    }
}
