// Stand-in for the CAD host (ZwCAD), which can't be had here: how a plug-in joins the host, and
// the host's palette window.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ZwSoft.ZwCAD.Runtime
{
    /// <summary>
    /// A plug-in's entry class: the host calls Initialize after loading it and Terminate at exit.
    /// </summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    /// <summary>
    /// Marks a method as the command of the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string sGlobalName)
        {
            GlobalName = sGlobalName;
        }

        public string GlobalName { get; private set; }
    }
}

namespace ZwSoft.ZwCAD.Windows
{
    /// <summary>
    /// A dockable palette window; here its window is only announced on standard output.
    /// </summary>
    public class PaletteSet : IDisposable
    {
        private readonly string m_sName;
        private bool m_bVisible;
        private readonly Dictionary<string, Visual> m_visuals = new Dictionary<string, Visual>();

        public PaletteSet(string sName)
        {
            m_sName = sName;
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                if (m_bVisible != value)
                    Console.WriteLine("\n" + (value ? "显示" : "隐藏") + "面板: " + m_sName);
                m_bVisible = value;
            }
        }

        /// <summary>
        /// Adds a palette page under the given name.
        /// </summary>
        public void AddVisual(string sName, Visual control)
        {
            m_visuals[sName] = control;
        }

        public void Dispose()
        {
            m_visuals.Clear();
        }
    }
}
