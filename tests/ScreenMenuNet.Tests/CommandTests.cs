/*
 * Runs the plug-in's commands end to end: each test feeds typed lines to the host's Main and
 * checks what it printed. Tests run one at a time, because Run replaces the process-wide Console
 * streams and tests set the support path as an environment variable.
 */
using System;
using System.IO;
using ScreenMenuNet;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScreenMenuNet.Tests
{
    /// <summary>
    /// The plug-in's commands, typed into the host's stand-in.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// Starts the host on the plug-in with the given typed input and answers what it printed.
        /// </summary>
        private static string Run(string sInput)
        {
            var output = new StringWriter();
            Console.SetIn(new StringReader(sInput));
            Console.SetOut(output);
            ZwSoft.ZwCAD.Host.Main(new[] { typeof(MenuExtensionApp).Assembly.Location });
            return output.ToString();
        }

        [Fact]
        public void LoadMenuExAnswersMissingAndInvalidFiles()
        {
            string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(sDir);
            File.WriteAllText(Path.Combine(sDir, "popuponly.sss"), "***POPUP\n**POP1\nID_COPY[Copy]^C^C_COPY\n");
            Environment.SetEnvironmentVariable("ZWCAD_SUPPORT", sDir);
            // The support path holds only the temporary folder, so nowhere isn't found, and
            // popuponly has no SCREEN block, which AddMenu refuses.
            Assert.Contains("无法找到屏幕菜单文件", Run("ZrxLoadMenuEx\nnowhere\n"));
            Assert.Contains("无效的屏幕菜单文件", Run("ZrxLoadMenuEx\npopuponly\n"));
        }

        [Fact]
        public void LoadMenuExDoesNothingWhenCancelled()
        {
            // Input ends at the file-name prompt, so GetString answers Cancel.
            string sOut = Run("ZrxLoadMenuEx\n");
            Assert.DoesNotContain("屏幕菜单文件", sOut);
            Assert.DoesNotContain("Exception", sOut);
        }

        [Fact]
        public void ShowMenuExShowsThenHidesThePalette()
        {
            string sOut = Run("ZrxShowMenuEx\nZrxShowMenuEx\n");
            // Both lines are checked at once: the index of the show line must lie between 0 and
            // that of the hide line, so a missing hide line (-1) also fails.
            Assert.InRange(sOut.IndexOf("显示面板"), 0, sOut.IndexOf("隐藏面板"));
        }
    }
}
