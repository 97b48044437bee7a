/*
 * Menu entry that runs a CAD command. A click calls PostCommand, which rewrites the Command text
 * (^C to an escape character, ^P to a newline, plus a closing newline) and posts it. Tooltip,
 * Bitmap and Icon are looked up on every read in the owning MenuFile's resource list by this
 * item's Id. Any failure, such as no matching resource, gives an empty tooltip or a null image
 * instead of an exception.
 */
using System;
using System.Drawing;
using System.Windows.Media;

using ZwSoft.ZwCAD.ApplicationServices;

namespace ScreenMenuNet
{
    [Serializable]
    public class MenuDataItemCmd : IMenuDataItem
    {
        public MenuDataItemCmd(string sId,string sName,string sCmd,MenuFile menuGroup)
        {
            Name = sName;
            Command = sCmd;
            Id = sId;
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
        public string Command
        {
            get;
            set;
        }
        public MenuFile MainMenuFile { get; set; }



        public string ToolTip
        {
            get
            {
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

        public void OnClick(object sender,EventArgs e)
        {
            PostCommand();
        }

        public Bitmap Bitmap
        {
            get
            {
                try
                {
                    var bmpr = MainMenuFile.GetResource(Id);
                    return MainMenuFile.GetBmp(bmpr.Bmp);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public ImageSource Icon
        {
            get
            {
                try
                {
                    var bmpr = MainMenuFile.GetResource(Id);
                    return MainMenuFile.GetImage(bmpr.Bmp);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public void PostCommand()
        {
            try
            {
                string sCmd = Command;
                // Example: "^C^C_line" becomes two escape characters followed by "_line", and the
                // step below appends the closing newline.
                sCmd = sCmd.Replace("^C", ((char)27).ToString());
                sCmd = sCmd.Replace("^P", "\n");
                if (!sCmd.EndsWith("\n"))
                    sCmd = sCmd + "\n";
                // Any exception, including one from a null Command, is swallowed and nothing is
                // posted.
                ZwSoft.ZwApp.aced.PostCommand(sCmd);
            }
            catch (Exception)
            {
            }
        }
    }
}
