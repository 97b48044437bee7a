/*
 * Checks MenuFile against sample.sss in the test output folder. The tests cover its title and
 * version, its SCREEN, SWITCH and POPUP blocks, how submenus nest, the binary round trip, and what
 * clicking does to the command line and to system variables. System variables are static and
 * shared across tests, so a test that reads ORTHOMODE sets it first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ScreenMenuNet;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;

namespace ScreenMenuNet.Tests
{
    /// <summary>
    /// Reading, saving and clicking the menus of examples/sample.sss.
    /// </summary>
    public class MenuFileTests
    {
        /// <summary>
        /// This type is declared outside the plug-in, so a saved file that holds one must fail to
        /// load.
        /// </summary>
        [Serializable]
        private class ForeignResource : ResourceData
        {
        }

        private static MenuFile LoadSample()
        {
            var mf = new MenuFile();
            Assert.True(mf.LoadFromTextFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.sss")));
            return mf;
        }

        /// <summary>
        /// The items' names, each submenu's children in brackets.
        /// </summary>
        private static string Describe(IEnumerable<IMenuDataItem> items)
        {
            // The recursion prints nested children in brackets, as in More(Circle,Arcs(Arc
            // [3P],Arc SE)); the separator's empty name leaves two commas side by side.
            return string.Join(",", items.Select(i => i.Name + (i is MenuDataItemEx ex ? "(" + Describe(ex.Childs) + ")" : "")));
        }

        [Fact]
        public void LoadFromTextFileReadsEverySection()
        {
            MenuFile mf = LoadSample();
            Assert.Equal("Sample", mf.MenuTitle);
            Assert.Equal(2, mf.MenuVersion);
            Assert.Equal(new[] { "DRAW:Draw", "EDIT:" }, mf.ScreenMenu.Select(m => m.Id + ":" + m.Name));
            IList<IMenuDataItem> items = mf.ScreenMenu[0].Items;
            Assert.Equal(new[] { "MenuDataItemCmd", "MenuDataItemSplitter", "MenuDataItemEx", "MenuDataItemSwitch" },
                items.Select(i => i.GetType().Name));
            // The switch takes the state whose Index matches ORTHOMODE, so 1 shows Ortho on.
            Application.SetSystemVariable("ORTHOMODE", 1);
            Assert.Equal("Line,,More(Circle,Arcs(Arc [3P],Arc SE)),Ortho on", Describe(items));
            var more = (MenuDataItemEx)items[2];
            var arcs = (MenuDataItemEx)more.Childs[1];
            // Arc SE sits in Arcs, which is a child of More, so only the deep search, with true,
            // finds it.
            Assert.True(more.ContainsItem(arcs.Childs[1], true));
            Assert.False(more.ContainsItem(arcs.Childs[1]));
            Assert.Equal("^C^C_ARC", arcs.Childs[0].Command);
            Assert.Equal("Draws a line", items[0].ToolTip);
            Assert.Equal("More shapes", more.ToolTip);
            Assert.Equal("Erase,Grid off", Describe(mf.ScreenMenu[1].Items));
            ContextMenuData pop = mf.ContextMenu.Single();
            Assert.Equal(new[] { "POP1", "Edit menu", "LINE", "CIRCLE", "Copy" },
                new[] { pop.Id, pop.Name }.Concat(pop.Filters).Concat(pop.Items.Select(i => i.Name)));
            Assert.False(new MenuFile().LoadFromTextFile("missing.sss"));
        }

        [Fact]
        public void SwitchClosingSubmenuLeavesLaterBlocksNested()
        {
            string sFile = Path.GetTempFileName();
            File.WriteAllText(sFile, "***SCREEN\n**MAIN\nTITLE=Main\nID_SUB[->Settings]\nORTHO[*SWITCH*]\nID_LINE[Line]^C^C_LINE\nID_X[<-Stray]^C^C_X\n" +
                "**SECOND\nTITLE=Second\nID_S2[->Draw]\nID_C[Circle]^C^C_CIRCLE\nID_A[<-Arc]^C^C_ARC\nID_E[Erase]^C^C_ERASE\n" +
                "***SWITCH\n**ORTHO\n0=ID_OFF,<-Ortho off\n1=ID_ON,<-Ortho on\n");
            var mf = new MenuFile();
            Assert.True(mf.LoadFromTextFile(sFile));
            // The switch's <- state closes Settings, so Line stays at top level and the unmatched
            // <-Stray becomes a plain item; in the second block <-Arc closes Draw before Erase.
            Assert.Equal(new[] { "Settings(<-Ortho off),Line,Stray", "Draw(Circle,Arc),Erase" }, mf.ScreenMenu.Select(m => Describe(m.Items)));
        }

        [Fact]
        public void BinaryKeepsMenusAndRefusesForeignTypes()
        {
            string sFile = Path.GetTempFileName();
            MenuFile mf = LoadSample();
            mf.Bmps["IDB_LINE"] = new Bitmap(16, 16);
            Assert.True(mf.SaveToBinary(sFile));
            MenuFile loaded = MenuFile.LoadFromBinary(sFile);
            Assert.Equal(mf.MenuTitle + mf.MenuVersion, loaded.MenuTitle + loaded.MenuVersion);
            Assert.Equal(mf.ScreenMenu.Select(m => m.Id + Describe(m.Items)), loaded.ScreenMenu.Select(m => m.Id + Describe(m.Items)));
            Assert.Equal(16, loaded.GetBmp("IDB_LINE").Width);
            mf.Resources.Add(new ForeignResource());
            Assert.True(mf.SaveToBinary(sFile));
            // A foreign type in Resources makes LoadFromBinary answer null instead of throwing.
            Assert.Null(MenuFile.LoadFromBinary(sFile));
        }

        [Fact]
        public void ClickingCommandPostsIt()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            LoadSample().ScreenMenu[0].Items[0].OnClick(null, EventArgs.Empty);
            // The two ^C in the command come out as two ESC characters, and PostCommand echoes the
            // posted text to standard output.
            Assert.Equal("\x1b\x1b_LINE\n0,0\n", output.ToString());
        }

        [Fact]
        public void ClickingSwitchCyclesItsStates()
        {
            IMenuDataItem grid = LoadSample().ScreenMenu[1].Items[1];
            // Each click moves to the next state, and the last one wraps to the first, so two
            // clicks from Grid off return to off.
            grid.OnClick(null, EventArgs.Empty);
            Assert.Equal("Grid on: Grid is on", grid.Name + ": " + grid.ToolTip);
            grid.OnClick(null, EventArgs.Empty);
            Assert.Equal("Grid off: Grid is off", grid.Name + ": " + grid.ToolTip);
        }

        [Fact]
        public void SwitchWritesAndReadsItsSystemVariable()
        {
            Application.SetSystemVariable("ORTHOMODE", 0);
            IMenuDataItem ortho = LoadSample().ScreenMenu[0].Items[3];
            ortho.OnClick(null, EventArgs.Empty);
            // The click wrote the new state's Index to the SET variable.
            Assert.Equal(1, Application.GetSystemVariable("ORTHOMODE"));
            Application.SetSystemVariable("ORTHOMODE", 0);
            // The name changed with no click, so it follows the GET variable, not the stored
            // position.
            Assert.Equal("Ortho off", ortho.Name);
        }
    }
}
