using System;

namespace ScreenMenuNet
{
    /// <summary>
    /// One RESOURCE entry: an id mapped to a bitmap resource name in the DLL and a tooltip text.
    /// </summary>
    [Serializable]
    public class ResourceData
    {
        /// <summary>
        /// 资源 ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 资源 位图路径
        /// </summary>
        public string Bmp { get; set; }
        /// <summary>
        /// 资源描述
        /// </summary>
        public string Desc { get; set; }
    }
}
