/*
 * Submenu entry, created for a name starting with "->", whose children MenuFile.SortMenuItems
 * moves into Childs after loading. It runs no command: Command stays empty and OnClick does
 * nothing. IsExpanded, which the palette flips on a click, picks the slider image shown as Icon.
 * The tooltip comes from the resource with the same Id, and Bitmap is always null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;

namespace ScreenMenuNet
{
    [Serializable]
    public class MenuDataItemEx : IMenuDataItem
    {
        public string Command { get; set; }

        public MenuDataItemEx(string sId, string sName, MenuFile menuGroup)
        {
            Command = string.Empty;
            Id = sId;
            // Starts empty and the constructor never fills it, so children appear only after the
            // loader's sorting pass or by direct adds.
            Childs = new List<IMenuDataItem>();
            Name = sName;
            MainMenuFile = menuGroup;
        }


        public string Id
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 菜单文件
        /// </summary>
        public MenuFile MainMenuFile { get; set; }

        /// <summary>
        /// 主菜单展开或折叠
        /// </summary>
        public bool IsExpanded { get; set; }
        /// <summary>
        /// 子菜单
        /// </summary>
        public IList<IMenuDataItem> Childs { get; private set; }

        public Bitmap Bitmap
        {
            get { return null; }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                try
                {
                    // Expanded shows the up slider and collapsed the down one; both images are
                    // built once and cached in the MenuFile.
                    return MainMenuFile.GetExtendedImage(IsExpanded);
                }
                catch (Exception)
                {
                    return null;
                }
                
            }
        }

        public string ToolTip
        {
            get {
                try
                {
                    return MainMenuFile.GetResource(Id).Desc;
                }
                catch (Exception)
                {
                    return string.Empty;
                }        
                
            }
        }

        /// <summary>
        /// Does nothing, since expanding and collapsing is handled by the palette (SideMenu).
        /// </summary>
        public void OnClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 查询是否含有选项
        /// </summary>
        /// <param name="menuItem">菜单</param>
        /// <param name="bRecursive">是否递归查询</param>
        /// <returns></returns>
        public bool ContainsItem(IMenuDataItem menuItem, bool bRecursive=false)
        {
            // With bRecursive true, searches nested submenus depth-first.
            if(Childs.Contains(menuItem))
                return true;
            // Direct children are checked first, and Contains compares references, as the item
            // classes here do not override Equals. Only children that are MenuDataItemEx are
            // searched further, and the first hit at any depth returns true.
            if(bRecursive)
            {
                foreach (var item in Childs)
                {
                    MenuDataItemEx subMenu = item as MenuDataItemEx;
                    if (subMenu!=null && subMenu.ContainsItem(menuItem, bRecursive))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
