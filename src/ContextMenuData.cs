using System;
using System.Collections.Generic;

namespace ScreenMenuNet
{
    /// <summary>
    /// 弹出式菜单: one POPUP block.
    /// </summary>
    [Serializable]
    public class ContextMenuData
    {
        /// <summary>
        /// 菜单 ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 菜单名字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 过滤名字
        /// </summary>
        public string[] Filters { get; private set; }
        /// <summary>
        /// 菜单子项
        /// </summary>
        public IList<IMenuDataItem> Items { get; private set; }

        public ContextMenuData()
        {
            Items = new List<IMenuDataItem>();
            Filters = new string[0];
        }

        /// <summary>
        /// 设置过滤名字
        /// </summary>
        /// <param name="filters"></param>
        public void SetFilters(string[] filters)
        {
            Filters = filters;
        }
    }
}
