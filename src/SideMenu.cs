using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;


namespace ScreenMenuNet
{
    /// <summary>
    /// Holds no state and has no members beyond its constructor.
    /// </summary>
    class SideMenu
    {
        public SideMenu()
        { 
        
        }
    }
}
