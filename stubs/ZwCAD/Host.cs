// Stand-in for the CAD host (ZwCAD), which can't be had here: it loads the plug-in, runs its
// commands from standard input, and serves the few host functions that the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD
{
    /// <summary>
    /// The host's command line: `ZwCAD plug-in.dll` loads the plug-in, initializes it, then runs
    /// each command typed on standard input or posted through aced.PostCommand.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Lines posted through aced.PostCommand, read before standard input.
        /// </summary>
        private static readonly Queue<string> s_typed = new Queue<string>();

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: ZwCAD <plug-in dll>");
                return 1;
            }
            s_typed.Clear();
            Type[] types = Assembly.LoadFrom(args[0]).GetExportedTypes();
            List<IExtensionApplication> apps = types
                .Where(t => t.IsClass && !t.IsAbstract && typeof(IExtensionApplication).IsAssignableFrom(t))
                .Select(t => (IExtensionApplication)Activator.CreateInstance(t)).ToList();
            foreach (IExtensionApplication app in apps)
                app.Initialize();
            var commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (MethodInfo mi in types.SelectMany(t => t.GetMethods()))
            {
                var cmd = mi.GetCustomAttribute<CommandMethodAttribute>();
                if (cmd != null)
                    commands[cmd.GlobalName] = mi;
            }
            string sLine;
            while ((sLine = ReadInput("\n命令: ")) != null)
            {
                sLine = sLine.Trim();
                MethodInfo mi;
                if (sLine.Length == 0)
                    continue;
                if (!commands.TryGetValue(sLine, out mi))
                {
                    Console.WriteLine("未知命令\"" + sLine + "\"。");
                    continue;
                }
                try
                {
                    mi.Invoke(mi.IsStatic ? null : Activator.CreateInstance(mi.DeclaringType), null);
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine("\n" + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message);
                }
            }
            foreach (IExtensionApplication app in apps)
                app.Terminate();
            return 0;
        }

        /// <summary>
        /// Prints the prompt and answers the next typed line: a posted one first, else the next
        /// line of standard input; null at the end of input.
        /// </summary>
        internal static string ReadInput(string sPrompt)
        {
            Console.Write(sPrompt);
            return s_typed.Count > 0 ? s_typed.Dequeue() : Console.In.ReadLine();
        }

        /// <summary>
        /// Types the text on the command line: each newline enters a line, and ESC cancels what
        /// stands before it on that line.
        /// </summary>
        internal static void Type(string sText)
        {
            string[] lines = sText.Split('\n');
            for (int i = 0; i < lines.Length - 1; i++)
                s_typed.Enqueue(lines[i].Substring(lines[i].LastIndexOf('\x1b') + 1));
        }
    }
}

namespace ZwSoft.ZwApp
{
    /// <summary>
    /// The host's global functions.
    /// </summary>
    public static class aced
    {
        /// <summary>
        /// Puts the text on the command line, as if typed.
        /// </summary>
        public static void PostCommand(string sText)
        {
            Console.Write(sText);
            ZwSoft.ZwCAD.Host.Type(sText);
        }

        /// <summary>
        /// Looks the name up in the folders of the support path (ZWCAD_SUPPORT, separated by the
        /// path separator); throws when no folder holds it.
        /// </summary>
        public static string FindFile(string sName)
        {
            string sPath = Environment.GetEnvironmentVariable("ZWCAD_SUPPORT") ?? string.Empty;
            foreach (string sDir in sPath.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                string sFile = Path.Combine(sDir, sName);
                if (File.Exists(sFile))
                    return sFile;
            }
            throw new FileNotFoundException("找不到文件", sName);
        }
    }
}
