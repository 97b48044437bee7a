/*
 * Menu entry that mirrors a switch with the same Id from the menu file's SWITCH section. Nothing
 * is cached: each read finds the switch again through MainMenuFile and takes its current status.
 * For the images and tooltip it also resolves that status's Id in the resource list. A click
 * raises the switch's current index by one, and any lookup failure yields empty text or a null
 * image.
 */
using System;
using System.Drawing;
using System.Windows.Media;

namespace ScreenMenuNet
{
    [Serializable]
    public class MenuDataItemSwitch : IMenuDataItem
    {
        public string Command { get; set; }

        public MenuDataItemSwitch(string sId,MenuFile menuGroup)
        {
            Command = string.Empty;
            Id = sId;
            MainMenuFile = menuGroup;
        }

        public string Id
        {
            get;
            set;
        }
        public MenuFile MainMenuFile { get; set; }
        public string Name
        {
            get {
                try
                {
                    // The label is the current status's Desc, so it changes as the switch steps
                    // through its states.
                    return MainMenuFile.GetSwitch(Id).CurrentStatus.Desc;
                }
                catch (Exception)
                {
                    return "";
                }       
            }
            // Ignores assignment, so a state text starting with "<-" keeps that prefix; SortMenuItems
            // strips it from a copy of the name.
            set { }
        }

        public Bitmap Bitmap
        {
            get
            {
                try
                {
                    var sd = MainMenuFile.GetSwitch(Id);
                    // Two lookups: the switch by this item's Id, then the resource by the current
                    // status's Id, not by the item's own Id.
                    var bmpr = MainMenuFile.GetResource(sd.CurrentStatus.Id);
                    return MainMenuFile.GetBmp(bmpr.Bmp);
                }
                catch (Exception)
                {
                    return null;
                }
            
            }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                try
                {
                    var sd = MainMenuFile.GetSwitch(Id);
                    var bmpr = MainMenuFile.GetResource(sd.CurrentStatus.Id);
                    return MainMenuFile.GetImage(bmpr.Bmp);

                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string ToolTip
        {
            get
            {
                try
                {
                    return MainMenuFile.GetResource(SwitchData.CurrentStatus.Id).Desc;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        public void OnClick(object sender, EventArgs e)
        {
            // Goes through the SwitchData property, so the switch must exist; otherwise the
            // exception reaches the caller.
            ++SwitchData.CurrentStatusIndex;
        }

        public SwitchData SwitchData
        {
            get { return MainMenuFile.GetSwitch(Id); }
        }
    }
}
