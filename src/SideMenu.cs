using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;


namespace ScreenMenuNet
{
    /// <summary>
    /// 侧边屏幕菜单: the palette page of one menu file, drawn in code. It lists each SCREEN block
    /// under its title; a click runs the item, turns a submenu over, and draws the page again.
    /// </summary>
    class SideMenu : ScrollViewer
    {
        /// <summary>
        /// 菜单文件
        /// </summary>
        private readonly MenuFile m_menuFile;
        /// <summary>
        /// 菜单子项的容器
        /// </summary>
        private readonly StackPanel m_panel = new StackPanel();

        public SideMenu(MenuFile menuFile)
        { 
            m_menuFile = menuFile;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Content = m_panel;
            Draw();
        }

        /// <summary>
        /// 重绘菜单, so that switches show their current state and submenus their children
        /// </summary>
        private void Draw()
        {
            m_panel.Children.Clear();
            foreach (ScreenMenuData smd in m_menuFile.ScreenMenu)
            {
                m_panel.Children.Add(new TextBlock
                {
                    Text = string.IsNullOrEmpty(smd.Name) ? smd.Id : smd.Name,
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(2, 6, 2, 2)
                });
                AddItems(smd.Items, 0);
            }
        }

        /// <summary>
        /// 添加菜单子项, an expanded submenu's children one level further in
        /// </summary>
        /// <param name="items"></param>
        /// <param name="nLevel">缩进层次</param>
        private void AddItems(IList<IMenuDataItem> items, int nLevel)
        {
            foreach (IMenuDataItem item in items)
            {
                if (item is MenuDataItemSplitter)
                {
                    m_panel.Children.Add(new Separator());
                    continue;
                }
                MenuDataItemEx subMenu = item as MenuDataItemEx;
                Button button = new Button
                {
                    Style = TryFindResource(ToolBar.ButtonStyleKey) as Style,
                    HorizontalContentAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(16 * nLevel, 0, 0, 0),
                    Content = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Children =
                        {
                            new Image { Source = item.Icon, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) },
                            new TextBlock { Text = item.Name }
                        }
                    }
                };
                if (!string.IsNullOrEmpty(item.ToolTip))
                    button.ToolTip = item.ToolTip;
                button.Click += (sender, e) =>
                {
                    try
                    {
                        item.OnClick(sender, e);
                        if (subMenu != null)
                            subMenu.IsExpanded = !subMenu.IsExpanded;
                        Draw();
                    }
                    catch (Exception)
                    {
                    }
                };
                m_panel.Children.Add(button);
                if (subMenu != null && subMenu.IsExpanded)
                    AddItems(subMenu.Childs, nLevel + 1);
            }
        }
    }
}
