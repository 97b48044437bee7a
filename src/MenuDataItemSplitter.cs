/*
 * Separator entry, created for a "--" name: Id, Name and Command start empty, it has no bitmap,
 * icon or tooltip, and clicking it does nothing, so the palette draws it as a plain line.
 */
using System;
using System.Drawing;
using System.Windows.Media;

namespace ScreenMenuNet
{
    [Serializable]
    class MenuDataItemSplitter : IMenuDataItem
    {
        public MenuDataItemSplitter()
        {
            Id = string.Empty;
            Name = string.Empty;
            Command = string.Empty;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string Command { get; set; }

        public Bitmap Bitmap
        {
            get { return null; }
        }

        public MenuFile MainMenuFile { get; set; }

        public string ToolTip
        {
            get { return string.Empty; }
        }

        public void OnClick(object sender, EventArgs e)
        {
        }

        public ImageSource Icon
        {
            get { return null; }
        }
    }
}
